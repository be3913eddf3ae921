/*
 * One prompt form reused for every message. Show fills the texts, shows the cancel button only for
 * type 2, and stores the callback, replacing any earlier one. Both buttons go through OnClick_btn.
 * With a callback the form stays open and the callback must close it; without one, either button
 * just hides it.
 */
using System;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 提示框：type 1一个按钮，2两个按钮；点击回调1（确定）或2（取消），没有回调时关闭
    /// </summary>
    public class Ui_hall_Tip : UIBase
    {
        #region 
        private static Ui_hall_Tip self = null;
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_hall_Tip Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_hall_Tip();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        private UILabel lb_title;
        private UILabel lb_text;
        private GameObject btn_ok;
        private GameObject btn_cancel;
        private UILabel lb_ok;
        private UILabel lb_cancel;
        private Action<int> callBack;

        protected override void LoadGame()
        {
            formName = "hall_Tip";
            base.LoadGame();
            lb_title = TranSelf.FindChild("root/lb_title").GetComponent<UILabel>();
            lb_text = TranSelf.FindChild("root/lb_text").GetComponent<UILabel>();
            btn_ok = TranSelf.FindChild("root/btn_ok").gameObject;
            lb_ok = TranSelf.FindChild("root/btn_ok/lb").GetComponent<UILabel>();
            // Each lambda fixes its own value, so ok always reports 1 and cancel 2.
            UIEventListener.Get(btn_ok).onClick = go => OnClick_btn(1);
            btn_cancel = TranSelf.FindChild("root/btn_cancel").gameObject;
            lb_cancel = TranSelf.FindChild("root/btn_cancel/lb").GetComponent<UILabel>();
            UIEventListener.Get(btn_cancel).onClick = go => OnClick_btn(2);
        }

        private void OnClick_btn(int val)
        {
            if (callBack != null)
            {
                callBack(val);
            }
            else
            {
                Hide();
            }
        }

        public void Show(string text, int type, Action<int> call)
        {
            // Short form with an empty title and the captions 确定 and 取消.
            Show(text, string.Empty, type, call, "确定", "取消");
        }

        public void Show(string text, string title, int type, Action<int> call, string okText, string cancelText)
        {
            base.Show();
            lb_text.text = text;
            lb_title.text = title;
            lb_ok.text = okText;
            lb_cancel.text = cancelText;
            // Any type other than 2, such as 1 or 0, hides cancel and leaves only ok.
            btn_cancel.SetActive(type == 2);
            // Passing null makes the buttons simply close the tip, and the previous callback is
            // dropped in either case.
            callBack = call;
        }
    }
}
