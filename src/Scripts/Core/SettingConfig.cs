/*
 * Holds the startup settings. VelnetraSDK.Start reads host and port from the copy loaded into
 * GlobalData to connect to the game server.
 */
namespace telrelia
{
    /// <summary>
    /// settings.json：游戏服务器、登录用户（登录服务的替身）和出牌方式
    /// </summary>
    public class SettingConfig
    {
        public string host = "127.0.0.1";
        public int port;
        public int uid;
        public string nick = string.Empty;
        public string tsex = "0";
        public string thead = string.Empty;
        public int ip;
        /// <summary>
        /// 0：第一次点击选牌，第二次出牌；1：点击即出牌
        /// </summary>
        public int chupai;
    }
}
