/*
 * Seat-picker panel for joining a table, with one button per seat (sp_site0..3) shown only while
 * that seat is empty and the local player has no seat. It is a lazily created singleton that
 * refreshes on DeskHelper seat join and leave events. Clicking a button hides the panel and then
 * sends a seat request through HallMsg. The exception is when the room's fangzb is 1 and a seated
 * player has the same ip value as the local user: then it shows a tip and reopens the panel
 * instead.
 */
using UnityEngine;

namespace telrelia
{
    public class Ui_dand_Indesk : UIBase
    {
        private GameObject[] obj_site = new GameObject[4];

        /// <summary>
        /// Created on first access to Self. StaticHide does nothing before that.
        /// </summary>
        private static Ui_dand_Indesk self = null;

        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }

        public static Ui_dand_Indesk Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_dand_Indesk();
                    self.LoadGame();
                }
                return self;
            }
        }

        /// <summary>
        /// Subscribes to seat changes and wires the four seat buttons, found under root by name.
        /// Those names are what OnClick_Site switches on.
        /// </summary>
        protected override void LoadGame()
        {
            formName = "dand_Indesk";
            base.LoadGame();
            DeskHelper.Self.PlayerChanged += event_PlayerChanged;
            for (int i = 0; i < obj_site.Length; i++)
            {
                obj_site[i] = TranSelf.FindChild("root/sp_site" + i).gameObject;
                UIEventListener.Get(obj_site[i]).onClick = OnClick_Site;
            }
        }

        /// <summary>
        /// Both join and leave events rebuild the buttons, and other event types are ignored.
        /// </summary>
        void event_PlayerChanged(sbyte site, Desk_Event type)
        {
            if (type == Desk_Event.Indesk)
            {
                ShowSite();
            }
            else if (type == Desk_Event.OutDesk)
            {
                ShowSite();
            }
        }

        /// <summary>
        /// The panel hides before the request is sent. InSite shows it again if the seat is refused
        /// locally.
        /// </summary>
        void OnClick_Site(GameObject go)
        {
            Hide();
            switch (go.name)
            {
                case "sp_site0"://东
                    {
                        InSite(0);
                        break;
                    }
                case "sp_site1"://南
                    {
                        InSite(1);
                        break;
                    }
                case "sp_site2"://西
                    {
                        InSite(2);
                        break;
                    }
                case "sp_site3"://北
                    {
                        InSite(3);
                        break;
                    }
            }
        }


        /// <summary>
        /// The ip check runs only when fangzb is 1, and a match with any seated player blocks the
        /// request.
        /// </summary>
        void InSite(int site)
        {
            bool shouldAlert = false;

            if (GlobalData.Self.CurrBf_Room.fangzb == 1)
            {
                int myW = GlobalData.Self.GetGameUser(GlobalData.Self.LoginUserInfo.uid).ip;
                foreach (GameUserInfo user in DeskHelper.Self.PlayerArr)
                {
                    if (user != null && user.ip == myW)
                    {
                        shouldAlert = true;
                        break;
                    }
                }
            }

            if (shouldAlert)
            {
                Ui_hall_Tip.Self.Show("IP相似或地理位置太近的玩家无法进入同一个牌桌。", string.Empty, 1, null, "确定", "取消");
                Show();
            }
            else
            {
                HallMsg.Self.send_3_34(GlobalData.Self.CurrBf_Room.bfid, GlobalData.Self.CurrBf_Room.bfidx, site);
            }
        }

        /// <summary>
        /// Hides the whole panel once the local player has a seat (MySite above -1). Otherwise only
        /// empty seats get a visible button.
        /// </summary>
        void ShowSite()
        {
            if (DeskHelper.Self.MySite > -1)
            {
                Hide();
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                if (DeskHelper.Self.PlayerArr[i] == null)
                {
                    obj_site[i].SetActive(true);
                }
                else
                {
                    obj_site[i].SetActive(false);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            ShowSite();
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
}
