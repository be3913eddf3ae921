/*
 * Table chat message. The effID, from and to fields are sbyte, holding only -128 to 127.
 */
namespace telrelia
{
    /// <summary>
    /// 牌桌聊天：systype 1快捷语，2表情，3互动特效
    /// </summary>
    public class chatData
    {
        public int systype;
        public sbyte effID;
        public sbyte from;
        public sbyte to;
        public string textval = string.Empty;
    }
}
