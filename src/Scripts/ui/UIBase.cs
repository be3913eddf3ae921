/*
 * Base for forms that live under one UIRoot object. LoadGame caches that root in a static field
 * shared by every form, finds the child named by formName and hides it.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 界面基类：界面物体在同一个UI根下，加载后隐藏
    /// </summary>
    public class UIBase
    {
        private static Transform uiRoot;

        protected string formName = string.Empty;
        protected Transform TranSelf;

        protected virtual void LoadGame()
        {
            if (uiRoot == null)
            {
                uiRoot = GameObject.Find("UIRoot").transform;
            }
            // formName must be set before base.LoadGame, since it names the child found here.
            TranSelf = uiRoot.Find(formName);
            TranSelf.gameObject.SetActive(false);
        }

        public bool Visible
        {
            get { return TranSelf.gameObject.activeSelf; }
        }

        public virtual void Show()
        {
            TranSelf.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            TranSelf.gameObject.SetActive(false);
        }
    }
}
