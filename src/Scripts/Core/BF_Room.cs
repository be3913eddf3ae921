/*
 * Holds the current room's fields, which HallMsg overwrites in place when a room-entry message
 * arrives.
 */
namespace telrelia
{
    /// <summary>
    /// 当前房间
    /// </summary>
    public class BF_Room
    {
        public int bfid;
        public int bfidx;
        public sbyte fangzb;
        public int dijin;
        public int currju;
        public int maxju;
    }
}
