/*
 * Spectator form that only loads itself. Self builds it once, and LoadGame names it game_Visitor
 * before base.LoadGame, then gives the bg child a sprite of that same name.
 */
namespace telrelia
{
    /// <summary>
    /// 观战界面（内容不在这部分代码里）
    /// </summary>
    public class Ui_game_Visitor : UIBase
    {
        #region 
        private static Ui_game_Visitor self = null;
        public static void StaticHide()
        {
            // Hides only an instance that already exists and never creates one, unlike Self.
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_Visitor Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_Visitor();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        protected override void LoadGame()
        {
            formName = "game_Visitor";
            base.LoadGame();
            //背景（美术资源的空白占位）
            TranSelf.FindChild("bg").GetComponent<UISprite>().spriteName = formName;
        }
    }
}
