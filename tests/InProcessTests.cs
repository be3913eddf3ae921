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

            _BuhuaPai.UnloadGame();
            _CpgPai.UnloadGame();
            _DachuPai.UnloadGame();
            _HandsPai.UnloadGame();
            _DeskPai.UnloadGame();
            _EffectHelper.UnloadGame();
            _SoundHelper.UnloadGame();
            Assert.Equal(before, CountTiles());
            Assert.Null(_HandsPai.Self);
            Assert.Null(_EffectHelper.Self);

            _HandsPai.LoadGame();
            Assert.Equal(before + 56, CountTiles());
            _HandsPai.UnloadGame();
        }
    }
}
