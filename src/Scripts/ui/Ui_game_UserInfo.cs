/*
 * Player card. Show(uid) looks the user up in GlobalData, fills head, nick, ID and IP, and only
 * then displays the form, so the card is complete when it appears.
 */
using System.Net;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 玩家名片：昵称、ID和IP
    /// </summary>
    public class Ui_game_UserInfo : UIBase
    {
        #region 
        private static Ui_game_UserInfo self = null;
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }
        public static Ui_game_UserInfo Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_game_UserInfo();
                    self.LoadGame();
                }
                return self;
            }
        }
        #endregion

        private UITexture texture_head;
        private UILabel lb_nick;
        private UILabel lb_id;
        private UILabel lb_ip;

        protected override void LoadGame()
        {
            formName = "game_UserInfo";
            base.LoadGame();
            texture_head = TranSelf.FindChild("root/texture_head").GetComponent<UITexture>();
            lb_nick = TranSelf.FindChild("root/lb_nick").GetComponent<UILabel>();
            lb_id = TranSelf.FindChild("root/lb_id").GetComponent<UILabel>();
            lb_ip = TranSelf.FindChild("root/lb_ip").GetComponent<UILabel>();
        }

        public void Show(int uid)
        {
            // The result is used directly, so uid must belong to a player GlobalData knows.
            GameUserInfo info = GlobalData.Self.GetGameUser(uid);
            StreamHelper.Self.SetHeadImg(texture_head, info);
            lb_nick.text = info.nick;
            lb_id.text = "ID:" + info.uid;
            // The uint cast keeps a negative int from becoming a negative long, which IPAddress
            // rejects. The lowest byte prints first, so ip 0x0100007F shows as 127.0.0.1.
            lb_ip.text = "IP:" + new IPAddress((uint)info.ip);
            base.Show();
        }
    }
}
