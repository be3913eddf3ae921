/*
 * Runs seated sessions through HostSession, feeding it server frames and speak commands, then
 * checks the printed sounds and the user panels under UIRoot/dand_user/root/userInfo. The timed
 * tests cut the output at a wait marker and read the show before it, so one show gives the screen
 * during an effect and the final show gives what remains afterwards.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Table chat and the speaking marks.</summary>
    public class ChatTests
    {
        static readonly string[] Seated = { "login", "room", "seated" };

        [Fact]
        public void AQuickPhraseShowsInTheSendersBubbleForTwoSeconds()
        {
            // A 4/110 frame with systype 1 and effID 3 goes from seat 1 to seat 0. The phrase's
            // sound is 2_2_0_3, and the bubble must be gone after 2.1 seconds, just past its two
            // seconds.
            string output = HostSession.Run(Seated,
                "srv 4 110 t16:{\\\"systype\\\":1,\\\"effID\\\":3,\\\"from\\\":1,\\\"to\\\":0,\\\"textval\\\":\\\"快点吧\\\"}\n" +
                "show UIRoot/dand_user/root/userInfo/1\nwait 2.1\nshow UIRoot/dand_user/root/userInfo/1");
            Assert.Contains("sound 2_2_0_3", output);
            // Cutting at the last wait keeps only the show taken before the 2.1-second wait, while
            // the bubble is still up.
            string during = HostSession.After(output.Substring(0, output.LastIndexOf("> wait")), "> show");
            Assert.Contains("userInfo/1/user/voice/lb \"快点吧\"", during);
            Assert.DoesNotContain("voice", HostSession.After(output, "> show"));
        }

        [Fact]
        public void AFacePlaysItsFramesOnTheSendersPlace()
        {
            // systype 2 with effID 2 from seat 2: 0.15 seconds in, the image bq_2_1 shows in the
            // sender's effani, and one second later the effani node is gone.
            string output = HostSession.Run(Seated,
                "srv 4 110 t16:{\\\"systype\\\":2,\\\"effID\\\":2,\\\"from\\\":2,\\\"to\\\":0,\\\"textval\\\":\\\"\\\"}\n" +
                "wait 0.15\nshow UIRoot/dand_user/root/userInfo/2\nwait 1\nshow UIRoot/dand_user/root/userInfo/2");
            string during = HostSession.After(output.Substring(0, output.LastIndexOf("> wait")), "> show");
            Assert.Contains("userInfo/2/user/effani/img [bq_2_1]", during);
            Assert.DoesNotContain("effani", HostSession.After(output, "> show"));
        }

        [Fact]
        public void AThrownEffectFliesToTheTargetAndPlaysThere()
        {
            // systype 3 with effID 1 goes from seat 3 to seat 1. At 0.1 seconds the effect already
            // sits under the target with tx_1_0 and none is at the sender; 0.45 seconds later it
            // shows tx_1_1 with sound tx_1, and after another second it is gone.
            string output = HostSession.Run(Seated,
                "srv 4 110 t16:{\\\"systype\\\":3,\\\"effID\\\":1,\\\"from\\\":3,\\\"to\\\":1,\\\"textval\\\":\\\"\\\"}\n" +
                "wait 0.1\nshow UIRoot/dand_user/root/userInfo\nwait 0.45\nshow UIRoot/dand_user/root/userInfo/1\nwait 1\nshow UIRoot/dand_user/root/userInfo/1");
            string flying = HostSession.After(output.Substring(0, output.IndexOf("> wait 0.45")), "> show");
            Assert.Contains("userInfo/1/user/effani/img [tx_1_0]", flying);
            Assert.DoesNotContain("userInfo/3/user/effani", flying);
            Assert.Contains("sound tx_1", output);
            string playing = HostSession.After(output.Substring(0, output.LastIndexOf("> wait")), "> show");
            Assert.Contains("userInfo/1/user/effani/img [tx_1_1]", playing);
            Assert.DoesNotContain("effani", HostSession.After(output, "> show"));
        }

        [Fact]
        public void SpeakingMarksAndLeavingTheChannel()
        {
            // speak 1003 puts a speaker mark on seat 2, and speak off clears it. Speaking again
            // and then replaying frames 3/33, 3/31 and 3/34 (the last carrying 2, 1003 and a name)
            // leaves the name on seat 2 with no mark.
            string output = HostSession.Run(Seated,
                "speak 1003\nshow UIRoot/dand_user/root/userInfo/2\nspeak off\nshow UIRoot/dand_user/root/userInfo/2\n" +
                "speak 1003\nsrv 3 33 b:0\nsrv 3 31 i:200002 i:1 b:0 i:10 i:1 i:8\nsrv 3 34 b:2 i:1003 t16:西风 t16:0 i:100\nshow UIRoot/dand_user/root/userInfo/2");
            string speaking = HostSession.After(output.Substring(0, output.IndexOf("> speak off")), "> show");
            Assert.Contains("userInfo/2/user/speaker ()", speaking);
            string off = HostSession.After(output.Substring(0, output.LastIndexOf("> speak")), "> show");
            Assert.DoesNotContain("speaker", off);
            string after = HostSession.After(output, "> show");
            Assert.Contains("userInfo/2/user/lb_name \"西风\"", after);
            Assert.DoesNotContain("speaker", after);
        }
    }
}
