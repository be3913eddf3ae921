/*
 * Displays the result panel for one recorded room. It looks the room up by id in
 * GlobalData.Self.CurrRecordArr and fills the room info labels and rule text. It ranks the four
 * players by score to mark a winner and a loser, fills one Ui_zhanjiUserInfo row per player, and
 * lays out the logged-in player's hand and meld tiles as sprites. A single instance is created
 * lazily through Self, which runs LoadGame once to bind every child widget; Show, ShowShare and
 * HideShare all rely on that binding. ShowShare and HideShare switch the dim backing sprite
 * between half and full opacity, while Show always resets it to half.
 */
using UnityEngine;
using System.Collections.Generic;

namespace telrelia
{
    public class Ui_dand_Zhanji : UIBase,IGameShare
    {
        /// <summary>
        /// Single shared instance; stays null until Self is first read.
        /// </summary>
        private static Ui_dand_Zhanji self = null;
        /// <summary>
        /// Hides the panel only if it already exists, so calling this never builds the UI as a side
        /// effect.
        /// </summary>
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        /// <summary>
        /// Creates the instance on first access and calls LoadGame exactly once, so every later
        /// caller gets widgets that are already bound.
        /// </summary>
        public static  Ui_dand_Zhanji Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_dand_Zhanji();
                    self.LoadGame();
                }
                return self;
            }
        }

        #region 房间成绩层
        /// <summary>
        /// 返回大厅按钮
        /// </summary>
        private GameObject btnReturn;
        /// <summary>
        /// 分享按钮
        /// </summary>
        private GameObject btnShare;
        /// <summary>
        /// 房间号
        /// </summary>
        private UILabel lb_roomNumber;
        /// <summary>
        /// 房主
        /// </summary>
        private UILabel lb_fangzhu;
        /// <summary>
        /// 底分
        /// </summary>
        private UILabel lb_difen;
        /// <summary>
        /// 局数
        /// </summary>
        private UILabel lb_ju;
        /// <summary>
        /// 玩法
        /// </summary>
        private UILabel lb_wanfa;
        /// <summary>
        /// 玩家成绩
        /// </summary>
        private Ui_zhanjiUserInfo[] ui_zhanjiUserInfo;
        #region 最大预览位置牌

        /// <summary>
        /// 碰杠牌
        /// </summary>
        private UISprite[] sp_cpgPaiArr;
        /// <summary>
        /// 手牌
        /// </summary>
        private UISprite[] sp_handsPaiArr;
        #endregion

        /// <summary>
        /// 遮罩层
        /// </summary>
        private UISprite backTexture;
        #endregion

        #region 战绩数据层

        /// <summary>
        /// formName is assigned before base.LoadGame is called, and every child lookup through
        /// TranSelf comes after that call.
        /// </summary>
        protected override void LoadGame()
        {
            formName = "dand_zhanji";
            base.LoadGame();

            #region 绑定房间成绩数据
            backTexture = TranSelf.FindChild("backTexture").GetComponent<UISprite>();
            //btn_return
            btnReturn = TranSelf.FindChild("root/btn_back").gameObject;
            UIEventListener.Get(btnReturn).onClick = OnClick_btnReturn;
            //btn_share
            btnShare = TranSelf.FindChild("root/btn_share").gameObject;
            UIEventListener.Get(btnShare).onClick = OnClick_btnShare;

            //lb_roomNumber
            lb_roomNumber = TranSelf.FindChild("root/info/lbid").GetComponent<UILabel>();
            //lb_fangzhu
            lb_fangzhu = TranSelf.FindChild("root/info/lbname").GetComponent<UILabel>();
            lb_difen = TranSelf.FindChild("root/info/lbdifen").GetComponent<UILabel>();
            lb_ju = TranSelf.FindChild("root/info/lbju").GetComponent<UILabel>();
            lb_wanfa = TranSelf.FindChild("root/info/lbwanfa").GetComponent<UILabel>();

            // Exactly four player rows are built, found at user0 to user3; Set fills rows 0 to 3
            // from the sorted list entries 0 to 3.
            ui_zhanjiUserInfo = new Ui_zhanjiUserInfo[4];
            for (int i = 0; i < 4; i++)
            {
                ui_zhanjiUserInfo[i] = new Ui_zhanjiUserInfo(TranSelf.FindChild("root/info/uarr/user" + i));
            }
            #endregion

            #region 最大预览位置牌

            // Sixteen meld slots and fourteen hand slots are bound by the child names "0", "1" and
            // so on. Set walks these array lengths when reading the player's tile arrays, so
            // changing a count here changes how many tile entries are read.
            sp_cpgPaiArr = new UISprite[16];
            for (int i = 0; i < 16; i++)
            {
                sp_cpgPaiArr[i] = TranSelf.FindChild("root/max/cpg/" + i).GetComponent<UISprite>();
            }

            sp_handsPaiArr = new UISprite[14];
            for (int i = 0; i < 14; i++)
            {
                sp_handsPaiArr[i] = TranSelf.FindChild("root/max/hands/" + i).GetComponent<UISprite>();
            }
            #endregion

        }
        #endregion

        #region 界面操作层
        /// <summary>
        /// 单击分享按钮
        /// </summary>
        /// <param name="go">Go.</param>
        private void OnClick_btnShare(GameObject go)
        {
            ShareManage.OnClickShare(3, 0);
        }
        /// <summary>
        /// 点击返回按钮
        /// </summary>
        /// <param name="go">Go.</param>
        private void OnClick_btnReturn(GameObject go)
        {
            // Sends the current room id from GlobalData with a second argument of 1; the panel
            // itself is not hidden here.
            HallMsg.Self.send_3_33(GlobalData.Self.currBF_id, 1);
        }

        /// <summary>
        /// 设置这个数据
        /// </summary>
        /// <param name="bfId">Bf identifier.</param>
        public void Set(string bfId,bool IsSort)
        {
            // An unknown bfId skips all the filling below but still falls through to base.Show, so
            // the panel opens showing whatever it held before.
            if (GlobalData.Self.CurrRecordArr.arr.ContainsKey(bfId))
            {
                BF_Record tmpRecord = GlobalData.Self.CurrRecordArr.arr[bfId];
                //显示房号
                lb_roomNumber.text = tmpRecord.bfpwd.ToString();
                //显示房主昵称
                lb_fangzhu.text = tmpRecord.hostnick;
                //是否显示房主显示框
                if (tmpRecord.paytype == 0)
                {
                    // A paytype of 0 hides the host nickname label; any other value shows it.
                    lb_fangzhu.gameObject.SetActive(false);
                }
                else
                {
                    lb_fangzhu.gameObject.SetActive(true);
                }
                //显示底分
                lb_difen.text = tmpRecord.dijin.ToString();
                //显示局数
                lb_ju.text = tmpRecord.currju.ToString();
                //显示玩法
                string wanfaRule = string.Empty;
                // Each of the low four bits of rule2 picks one of two tags, appended in this
                // order. For example, rule2 = 5 (binary 0101) yields "[一家炮][带夹胡][不带彩杠][不抓闭门]".
                wanfaRule += ((tmpRecord.rule2 & 1) == 1) ? "[一家炮]" : "[三家炮]";
                wanfaRule += ((tmpRecord.rule2 & 2) == 2) ? "[不带夹胡]" : "[带夹胡]";
                wanfaRule += ((tmpRecord.rule2 & 4) == 4) ? "[不带彩杠]" : "[带彩杠]";
                wanfaRule += ((tmpRecord.rule2 & 8) == 8) ? "[抓闭门]" : "[不抓闭门]";
                lb_wanfa.text = wanfaRule;
                //显示战绩界面
                List<user_Record> tmpUser_GrecordSortList = new List<user_Record>();
                // Copies the players out of the record's dictionary so the sorts below reorder
                // only this list; the user_Record objects themselves are the same ones the record
                // holds.
                tmpUser_GrecordSortList.AddRange(tmpRecord.uarr.Values);
                //排序成绩
                tmpUser_GrecordSortList.Sort(delegate (user_Record a, user_Record b)
                {
                    // Subtracting a from b sorts by score from highest to lowest; scores 10, -5,
                    // 20, -25 come out as 20, 10, -5, -25.
                    return b.jifen - a.jifen;
                });
                //赢家
                if (tmpUser_GrecordSortList[0].jifen > 0)
                {
                    // The top entry is marked as winner (uiflg 2) only when its score is above
                    // zero, so a round where everyone scored 0 marks nobody. The mark is written
                    // onto the shared record object.
                    tmpUser_GrecordSortList[0].uiflg = 2;
                }
                //输家
                if (tmpUser_GrecordSortList[3].jifen < 0)
                {
                    // Index 3 is read here and in the row loop below, so the record is expected to
                    // hold four players. The last entry is marked as loser (uiflg 3) only when its
                    // score is below zero.
                    tmpUser_GrecordSortList[3].uiflg = 3;
                }
                //添加一个每局转换位置排序值
                if (!IsSort)
                {
                    // Without IsSort the list is reordered by the seat index GameSDK returns for
                    // each site, so the rows follow seating while keeping the winner and loser
                    // marks found above. With IsSort the score ranking is kept as the row order.
                    tmpUser_GrecordSortList.Sort(delegate (user_Record a, user_Record b)
                    {
                        return GameSDK.Self.GetIndexBySite(a.site) - GameSDK.Self.GetIndexBySite(b.site);
                    });
                }

                for (sbyte i = 0; i < 4; i++)
                {
                    // Row i receives list entry i, so rows and list entries stay aligned one to
                    // one.
                    ui_zhanjiUserInfo[i].Set(tmpUser_GrecordSortList[i]);
                    if (tmpUser_GrecordSortList[i].uid == GlobalData.Self.LoginUserInfo.uid)
                    {
                        //自己
                        ui_zhanjiUserInfo[i].SetFlag(1);
                    }
                    else
                    {
                        ui_zhanjiUserInfo[i].SetFlag(0);
                    }

                    // These checks run after the self/normal flag, so they override it: a
                    // logged-in player who won shows the winner background and badge instead of
                    // the self background.
                    if (tmpUser_GrecordSortList[i].uiflg == 2)
                    {
                        ui_zhanjiUserInfo[i].SetFlag(2);
                    }

                    if (tmpUser_GrecordSortList[i].uiflg == 3)
                    {
                        ui_zhanjiUserInfo[i].SetFlag(3);
                    }
                }

                //设置牌数据
                string uidstr = GlobalData.Self.LoginUserInfo.uid.ToString();
                // Only the logged-in player's tiles are shown. If that uid is not in the record,
                // the tile sprites keep whatever state they had before.
                if (tmpRecord.uarr.ContainsKey(uidstr))
                {
                    user_Record tmpUrecord = tmpRecord.uarr[uidstr];
                    // GetTcpPaiArr is called before tcp_handsPai and tcp_cpgPai are read below.
                    tmpUrecord.GetTcpPaiArr();
                    //手牌数据
                    for (int i = 0; i < sp_handsPaiArr.Length; i++)
                    {
                        // Every hand slot is hidden first, so slots left over from an earlier
                        // record do not stay visible when this one has fewer tiles.
                        sp_handsPaiArr[i].gameObject.SetActive(false);
                    }
                    if (tmpUrecord.tcp_handsPai != null)
                    {
                        for (int i = 0; i < sp_handsPaiArr.Length; i++)
                        {
                            // Entries are read up to index 13. A value of 0 marks an empty slot
                            // that stays hidden; any other value is used, as text, as that tile's
                            // sprite name.
                            if (tmpUrecord.tcp_handsPai[i] != 0)
                            {
                                //手牌
                                sp_handsPaiArr[i].gameObject.SetActive(true);
                                sp_handsPaiArr[i].spriteName = tmpUrecord.tcp_handsPai[i].ToString();
                            }
                        }
                    }

                    //碰杠牌数据
                    for (int i = 0; i < sp_cpgPaiArr.Length; i++)
                    {
                        // Same reset-then-fill pattern for the sixteen meld slots, reading
                        // tcp_cpgPai up to index 15.
                        sp_cpgPaiArr[i].gameObject.SetActive(false);
                    }
                    if (tmpUrecord.tcp_cpgPai != null)
                    {
                        for (int i = 0; i < sp_cpgPaiArr.Length; i++)
                        {
                            if (tmpUrecord.tcp_cpgPai[i] != 0)
                            {
                                //碰杠牌
                                sp_cpgPaiArr[i].gameObject.SetActive(true);
                                sp_cpgPaiArr[i].spriteName = tmpUrecord.tcp_cpgPai[i].ToString();
                            }
                        }
                    }
                }
            }

            // Reached in every case, including when no record matched bfId.
            base.Show();
        }

        /// <summary>
        /// 显示一局
        /// </summary>
        /// <param name="bfId">Bf identifier.</param>
        public void Show(string bfId, bool IsSort)
        {
            // Resets the backing sprite to half opacity on every normal show, undoing the full
            // opacity that ShowShare sets.
            backTexture.alpha = 0.5f;
            Set(bfId, IsSort);
        }

        public override void Hide()
        {
            base.Hide();
        }

        #endregion

        #region 成绩数据子对象
        /// <summary>
        /// 成绩数据子对象
        /// </summary>
        private class Ui_zhanjiUserInfo
        {
            /// <summary>
            /// Row root object; bg is this object's own UISprite, and Show and Hide toggle this
            /// object.
            /// </summary>
            private GameObject objSelf;
            /// <summary>
            /// 背景
            /// </summary>
            public UISprite bg;
            /// <summary>
            /// 方位
            /// </summary>
            private UILabel lb_fengWei;
            /// <summary>
            /// 头像
            /// </summary>
            private UITexture texture_head;
            /// <summary>
            /// 昵称
            /// </summary>
            private UILabel lb_nick;
            /// <summary>
            /// id
            /// </summary>
            private UILabel lb_uid;
            /// <summary>
            /// 赢家、输家
            /// </summary>
            private UISprite sp_flg;
            /// <summary>
            /// 得分
            /// </summary>
            private UILabel lb_defen;
            private int defen;

            /// <summary>
            /// 背景引用资源
            /// </summary>
            public string[] bgStr = new string[] { "105", "106", "107" };
            /// <summary>
            /// 标记引用资源
            /// </summary>
            public string[] sp_flgStr = new string[] { "dyj", "18" };

            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="trs">Trs.</param>
            public Ui_zhanjiUserInfo(Transform trs)
            {
                objSelf = trs.gameObject;
                bg = objSelf.GetComponent<UISprite>();
                lb_fengWei = trs.FindChild("site").GetComponent<UILabel>();
                texture_head = trs.FindChild("head").GetComponent<UITexture>();
                lb_nick = trs.FindChild("nick").GetComponent<UILabel>();
                lb_uid = trs.FindChild("id").GetComponent<UILabel>();
                sp_flg = trs.FindChild("flg").GetComponent<UISprite>();
                lb_defen = trs.FindChild("lbdefen").GetComponent<UILabel>();
            }

            /// <summary>
            /// 设置玩家信息
            /// </summary>
            /// <param name="userRecord">User record.</param>
            public void Set(user_Record userRecord)
            {
                // Seats 0 to 3 map to 东, 南, 西 and 北; any other site leaves the label's previous
                // text.
                switch (userRecord.site)
                {
                    case 0:
                        lb_fengWei.text = "东";
                        break;
                    case 1:
                        lb_fengWei.text = "南";
                        break;
                    case 2:
                        lb_fengWei.text = "西";
                        break;
                    case 3:
                        lb_fengWei.text = "北";
                        break;
                    default:
                        break;
                }
                StreamHelper.Self.SetHeadImg(texture_head, userRecord);
                lb_nick.text = userRecord.nick;
                lb_uid.text = userRecord.uid.ToString();
                defen = userRecord.jifen;
                Color color1, color2, color3;
                                // A negative score gets a pale cyan to blue gradient, while zero
                                // and positive scores get a near-white to yellow gradient; both
                                // use a black shadow.
                                if (userRecord.jifen < 0)
                                {
                                    color1 = new Color32(220, 255, 253, 255);
                                    color2 = new Color32(82, 211, 253, 255);
                                    color3 = new Color32(0, 0, 0, 255);
                                }
                                else
                                {
                                    color1 = new Color32(255, 255, 248, 255);
                                    color2 = new Color32(255, 228, 0, 255);
                                    color3 = new Color32(0, 0, 0, 255);
                                }
                lb_defen.applyGradient = true;
                lb_defen.gradientTop = color1;
                lb_defen.gradientBottom = color2;
                lb_defen.effectStyle = UILabel.Effect.Shadow;
                lb_defen.effectColor = color3;

                      lb_defen.text = string.Format("{0}", userRecord.jifen);
            }

            /// <summary>
            /// 设置标记，参数0普通，参数1自己，参数2赢家，参数3输家
            /// </summary>
            /// <param name="flag">Flag.</param>
            public void SetFlag(int flag)
            {

                // Winner (2) and loser (3) share the background bgStr[2] and differ only by badge
                // sprite. Self (1) uses bgStr[1] with no badge, and 0 or any other value falls
                // back to bgStr[0] with no badge.
                switch (flag)
                {
                    case 1:
                        bg.spriteName = bgStr[1];
                        sp_flg.enabled = false;
                        break;
                    case 2:
                        bg.spriteName = bgStr[2];
                        sp_flg.enabled = true;
                        sp_flg.spriteName = sp_flgStr[0];
                        break;
                    case 3:
                        bg.spriteName = bgStr[2];
                        sp_flg.enabled = true;
                        sp_flg.spriteName = sp_flgStr[1];
                        break;
                    default:
                        bg.spriteName = bgStr[0];
                        sp_flg.enabled = false;
                        break;
                }
            }
            /// <summary>
            /// 显示
            /// </summary>
            public void Show()
            {
                objSelf.SetActive(true);
            }
            /// <summary>
            /// 隐藏
            /// </summary>
            public void Hide()
            {
                objSelf.SetActive(false);
            }

        }
        #endregion
        /// <summary>
        /// 显示分享弹窗
        /// </summary>
        public void ShowShare(int currBF_id)
        {
            if (currBF_id != 0)
            {
                // A nonzero room id reloads and shows that room in score-ranking order (IsSort
                // true). Show sets half opacity first, so the full opacity set below wins.
                Show (currBF_id.ToString (), true);
            }

            // Runs even when the id is 0, in which case the panel already open just turns the
            // backing fully opaque.
            backTexture.alpha = 1;
        }
        /// <summary>
        /// 隐藏分享弹窗
        /// </summary>
        public void HideShare(int currBF_id)
        {
            // A nonzero id hides the whole panel; an id of 0 only returns the backing sprite to
            // half opacity, undoing ShowShare's id-0 case.
            if (currBF_id != 0)
            {
                Hide();
            }
            else
            {
                backTexture.alpha = 0.5f;
            }
        }
    }
}
