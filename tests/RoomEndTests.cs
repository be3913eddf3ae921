/*
 * Drives the end of a room through the host. Starting from the login, room and seated preludes,
 * each test sends server messages with srv, user actions with click, and checks with expect that
 * the client sent a reply. The asserts read the printed client frames in hex and the show dumps,
 * cut at the echo of a later command so each check sees one moment.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The room's end: the dissolve vote, the room-over notices, the match record, sharing it and back to the hall.</summary>
    public class RoomEndTests
    {
        /// <summary>
        /// These preludes seat the player in room 200001 before each test's commands run.
        /// </summary>
        static readonly string[] Seated = { "login", "room", "seated" };

        [Fact]
        public void TheDissolveVoteCountsDownTakesMyVoteAndAnswersARefusal()
        {
            string output = HostSession.Run(Seated,
                "srv 3 40 i:200001 i:1 b:1 b:1 ub:5 b:0 b:0 b:1 b:0 b:0\nshow UIRoot/dand_jiesan\nwait 1.05\nshow UIRoot/dand_jiesan/root/lb_time\n" +
                "click UIRoot/dand_jiesan/root/btn_ok\nexpect 3 40\nsrv 3 40 i:200001 i:1 b:1 b:2 ub:5 b:2 b:1 b:1 b:2 b:0\nshow UIRoot/dand_jiesan\n" +
                "wait 3.1\nshow UIRoot\nsrv 3 40 i:200001 i:1 b:0 b:0 ub:1 b:0 b:0 b:0 b:0 b:0\nshow UIRoot/dand_jiesan/root/lb_wait\nwait 1.05\nshow UIRoot/dand_jiesan");
            // This is the vote form as first opened, the last show before the first wait 1.05.
            string open = HostSession.After(output.Substring(0, output.IndexOf("> wait 1.05")), "> show");
            Assert.Contains("lb_details \"[884423]玩家[-][4D6EB4]南风[-][884423]申请解散房间，请等待其他玩家选择。[-]\"", open);
            Assert.Contains("dand_jiesan/root/btn_ok (button)", open);
            Assert.Contains("dand_jiesan/root/btn_no (button)", open);
            Assert.Contains("lb_time \"5s\"", open);
            // The player who asked is marked as agreed from the start, while the third seat is
            // still waiting.
            Assert.Contains("player/playe1/lb_name \"南风\"", open);
            Assert.Contains("player/playe1/lb_ok ()", open);
            Assert.Contains("player/playe2/lb_wait ()", open);
            // After 1.05 s of waiting the countdown reads 4s, one second below the 5s it opened
            // with.
            Assert.Contains("lb_time \"4s\"", output);
            // agree: opt 1, room 200001, index 1, site 0
            Assert.Contains("client 3_40 01410D03000100000000", output);
            // This shows the form after my vote and the second message: my buttons are gone and
            // each seat shows its own answer.
            string voted = HostSession.After(output.Substring(0, output.IndexOf("> wait 3.1")), "> show");
            Assert.DoesNotContain("btn_ok", voted);
            Assert.Contains("dand_jiesan/root/lb_wait ()", voted);
            Assert.Contains("player/playe0/lb_ok ()", voted);
            Assert.Contains("player/playe2/lb_no ()", voted);
            // This is the show UIRoot taken 3.1 s after the refusal. The form has closed and a tip
            // names the refusing player.
            string refused = HostSession.After(output.Substring(0, output.IndexOf("> srv 3 40 i:200001 i:1 b:0")), "> show");
            Assert.DoesNotContain("dand_jiesan", refused);
            Assert.Contains("hall_Tip/root/lb_text \"由于玩家[4D6EB4]西风[-]拒绝，房间解散失败，游戏继续。\"", refused);
            // my own request: no buttons; the form hides when the time runs out
            Assert.Contains("dand_jiesan/root/lb_wait ()", HostSession.After(output.Substring(0, output.LastIndexOf("> wait")), "> show"));
            // Nothing is printed after the final show's echo, so the form is hidden once the time
            // has run out. Trim drops the trailing line break.
            Assert.Equal("> show UIRoot/dand_jiesan", HostSession.After(output, "> show").Trim());
        }

        [Fact]
        public void TheRoomOverNotices()
        {
            string output = HostSession.Run(Seated,
                "srv 3 39 b:0 t16:\"\"\nshow UIRoot/game_Main\n" +
                "srv 3 39 b:3 t16:对局结束\nshow UIRoot/hall_Tip\nclick UIRoot/hall_Tip/root/btn_ok\nexpect 3 33\nshow UIRoot/hall_Tip\n" +
                "srv 3 40 i:200001 i:1 b:1 b:1 ub:5 b:0 b:0 b:1 b:0 b:0\nsrv 3 39 b:2 t16:房间已被强制解散\nshow UIRoot");
            // An end notice with an empty text brings the match-record button onto the main
            // screen.
            Assert.Contains("UIRoot/game_Main/root/btn_zhanji [btn_zhanji]", HostSession.After(output.Substring(0, output.IndexOf("> srv 3 39 b:3")), "> show"));
            // This is the tip after the notice with text: a single button back to the hall and no
            // cancel.
            string over = HostSession.After(output.Substring(0, output.IndexOf("> click UIRoot/hall_Tip")), "> show");
            Assert.Contains("hall_Tip/root/lb_text \"对局结束\"", over);
            Assert.Contains("hall_Tip/root/btn_ok/lb \"返回大厅\"", over);
            Assert.DoesNotContain("btn_cancel", over);
            // back to the hall: room 200001, type 1
            Assert.Contains("client 3_33 410D030001", output);
            // After the click and the expected reply, the tip's show prints nothing, so the tip
            // has closed.
            Assert.Equal("> show UIRoot/hall_Tip", HostSession.After(output.Substring(0, output.IndexOf("> srv 3 40")), "> show").Trim());
            // A forced-dissolve notice that arrives while a vote is open closes the vote form,
            // shows its own text and keeps the record button.
            string forced = HostSession.After(output, "> show");
            Assert.DoesNotContain("dand_jiesan", forced);
            Assert.Contains("UIRoot/game_Main/root/btn_zhanji [btn_zhanji]", forced);
            Assert.Contains("hall_Tip/root/lb_text \"房间已被强制解散\"", forced);
        }

        [Fact]
        public void TheMatchRecordSortsThePlayersByScore()
        {
            // The record prelude supplies the match record that the button opens.
            string output = HostSession.Run(new[] { "login", "room", "seated", "record" },
                "srv 3 39 b:0 t16:\"\"\nclick UIRoot/game_Main/root/btn_zhanji\nshow UIRoot/dand_zhanji");
            string screen = HostSession.After(output, "> show");
            Assert.Contains("root/info/lbid \"123456\"", screen);
            Assert.Contains("root/info/lbname \"东风\"", screen);
            Assert.Contains("root/info/lbdifen \"10\"", screen);
            Assert.Contains("root/info/lbju \"8\"", screen);
            Assert.Contains("root/info/lbwanfa \"[一家炮][带夹胡][不带彩杠][不抓闭门]\"", screen);
            // The player with the most points, 50, comes first, with a site, head, id and flag.
            // The same row holds other seats, such as user3 with flag 18.
            Assert.Contains("uarr/user0 [107]", screen);
            Assert.Contains("uarr/user0/site \"南\"", screen);
            Assert.Contains("uarr/user0/head <head_1002>", screen);
            Assert.Contains("uarr/user0/id \"1002\"", screen);
            Assert.Contains("uarr/user0/flg [dyj]", screen);
            Assert.Contains("uarr/user0/lbdefen \"50\"", screen);
            Assert.Contains("uarr/user3/nick \"西风\"", screen);
            Assert.Contains("uarr/user3/flg [18]", screen);
            Assert.Contains("uarr/user1 [106]", screen);
            Assert.Contains("uarr/user1/nick \"东风\"", screen);
            // The row of user1 has no flag node at all.
            Assert.DoesNotContain("user1/flg", screen);
            Assert.Contains("root/max/hands/6 [1]", screen);
            // Hand slots exist up to 6 only; 7 is absent.
            Assert.DoesNotContain("root/max/hands/7", screen);
            Assert.Contains("root/max/cpg/0 [13]", screen);
            // The trailing space matches only the node named 3 itself, not deeper paths under it.
            // Slots 0 and 6 are filled while 3 is not.
            Assert.DoesNotContain("root/max/cpg/3 ", screen);
            Assert.Contains("root/max/cpg/6 [32]", screen);
        }

        [Fact]
        public void SharingTheRecordHandsTheShotToTheShareService()
        {
            string output = HostSession.Run(new[] { "login", "room", "seated", "record" },
                "srv 3 39 b:0 t16:\"\"\nclick UIRoot/game_Main/root/btn_zhanji\nclick UIRoot/dand_zhanji/root/btn_share\nshow UIRoot/dand_zhanji/root/info/lbid");
            // Sharing prints the request it hands on, and the record form stays open with its room
            // id afterwards.
            Assert.Contains("share screen type=3 scene=0", output);
            Assert.Contains("root/info/lbid \"123456\"", HostSession.After(output, "> show"));
        }

        [Fact]
        public void BackToTheHall()
        {
            string output = HostSession.Run(new[] { "login", "room", "seated", "record" },
                "srv 3 39 b:0 t16:\"\"\nclick UIRoot/game_Main/root/btn_zhanji\nspeak 1002\nclick UIRoot/dand_zhanji/root/btn_back\nexpect 3 33\nsrv 3 33 b:0\nshow UIRoot\n" +
                "srv 3 31 i:200002 i:2 b:0 i:10 i:1 i:8\nshow UIRoot");
            // The back button sends the same bytes as the ok button of a room-over notice.
            Assert.Contains("client 3_33 410D030001", output);
            Assert.Equal("UIRoot/hall_main/bg [hall_main]", HostSession.After(output.Substring(0, output.IndexOf("> srv 3 31 i:200002")), "> show").Split('\n')[1].Trim());
            // the next room: the table without the hall or the last room's button
            string next = HostSession.After(output, "> show");
            Assert.Contains("UIRoot/dand_Indesk/root/sp_site0 (button)", next);
            Assert.DoesNotContain("hall_main", next);
            Assert.DoesNotContain("btn_zhanji", next);
        }
    }
}
