/*
 * Keeps the four seats of the current table and reports every change through the PlayerChanged
 * event. HallMsg fills and clears the seats as messages arrive. The setters here change one field
 * of a seated player and then raise the event with the matching Desk_Event, so listeners redraw
 * only that part. A site is used directly as an index into PlayerArr, so every caller must pass 0
 * to 3.
 */
using System;

namespace telrelia
{
    /// <summary>
    /// 牌桌上的座位和玩家
    /// </summary>
    public class DeskHelper
    {
        #region Singleton
        private DeskHelper()
        {
        }

        static DeskHelper self = null;
        /// <summary>
        /// Creates and initialises the instance on first access, so calling LoadGame beforehand is
        /// optional.
        /// </summary>
        public static DeskHelper Self
        {
            get
            {
                if (self == null)
                {
                    LoadGame();
                }
                return self;
            }
        }

        public static void LoadGame()
        {
            if (self == null)
            {
                self = new DeskHelper();
                self.Init();
            }
        }
        #endregion

        /// <summary>
        /// A value of -1 means the login user is not seated. HallMsg sets this when an entering
        /// player's uid matches the login uid.
        /// </summary>
        public sbyte MySite = -1;
        public sbyte CurrViewSite = 0;
        public sbyte ZhuangSite = -1;
        public bool IsGameBegin;
        /// <summary>
        /// Each slot is indexed by site and is null while that seat is empty.
        /// </summary>
        public GameUserInfo[] PlayerArr = new GameUserInfo[4];

        public event Action<sbyte, Desk_Event> PlayerChanged;

        /// <summary>
        /// Clears the seats, MySite and ZhuangSite. CurrViewSite and IsGameBegin keep their values.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerArr[i] = null;
            }
            MySite = -1;
            ZhuangSite = -1;
        }

        /// <summary>
        /// The null check lets changes be reported safely while nobody is subscribed.
        /// </summary>
        public void OnPlayerChanged(sbyte site, Desk_Event type)
        {
            if (PlayerChanged != null)
            {
                PlayerChanged(site, type);
            }
        }

        /// <summary>
        /// An empty seat is ignored and no event fires. The two setters below follow the same rule.
        /// </summary>
        public void SetReadyState(sbyte site, ReadyState state)
        {
            if (PlayerArr[site] != null)
            {
                PlayerArr[site].readyState = state;
                OnPlayerChanged(site, Desk_Event.ReadyState);
            }
        }

        public void SetNetState(sbyte site, PlayerNetState state)
        {
            if (PlayerArr[site] != null)
            {
                PlayerArr[site].netState = state;
                OnPlayerChanged(site, Desk_Event.NetState);
            }
        }

        public void SetJifen(sbyte site, int jifen)
        {
            if (PlayerArr[site] != null)
            {
                PlayerArr[site].jifen = jifen;
                OnPlayerChanged(site, Desk_Event.Score);
            }
        }
    }
}
