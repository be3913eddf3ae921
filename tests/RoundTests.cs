/*
 * Drives a scripted table session through HostSession.Run, which takes the setup steps to replay
 * and a newline-separated script of srv messages, clicks, waits, expect lines and show dumps, then
 * searches the echoed output. Most assertions read a show dump found with HostSession.After. When
 * a test prints more than one dump, the output is first cut at a later command. The tests follow
 * one round: the deal, a draw and discard, a peng and the chi choice on a discard, and an an gang
 * with its replacement tile.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>A round at the table: the deal, drawing and discarding, claims and gangs.</summary>
    public class RoundTests
    {
        /// <summary>
        /// Setup steps shared by the tests that start from a dealt hand. The deal test replays only
        /// the first three and sends the deal itself.
        /// </summary>
        static readonly string[] Dealt = { "login", "room", "seated", "dealt" };
        /// <summary>
        /// Prefix of my hand's line in a show dump. The tiles follow it in display order, so
        /// assertions match the whole hand line, newline included.
        /// </summary>
        const string Hand0 = "GameRunObj/root/keyPoint/tHands0 tiles: ";

        [Fact]
        public void TheDealStandsMyHandSortedAndTheOthersFaceDown()
        {
            // The deal is replayed by concatenating the dealt step's session text after an srv 4 1
            // message, so the show dump reflects it.
            string output = HostSession.Run(new[] { "login", "room", "seated" }, "srv 4 1 b:2 b:20\n" + HostSession.Session("dealt") + "\nshow");
            Assert.Contains("client 4_10 00", output);
            Assert.Contains("sound begin", output);
            string screen = HostSession.After(output, "> show");
            Assert.Contains(Hand0 + "32 32 21 21 21 21 11 12 14 15 1 1 5\n", screen);
            // The player with the dealer mark (userInfo/1) holds 14 face-down tiles and the others
            // 13, so 13+14+13+13 = 53 tiles were dealt.
            Assert.Contains("tHands1 tiles: v v v v v v v v v v v v v v\n", screen);
            Assert.Contains("tHands3 tiles: v v v v v v v v v v v v v\n", screen);
            Assert.Contains("GameRunObj/root/desk/saizi/sz0 [sz3]", screen);
            Assert.Contains("GameRunObj/root/desk/saizi/sz1 [sz4]", screen);
            Assert.Contains("UIRoot/dand_user/root/userInfo/1/user/sp_zhuang ()", screen);
            Assert.DoesNotContain("sp_begin", screen);
            Assert.Contains("UIRoot/game_Main/root/lb_ju \"第1/8局\"", screen);
            // 136 less the 53 dealt
            int wall = 0;
            foreach (string line in screen.Split('\n'))
            {
                // Each wall segment prints as a /kp tiles line. The text after "tiles: " (7
                // characters) is split on spaces, giving one entry per tile.
                if (line.Contains("/kp tiles: ")) wall += line.Substring(line.IndexOf("tiles: ") + 7).Split(' ').Length;
            }
            Assert.Equal(83, wall);
        }

        [Fact]
        public void DrawAndDiscard()
        {
            string output = HostSession.Run(Dealt,
                "click GameRunObj/root/keyPoint/tHands0/~0\n" +
                "srv 4 20 b:3 b:1 b:0 s:53 s:82\nsrv 4 21 b:3 b:3 b:5 s:0 b:0\nexpect 4 21\n" +
                "srv 4 20 b:0 b:1 b:40 s:54 s:81\nwait 0.5\nclick GameRunObj/root/keyPoint/tHands0/~12\nshow\n" +
                "click GameRunObj/root/keyPoint/tHands0/~12\nexpect 4 21\nwait 1\nshow");
            // the click before my turn sent nothing; west's 5 is no use to me: a pass
            Assert.Contains("client 4_21 001400000000", output.Substring(0, output.IndexOf("> srv 4 20 b:0")));
            // Cutting at the last click keeps the dump taken after the second click out of the
            // text searched. This reads the state after the draw and the first click on ~12.
            string picked = HostSession.After(output.Substring(0, output.LastIndexOf("> click")), "> show");
            // Index 12 is the 5 at the end of the sorted hand. The first click leaves it in the
            // hand with a mark, and the drawn 40 sits apart at the end.
            Assert.Contains(Hand0 + "32 32 21 21 21 21 11 12 14 15 1 1 5^ 40\n", picked);
            Assert.Contains("tDachu3 tiles: 5s\n", picked);
            // The tiles-left label takes the last field of the latest draw message, s:81 here.
            Assert.Contains("Lb_leftpai \"81\"", picked);
            Assert.Contains("GameRunObj/root/desk/light/light0 [light0]", picked);
            Assert.Contains("tHands3 tiles: v v v v v v v v v v v v v\n", picked);
            // The second click on the same tile is what sends the discard.
            Assert.Contains("client 4_21 000305000000", output);
            string after = HostSession.After(output, "> show");
            Assert.Contains("tDachu0 tiles: 5\n", after);
            // Once the 5 is gone, the 40 is sorted into the hand, leaving 13 tiles.
            Assert.Contains(Hand0 + "32 32 40 21 21 21 21 11 12 14 15 1 1\n", after);
        }

        [Fact]
        public void PengAndTheChoiceOfChiOnTheDiscardsOfThePlayerBeforeMe()
        {
            string output = HostSession.Run(Dealt,
                "srv 4 20 b:3 b:1 b:0 s:53 s:82\nsrv 4 21 b:3 b:3 b:32 s:0 b:0\nwait 0.5\nshow UIRoot/dand_uiGameOper\n" +
                "click UIRoot/dand_uiGameOper/left/btns/Grid/1\nexpect 4 21\nsrv 4 21 b:0 b:7 b:32 s:0 b:3\nwait 1\nshow\n" +
                "click GameRunObj/root/keyPoint/tHands0/~10\nclick GameRunObj/root/keyPoint/tHands0/~10\nexpect 4 21\nsrv 4 21 b:0 b:3 b:5 s:0 b:0\n" +
                "srv 4 20 b:1 b:1 b:0 s:54 s:81\nsrv 4 21 b:1 b:3 b:2 s:0 b:0\n" +
                "srv 4 20 b:2 b:1 b:0 s:55 s:80\nsrv 4 21 b:2 b:3 b:3 s:0 b:0\n" +
                "srv 4 20 b:3 b:1 b:0 s:56 s:79\nsrv 4 21 b:3 b:3 b:13 s:0 b:0\nwait 0.5\n" +
                "click UIRoot/dand_uiGameOper/left/btns/Grid/0\nshow UIRoot/dand_uiGameOper\n" +
                "click UIRoot/dand_uiGameOper/left/btns/Grid/5\nclick UIRoot/dand_uiGameOper/left/btns/Grid/5\nexpect 4 21");
            // Cut before the click on Grid/1, so the dump read is the one taken while the offer on
            // seat 3's 32 is open.
            string buttons = HostSession.After(output.Substring(0, output.IndexOf("> click UIRoot/dand_uiGameOper/left/btns/Grid/1")), "> show");
            Assert.Contains("left/btns/Grid/1 (button)", buttons);
            Assert.Contains("left/btns/Grid/5 (button)", buttons);
            // Grid/0, which later opens the chi choice, stays hidden for the 32.
            Assert.DoesNotContain("Grid/0", buttons);
            Assert.Contains("sound btnChi", output);
            // PENG on 32
            Assert.Contains("client 4_21 000720000000", output);
            // Cut before the first hand click, so the dump read is the one after the server
            // confirms the peng (srv 4 21 b:0 b:7).
            string peng = HostSession.After(output.Substring(0, output.IndexOf("> click GameRunObj")), "> show");
            Assert.Contains("tCpg0 tiles: 32 32 32\n", peng);
            // The claimed tile leaves seat 3's discard row.
            Assert.DoesNotContain("tDachu3", peng);
            Assert.Contains("croot/effPos/pos0/Peng [Peng]", peng);
            // 13 tiles less the two 32s moved into the set leaves 11.
            Assert.Contains(Hand0 + "21 21 21 21 11 12 14 15 1 1 5\n", peng);
            // my own checks again: the an gang of 21
            Assert.Contains("left/btns/Grid/2 (button)", peng);
            // Clicking ~10 twice discards the 5, now at index 10, and sends the same message as
            // the 5 discarded in DrawAndDiscard.
            Assert.Contains("client 4_21 000305000000", output);
            // three chi to choose from: 11 12 13, 12 13 14, 13 14 15
            string choice = HostSession.After(output, "> show");
            Assert.Contains("operpais/anchor/root/0 [11]", choice);
            Assert.Contains("operpais/anchor/root/6 [14]", choice);
            Assert.Contains("operpais/anchor/root/10 [15]", choice);
            // No entry at root/12, so the choice holds no more than the three sets.
            Assert.DoesNotContain("root/12 ", choice);
            // the first pass closes the choice, the second passes
            Assert.Contains("client 4_21 001400000000", output.Substring(output.LastIndexOf("> show")));
        }

        [Fact]
        public void AnGangShowsTheSetAndTakesTheReplacement()
        {
            string output = HostSession.Run(Dealt,
                "srv 4 20 b:0 b:1 b:40 s:53 s:82\nwait 0.5\nclick UIRoot/dand_uiGameOper/left/btns/Grid/2\nexpect 4 21\n" +
                "srv 4 21 b:0 b:10 b:21 s:0 b:0\nsrv 4 20 b:0 b:10 b:33 s:135 s:80\nwait 1\nshow");
            // Clicking Grid/2 right after drawing 40 sends the gang on the four 21s.
            Assert.Contains("client 4_21 000A15000000", output);
            Assert.Contains("sound gangpai", output);
            string after = HostSession.After(output, "> show");
            // Three of the four tiles of the concealed set are shown face down.
            Assert.Contains("tCpg0 tiles: v 21 v v\n", after);
            // 13 tiles plus the drawn 40 is 14. Removing the four 21s leaves 10, and the
            // replacement 33 from the b:10 draw message makes 11.
            Assert.Contains(Hand0 + "32 32 40 11 12 14 15 1 1 5 33\n", after);
            Assert.Contains("croot/effPos/pos0/Gang [Gang]", after);
            // Taken from the replacement draw's s:80.
            Assert.Contains("Lb_leftpai \"80\"", after);
        }
    }
}
