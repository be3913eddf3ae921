/*
 * Drives the four seat panels around the table: name, avatar, score, dealer mark, turn highlight,
 * ready and offline icons, chat bubble, emoji and score pop-ups. The panel is a single instance
 * created on first access to Self, which loads the form and subscribes to DeskHelper player
 * changes and main-button clicks. Server seats are turned into panel slots with
 * GameSDK.GetIndexBySite before any slot array is indexed. Each slot is a nested Ui_userItem
 * holding its own widgets. Its timed effects run as coroutines on VelnetraSDK.Self, and its score
 * count-up runs as a DOTween sequence.
 */
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0168

using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    public class Ui_dand_user : UIBase
    {
        /// <summary>
        /// Slot whose highlight is on, or -1 for none; ShowOperLight reads it to switch the
        /// previous slot off.
        /// </summary>
        public sbyte CurrOperIdx = -1;

        private Ui_userItem[] ui_userItemArr;
        private GameObject[] obj_netState;
        private UISprite[] sp_userBegin;
        private GameObject[] obj_speak;
        private UISprite[] sp_icon;


        #region 接口

        /// <summary>
        /// Backing field of the lazy singleton. Ui_userItem also reads it to reach another slot's
        /// face sprite.
        /// </summary>
        private static Ui_dand_user self = null;
        /// <summary>
        /// Hides the panel only if it has already been created, so calling this never builds one.
        /// </summary>
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        /// <summary>
        /// First access constructs the panel and runs LoadGame, which finds the widgets and
        /// subscribes to events.
        /// </summary>
        public static Ui_dand_user Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_dand_user();
                    self.LoadGame();
                }
                return self;
            }
        }

        #endregion

        protected override void LoadGame()
        {
            formName = "dand_user";
            base.LoadGame();

            // Subscribed once, when the singleton is built.
            DeskHelper.Self.PlayerChanged += event_PlayerChanged;
            GlobalData.Self.GameMainBtnClick += Self_GameMainBtnClick;

            ui_userItemArr = new Ui_userItem[4];
            sp_userBegin = new UISprite[4];
            obj_netState = new GameObject[4];

            // Slots 0 to 3 map to the children root/userInfo/0..3, sp_begin0..3 and sp_state0..3.
            for (int i = 0; i < 4; i++)
            {
                ui_userItemArr[i] = new Ui_userItem(TranSelf.FindChild("root/userInfo/" + i));

                sp_userBegin[i] = TranSelf.FindChild("root/sp_Begin/sp_begin" + i).GetComponent<UISprite>();
                obj_netState[i] = TranSelf.FindChild("root/sp_netstate/sp_state" + i).gameObject;
            }
        }
        /// <summary>
        /// Any main game button click clears the score pop-ups on all slots.
        /// </summary>
        private void Self_GameMainBtnClick(int val)
        {
            HidePiaofen();
        }

        /// <summary>
        /// Clears the dealer, highlight and speaker marks on all four slots.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < 4; i++)
            {
                ui_userItemArr[i].SetZhuang(false);
                ui_userItemArr[i].SetLight(false);
                ui_userItemArr[i].SetSpeak(false);
            }
        }

        /// <summary>
        /// site indexes DeskHelper.PlayerArr. tmpUinfo may be null for an empty seat, which hides
        /// that slot's icons and panel.
        /// </summary>
        private void event_PlayerChanged(sbyte site, Desk_Event type)
        {
            GameUserInfo tmpUinfo = DeskHelper.Self.PlayerArr[site];
            sbyte tmpIdx = GameSDK.Self.GetIndexBySite(site);

            switch (type)
            {
                case Desk_Event.Indesk:
                    // When the local player enters, all four slots are redrawn; another player's
                    // arrival redraws only that player's slot.
                    if (site == DeskHelper.Self.MySite)
                    {
                        SetAllUser();
                    }
                    else
                    {
                        SetOneUser(tmpIdx, tmpUinfo);
                    }
                    break;
                case Desk_Event.Thead:
                    SetOneUser(tmpIdx, tmpUinfo);
                    break;
                case Desk_Event.OutDesk:
                    SetOneUser(tmpIdx, tmpUinfo);
                    break;
                case Desk_Event.ReadyState:
                    SetUserReadyState(tmpIdx, tmpUinfo);
                    break;
                case Desk_Event.NetState:
                    SetUserNetState(tmpIdx, tmpUinfo);
                    break;
                case Desk_Event.Score:
                    SetUserScore(tmpIdx, tmpUinfo);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Slots are matched by stored uid, not by seat, and every matching slot shows the speaker
        /// icon.
        /// </summary>
        public void ShowSpeaker(int uid)
        {
            for (int i = 0; i < ui_userItemArr.Length; i++)
            {
                if (ui_userItemArr[i].uid == uid)
                {
                    ui_userItemArr[i].SetSpeak(true);
                }
            }
        }

        public void HideSpeaker()
        {
            for (int i = 0; i < ui_userItemArr.Length; i++)
            {
                ui_userItemArr[i].SetSpeak(false);
            }
        }

        /// <summary>
        /// Shows the text bubble on the sender's slot and plays the voice clip chosen by effid for
        /// that seat.
        /// </summary>
        public void ShowVoice(sbyte effid, sbyte site, string text)
        {
            sbyte tmpIdx1 = GameSDK.Self.GetIndexBySite(site);
            ui_userItemArr[tmpIdx1].SetVoice(text);
            _SoundHelper.Self.PlayVoice(site, effid);
        }

        /// <summary>
        /// The emoji plays on the sender's own slot.
        /// </summary>
        public void ShowFace(sbyte site, sbyte effid)
        {
            sbyte tmpIdx1 = GameSDK.Self.GetIndexBySite(site);
            ui_userItemArr[tmpIdx1].ShowFace(effid);
        }

        /// <summary>
        /// The effect is started on the target slot, which animates it outward from the sender
        /// slot's face sprite.
        /// </summary>
        public void ShowEff(sbyte fromsite, sbyte tosite, sbyte effid)
        {
            sbyte tmpIdx1 = GameSDK.Self.GetIndexBySite(fromsite);
            sbyte tmpIdx2 = GameSDK.Self.GetIndexBySite(tosite);

            ui_userItemArr[tmpIdx2].ShowEff(tmpIdx1, tmpIdx2, effid);
        }

        /// <summary>
        /// Offline icon: hidden for an empty seat, otherwise shown only while netState is Offline.
        /// </summary>
        private void SetUserNetState(sbyte idx, GameUserInfo gameUserInfo)
        {
            if (gameUserInfo == null)
            {
                obj_netState[idx].gameObject.SetActive(false);
            }
            else
            {
                obj_netState[idx].gameObject.SetActive(gameUserInfo.netState == PlayerNetState.Offline);
            }
        }

        /// <summary>
        /// Ready icon: hidden for an empty seat, otherwise shown only for ReadyState.ready.
        /// </summary>
        private void SetUserReadyState(sbyte idx, GameUserInfo gameUserInfo)
        {
            if (gameUserInfo == null)
            {
                sp_userBegin[idx].gameObject.SetActive(false);
            }
            else
            {
                sp_userBegin[idx].gameObject.SetActive(gameUserInfo.readyState == ReadyState.ready);
            }
        }

        private void SetUserScore(sbyte idx, GameUserInfo gameUserInfo)
        {
            ui_userItemArr[idx].SetJifen(gameUserInfo);
        }

        private void SetOneUser(sbyte idx, GameUserInfo gameUserInfo)
        {
            SetUserReadyState(idx, gameUserInfo);
            SetUserNetState(idx, gameUserInfo);
            ui_userItemArr[idx].SetInfo(gameUserInfo);
        }

        /// <summary>
        /// Repeats SetOneUser's three steps for seats 0 to 3, after mapping each seat to its slot.
        /// </summary>
        private void SetAllUser()
        {
            for (sbyte i = 0; i < 4; i++)
            {
                sbyte tmpIdx = GameSDK.Self.GetIndexBySite(i);
                SetUserReadyState(tmpIdx, DeskHelper.Self.PlayerArr[i]);
                SetUserNetState(tmpIdx, DeskHelper.Self.PlayerArr[i]);
                ui_userItemArr[tmpIdx].SetInfo(DeskHelper.Self.PlayerArr[i]);
            }
        }

        /// <summary>
        /// Clears every dealer mark, then marks the dealer's slot only when ZhuangSite is 0 or
        /// above; a negative site leaves no dealer shown.
        /// </summary>
        public void SetZhuang()
        {
            for (int i = 0; i < 4; i++)
            {
                ui_userItemArr[i].SetZhuang(false);
            }
            if (DeskHelper.Self.ZhuangSite >= 0)
            {
                sbyte tmpIdx = GameSDK.Self.GetIndexBySite(DeskHelper.Self.ZhuangSite);
                ui_userItemArr[tmpIdx].SetZhuang(true);
            }
        }

        /// <summary>
        /// Does nothing if that slot is already lit, so repeated calls don't restart its tween.
        /// </summary>
        public void ShowOperLight(sbyte operSite)
        {
            sbyte idx = GameSDK.Self.GetIndexBySite(operSite);
            if (CurrOperIdx != idx)
            {
                if (CurrOperIdx > -1)
                {
                    ui_userItemArr[CurrOperIdx].SetLight(false);
                }
                ui_userItemArr[idx].SetLight(true);
                CurrOperIdx = idx;
            }
        }

        /// <summary>
        /// The total is fen plus gangfen. For fen 3 and gangfen 2, the slot counts up to +5 and
        /// shows +2 and +3 as the item's second and third values.
        /// </summary>
        public void ShowPiaofen(sbyte operSite, int fen, int gangfen)
        {
            sbyte idx = GameSDK.Self.GetIndexBySite(operSite);
            int selffen = fen + gangfen;//自己的票分
            ui_userItemArr[idx].ShowPiaofen(selffen, gangfen, fen);
        }

        public void ShowPiaoHuType(sbyte operSite, string piaoName)
        {
            sbyte idx = GameSDK.Self.GetIndexBySite(operSite);
            ui_userItemArr[idx].ShowPiaoName(piaoName);
        }

        public void HidePiaofen()
        {
            foreach (Ui_userItem item in ui_userItemArr)
            {
                item.HidePiaofen();
            }
        }

        /// <summary>
        /// Every show redraws all slots from live DeskHelper data.
        /// </summary>
        public override void Show()
        {
            base.Show();
            SetAllUser();
        }

        /// <summary>
        /// Calls base.Show rather than Show, so live desk data is not drawn over the record. Ready
        /// and offline icons are hidden by passing null. tmpUserArr and jifenArr are read at seat
        /// indices 0 to 3, and a null record hides that slot.
        /// </summary>
        public void ShowReplay(user_Record[] tmpUserArr, sbyte zhuangSite, int[] jifenArr)
        {
            base.Show();
            for (sbyte i = 0; i < 4; i++)
            {
                sbyte tmpIdx = GameSDK.Self.GetIndexBySite(i);
                SetUserReadyState(tmpIdx, null);
                SetUserNetState(tmpIdx, null);
                ui_userItemArr[tmpIdx].SetReplayInfo(tmpUserArr[i], jifenArr[i]);
                // These resets use the raw loop index; over the four passes they still reach every
                // slot.
                ui_userItemArr[i].SetZhuang(false);
                ui_userItemArr[i].SetLight(false);
                ui_userItemArr[i].SetSpeak(false);
            }
            // The dealer mark is set after the loop so the resets above cannot clear it.
            sbyte tmpZhuangIdx = GameSDK.Self.GetIndexBySite(zhuangSite);
            ui_userItemArr[tmpZhuangIdx].SetZhuang(true);
        }

        public override void Hide()
        {
            base.Hide();
        }


        /// <summary>
        /// Widgets of one seat slot, found by path under the slot's transform. uid is what profile
        /// clicks and speaker lookups use.
        /// </summary>
        class Ui_userItem
        {
            public int uid;

            public GameObject objSelf;
            //user
            UITexture texture_head;
            UILabel lb_name;
            UILabel lb_fen;
            TweenAlpha twColor;
            GameObject sp_zhuang;
            GameObject obj_speak;//说话的
            GameObject obj_voice;//声音消息
            UILabel lb_voice;//文字消息
            /// <summary>
            /// Public so another slot's HideEff can start its flight from this sprite.
            /// </summary>
            public UISprite sp_face;//表情动画
            //票分
            GameObject objPiaofen;
            UILabel fenLb, gangLb, huLb;
            //票名
            UILabel txtPiaoName;

            /// <summary>
            /// Start of the current voice bubble's 2 s window; SetVoice resets it to extend a
            /// bubble that is already showing.
            /// </summary>
            float speakbeginTime;
            float facebeginTime;

            /// <summary>
            /// Speaker, voice bubble, emoji sprite, score panel and name tag all start hidden.
            /// </summary>
            public Ui_userItem(Transform trs)
            {
                objSelf = trs.gameObject;

                UIEventListener.Get(trs.FindChild("user/sp_bg").gameObject).onClick = OnClick_User;
                texture_head = trs.FindChild("user/texture_head").GetComponent<UITexture>();
                lb_name = trs.FindChild("user/lb_name").GetComponent<UILabel>();
                lb_fen = trs.FindChild("user/lb_fen").GetComponent<UILabel>();
                sp_zhuang = trs.FindChild("user/sp_zhuang").gameObject;
                twColor = trs.FindChild("user/sp_light").GetComponent<TweenAlpha>();
                obj_speak = trs.FindChild("user/speaker").gameObject;
                obj_speak.SetActive(false);
                obj_voice = trs.FindChild("user/voice").gameObject;
                obj_voice.SetActive(false);
                lb_voice = trs.FindChild("user/voice/lb").GetComponent<UILabel>();
                sp_face = trs.FindChild("user/effani/img").GetComponent<UISprite>();
                //票分
                objPiaofen = trs.FindChild("user/piaofen").gameObject;
                fenLb = trs.FindChild("user/piaofen/fenLb").GetComponent<UILabel>();
                gangLb = trs.FindChild("user/piaofen/danLb").GetComponent<UILabel>();
                huLb = trs.FindChild("user/piaofen/huLb").GetComponent<UILabel>();
                //票名
                txtPiaoName = trs.FindChild("user/piaofen/piaoName").GetComponent<UILabel>();
                txtPiaoName.gameObject.SetActive(false);

                sp_face.gameObject.SetActive(false);
                objPiaofen.gameObject.SetActive(false);
            }

            /// <summary>
            /// Clicking the slot background opens the profile panel for the stored uid.
            /// </summary>
            void OnClick_User(GameObject go)
            {
                Ui_game_UserInfo.Self.Show(uid);
            }

            /// <summary>
            /// A null user hides the whole slot; otherwise the avatar, uid, name and score are
            /// filled in and the slot is shown.
            /// </summary>
            public void SetInfo(GameUserInfo tmpUinfo)
            {
                if (tmpUinfo != null)
                {
                    StreamHelper.Self.SetHeadImg(texture_head, tmpUinfo);
                    uid = tmpUinfo.uid;
                    lb_name.text = tmpUinfo.nick;
                    lb_fen.text = tmpUinfo.jifen.ToString();
                    Show();
                }
                else
                {
                    Hide();
                }
            }

            /// <summary>
            /// Works like SetInfo, but takes a record entry and a score passed in separately.
            /// </summary>
            public void SetReplayInfo(user_Record tmpUinfo, int jifen)
            {
                if (tmpUinfo != null)
                {
                    //下载头像
                    StreamHelper.Self.SetHeadImg(texture_head, tmpUinfo);
                    uid = tmpUinfo.uid;
                    lb_name.text = tmpUinfo.nick;
                    lb_fen.text = jifen.ToString();
                    Show();
                }
                else
                {
                    Hide();
                }
            }

            /// <summary>
            /// Only the score label changes; a null user leaves it as it was.
            /// </summary>
            public void SetJifen(GameUserInfo tmpUinfo)
            {
                if (tmpUinfo != null)
                {
                    lb_fen.text = tmpUinfo.jifen.ToString();
                }
            }

            public void SetZhuang(bool zhuang)
            {
                sp_zhuang.SetActive(zhuang);
            }

            /// <summary>
            /// On: the light's alpha ping-pongs with a 0.5 s duration. Off: the tween is switched
            /// to a single forward pass, and its duration is set to 0.1 s after PlayForward is
            /// called.
            /// </summary>
            public void SetLight(bool type)
            {
                if (type)
                {
                    twColor.style = UITweener.Style.PingPong;
                    twColor.duration = 0.5f;
                    twColor.PlayForward();
                }
                else
                {
                    twColor.style = UITweener.Style.Once;
                    twColor.PlayForward();
                    twColor.duration = 0.1f;
                }
            }

            public void SetSpeak(bool isAni)
            {
                if (isAni)
                {
                    obj_speak.SetActive(true);
                }
                else
                {
                    obj_speak.SetActive(false);
                }
            }

            /// <summary>
            /// If the bubble is already up, resetting speakbeginTime extends the running HideVoice
            /// instead of starting a second coroutine.
            /// </summary>
            public void SetVoice(string text)
            {
                lb_voice.text = text;
                if (obj_voice.activeSelf)
                {
                    speakbeginTime = Time.time;
                }
                else
                {
                    obj_voice.SetActive(true);
                    VelnetraSDK.Self.StartCoroutine(HideVoice());
                }
            }

            IEnumerator HideVoice()
            {
                speakbeginTime = Time.time;
                float dTime = 0;
                // Waits one frame per pass until 2 s after the latest speakbeginTime, or until the
                // bubble is hidden elsewhere. Text at 0 s and again at 1.5 s hides the bubble at
                // about 3.5 s.
                while (obj_voice.activeSelf && dTime < 2)
                {
                    dTime = Time.time - speakbeginTime;
                    yield return 1;
                }
                obj_voice.SetActive(false);
            }

            /// <summary>
            /// Ignored while sp_face is already showing, and that includes a running effect,
            /// because both share the sprite. Config entries are keyed by effid as a string.
            /// </summary>
            public void ShowFace(sbyte effid)
            {
                if (sp_face.gameObject.activeSelf) return;
                var currAni = FaceConfig.Self.arr[effid.ToString()];
                VelnetraSDK.Self.StartCoroutine(HideFace(effid, currAni));
            }

            IEnumerator HideFace(sbyte effid, faceAniItem currAni)
            {
                sp_face.gameObject.SetActive(true);//显示

                // time is in hundredths of a second, so 8 gives 0.08 s per frame. Frames are named
                // bq_{effid}_{frame} and follow currAni.list in order.
                float dtime = currAni.time / 100f;
                sp_face.width = currAni.w;
                sp_face.height = currAni.h;
                sp_face.transform.localPosition = new Vector3(currAni.x, currAni.y, 0);
                for (int i = 0; i < currAni.list.Count; i++)
                {
                    sp_face.spriteName = string.Format("bq_{0}_{1}", effid, currAni.list[i]);
                    yield return new WaitForSeconds(dtime);
                }
                sp_face.gameObject.SetActive(false);
            }

            /// <summary>
            /// Ignored while this slot's face sprite is busy with an emoji or another effect.
            /// </summary>
            public void ShowEff(sbyte fromIdx, sbyte toIdx, sbyte effid)
            {
                if (sp_face.gameObject.activeSelf) return;
                var currAni = FaceConfig.Self.eff[effid.ToString()];
                VelnetraSDK.Self.StartCoroutine(HideEff(fromIdx, toIdx, effid, currAni));
            }

            IEnumerator HideEff(sbyte fromIdx, sbyte toIdx, sbyte effid, faceAniItem currAni)
            {
                sp_face.gameObject.SetActive(true);//显示
                // dtime uses the same hundredths-of-a-second rule as HideFace.
                float dtime = currAni.time / 100f;
                sp_face.width = currAni.w;
                sp_face.height = currAni.h;
                sp_face.transform.localPosition = new Vector3(currAni.x, currAni.y, 0);

                //設置其實位置
                TweenTransform.Begin(sp_face.gameObject, 0f, Ui_dand_user.self.ui_userItemArr[fromIdx].sp_face.transform);//其實位置設置為發起表情用戶的位置

                // Frame 0 shows during the 0.5 s flight from the sender. The sound plays on
                // arrival, and the frame loop resumes from list index 1.
                sp_face.spriteName = string.Format("tx_{0}_0", effid);
                TweenPosition.Begin(sp_face.gameObject, 0.5f, new Vector3(currAni.x, currAni.y, 0));
                yield return new WaitForSeconds(0.5f);

                SoundHelper.Self.PlaySound("tx_" + effid, 3, 1, 1.5f);

                for (int i = 1; i < currAni.list.Count; i++)
                {
                    sp_face.spriteName = string.Format("tx_{0}_{1}", effid, currAni.list[i]);
                    yield return new WaitForSeconds(dtime);
                }
                sp_face.gameObject.SetActive(false);
            }

            private void Show()
            {
                objSelf.SetActive(true);
            }

            private void Hide()
            {
                objSelf.SetActive(false);
            }

            #region 票分

            /// <summary>
            /// Hides both the score panel and the name tag.
            /// </summary>
            public void HidePiaofen() {
                objPiaofen.SetActive(false);
                txtPiaoName.gameObject.SetActive(false);
            }
            /// <summary>
            /// fen is the total that counts up; gangFen and huFen are shown as fixed text. The
            /// format "+#;-#;0" gives +4, -3 and 0.
            /// </summary>
            public void ShowPiaofen(int fen, int gangFen, int huFen) {
                gangLb.text = gangFen.ToString("+#;-#;0");
                huLb.text = huFen.ToString("+#;-#;0");

                Color colorT, colorB, colorE;
                // Negative totals get a blue gradient, zero or positive ones a yellow gradient;
                // both use a half-transparent black shadow.
                if (fen < 0)
                {
                    colorT = new Color32(220, 255, 253, 255);
                    colorB = new Color32(82, 211, 253, 255);
                    colorE = new Color32(0, 0, 0, 128);
                }
                else
                {
                    colorT = new Color32(255, 255, 248, 255);
                    colorB = new Color32(255, 228, 0, 255);
                    colorE = new Color32(0, 0, 0, 128);
                }

                // The label is cleared and reset to full alpha at the origin before the count
                // starts.
                fenLb.text = string.Empty;
                fenLb.applyGradient = true;
                fenLb.gradientTop = colorT;
                fenLb.gradientBottom = colorB;
                fenLb.effectColor = colorE;
                fenLb.effectStyle = UILabel.Effect.Shadow;
                objPiaofen.SetActive(true);

                var tempSe = DOTween.Sequence();
                tempSe.AppendInterval(.1f);
                fenLb.alpha = 1f;
                fenLb.transform.localPosition = Vector3.zero;
                // From 0.1 s to 0.6 s the value tweens from 0 to fen and is written as a truncated
                // signed integer, so 2.7 shows +2 and -2.7 shows -2.
                tempSe.Insert(.1f, DOTween.To(
                    (float a) => {
                        if (a < 0) fenLb.text = ((int)a).ToString();
                        else if (a == 0) fenLb.text = "0";
                        else if (a > 0) fenLb.text = "+" + ((int)a).ToString();
                    },
                .0f, fen, .5f));
                // At 0.6 s the label grows to 1.3x for a positive total, or shrinks to 0.8x for
                // zero or negative, and is back at 1x by 0.8 s.
                if (fen > 0)
                {
                    tempSe.Insert(.6f, fenLb.transform.DOScale(1.3f, .1f));
                    tempSe.Insert(.7f, fenLb.transform.DOScale(1f, .1f));
                }
                else
                {
                    tempSe.Insert(.6f, fenLb.transform.DOScale(.8f, .1f));
                    tempSe.Insert(.7f, fenLb.transform.DOScale(1f, .1f));
                }
            }
            /// <summary>
            /// An empty name is ignored and leaves the tag as it was; any other name is shown in
            /// square brackets.
            /// </summary>
            public void ShowPiaoName(string piaoname)
            {
                if (piaoname != string.Empty)
                {
                    txtPiaoName.gameObject.SetActive(true);
                    txtPiaoName.text = "[" + piaoname + "]";
                }
            }

            #endregion

        }

    }
}
