/*
 * Declares the shared enums. These cover the kinds of seat change that DeskHelper reports, player
 * ready and network states, the table's phase, the replay phases, tile highlight colours and tile
 * animation names.
 */
namespace telrelia
{
    /// <summary>
    /// 座位上玩家的变化
    /// </summary>
    public enum Desk_Event
    {
        Indesk,
        OutDesk,
        Thead,
        ReadyState,
        NetState,
        Score
    }

    public enum ReadyState
    {
        normal,
        ready,
        begin
    }

    public enum PlayerNetState
    {
        Online,
        Offline
    }

    /// <summary>
    /// The explicit values 0 to 2 fix the numbers used wherever this state is stored or sent as an
    /// integer.
    /// </summary>
    public enum DeskState
    {
        Free = 0,
        Play = 1,
        Over = 2
    }

    /// <summary>
    /// 回放的运行状态
    /// </summary>
    public enum runStata
    {
        Locked,
        fapai,
        oper,
        daopai,
        end
    }

    public enum MjColor
    {
        normal,
        select,
        active,
        unclick
    }

    public enum MjAni
    {
        mjStandAni,
        mjStandAni1,
        mjStandBigAni,
        mjMoveBeg,
        mjMoveEnd,
        mjDaopai
    }
}
