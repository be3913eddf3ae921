/*
 * Join-room form that only loads itself. Self builds it once, and LoadGame sets formName to
 * hall_JoinRoom before base.LoadGame, then gives the bg child a sprite of that same name.
 */
namespace telrelia
{
    /// <summary>
    /// 加入房间（内容不在这部分代码里）
    /// </summary>
    public class Ui_hall_JoinRoom : UIBase
    {
        #region 
        private static Ui_hall_JoinRoom self = null;
        public static void StaticHide()
        {
            // Does nothing when no instance exists; only Self creates one.
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_hall_JoinRoom Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_hall_JoinRoom();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        protected override void LoadGame()
        {
            formName = "hall_JoinRoom";
            base.LoadGame();
            //背景（美术资源的空白占位）
            TranSelf.FindChild("bg").GetComponent<UISprite>().spriteName = formName;
        }
    }
}
