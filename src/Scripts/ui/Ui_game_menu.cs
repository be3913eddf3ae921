/*
 * Game menu form that only loads itself. Self builds it once, and LoadGame sets formName to
 * game_menu before base.LoadGame, then gives the bg child a sprite of that same name.
 */
namespace telrelia
{
    /// <summary>
    /// 游戏菜单（内容不在这部分代码里）
    /// </summary>
    public class Ui_game_menu : UIBase
    {
        #region 
        private static Ui_game_menu self = null;
        public static void StaticHide()
        {
            // Does nothing if the form was never built, so calling it early does not load the
            // form.
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_menu Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_menu();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        protected override void LoadGame()
        {
            formName = "game_menu";
            base.LoadGame();
            //背景（美术资源的空白占位）
            TranSelf.FindChild("bg").GetComponent<UISprite>().spriteName = formName;
        }
    }
}
