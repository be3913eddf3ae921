/*
 * Defines replay of one round, picked by room id as a string and by round number.
 */
namespace telrelia
{
    /// <summary>
    /// 回放一局
    /// </summary>
    public interface IGameReplay
    {
        void Replayer(string callBfid, int callcurrju);
    }
}
