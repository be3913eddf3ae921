/*
 * Holds one player's profile and table state. HallMsg fills uid, nick, tsex and jifen when the
 * player takes a seat and fills thead and ip from the player-details reply. DeskHelper's setters
 * update jifen and the two state fields.
 */
namespace telrelia
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public class GameUserInfo
    {
        public int uid;
        public string nick = string.Empty;
        /// <summary>
        /// "0"男
        /// </summary>
        public string tsex = "0";
        public string thead = string.Empty;
        public int ip;
        public int jifen;
        public ReadyState readyState = ReadyState.normal;
        public PlayerNetState netState = PlayerNetState.Online;
    }
}
