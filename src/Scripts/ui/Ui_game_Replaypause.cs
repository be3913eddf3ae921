/*
 * Replay control bar. The public isPause flag is state for other code to read. The pause button
 * flips it, while Show and the back button clear it. Back also raises GlobalData's room-leave
 * event with 0.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 回放控制条：暂停/继续、返回
    /// </summary>
    public class Ui_game_Replaypause : UIBase
    {
        #region 
        private static Ui_game_Replaypause self = null;
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_Replaypause Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_Replaypause();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        public bool isPause;
        private UISprite sp_pause;

        protected override void LoadGame()
        {
            formName = "game_Replaypause";
            base.LoadGame();
            GameObject btn_pause = TranSelf.FindChild("root/btn_pause").gameObject;
            sp_pause = btn_pause.GetComponent<UISprite>();
            UIEventListener.Get(btn_pause).onClick = OnClick_btnPause;
            GameObject btn_back = TranSelf.FindChild("root/btn_back").gameObject;
            btn_back.GetComponent<UISprite>().spriteName = "btn_back";
            UIEventListener.Get(btn_back).onClick = OnClick_btnBack;
        }

        public override void Show()
        {
            base.Show();
            // Every Show starts unpaused, so a replay left paused does not open paused next time.
            isPause = false;
            sp_pause.spriteName = "btn_pause";
        }

        private void OnClick_btnPause(GameObject go)
        {
            // The sprite follows the flag: btn_play while paused, btn_pause while playing.
            isPause = !isPause;
            sp_pause.spriteName = isPause ? "btn_play" : "btn_pause";
        }

        private void OnClick_btnBack(GameObject go)
        {
            // The flag is cleared before leaving so that a later read does not find a stale pause.
            isPause = false;
            GlobalData.Self.Event_OutRoom?.Invoke(0);
        }
    }
}
