using Xunit;

namespace Game.Tests
{
    /// <summary>A player who comes back into a running or a finished round.</summary>
    public class ReconnectTests
    {
        [Fact]
        public void BackIntoARunningRoundOffersMyOwnOptionsAgain()
        {
            // The wait lets the reconnect data lay out the table before the show.
            string output = HostSession.Run(new[] { "login", "room", "seated", "back_running" }, "wait 0.5\nshow");
            string screen = HostSession.After(output, "> show");
            Assert.Contains("UIRoot/game_Main/root/lb_ju \"第2/8局\"", screen);
            Assert.Contains("UIRoot/dand_user/root/userInfo/1/user/sp_zhuang ()", screen);
            Assert.Contains("GameRunObj/root/desk/saizi/sz1 [sz4]", screen);
            Assert.Contains("Lb_leftpai \"79\"", screen);
            // my hand sorted with the drawn 40 apart, the others' counts
            Assert.Contains("tHands0 tiles: 32 32 21 21 21 21 11 12 14 15 1 1 5 40\n", screen);
            // Seat 1's four an-gang tiles lie in tCpg1, so only ten stand in its hand.
            Assert.Contains("tHands1 tiles: v v v v v v v v v v\n", screen);
            Assert.Contains("tHands2 tiles: v v v v v v v v v v v v v\n", screen);
            // south's an gang face down, west's ting discard face down
            Assert.Contains("tCpg1 tiles: v v v v\n", screen);
            Assert.Contains("tDachu1 tiles: 2\n", screen);
            Assert.Contains("tDachu2 tiles: v\n", screen);
            Assert.Contains("tDachu3 tiles: 4\n", screen);
            Assert.Contains("GameRunObj/root/desk/light/light0 [light0]", screen);
            // curropt 1: the an gang of 21 is offered again
            Assert.Contains("left/btns/Grid/2 (button)", screen);
        }

        [Fact]
        public void BackAfterTheRoundEndedLaysTheHandsDown()
        {
            string output = HostSession.Run(new[] { "login", "room", "seated", "back_over" }, "wait 1\nshow");
            string screen = HostSession.After(output, "> show");
            // Once the round is over my hand is laid down face up, with the 2 where the drawn tile
            // stands.
            Assert.Contains("tHands0 tiles: 32 32 21 21 21 21 11 12 14 15 1 1 5 2\n", screen);
            Assert.Contains("tHands1 tiles: 2 2 2 2 2 2 2 2 2 6\n", screen);
            Assert.Contains("tHands3 tiles: 4 4 4 4 4 4 4 4 4 4 4 4 4\n", screen);
            // South's gang now shows one tile face up.
            Assert.Contains("tCpg1 tiles: v 9 v v\n", screen);
            // the rest of the wall on the discards from the seat after mine
            Assert.Contains("tDachu1 tiles: 7u\n", screen);
            Assert.Contains("tDachu2 tiles: 8u\n", screen);
            Assert.Contains("tDachu3 tiles: 9u\n", screen);
            Assert.Contains("sound daopai", output);
            // The wall count is gone once the round has ended.
            Assert.DoesNotContain("Lb_leftpai", screen);
            // curropt 60 and I am not ready
            Assert.Contains("UIRoot/game_Main/root/btn_next [btn_next]", screen);
        }
    }
}
