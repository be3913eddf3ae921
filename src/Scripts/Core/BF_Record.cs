/*
 * Holds one room's record data: room fields, per-player results keyed by uid and per-round replay
 * bytes keyed by round number. HallMsg fills it by mapping a JSON string onto this class, so the
 * field names must match that JSON's keys.
 */
using System.Collections.Generic;

namespace telrelia
{
    /// <summary>
    /// 一个房间的战绩
    /// </summary>
    public class BF_Record
    {
        public int bfpwd;
        public string hostnick = string.Empty;
        public int paytype;
        public int dijin;
        public int currju;
        public int rule2;
        /// <summary>
        /// 玩家，按uid
        /// </summary>
        public Dictionary<string, user_Record> uarr = new Dictionary<string, user_Record>();
        /// <summary>
        /// 每局的回放数据，按局数
        /// </summary>
        public Dictionary<int, byte[]> replayData = new Dictionary<int, byte[]>();
    }
}
