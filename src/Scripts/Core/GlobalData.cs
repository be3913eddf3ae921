/*
 * Holds the process-wide client state: the settings read from JSON, the login user, the current
 * room, the received room records and the hall event callbacks. HallMsg writes the room and record
 * data and invokes the events. The UI assigns the callbacks, and each one is invoked with ?. so an
 * unset callback is skipped. LoadSettings should run before any login, because AskLoginGame sends
 * LoginUserInfo.uid.
 */
using System;
using System.IO;
using LitJson;

namespace telrelia
{
    /// <summary>
    /// 全局数据：设置、登录用户、当前房间、战绩和大厅事件
    /// </summary>
    public class GlobalData
    {
        #region Singleton
        private GlobalData()
        {
        }

        static GlobalData self = null;
        public static GlobalData Self
        {
            get
            {
                if (self == null)
                {
                    self = new GlobalData();
                }
                return self;
            }
        }
        #endregion

        public SettingConfig settingConfig = new SettingConfig();
        public GameUserInfo LoginUserInfo = new GameUserInfo();
        public BF_Room CurrBf_Room = new BF_Room();
        public BF_RecordList CurrRecordArr = new BF_RecordList();
        public bool IsReplay;

        /// <summary>
        /// Shortcut to the id of the current room; it reads CurrBf_Room, which HallMsg overwrites
        /// when a room is entered.
        /// </summary>
        public int currBF_id
        {
            get { return CurrBf_Room.bfid; }
        }

        #region 事件
        public Action<int> Event_Login;
        public Action<int> Event_EnterRoom;
        public Action<int> Event_OutRoom;
        public Action<int> Event_NextBegin;
        public Action<string> Event_IndeskErr;
        public Action<Msg_3_39> Event_OverRoom;
        public Action<Msg_3_40> Event_OverRoomRequest;
        public Action<int> GameMainBtnClick;
        #endregion

        /// <summary>
        /// 读设置：服务器地址和登录用户
        /// </summary>
        public void LoadSettings(string path)
        {
            // A missing file or bad JSON throws here before LoginUserInfo is replaced, so the old
            // user stays in place.
            settingConfig = JsonMapper.ToObject<SettingConfig>(File.ReadAllText(path));
            // A new object is built, so jifen, readyState and netState return to their defaults.
            // Any reference held to the previous login user no longer sees updates.
            LoginUserInfo = new GameUserInfo();
            LoginUserInfo.uid = settingConfig.uid;
            LoginUserInfo.nick = settingConfig.nick;
            LoginUserInfo.tsex = settingConfig.tsex;
            LoginUserInfo.thead = settingConfig.thead;
            LoginUserInfo.ip = settingConfig.ip;
        }

        /// <summary>
        /// 坐着的玩家，不在座时为登录用户
        /// </summary>
        public GameUserInfo GetGameUser(int uid)
        {
            foreach (GameUserInfo user in DeskHelper.Self.PlayerArr)
            {
                if (user != null && user.uid == uid)
                {
                    return user;
                }
            }
            // Any uid that no seated player has also falls back to the login user, including the
            // uid of a player who is not seated.
            return LoginUserInfo;
        }
    }
}
