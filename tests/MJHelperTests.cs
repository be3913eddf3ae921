/*
 * Checks _MJHelper.Self's hu, claim, gang and ting decisions on tile-count arrays built by Hand.
 * The decisions also read shared state: DeskData.Self's DeskLeftPai, IsChiPai and isTingpai, and
 * Ui_dand_user.Self.CurrOperIdx. CanTing also writes its results into
 * DeskData.Self.CanDachuTingDic. xUnit builds a new instance for each test, so the constructor
 * resets DeskData and sets 50 tiles left before every test.
 */
using System.Collections.Generic;
using telrelia;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of what a hand may do: hu, the claims, the gangs and ting.</summary>
    public class MJHelperTests
    {
        static sbyte[] Hand(params int[] tiles)
        {
            // The array is indexed by tile value and holds how many of that tile the hand has. For
            // example, Hand(13, 13, 13) sets hand[13] to 3. Values must be below 46.
            sbyte[] hand = new sbyte[46];
            foreach (int t in tiles)
            {
                hand[t]++;
            }
            return hand;
        }

        static List<_PaiOper> Opers(List<_PlayerOper> list)
        {
            // Only the operation kind is kept, so the tests compare kinds and their order and
            // ignore the other fields.
            return list.ConvertAll(o => o.PaiOper);
        }

        public MJHelperTests()
        {
            DeskData.Self.Init();
            DeskData.Self.DeskLeftPai = 50;
        }

        [Fact]
        public void CanHuNeedsFourSetsAndAPairWhereTheWildcardFillsAGap()
        {
            _MJHelper helper = _MJHelper.Self;
            Assert.True(helper.CanHu(Hand(10, 11, 12, 13, 13, 13, 21, 22, 23, 32, 33, 34, 1), 1));
            // This hand holds 10 and 12 but no 11, with 43 as its extra tile. It still passes,
            // which is the gap the test name describes.
            Assert.True(helper.CanHu(Hand(10, 12, 43, 13, 13, 13, 21, 22, 23, 32, 33, 34, 1, 1), 0));
            Assert.False(helper.CanHu(Hand(10, 11, 12, 13, 13, 13, 21, 22, 23, 32, 33, 34, 1), 2));
            // honours make no sequence
            Assert.False(helper.CanHu(Hand(1, 2, 3, 13, 13, 13, 21, 22, 23, 32, 33, 34, 5, 5), 0));
        }

        [Fact]
        public void ClaimsOnADiscard()
        {
            _MJHelper helper = _MJHelper.Self;
            sbyte[] hand = Hand(10, 11, 13, 13, 13, 21, 22, 23, 32, 33, 34, 1, 1);
            // Three 13s allow a peng on 13. The single 10 on the next line allows none.
            Assert.Equal(new[] { _PaiOper.PENG }, Opers(helper.CanPeng(0, hand, 13)));
            Assert.Empty(helper.CanPeng(0, hand, 10));
            Assert.Equal(new[] { _PaiOper.MGANG }, Opers(helper.CanMingang(0, hand, 13)));
            DeskData.Self.DeskLeftPai = 19;
            // At 50 tiles left the ming gang on 13 is offered; at 19 it is not.
            Assert.Empty(helper.CanMingang(0, hand, 13));

            // after a chi, a hand of four may not peng or gang
            sbyte[] four = Hand(13, 13, 13, 1);
            // The count goes back to 50 so that IsChiPai is the only thing that changes between
            // the two checks.
            DeskData.Self.DeskLeftPai = 50;
            DeskData.Self.IsChiPai = true;
            Assert.Empty(helper.CanPeng(0, four, 13));
            Assert.Empty(helper.CanMingang(0, four, 13));
            DeskData.Self.IsChiPai = false;
            // The same four tiles, with IsChiPai cleared, give exactly one peng. IsChiPai is left
            // false for the rest of the test.
            Assert.Single(helper.CanPeng(0, four, 13));
        }

        [Fact]
        public void ChiOnlyFromThePlayerBeforeMe()
        {
            _MJHelper helper = _MJHelper.Self;
            sbyte[] hand = Hand(10, 11, 13, 14, 21, 22, 23, 32, 33, 34, 1, 1, 5);
            Ui_dand_user.Self.CurrOperIdx = 3;
            // With 10, 11, 13 and 14 in hand, a 12 completes three sequences, and they come back
            // in this order.
            Assert.Equal(new[] { _PaiOper.CHI_R, _PaiOper.CHI_M, _PaiOper.CHI_L }, Opers(helper.CanChi(0, hand, 12)));
            Assert.Empty(helper.CanChi(0, hand, 5));
            Ui_dand_user.Self.CurrOperIdx = 1;
            Assert.Empty(helper.CanChi(0, hand, 12));
        }

        [Fact]
        public void OwnGangsWithMoreThanNineteenTilesLeft()
        {
            _MJHelper helper = _MJHelper.Self;
            sbyte[] hand = Hand(13, 13, 13, 13, 21, 21, 21, 21, 32, 33, 34, 1, 1, 5);
            List<_PlayerOper> pengs = new List<_PlayerOper> { new _PlayerOper(0, _PaiOper.PENG, 5), new _PlayerOper(0, _PaiOper.PENG, 6) };
            // Both tiles held four times give an an gang, listed in ascending tile order.
            Assert.Equal(new sbyte[] { 13, 21 }, helper.CanAngang(0, hand).ConvertAll(o => o.PaiVal));
            List<_PlayerOper> bu = helper.CanBugang(0, hand, pengs);
            // Of the two pengs, only 5 has its fourth tile in the hand, so there is a single bu
            // gang, on 5.
            Assert.Equal(_PaiOper.BGANG, Assert.Single(bu).PaiOper);
            Assert.Equal(5, bu[0].PaiVal);
            DeskData.Self.DeskLeftPai = 19;
            Assert.Empty(helper.CanAngang(0, hand));
            Assert.Empty(helper.CanBugang(0, hand, pengs));
        }

        [Fact]
        public void TingListsTheDiscardsThatWaitOnAnAllowedTile()
        {
            _MJHelper helper = _MJHelper.Self;
            // the ones, twos and threes of the suits are no waits here
            Assert.Equal(new List<sbyte> { 1 }, helper.GetTingList(Hand(10, 11, 12, 13, 13, 13, 21, 22, 23, 32, 32, 1, 1)));
            // Holding 16 and 17 means both 15 and 18 complete the hand, and both are returned in
            // ascending order.
            Assert.Equal(new List<sbyte> { 15, 18 }, helper.GetTingList(Hand(10, 11, 12, 16, 17, 21, 22, 23, 32, 33, 34, 1, 1)));
            Assert.Empty(helper.GetTingList(Hand(10, 12, 14, 13, 13, 16, 21, 22, 23, 32, 32, 1, 5)));

            List<_PlayerOper> ting = helper.CanTing(0, Hand(10, 11, 12, 13, 13, 13, 21, 22, 23, 32, 32, 1, 1, 40));
            Assert.Equal(_PaiOper.TING, Assert.Single(ting).PaiOper);
            Assert.Equal(new List<sbyte> { 1 }, DeskData.Self.CanDachuTingDic[40]);
            Assert.False(DeskData.Self.CanDachuTingDic.ContainsKey(10));

            // a wait on 11 or 14 alone (no allowed tile) is no ting
            Assert.Empty(helper.CanTing(0, Hand(12, 13, 21, 22, 23, 32, 33, 34, 24, 25, 26, 1, 1, 5)));
            // After a call that finds no ting the dictionary is empty; it does not keep the 40
            // entry from the earlier call.
            Assert.Empty(DeskData.Self.CanDachuTingDic);

            // nor for a player already ting
            DeskData.Self.isTingpai[0] = true;
            // isTingpai[0] stays true to the end of this test; the next test starts again from the
            // constructor's Init.
            Assert.Empty(helper.CanTing(0, Hand(10, 11, 12, 13, 13, 13, 21, 22, 23, 32, 32, 1, 1, 40)));
        }
    }
}
