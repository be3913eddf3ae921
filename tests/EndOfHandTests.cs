/*
 * Drives sessions from dealt presets through HostSession with server frames 4/20, 4/21, 4/22,
 * 4/40, 4/49 and 4/50, clicks and hovers. The tests then check the tiles printed per pile, the
 * effects, the sounds and the frames the client sends back, printed as hex. Each screen state is
 * read by cutting the output at a command marker and taking the show that comes before it.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The end of a hand: ting, hu, the score, the round's end, a drawn game.</summary>
    public class EndOfHandTests
    {
        /// <summary>
        /// Prefix of the printed line for seat 0's hand, so an assert can pin the whole tile list
        /// up to its line end.
        /// </summary>
        const string Hand0 = "GameRunObj/root/keyPoint/tHands0 tiles: ";

        [Fact]
        public void TingLocksTheHandAndDiscardsADrawThatDoesNotWin()
        {
            // Seat 0 draws 40 into a ting-ready hand, which offers the Grid/4 button. Hovering ~13
            // lists the waits before the button is pressed, then two clicks on ~13 send the tile.
            string output = HostSession.Run(new[] { "login", "room", "seated", "dealt_ting" },
                "srv 4 20 b:0 b:1 b:40 s:53 s:82\nwait 0.5\nshow\n" +
                "hover GameRunObj/root/keyPoint/tHands0/~13 1\nshow UIRoot/dand_uiGameOper/bottom\n" +
                "click UIRoot/dand_uiGameOper/left/btns/Grid/4\nshow GameRunObj/root/keyPoint/tHands0\n" +
                "click GameRunObj/root/keyPoint/tHands0/~13\nclick GameRunObj/root/keyPoint/tHands0/~13\nexpect 4 21\n" +
                "srv 4 21 b:0 b:14 b:40 s:0 b:0\nwait 0.5\nshow\nsrv 4 20 b:0 b:1 b:5 s:54 s:81\nwait 1.5");
            string offered = HostSession.After(output.Substring(0, output.IndexOf("> hover")), "> show");
            Assert.Contains("left/btns/Grid/4 (button)", offered);
            // The drawn 40 ends the hand with the ! suffix.
            Assert.Contains(Hand0 + "32 32 21 22 23 10 11 12 13 13 13 1 1 40!\n", offered);
            // the wait on 1, of which two are left
            string waits = HostSession.After(output.Substring(0, output.IndexOf("> click UIRoot/dand_uiGameOper")), "> show");
            Assert.Contains("ctingpais/anchor/Grid/0 [1]", waits);
            Assert.Contains("ctingpais/anchor/Grid/0/num \"2\"", waits);
            Assert.DoesNotContain("Grid/1 ", waits);
            string locked = HostSession.After(output.Substring(0, output.IndexOf("> click GameRunObj")), "> show");
            // After the ting button every tile carries the u suffix, and the drawn 40 also carries
            // ^.
            Assert.Contains(Hand0 + "32u 32u 21u 22u 23u 10u 11u 12u 13u 13u 13u 1u 1u 40^!\n", locked);
            // 000E28000000 is the bytes 00, 0E and 28 followed by three zeros, that is 0, 14 and
            // 40, the same values the server's 4/21 reply carries as b:0 b:14 b:40.
            Assert.Contains("client 4_21 000E28000000", output);
            string ting = HostSession.After(output, "> show");
            Assert.Contains("UIRoot/game_Main/root/sp_ting [ting]", ting);
            Assert.Contains("croot/effPos/pos0/Ting [Ting]", ting);
            Assert.Contains("tDachu0 tiles: v\n", ting);
            Assert.Contains("sound 1_8_0_60", output);
            // the drawn 5 goes by itself at the next tick
            Assert.EndsWith("client 4_21 000305000000\nsound dapai\n", output.Replace("\r", ""));
        }

        [Fact]
        public void HuAsksTheServerFirst()
        {
            // After the draw of 1 the client sends 4/22, and the reply b:0 b:0 leaves no Grid/3
            // button. After seat 3's 4/21 with tile 1 the client asks again, and the reply b:0 b:1
            // offers the button.
            string output = HostSession.Run(new[] { "login", "room", "seated", "dealt_hu" },
                "srv 4 20 b:0 b:1 b:1 s:53 s:82\nexpect 4 22\nsrv 4 22 b:0 b:0\nwait 0.5\nshow UIRoot/dand_uiGameOper\n" +
                "click GameRunObj/root/keyPoint/tHands0/~13\nclick GameRunObj/root/keyPoint/tHands0/~13\nexpect 4 21\nsrv 4 21 b:0 b:3 b:1 s:0 b:0\n" +
                "srv 4 20 b:3 b:1 b:0 s:54 s:81\nsrv 4 21 b:3 b:3 b:1 s:0 b:0\nexpect 4 22\nsrv 4 22 b:0 b:1\nwait 0.5\nshow UIRoot/dand_uiGameOper\n" +
                "click UIRoot/dand_uiGameOper/left/btns/Grid/3\nexpect 4 21\nsrv 4 21 b:0 b:16 b:1 s:0 b:3\nwait 0.5\nshow\nwait 1\nshow");
            // Only the frame's first two bytes, 00 and 01, are pinned here.
            Assert.Contains("client 4_22 0001", output);
            string no = HostSession.After(output.Substring(0, output.IndexOf("> click GameRunObj")), "> show");
            Assert.DoesNotContain("Grid/3", no);
            string yes = HostSession.After(output.Substring(0, output.IndexOf("> click UIRoot/dand_uiGameOper")), "> show");
            Assert.Contains("left/btns/Grid/3 (button)", yes);
            Assert.Contains("sound btnHu", output);
            // Bytes 00, 10 and 01 are seat 0, 16 and tile 1, the values the server's following
            // 4/21 reply repeats before its s:0 b:3.
            Assert.Contains("client 4_21 001001000000", output);
            Assert.Contains("sound effDianpao", output);
            // The show before the last wait catches the hu effects and the 1 still on seat 3's
            // discard pile.
            string hu = HostSession.After(output.Substring(0, output.LastIndexOf("> wait")), "> show");
            Assert.Contains("croot/effPos/pos0/Hu [Hu]", hu);
            Assert.Contains("/Fangpao [Fangpao]", hu);
            Assert.Contains("tDachu3 tiles: 1\n", hu);
            // the discard moved into my hand
            string after = HostSession.After(output, "> show");
            Assert.DoesNotContain("tDachu3", after);
            Assert.Contains(Hand0 + "32 33 34 21 22 23 10 11 12 13 13 13 1 1\n", after);
        }

        [Fact]
        public void TheScoreSetsEveryPlayerAndShowsTheChanges()
        {
            // The 4/40 frame gives each seat two ints, from b:0 i:130 i:30 to b:3 i:70 i:-30. Seat
            // 0's 130 and 30 print as lb_fen 130 and fenLb +30, and seat 3's 70 and -30 print as
            // 70 and -30.
            string output = HostSession.Run(new[] { "login", "room", "seated", "dealt_hu" },
                "srv 4 40 b:0 b:1 b:16 t8:平胡 i:2 l:17 b:3 b:0 b:-1 b:4 b:0 i:130 i:30 b:1 i:100 i:0 b:2 i:100 i:0 b:3 i:70 i:-30 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0\n" +
                "wait 0.7\nshow UIRoot/dand_user");
            Assert.Contains("sound 1_8_0_56", output);
            Assert.Contains("sound getcoin2", output);
            string screen = HostSession.After(output, "> show");
            Assert.Contains("userInfo/0/user/lb_fen \"130\"", screen);
            Assert.Contains("userInfo/0/user/piaofen/fenLb \"+30\"", screen);
            Assert.Contains("userInfo/0/user/piaofen/piaoName \"[平胡]\"", screen);
            Assert.Contains("userInfo/3/user/lb_fen \"70\"", screen);
            Assert.Contains("userInfo/3/user/piaofen/fenLb \"-30\"", screen);
            Assert.Contains("userInfo/3/user/piaofen/piaoName \"[点炮]\"", screen);
            // Seat 1's change is 0, and no name label is printed for it.
            Assert.DoesNotContain("userInfo/1/user/piaofen/piaoName", screen);
        }

        [Fact]
        public void TheRoundsEndLaysTheHandsDownAndOffersTheNextRound()
        {
            // Seat 3 draws and sends a 4/21, the 4/40 score follows, and 4/49 lays every hand
            // down. Three seconds pass before the screen is read.
            string output = HostSession.Run(new[] { "login", "room", "seated", "dealt" },
                "srv 4 20 b:3 b:1 b:0 s:53 s:82\nsrv 4 21 b:3 b:10 b:4 s:0 b:3\n" +
                "srv 4 40 b:0 b:1 b:16 t8:平胡 i:1 l:0 b:1 b:0 b:-1 b:4 b:0 i:90 i:-10 b:1 i:130 i:30 b:2 i:90 i:-10 b:3 i:90 i:-10 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0\n" +
                "srv 4 49 b:4 b:0 b:1 b:5 b:13 b:1 b:2 b:2 b:13 b:5 b:1 b:2 b:1 b:3 b:13 b:3 b:1 b:4 b:9 b:0 b:0 b:1 b:0 b:2 b:0 b:3 b:0 " +
                "b:2 b:7 s:60 b:8 s:61 b:1 b:3 b:1 b:4\nwait 3\nshow\nclick UIRoot/game_Main/root/btn_next\nexpect 4 1\nshow UIRoot");
            string end = HostSession.After(output.Substring(0, output.LastIndexOf("> click")), "> show");
            Assert.Contains("tHands1 tiles: 2 2 2 2 2 2 2 2 2 2 2 2 5 2\n", end);
            Assert.Contains("tHands3 tiles: 4 4 4 4 4 4 4 4 4\n", end);
            Assert.Contains("tCpg3 tiles: v 4 v v\n", end);
            // the rest of the wall on the discards from the seat after the winner's
            Assert.Contains("tDachu0 tiles: 7u\n", end);
            Assert.Contains("tDachu1 tiles: 8u\n", end);
            Assert.Contains("sound daopai", output);
            Assert.Contains("UIRoot/game_Main/root/btn_next [btn_next]", end);
            Assert.Contains("piaofen/fenLb", end);
            // Clicking btn_next must send a 4/1 frame starting 0014, after which the button and
            // every piaofen label are gone from the last show.
            Assert.Contains("client 4_1 0014", output);
            string next = HostSession.After(output, "> show");
            Assert.DoesNotContain("btn_next", next);
            Assert.DoesNotContain("piaofen", next);
        }

        [Fact]
        public void TheLastRoundsEndOffersTheMatchRecord()
        {
            // The room frame here ends with 8 and 8, where ChatTests sends 1 and 8. The round's
            // end then offers btn_zhanji instead of btn_next.
            string output = HostSession.Run(new[] { "login" },
                "srv 3 31 i:200001 i:1 b:0 i:10 i:8 i:8\n" + HostSession.Session("seated") +
                "\nsrv 4 49 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0\nwait 2\nshow UIRoot/game_Main");
            string screen = HostSession.After(output, "> show");
            Assert.Contains("UIRoot/game_Main/root/btn_zhanji [btn_zhanji]", screen);
            Assert.DoesNotContain("btn_next", screen);
        }

        [Fact]
        public void ADrawnGameHidesTheCountAndShowsHuang()
        {
            // A 4/50 after seat 3's draw: Lb_leftpai is no longer printed and the Huang effect
            // appears at pos0.
            string output = HostSession.Run(new[] { "login", "room", "seated", "dealt" },
                "srv 4 20 b:3 b:1 b:0 s:53 s:82\nsrv 4 50 b:2 b:1 b:4 i:100 s:0 i:100 s:0 i:100 s:0 i:100 s:0\nwait 0.5\nshow");
            string screen = HostSession.After(output, "> show");
            Assert.DoesNotContain("Lb_leftpai", screen);
            Assert.Contains("croot/effPos/pos0/Huang [Huang]", screen);
        }
    }
}
