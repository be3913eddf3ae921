/*
 * Table HUD form. The Self getter builds it once, and LoadGame finds its children under root, sets
 * their sprites, wires the next and record buttons, and starts with the buttons, the ting mark and
 * the replay title hidden. Show is used for live play and ShowReplay for a replay. Because each
 * button shower hides both buttons first, at most one of them is ever visible. Round numbers come
 * from GlobalData's current room in live play and from the arguments in a replay.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 牌桌主界面：局数、听牌标记、下一局和战绩按钮、回放标题
    /// </summary>
    public class Ui_game_Main : UIBase
    {
        #region 
        private static Ui_game_Main self = null;
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_Main Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_Main();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        private UILabel lb_ju;
        private GameObject sp_ting;
        private GameObject btn_next;
        private GameObject btn_zhanji;
        private UILabel lb_replay;

        protected override void LoadGame()
        {
            formName = "game_Main";
            base.LoadGame();
            lb_ju = TranSelf.FindChild("root/lb_ju").GetComponent<UILabel>();
            sp_ting = TranSelf.FindChild("root/sp_ting").gameObject;
            sp_ting.GetComponent<UISprite>().spriteName = "ting";
            btn_next = TranSelf.FindChild("root/btn_next").gameObject;
            btn_next.GetComponent<UISprite>().spriteName = "btn_next";
            UIEventListener.Get(btn_next).onClick = OnClick_btnNext;
            btn_zhanji = TranSelf.FindChild("root/btn_zhanji").gameObject;
            btn_zhanji.GetComponent<UISprite>().spriteName = "btn_zhanji";
            UIEventListener.Get(btn_zhanji).onClick = OnClick_btnZhanji;
            lb_replay = TranSelf.FindChild("root/lb_replay").GetComponent<UILabel>();
            HideBtns();
            sp_ting.SetActive(false);
            lb_replay.gameObject.SetActive(false);
        }

        private void OnClick_btnNext(GameObject go)
        {
            // The button is hidden before the message goes out, so it cannot be clicked twice for
            // one round.
            HideBtns();
            GameMsg.Self.SendMsg_4_1(true);
            // Listeners get 0 for next and 1 for record. The null-conditional Invoke skips the
            // call when none are registered.
            GlobalData.Self.GameMainBtnClick?.Invoke(0);
        }

        private void OnClick_btnZhanji(GameObject go)
        {
            GameSDK.Self.ShowZhanji(true);
            GlobalData.Self.GameMainBtnClick?.Invoke(1);
        }

        private void HideBtns()
        {
            btn_next.SetActive(false);
            btn_zhanji.SetActive(false);
        }

        /// <summary>
        /// Resets to live state: buttons and replay title hidden, round label refreshed from the
        /// room. The ting mark keeps whatever state it had.
        /// </summary>
        public override void Show()
        {
            base.Show();
            HideBtns();
            lb_replay.gameObject.SetActive(false);
            SetJushu();
        }

        /// <summary>
        /// 显示当前局数
        /// </summary>
        public void SetJushu()
        {
            // With currju 3 and maxju 8, the label reads 第3/8局.
            lb_ju.text = string.Format("第{0}/{1}局", GlobalData.Self.CurrBf_Room.currju, GlobalData.Self.CurrBf_Room.maxju);
        }

        public void ShowSp_Ting()
        {
            // A MySite of -1 keeps the mark hidden, and the && stops isTingpai from being indexed
            // with -1.
            sp_ting.SetActive(DeskHelper.Self.MySite > -1 && DeskData.Self.isTingpai[DeskHelper.Self.MySite]);
        }

        public void HideSp_Ting()
        {
            sp_ting.SetActive(false);
        }

        public void ShowNextBeginBtn()
        {
            HideBtns();
            btn_next.SetActive(true);
        }

        public void ShowZhanjiBtn()
        {
            HideBtns();
            btn_zhanji.SetActive(true);
        }

        /// <summary>
        /// 最后一局后显示战绩，否则下一局
        /// </summary>
        public void ShowNextOrZhanji()
        {
            // Uses >= rather than ==, so 8 of 8 (or a count beyond maxju) shows the record button,
            // while 7 of 8 shows next.
            if (GlobalData.Self.CurrBf_Room.currju >= GlobalData.Self.CurrBf_Room.maxju)
            {
                ShowZhanjiBtn();
            }
            else
            {
                ShowNextBeginBtn();
            }
        }

        public void ShowReplay(BF_Record record, int ju, sbyte maxJu)
        {
            // Calls base.Show, not this class's Show, which would overwrite the round label from
            // the live room and hide the replay title.
            base.Show();
            HideBtns();
            sp_ting.SetActive(false);
            lb_ju.text = string.Format("第{0}/{1}局", ju, maxJu);
            lb_replay.text = string.Format("回放 房号{0}", record.bfpwd);
            lb_replay.gameObject.SetActive(true);
        }
    }
}
