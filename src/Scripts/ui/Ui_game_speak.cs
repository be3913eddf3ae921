// Stand-in for the voice service's form: the service is not here; leaving the channel clears the speaking marks.
namespace telrelia
{
    /// <summary>
    /// 实时语音（语音服务不在这里）：退出频道时清掉说话标记
    /// </summary>
    public class Ui_game_speak : UIBase
    {
        #region 
        private static Ui_game_speak self = null;
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_speak Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_speak();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        protected override void LoadGame()
        {
            formName = "game_speak";
            base.LoadGame();
        }

        /// <summary>
        /// 退出语音频道
        /// </summary>
        public void LogoutChannel()
        {
            GameSDK.Self.HideSpeaker();
        }
    }
}
