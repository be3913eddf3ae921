/*
 * Replays a recorded round through the host from the login and replay_record preludes. It checks
 * the screen at set points by cutting the output before a later command's echo and taking the last
 * show printed before that cut. The waits add up, so each snapshot belongs to a fixed time into
 * the replay.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Replay a recorded round from the hall's record screen.</summary>
    public class ReplayTests
    {
        /// <summary>
        /// These preludes run before each test's commands, in this order.
        /// </summary>
        static readonly string[] Recorded = { "login", "replay_record" };

        [Fact]
        public void ReplayARoundFromTheDealToTheEnd()
        {
            // The waits add up: the keyPoint snapshot is taken 9 s after the replay starts,
            // tHands2 at 10.4 s, tHands1 at 14.8 s and the final show at 23 s.
            string output = HostSession.Run(Recorded, "replay 200001 3\nshow UIRoot\nwait 9\nshow GameRunObj/root/keyPoint\nwait 1.4\nshow GameRunObj/root/keyPoint/tHands2\n" +
                "wait 4.4\nshow GameRunObj/root/keyPoint/tHands1\nwait 8.2\nshow");
            // Cutting at the echo of wait 9 leaves show UIRoot, taken just after replay, as the
            // last show.
            string header = HostSession.After(output.Substring(0, output.IndexOf("> wait 9")), "> show");
            Assert.Contains("UIRoot/game_Main/root/lb_replay \"回放 房号123456\"", header);
            Assert.Contains("UIRoot/game_Main/root/lb_ju \"第3/8局\"", header);
            Assert.Contains("UIRoot/game_Replaypause/root/btn_pause [btn_pause]", header);
            Assert.Contains("userInfo/1/user/lb_name \"南风\"", header);
            Assert.Contains("userInfo/1/user/lb_fen \"100\"", header);
            Assert.Contains("userInfo/1/user/sp_zhuang ()", header);
            // the recorded hands face up, south's first discard
            string dealt = HostSession.After(output.Substring(0, output.IndexOf("> wait 1.4")), "> show");
            Assert.Contains("tHands0 tiles: 32 32 21 22 23 10 11 12 13 13 13 1 1\n", dealt);
            Assert.Contains("tHands3 tiles: 4 4 4 4 4 4 4 4 4 4 4 4 4\n", dealt);
            Assert.Contains("tDachu1 tiles: 5\n", dealt);
            Assert.Contains("sound begin", output);
            Assert.Contains("sound 1_2_0_5", output);
            // the others' draws stand in their hands until they let them go
            Assert.Contains("tHands2 tiles: 3 3 3 3 3 3 3 3 3 3 3 3 3 32\n", HostSession.After(output, "> show GameRunObj/root/keyPoint/tHands2"));
            Assert.Contains("tHands1 tiles: 33 34 35 24 25 26 15 15 15 16 17 18 5 1\n", HostSession.After(output, "> show GameRunObj/root/keyPoint/tHands1"));
            // the peng, the ting, west's false hu, then the hu and the score
            Assert.Contains("sound 1_8_0_52", output);
            Assert.Contains("sound 1_8_0_60", output);
            Assert.Contains("sound 1_8_0_54", output);
            Assert.Contains("sound getcoin2", output);
            // With no later show, the final full show holds the end of the round.
            string end = HostSession.After(output, "> show");
            Assert.Contains("tCpg0 tiles: 32 32 32\n", end);
            Assert.Contains("tHands0 tiles: 21 22 23 10 11 12 13 13 13 1 1\n", end);
            Assert.Contains("tHands1 tiles: 33 34 35 24 25 26 15 15 15 16 17 18 5\n", end);
            Assert.Contains("tHands2 tiles: 3 3 3 3 3 3 3 3 3 3 3 3 3\n", end);
            // Seat 0 goes from 100 to 130 and seat 1 from 100 to 70, so 30 points moved between
            // them.
            Assert.Contains("userInfo/0/user/lb_fen \"130\"", end);
            Assert.Contains("userInfo/1/user/lb_fen \"70\"", end);
            // the rest of the wall on the discards, then the end's effect
            Assert.Contains("tDachu0 tiles: v 7u\n", end);
            Assert.Contains("tDachu1 tiles: 5 8u\n", end);
            Assert.Contains("sound daopai", output);
            Assert.Contains("croot/effPos/pos0/Huang [Huang]", end);
        }

        [Fact]
        public void PauseHoldsTheReplayAndBackLeavesIt()
        {
            string output = HostSession.Run(Recorded,
                "replay 200001 3\nwait 9\nclick UIRoot/game_Replaypause/root/btn_pause\nshow UIRoot/game_Replaypause\nshow GameRunObj/root/keyPoint\nwait 5\nshow GameRunObj/root/keyPoint\n" +
                "click UIRoot/game_Replaypause/root/btn_pause\nwait 3\nshow GameRunObj/root/keyPoint\nclick UIRoot/game_Replaypause/root/btn_back\nwait 10\nshow UIRoot");
            // This is the keyPoint snapshot taken right after pause, the last show before the wait
            // 5 echo.
            string paused = HostSession.After(output.Substring(0, output.IndexOf("> wait 5")), "> show");
            // LastIndexOf picks the second pause click, which resumes play. So this is the
            // snapshot after five paused seconds.
            string held = HostSession.After(output.Substring(0, output.LastIndexOf("> click UIRoot/game_Replaypause/root/btn_pause")), "> show");
            // south's hand may still be sorting; the rest stands
            System.Func<string, string> standing = screen => string.Join("\n", System.Array.FindAll(screen.Split('\n'), l => l.Contains("tiles") && !l.Contains("tHands1")));
            // Equal snapshots mean nothing on the table changed during the five seconds of pause.
            Assert.Equal(standing(paused), standing(held));
            Assert.Contains("btn_pause [btn_play]", output);
            // This snapshot is taken after 3 s of play once resumed, 12 s of replay in all, and
            // the peng is already down.
            string resumed = HostSession.After(output.Substring(0, output.IndexOf("> click UIRoot/game_Replaypause/root/btn_back")), "> show");
            Assert.Contains("tCpg0 tiles: 32 32 32\n", resumed);
            // nothing more is played after leaving
            string left = output.Substring(output.IndexOf("> click UIRoot/game_Replaypause/root/btn_back"));
            Assert.DoesNotContain("sound", left);
            Assert.Equal("UIRoot/hall_main/bg [hall_main]", HostSession.After(output, "> show").Split('\n')[1].Trim());
        }
    }
}
