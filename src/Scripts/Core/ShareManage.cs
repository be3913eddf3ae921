/*
 * Shares a screenshot. OnClickShare asks the current IGameShare to show its share view, hands the
 * screen to ShareService, then hides the view again, so CurrGameShare must be assigned before the
 * first share.
 */
namespace telrelia
{
    /// <summary>
    /// 分享：截图前显示要分享的界面，交给分享服务，再恢复
    /// </summary>
    public class ShareManage
    {
        #region Singleton
        private ShareManage()
        {
        }

        static ShareManage self = null;
        public static ShareManage Self
        {
            get
            {
                if (self == null)
                {
                    self = new ShareManage();
                }
                return self;
            }
        }
        #endregion

        public IGameShare CurrGameShare;

        /// <summary>
        /// type 3战绩截图；scene 0好友，1朋友圈
        /// </summary>
        public static void OnClickShare(int type, int scene)
        {
            // The view is shown before ShareService is called so it can be part of the shared
            // screen, and it is hidden only afterwards.
            Self.CurrGameShare.ShowShare(0);
            ShareService.ShareScreen(type, scene);
            Self.CurrGameShare.HideShare(0);
        }
    }
}
