/*
 * Loads and unloads the tile objects inside the test process and counts Majiang components across
 * every scene root, so the check does not depend on what was already in the scene. A second test
 * starts a GameServer on the host and port from settings.json, connects MessageManage to it, sends
 * through GameMsg and compares the frames the server received. Both tests change shared
 * singletons, so each puts them back when it finishes.
 */
using System.Linq;
using Host;
using telrelia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs that run in the test's own process: the unload and the public sends.</summary>
    public class InProcessTests
    {
        static int CountTiles()
        {
            return GameObject.Roots.Sum(r => CountTiles(r.transform));
        }

        static int CountTiles(Transform t)
        {
            // Counts the components on this object itself, then adds the count of every child,
            // depth first, so nested rows and seats are all included.
            int n = t.gameObject.Components.OfType<Majiang>().Count();
            for (int i = 0; i < t.childCount; i++)
            {
                n += CountTiles(t.GetChild(i));
            }
            return n;
        }

        [Fact]
        public void UnloadDestroysWhatLoadMadeAndALoadMakesItAgain()
        {
            // Taking the count first means only the difference made by the loads is checked: 48 +
            // 64 + 120 + 56 + 137 = 425 more.
            int before = CountTiles();
            _BuhuaPai.LoadGame();
            _CpgPai.LoadGame();
            _DachuPai.LoadGame();
            _HandsPai.LoadGame();
            _DeskPai.LoadGame();
            _EffectHelper.LoadGame();
            _SoundHelper.LoadGame();
            // 48 flowers, 64 sets, 120 discards, 56 hands, 136 + 1 wall
            Assert.Equal(before + 48 + 64 + 120 + 56 + 137, CountTiles());
            // the wall's 17 rows are centred on their key point
            Transform wall = GameRunObj.Self.Tranself.Find("root/desk/ani1/tDesk0/kp");
            // Only the direct children of kp are treated as rows. The x of every Majiang in them
            // is gathered, and the smallest and largest must mirror each other at -2.4 and 2.4.
            float[] rowX = Enumerable.Range(0, wall.childCount).SelectMany(i => wall.GetChild(i).gameObject.Components.OfType<Majiang>())
                .Select(m => m.LocalPos.x).ToArray();
            Assert.Equal(-2.4f, rowX.Min(), 3);
            Assert.Equal(2.4f, rowX.Max(), 3);

            _BuhuaPai.UnloadGame();
            _CpgPai.UnloadGame();
            _DachuPai.UnloadGame();
            _HandsPai.UnloadGame();
            _DeskPai.UnloadGame();
            _EffectHelper.UnloadGame();
            _SoundHelper.UnloadGame();
            // Getting back exactly to the starting count shows that the unloads remove everything
            // the loads made and nothing else.
            Assert.Equal(before, CountTiles());
            Assert.Null(_HandsPai.Self);
            Assert.Null(_EffectHelper.Self);

            // Loading _HandsPai alone after the full unload adds exactly its 56. It is unloaded
            // again so the shared scene roots are left as they were found.
            _HandsPai.LoadGame();
            Assert.Equal(before + 56, CountTiles());
            _HandsPai.UnloadGame();
        }

        [Fact]
        public void ThePublicSendsPutTheirFramesOnTheWire()
        {
            GlobalData.Self.LoadSettings(System.IO.Path.Combine(System.AppContext.BaseDirectory, "settings.json"));
            // The server listens on the same host and port the client connects to, and it is
            // created before Connect so there is a listener.
            GameServer server = new GameServer(GlobalData.Self.settingConfig.host, GlobalData.Self.settingConfig.port);
            try
            {
                MessageManage.Connect(GlobalData.Self.settingConfig.host, GlobalData.Self.settingConfig.port);
                DeskHelper.Self.MySite = 2;
                GameMsg.Self.SendMsg_4_1(true);
                GameMsg.Self.SendMsg_4_1(false);
                GameMsg.Self.SendMsg_4_3();
                GameMsg.Self.SendMsg_4_13();
                GameMsg.Self.SendMsg_4_50();
                GameMsg.Self.SendMsg_4_110(new chatData { systype = 1, effID = 3, from = 2, textval = "快" });
                // The frames come back over a socket, so the test polls for up to ten seconds
                // instead of reading them at once.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => server.ReceivedCount >= 6, 10000));
                GameServer.Frame[] frames = server.TakeReceived().ToArray();
                // Each frame is written as main_sub plus its body in hex. The first five must
                // match in the order they were sent.
                Assert.Equal(new[] { "4_1 0214", "4_1 020A", "4_3 04", "4_13 02", "4_50 0201" },
                    frames.Take(5).Select(f => f.Main + "_" + f.Sub + " " + System.Convert.ToHexString(f.Body)));
                Assert.Equal(110, frames[5].Sub);
                // The chat body starts with a two-byte length that must equal the rest of the
                // body; the rest is UTF-8 JSON that LitJson maps back to chatData.
                Assert.Equal(frames[5].Body.Length - 2, System.BitConverter.ToInt16(frames[5].Body, 0));
                chatData chat = LitJson.JsonMapper.ToObject<chatData>(System.Text.Encoding.UTF8.GetString(frames[5].Body, 2, frames[5].Body.Length - 2));
                Assert.Equal("快", chat.textval);
                Assert.Equal(3, chat.effID);
            }
            finally
            {
                // The finally block sets the seat back to -1 and stops the server even when an
                // assertion fails, so later tests do not inherit either.
                DeskHelper.Self.MySite = -1;
                server.Stop();
            }
        }
    }
}
