// Stand-in for the remote head images: they are not fetched here, a head is a blank texture named after thead.
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 头像：远程图片在这里不下载，贴图是以thead命名的空白图
    /// </summary>
    public class StreamHelper
    {
        #region Singleton
        private StreamHelper()
        {
        }

        static StreamHelper self = null;
        public static StreamHelper Self
        {
            get
            {
                if (self == null)
                {
                    self = new StreamHelper();
                }
                return self;
            }
        }
        #endregion

        public void SetHeadImg(UITexture texture, GameUserInfo user)
        {
            SetHeadImg(texture, user.thead);
        }

        public void SetHeadImg(UITexture texture, user_Record user)
        {
            SetHeadImg(texture, user.thead);
        }

        private void SetHeadImg(UITexture texture, string thead)
        {
            Texture head = new Texture();
            head.name = thead;
            texture.mainTexture = head;
        }
    }
}
