/*
 * Runs scripted sessions through HostSession.Run and checks the seating flow against show dumps.
 * The steps covered are login, entering a room, the seat picker and the server's seat replies.
 * Also covered are the details request sent for each announced player, ready and offline marks, a
 * player leaving, a player's info card, and the local and server refusals of a seat. Each test
 * replays only the setup steps it needs before its own script.
 */
using System.IO;
using System.Text;
using Host;
using telrelia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Log in, enter a room, sit down and the players on the table.</summary>
    public class SeatTests
    {
        [Fact]
        public void LoginSendsMyUidAndHidesTheGameForms()
        {
            string output = HostSession.Run(new[] { "login", "room" }, "srv 3 1 b:1\nshow UIRoot");
            Assert.Contains("client 3_1 E9030000", output);
            // After returns the dump from its "> show" echo on. Finding nothing but the echo shows
            // that no form under UIRoot is visible.
            Assert.Equal("> show UIRoot", HostSession.After(output, "> show").Trim());
        }

        [Fact]
        public void LoginWhileARoundIsOnLeavesTheRoom()
        {
            string output = HostSession.Run(new[] { "login", "room", "seated" }, "srv 4 13 i:10 i:100 i:100 i:100 i:100 s:1 b:0\nsrv 3 1 b:1\nshow UIRoot");
            // A round message arriving before the login makes the login send the player back to
            // the hall, which is the first line after the echo.
            Assert.Equal("UIRoot/hall_main/bg [hall_main]", HostSession.After(output, "> show").Split('\n')[1].Trim());
        }

        [Fact]
        public void EnterARoomShowsTheTableAndFourFreeSeats()
        {
            string output = HostSession.Run(new[] { "login", "room" }, "show UIRoot");
            string screen = HostSession.After(output, "> show");
            for (int i = 0; i < 4; i++)
            {
                // Each of the four seats is a button before anyone sits.
                Assert.Contains("UIRoot/dand_Indesk/root/sp_site" + i + " (button)", screen);
            }
            Assert.Contains("UIRoot/game_Main/root/lb_ju \"第1/8局\"", screen);
        }

        [Fact]
        public void SitDownFillsTheSeatsAndAsksEachPlayersDetails()
        {
            string output = HostSession.Run(new[] { "login", "room" },
                "click UIRoot/dand_Indesk/root/sp_site2\nexpect 3 34\n" +
                "srv 3 34 b:2 i:1001 t16:东风 t16:0 i:100\nexpect 2 11\nsrv 2 11 b:2 t16:head_1001 i:16777343\n" +
                "srv 3 34 b:3 i:1004 t16:北风 t16:1 i:-20\nexpect 2 11\nshow UIRoot");
            // room 200001, index 1, site 2
            Assert.Contains("client 3_34 410D03000100000002", output);
            // Each announced player triggers a details request whose byte matches the b value of
            // the announcement: 2, then 3.
            Assert.Contains("client 2_11 02", output);
            Assert.Contains("client 2_11 03", output);
            string screen = HostSession.After(output, "> show");
            Assert.DoesNotContain("dand_Indesk", screen);
            // I am at index 0, the next site at index 1
            Assert.Contains("UIRoot/dand_user/root/userInfo/0/user/texture_head <head_1001>", screen);
            Assert.Contains("UIRoot/dand_user/root/userInfo/0/user/lb_name \"东风\"", screen);
            Assert.Contains("UIRoot/dand_user/root/userInfo/1/user/lb_name \"北风\"", screen);
            Assert.Contains("UIRoot/dand_user/root/userInfo/1/user/lb_fen \"-20\"", screen);
            // Only two players are seated, so no third slot is filled.
            Assert.DoesNotContain("userInfo/2/", screen);
        }

        [Fact]
        public void ReadyOfflineScoresAndAPlayerWhoLeaves()
        {
            string output = HostSession.Run(new[] { "login", "room" },
                "srv 3 34 b:1 i:1002 t16:南风 t16:1 i:100\nsrv 3 34 b:2 i:1003 t16:西风 t16:0 i:100\n" +
                "srv 4 1 b:1 b:20\nsrv 4 3 b:2 b:1\nshow UIRoot/dand_user/root\n" +
                "srv 4 1 b:1 b:10\nsrv 4 3 b:2 b:0\nsrv 3 33 b:1\nshow UIRoot");
            // Cut before the second srv 4 1, so the dump read is the one taken while the marks set
            // by b:20 and b:1 are on.
            string first = HostSession.After(output.Substring(0, output.LastIndexOf("> srv 4 1 b:1 b:10")), "> show");
            Assert.Contains("sp_Begin/sp_begin1 []", first);
            Assert.Contains("sp_netstate/sp_state2 ()", first);
            Assert.DoesNotContain("sp_begin2", first);
            string last = HostSession.After(output, "> show");
            // b:10 and b:0 clear both marks, and srv 3 33 takes player 1 off the table.
            Assert.DoesNotContain("sp_begin1", last);
            Assert.DoesNotContain("sp_state2", last);
            Assert.DoesNotContain("userInfo/1/", last);
            // With no seat of my own, 西风 stays in the slot of seat 2, as announced.
            Assert.Contains("userInfo/2/user/lb_name \"西风\"", last);
            // while I have no seat the picker offers the seat again
            Assert.Contains("dand_Indesk/root/sp_site1 (button)", last);
            Assert.DoesNotContain("sp_site2", last);
        }

        [Fact]
        public void APlayersCardShowsNickIdAndIp()
        {
            string output = HostSession.Run(new[] { "login", "room", "seated" },
                "srv 2 11 b:3 t16:head_1004 i:33663168\nclick UIRoot/dand_user/root/userInfo/3/user/sp_bg\nshow UIRoot/game_UserInfo");
            string screen = HostSession.After(output, "> show");
            // Nick and ID are not in this script, so they come from the seated setup steps. The i:
            // field of the srv 2 11 message shows as 192.168.1.2.
            Assert.Contains("lb_nick \"北风\"", screen);
            Assert.Contains("lb_id \"ID:1004\"", screen);
            Assert.Contains("lb_ip \"IP:192.168.1.2\"", screen);
            Assert.Contains("texture_head <head_1004>", screen);
        }

        [Fact]
        public void APlayerOfMyIpBarsTheSeatWhenTheRoomChecksIt()
        {
            string output = HostSession.Run(new[] { "login" },
                "srv 3 31 i:200001 i:1 b:1 i:10 i:1 i:8\nsrv 3 34 b:1 i:1002 t16:南风 t16:1 i:100\nsrv 2 11 b:1 t16:h i:16777343\n" +
                "click UIRoot/dand_Indesk/root/sp_site0\nshow UIRoot");
            // The click is refused before any sit request goes out. The player at seat 1 arrived
            // with details from the srv 2 11 message.
            Assert.DoesNotContain("client 3_34", output);
            string screen = HostSession.After(output, "> show");
            Assert.Contains("UIRoot/hall_Tip/root/lb_text \"IP相似或地理位置太近的玩家无法进入同一个牌桌。\"", screen);
            // The picker stays open, so a seat can be tried again.
            Assert.Contains("UIRoot/dand_Indesk/root/sp_site0 (button)", screen);
        }

        [Fact]
        public void TheServersRefusalShowsItsTextAndTheSeatsAgain()
        {
            string output = HostSession.Run(new[] { "login", "room" },
                "click UIRoot/dand_Indesk/root/sp_site0\nexpect 3 34\nsrv 3 34 b:-1 t16:座位已有人\nshow UIRoot");
            string screen = HostSession.After(output, "> show");
            // A b:-1 seat reply carries the text that the tip shows.
            Assert.Contains("UIRoot/hall_Tip/root/lb_text \"座位已有人\"", screen);
            Assert.Contains("UIRoot/dand_Indesk/root/sp_site0 (button)", screen);
        }
    }
}
