/*
 * Record-details form that only loads itself. Self builds it once, and LoadGame sets formName to
 * hall_RecordDetails before base.LoadGame, then gives the bg child a sprite of that same name.
 */
namespace telrelia
{
    /// <summary>
    /// 大厅战绩详情（内容不在这部分代码里）
    /// </summary>
    public class Ui_hall_RecordDetails : UIBase
    {
        #region 
        private static Ui_hall_RecordDetails self = null;
        public static void StaticHide()
        {
            // Safe to call before the form exists: with no instance it does nothing, and it never
            // builds one.
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_hall_RecordDetails Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_hall_RecordDetails();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        protected override void LoadGame()
        {
            formName = "hall_RecordDetails";
            base.LoadGame();
            //背景（美术资源的空白占位）
            TranSelf.FindChild("bg").GetComponent<UISprite>().spriteName = formName;
        }
    }
}
