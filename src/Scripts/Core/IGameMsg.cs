/*
 * Defines the handler that MessageManage calls for every message with main command 4.
 */
namespace telrelia
{
    /// <summary>
    /// 游戏消息（主命令4）的处理者
    /// </summary>
    public interface IGameMsg
    {
        void DealMsg_4_x(MessageDate msg);
    }
}
