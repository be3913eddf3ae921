/*
 * Tracks one seat's mahjong hand as a per-value count array and works out which claims that seat
 * may make. Fapai, ReFapai and QiPai add tiles to the hand. Oper applies the table's current
 * operation from DeskData: it removes tiles from the hand, records melds in AllOpers and raises
 * the shared CurrDeskShow counts of visible tiles. ReUpdateHandsPai replays a reconnect log into
 * the melds and those counts. CheckOperSelf and CheckOperOther rebuild AllCanOper from _MJHelper's
 * tests. Init has to run between rounds, because HandsPai and AllOpers are cleared only there.
 */
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0168

using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    public class _AiPlayer
    {
        /// <summary>
        /// Tile counts indexed by tile value, so HandsPai[5] == 2 means two tiles of value 5 are
        /// held; each caller uses the value itself as the index.
        /// </summary>
        public sbyte[] HandsPai;
        /// <summary>
        /// Entries are edited in place: a bar gang turns the matching PENG entry into BGANG instead
        /// of adding a new entry.
        /// </summary>
        public List<_PlayerOper> AllOpers = new List<_PlayerOper>(); //吃碰杠拍数组
        /// <summary>
        /// Options open to this seat right now; emptied at the start of each check, and by QiPai
        /// for every operation except HAIDILAO.
        /// </summary>
        public List<_PlayerOper> AllCanOper = new List<_PlayerOper>();

        /// <summary>
        /// Emptied by Init together with the other lists.
        /// </summary>
        public List<_PlayerOper> lastAllCanOper = new List<_PlayerOper>();


        /// <summary>
        /// Seat this instance was built for. Oper and the checks compare against it, while Fapai,
        /// QiPai and ReUpdateHandsPai compare against DeskHelper.Self.MySite instead.
        /// </summary>
        private sbyte Site = -1;
        #region 构造

        public _AiPlayer(sbyte psite)
        {
            Site = psite;
            HandsPai = new sbyte[_MJHelper.cnMaxMajiang];
        }

        #endregion
        /// <summary>
        /// Value of the most recent tile that Fapai counted for the local seat.
        /// </summary>
        private sbyte lastPai = 0;

        /// <summary>
        /// Zeroes every tile count and empties the meld and option lists so a new round starts
        /// empty; Site and lastPai are kept.
        /// </summary>
        public void Init()
        {
            System.Array.Clear(HandsPai, 0, _MJHelper.cnMaxMajiang);
            AllOpers.Clear();
            AllCanOper.Clear();

            lastAllCanOper.Clear();
        }

        #region 发牌
        /// <summary>
        /// 发手牌
        /// </summary>
        public void Fapai(List<IndexPai> paiArr)
        {
            sbyte mysite = DeskHelper.Self.MySite;
            foreach (IndexPai ipai in paiArr)
            {
                // Only entries addressed to the local seat are counted; tiles for other seats in
                // the same list are skipped.
                if (mysite == ipai.playerSite)
                {
                    HandsPai[ipai.paiVal] += 1;
                    lastPai = ipai.paiVal;
                }
            }
        }

        /// <summary>
        /// 提牌
        /// </summary>
        public void ReFapai(List<sbyte> parr)
        {
            foreach (sbyte ppai in parr)
            {
                // Values of 0 or below are skipped, so HandsPai[0] is never raised here.
                if (ppai > 0)
                {
                    HandsPai[ppai]++;
                }
            }
        }

        /// <summary>
        /// Expands the counts into an ascending list with one entry per tile: counts {3:2, 7:1}
        /// give [3, 3, 7]. The loop starts at 1, so index 0 is never read.
        /// </summary>
        public List<sbyte> GetHandPaiInList()
        {
            sbyte currCount = 0;
            List<sbyte> temparr = new List<sbyte>();
            for (sbyte i = 1; i < _MJHelper.cnMaxMajiang; i++)
            {
                currCount = HandsPai[i];
                for (sbyte c = 0; c < currCount; c++)
                {
                    temparr.Add(i);
                }
            }
            return temparr;
        }
        #endregion

        #region 出牌
        public void QiPai(sbyte site, sbyte pai, _PaiOper oper)
        {
            // HAIDILAO keeps the options already found; every other operation discards them.
            if (oper != _PaiOper.HAIDILAO)
                AllCanOper.Clear();

            //自己的出牌
            if (site == DeskHelper.Self.MySite)
            {
                // The tile is added only for the local seat and only when its value is above 0.
                if (pai > 0)
                {
                    HandsPai[pai] += 1;
                }
            }

        }

        /// <summary>
        /// Builds the options for this seat's own turn. pai is the tile the seat has just gained,
        /// which is already counted in HandsPai.
        /// </summary>
        public void CheckOperSelf(sbyte pai)
        {
            AllCanOper.Clear();
            // Leaves no options unless the hand total is 2 mod 3 (14 or 11 tiles, for example),
            // which is the total CanChuPai accepts for playing.
            if (!CanChuPai)
            {
                return;
            }

            List<_PlayerOper> tempoperlist = null;
            _MJHelper helper = _MJHelper.Self;

            // While DeskData.Self.IsHaiDiLao is set, only the win check below runs.
            if (!DeskData.Self.IsHaiDiLao)
            {
                tempoperlist = helper.CanAngang(Site, HandsPai);
                if (tempoperlist.Count > 0)
                {
                    AllCanOper.AddRange(tempoperlist);
                }

                // Bar gang needs AllOpers because it looks for an existing PENG of a held tile.
                tempoperlist = helper.CanBugang(Site, HandsPai, AllOpers);
                if (tempoperlist.Count > 0)
                {
                    AllCanOper.AddRange(tempoperlist);
                }

                tempoperlist = helper.CanTing(Site, HandsPai);
                if (tempoperlist.Count > 0)
                {
                    AllCanOper.AddRange(tempoperlist);
                }
            }

            //判胡
            if (pai > 0 && helper.CanHu(HandsPai, 0))
            {
                // CanHu is given 0 as the extra tile because the tile is already in HandsPai. A
                // win is both added to the options and reported through GameSDK.AskHu.
                AllCanOper.Add(new _PlayerOper(Site, _PaiOper.HU, pai));
                GameSDK.Self.AskHu(pai);
            }
        }

        /// <summary>
        /// Builds the options when another seat puts out tile pai; a pai of 0 or less leaves the
        /// list empty.
        /// </summary>
        public void CheckOperOther(sbyte pai)
        {
            AllCanOper.Clear();

            if (pai > 0)
            {
                List<_PlayerOper> tempoperlist = null;
                _MJHelper helper = _MJHelper.Self;
                //判吃
                if (DeskData.Self.CurrOper == _PaiOper.CHUPAI)
                {
                    // Chi, peng and open gang are offered only when the current table operation is
                    // CHUPAI; the win check below runs for any operation.
                    tempoperlist = helper.CanChi(Site, HandsPai, pai);
                    if (tempoperlist.Count > 0)
                    {
                        AllCanOper.AddRange(tempoperlist);
                    }

                    //判碰
                    tempoperlist = helper.CanPeng(Site, HandsPai, pai);
                    if (tempoperlist.Count > 0)
                    {
                        AllCanOper.AddRange(tempoperlist);
                    }

                    //判明杠
                    tempoperlist = helper.CanMingang(Site, HandsPai, pai);
                    if (tempoperlist != null)
                    {
                        AllCanOper.AddRange(tempoperlist);
                    }
                }

                //判胡
                if (helper.CanHu(HandsPai, pai))
                {
                    // Here the tile is passed to CanHu as the extra tile, because it is not in
                    // HandsPai.
                    GameSDK.Self.AskHu(pai);
                    AllCanOper.Add(new _PlayerOper(Site, _PaiOper.HU, pai));
                }
            }
        }

        /// <summary>
        /// True when the tile total is 2 mod 3: 14 gives 2 (may play) and 13 gives 1. The whole
        /// array is summed on every read.
        /// </summary>
        public bool CanChuPai
        {
            get
            {
                int count = 0;
                foreach (sbyte num in HandsPai)
                {
                    count += num;
                }
                return count % 3 == 2;
            }
        }

        #endregion 

        /// <summary>
        /// 操作（摸牌，出牌，吃碰）
        /// </summary>
        public void Oper()
        {
            // Reads the operation, acting seat and tile from DeskData. HandsPai and AllOpers
            // change only when the acting seat is this instance's Site, but CurrDeskShow is raised
            // whoever acted.
            _PaiOper Oper = DeskData.Self.CurrOper;
            sbyte CurrPlayerSite = DeskData.Self.CurrPlayerSite;
            sbyte CurrPaiVal = DeskData.Self.CurrPaiVal;

            switch (Oper)
            {
                case _PaiOper.CHUPAI:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal] -= 1;
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal]++;
                    break;
                // The chi cases add +1 or +2 to CurrPaiVal and take the other two run tiles from
                // the hand. With a value of 3, CHI_L removes 4 and 5, CHI_M removes 3 and 5, and
                // CHI_R removes 3 and 4. Only the removed tiles are added to CurrDeskShow.
                case _PaiOper.CHI_L:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal + 1]--;
                        HandsPai[CurrPaiVal + 2]--;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal + 1]++;
                    DeskData.Self.CurrDeskShow[CurrPaiVal + 2]++;
                    break;
                case _PaiOper.CHI_M:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal]--;
                        HandsPai[CurrPaiVal + 2]--;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal]++;
                    DeskData.Self.CurrDeskShow[CurrPaiVal + 2]++;
                    break;
                case _PaiOper.CHI_R:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal]--;
                        HandsPai[CurrPaiVal + 1]--;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal]++;
                    DeskData.Self.CurrDeskShow[CurrPaiVal + 1]++;
                    break;
                // Peng takes two tiles from the hand, open gang three and concealed gang four.
                // Each adds a new meld entry and raises CurrDeskShow by the same number.
                case _PaiOper.PENG:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal] -= 2;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal] += 2;
                    break;
                case _PaiOper.MGANG:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal] -= 3;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal] += 3;
                    break;
                // Bar gang removes only the single fourth tile. It rewrites the first PENG of that
                // value to BGANG rather than adding a meld; if none matches, AllOpers is
                // unchanged.
                case _PaiOper.BGANG:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal]--;
                        foreach (_PlayerOper tempOper in AllOpers)
                        {
                            if (tempOper.PaiVal == CurrPaiVal && tempOper.PaiOper == _PaiOper.PENG)
                            {
                                tempOper.PaiOper = _PaiOper.BGANG;
                                break;
                            }
                        }
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal] += 1;
                    break;
                case _PaiOper.AGANG:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal] -= 4;
                        AllOpers.Add(new _PlayerOper(CurrPlayerSite, Oper, CurrPaiVal));
                    }
                    DeskData.Self.CurrDeskShow[CurrPaiVal] += 4;
                    break;
                // TING takes the tile from the acting seat's hand, but adds it to CurrDeskShow
                // only when the local seat played it.
                case _PaiOper.TING:
                    if (CurrPlayerSite == Site)
                    {
                        HandsPai[CurrPaiVal] -= 1;
                    }
                    if (CurrPlayerSite == DeskHelper.Self.MySite)
                    {
                        DeskData.Self.CurrDeskShow[CurrPaiVal] += 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Replays one logged operation after a reconnect. HandsPai is not touched; only the local
        /// seat's melds and the visible-tile counts are rebuilt, and operations with no case here,
        /// such as the chi types, change nothing.
        /// </summary>
        public void ReUpdateHandsPai(Reconnect_oper reoper)
        {
            DeskData desk = DeskData.Self;
            switch (reoper.oper)
            {
                // Each case raises CurrDeskShow by the same amount as the matching case in Oper.
                case _PaiOper.CHUPAI:
                    desk.CurrDeskShow[reoper.pai_val] += 1;
                    break;
                case _PaiOper.PENG:
                    if (reoper.site == DeskHelper.Self.MySite)
                    {
                        AllOpers.Add(new _PlayerOper(reoper.site, reoper.oper, reoper.pai_val));
                    }
                    desk.CurrDeskShow[reoper.pai_val] += 2;

                    break;
                case _PaiOper.MGANG:
                    if (reoper.site == DeskHelper.Self.MySite)
                    {
                        AllOpers.Add(new _PlayerOper(reoper.site, reoper.oper, reoper.pai_val));
                    }
                    desk.CurrDeskShow[reoper.pai_val] += 3;
                    break;
                case _PaiOper.BGANG:
                    if (reoper.site == DeskHelper.Self.MySite)
                    {
                        foreach (_PlayerOper tempOper in AllOpers)
                        {
                            if (tempOper.PaiVal == reoper.pai_val && tempOper.PaiOper == _PaiOper.PENG)
                            {
                                tempOper.PaiOper = _PaiOper.BGANG;
                                break;
                            }
                        }
                    }
                    desk.CurrDeskShow[reoper.pai_val] += 1;
                    break;
                case _PaiOper.AGANG:
                    if (reoper.site == DeskHelper.Self.MySite)
                    {
                        AllOpers.Add(new _PlayerOper(reoper.site, reoper.oper, reoper.pai_val));
                    }
                    desk.CurrDeskShow[reoper.pai_val] += 4;
                    break;
                case _PaiOper.TING:
                    if (reoper.site == DeskHelper.Self.MySite)
                    {
                        DeskData.Self.CurrDeskShow[reoper.pai_val] += 1;
                    }
                    break;
            }
        }
    }
}
