/*
 * Keeps the table's hand tiles for all four seats in one singleton: LoadGame builds fourteen tile
 * objects per seat under that seat's anchor, and later calls reuse those same objects until
 * UnloadGame destroys them. Slot 0 of each seat's list is the separate drawn or won tile, and
 * sorting packs visible tiles toward the high slots 1–13. The local seat (DeskHelper.Self.MySite)
 * gets real values, 2D/3D switching, click forwarding and ready-hand highlighting. Other seats
 * mostly get only visibility changes, with tiles picked at random to hide when they discard or
 * meld. Replay_ and RePlay_ variants fill values for every seat, and ReFapai, SetLeftPai and
 * ReOperHu rebuild state without waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// Singleton reached through Self. Self is null until LoadGame runs and again after UnloadGame,
    /// so callers must load first.
    /// </summary>
    public class _HandsPai : _PaiArr
    {
        /// <summary>
        /// Private so the only instance comes from LoadGame.
        /// </summary>
        private _HandsPai() { }

        private static _HandsPai self = null;

        /// <summary>
        /// Forwarded from tile clicks by PaiEvents only when the tile's Owner is the local seat.
        /// AutoChupai also raises it with the way value 0.
        /// </summary>
        public event MjClick eventsHandsPai;

        /// <summary>
        /// One list per seat, indexed 0–3, each holding cnPaiNum tiles. A tile's index in its list
        /// is the slot it is moved to (allPaiPos[index]) by sorts and placements, so reordering the
        /// list is how tiles change places on screen.
        /// </summary>
        List<Majiang>[] AllPai;
        /// <summary>
        /// Local offsets from the seat anchor, one per slot index, shared by all four seats because
        /// each seat's anchor carries its own rotation.
        /// </summary>
        Vector3[] allPaiPos;
        /// <summary>
        /// Slot count per seat. Every loop over slots assumes each AllPai list holds exactly this
        /// many tiles.
        /// </summary>
        int cnPaiNum = 14;

        public static _HandsPai Self
        {
            get
            {
                return self;
            }
        }

        public sbyte MyLastPaiVal
        {
            get
            {
                // Slot 0 holds the drawn tile, so its value is only meaningful while it is shown.
                // Otherwise 0 is returned.
                if (AllPai[DeskHelper.Self.MySite][0].Visible)
                {
                    return AllPai[DeskHelper.Self.MySite][0].PaiVal;
                }
                return 0;
            }
        }

        /// <summary>
        /// Lazy creation: the first call builds the instance and all its tiles, and later calls
        /// return the existing one without rebuilding.
        /// </summary>
        public static _HandsPai LoadGame()
        {
            if (self == null)
            {
                self = new _HandsPai();
                self.loadGame();
            }
            return self;
        }

        /// <summary>
        /// Assumes a loaded instance, because self is dereferenced without a null check. After the
        /// base cleanup, every tile GameObject for all four seats is destroyed and the singleton is
        /// cleared, so the next LoadGame builds everything anew.
        /// </summary>
        public static void UnloadGame()
        {
            _UnloadGame();
            for (int i = 0; i < 4; i++)
            {
                foreach (Majiang a in self.AllPai[i])
                {
                    UnityEngine.Object.Destroy(a.gameObject);
                }
            }
            self.cnPaiNum = 14;
            self.AllPai = null;
            self.allPaiPos = null;
            self = null;
        }

        /// <summary>
        /// Order matters: the anchors must exist before tiles are parented to them, and InitAllPos
        /// must fill the slot offsets before InitAllPai reads them.
        /// </summary>
        private void loadGame()
        {
            // Reset here so the array sizes below match even if the field was changed earlier.
            cnPaiNum = 14;
            // Scene paths of the four seat anchors, indexed by seat.
            string[] keys = new string[]{
                "root/keyPoint/tHands0","root/keyPoint/tHands1","root/keyPoint/tHands2","root/keyPoint/tHands3"
            };
            // Starting anchor positions for seats 0–3. They are the same values Init and PlayEnd
            // later write for the tilted pose.
            Vector3[] vbeg = new Vector3[]{
                new Vector3(2, 0.21f, -3.7f),
                new Vector3(3.7f, 0.21f, 2),
                new Vector3(-2, 0.21f, 3.7f),
                new Vector3(-3.7f, 0.21f, -2),
            };
            InitKeyPoint(keys, vbeg);

            AllPai = new List<Majiang>[4];
            // Sized from cnPaiNum, so every slot index 0–13 has an offset.
            allPaiPos = new Vector3[cnPaiNum];
            for (int i = 0; i < 4; i++)
            {
                AllPai[i] = new List<Majiang>();
            }
            InitAllPos();
            InitAllPai();
        }

        void InitAllPos()
        {
            // Slots 1–13 lie at (i − 14) steps of xoffset. For example, slot 1 is at −13·xoffset
            // and slot 13 at −1·xoffset, so the run ends one step before the anchor.
            for (int i = 0; i < cnPaiNum; i++)
            {
                allPaiPos[i] = (i - cnPaiNum) * xoffset;
                if (i == 0)
                {
                    // Slot 0 is overridden to +0.5·xoffset, which leaves a 1.5-step gap after slot
                    // 13 and sets the drawn tile apart from the rest of the hand.
                    allPaiPos[i] = 0.5f * xoffset;
                }
            }
        }

        void InitAllPai()
        {
            for (sbyte i = 0; i < 4; i++)
            {
                // Creates 4 × 14 = 56 tiles. Each one is parented to its seat's anchor, placed at
                // its slot, hidden, and hooked to PaiEvents.
                for (int j = 0; j < cnPaiNum; j++)
                {
                    Majiang m = ResHelper.Self.GetMajiang();
                    // The seat index is passed along with the parent anchor.
                    m.SetParent(keyPoint[i], i);
                    m.LocalPos = allPaiPos[j];
                    m.Visible = false;
                    // Every tile reports to PaiEvents, which drops clicks on tiles that don't
                    // belong to the local seat.
                    m.eventPai += PaiEvents;
                    AllPai[i].Add(m);
                }
            }
        }

        public void AutoChupai()
        {
            // Requires a seated player and a visible drawn tile. It then discards slot 0 through
            // the same path as a click, with way 0.
            if (DeskHelper.Self.MySite>-1 && AllPai[DeskHelper.Self.MySite][0].Visible)
            {
                PaiEvents(AllPai[DeskHelper.Self.MySite][0], 0);
            }
        }

        void PaiEvents(Majiang val, int way)
        {
            // Filters by the tile's Owner, so tiles of other seats never reach subscribers.
            // Nothing is raised when there are no subscribers.
            if (val.Owner == DeskHelper.Self.MySite && eventsHandsPai!=null)
            {
                eventsHandsPai(val, way);
            }
        }


        public void WakeUp()
        {
            // Wakes every tile, visible or not, for all four seats.
            for (int i = 0; i < 4; i++)
            {
                foreach (Majiang mj in AllPai[i])
                {
                    mj.WakeUp();
                }
            }
        }

        public void Show()
        {
            // Shows all 56 tiles regardless of their values or of which seat is local.
            for (int i = 0; i < 4; i++)
            {
                foreach (Majiang mj in AllPai[i])
                {
                    mj.Visible = true;
                }
            }
        }

        /// <summary>
        /// Resets seat anchors and tiles for a new hand. Anchors are posed first and then every
        /// tile goes back to its slot, switched to 3D and hidden, so tiles only appear again
        /// through dealing or drawing.
        /// </summary>
        public void Init()
        {
            // Spectator (no seat): all four anchors use the x = 0 rotation at height 0.11.
            if (DeskHelper.Self.MySite < 0)
            {
                keyPoint[0].localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                keyPoint[1].localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                keyPoint[2].localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
                keyPoint[3].localRotation = Quaternion.Euler(new Vector3(0, 90, 0));

                keyPoint[0].localPosition = new Vector3(2, 0.11f, -3.7f);
                keyPoint[1].localPosition = new Vector3(3.7f, 0.11f, 2);
                keyPoint[2].localPosition = new Vector3(-2, 0.11f, 3.7f);
                keyPoint[3].localPosition = new Vector3(-3.7f, 0.11f, -2);
            }
            else
            {
                // Seated play: all four anchors tilt 90° about x at height 0.21, the same pose
                // loadGame started from.
                keyPoint[0].localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                keyPoint[1].localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
                keyPoint[2].localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
                keyPoint[3].localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                keyPoint[0].localPosition = new Vector3(2, 0.21f, -3.7f);
                keyPoint[1].localPosition = new Vector3(3.7f, 0.21f, 2);
                keyPoint[2].localPosition = new Vector3(-2, 0.21f, 3.7f);
                keyPoint[3].localPosition = new Vector3(-3.7f, 0.21f, -2);
            }
            // for record
            if (GlobalData.Self.IsReplay)
            {
                // Replay overrides both cases above. All anchors get the 180° x rotation at height
                // 0.11, and the switch below then puts only the local seat back to the 90° pose.
                keyPoint[0].localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                keyPoint[1].localRotation = Quaternion.Euler(new Vector3(180, -90, 0));
                keyPoint[2].localRotation = Quaternion.Euler(new Vector3(180, -180, 0));
                keyPoint[3].localRotation = Quaternion.Euler(new Vector3(180, 90, 0));
                keyPoint[0].localPosition = new Vector3(2, 0.11f, -3.7f);
                keyPoint[1].localPosition = new Vector3(3.7f, 0.11f, 2);
                keyPoint[2].localPosition = new Vector3(-2, 0.11f, 3.7f);
                keyPoint[3].localPosition = new Vector3(-3.7f, 0.11f, -2);

                // A seat outside 0–3 (for example, −1) leaves all four anchors in the 180° pose.
                switch (DeskHelper.Self.MySite)
                {
                    case 0:
                        keyPoint[0].localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                        keyPoint[0].localPosition = new Vector3(2, 0.21f, -3.7f);
                        break;
                    case 1:
                        keyPoint[1].localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
                        keyPoint[1].localPosition = new Vector3(3.7f, 0.21f, 2);
                        break;
                    case 2:
                        keyPoint[2].localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
                        keyPoint[2].localPosition = new Vector3(-2, 0.21f, 3.7f);
                        break;
                    case 3:
                        keyPoint[3].localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                        keyPoint[3].localPosition = new Vector3(-3.7f, 0.21f, -2);
                        break;
                    default:
                        break;
                }
            }

            // Every slot of every seat is reset here, including tiles from melds that were hidden
            // during the previous hand.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < cnPaiNum; j++)
                {
                    AllPai[i][j].SetLocalPos(allPaiPos[j]);
                    AllPai[i][j].To3D = true;
                    AllPai[i][j].Visible = false;
                }
            }
        }

        /// <summary>
        /// Removes one discarded tile from a seat's hand and records, in PosDachuFrom, where the
        /// discard starts: the hidden tile's world position raised by 0.5 on y.
        /// </summary>
        public void Chupai(sbyte playerSite, sbyte val)
        {
            if (playerSite == DeskHelper.Self.MySite)
            {
                // A click normally selects the tile before the discard arrives, so the selected
                // tile is used when it is still shown and its value matches. This keeps the tile
                // the player actually touched as the one removed, even when duplicates exist.
                if (GameSDK.Self.CurrSelectPai != null && GameSDK.Self.CurrSelectPai.Visible && GameSDK.Self.CurrSelectPai.PaiVal == val )
                {
                    GameSDK.Self.CurrSelectPai.Visible = false;
                    PosDachuFrom = GameSDK.Self.CurrSelectPai.transform.position + new Vector3(0, 0.5f, 0);
                    ReColor();
                }
                else
                {
                    // Fallback: the first visible tile in list order with this value. If none
                    // matches, nothing is hidden and PosDachuFrom keeps its old value.
                    for (int i = 0; i < AllPai[playerSite].Count; i++)
                    {
                        if (AllPai[playerSite][i].PaiVal == val && AllPai[playerSite][i].Visible)
                        {
                            AllPai[playerSite][i].Visible = false;
                            PosDachuFrom = AllPai[playerSite][i].transform.position + new Vector3(0, 0.5f, 0);
                            ReColor();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Other seats' values aren't used: a visible tile chosen by FindRndPaiHide is
                // hidden instead, and its position still becomes the discard's start point.
                int idx = FindRndPaiHide(playerSite, 1);
                PosDachuFrom = AllPai[playerSite][idx].transform.position + new Vector3(0, 0.5f, 0);
            }
        }

        public void Replay_Chupai(sbyte playerSite, sbyte val)
        {
            // Replay knows every seat's values, so the first visible match is hidden for any seat.
            // The position is read before hiding.
            for (int i = 0; i < AllPai[playerSite].Count; i++)
            {
                if (AllPai[playerSite][i].PaiVal == val && AllPai[playerSite][i].Visible)
                {
                    PosDachuFrom = AllPai[playerSite][i].transform.position + new Vector3(0, 0.5f, 0);
                    AllPai[playerSite][i].Visible = false;
                    ReColor();
                    break;
                }
            }
        }

        /// <summary>
        /// Hides num visible tiles of a seat whose values aren't known and returns the list index
        /// of the first one hidden (0 if nothing was hidden).
        /// </summary>
        int FindRndPaiHide(sbyte playerSite, sbyte num)
        {
            int idx = 0;
            // A seat that has declared ready keeps its hand fixed, so a single hide takes the
            // drawn tile in slot 0 when it is shown.
            if (DeskData.Self.isTingpai[playerSite] && num == 1)
            {
                if (!AllPai[playerSite][0].Visible)
                {
                    List<byte> idxlist = GetHandsPaiIndex(playerSite);
                    if (idxlist.Count > num)
                    {
                        // Random.Range(0, 100) gives 0–99, so sub lands in 0 … Count − num − 1.
                        // For example, with 8 visible tiles and num = 2, sub is r % 6, and
                        // idxlist[sub] and idxlist[sub + 1] are hidden: a consecutive run among
                        // the visible tiles. When Count ≤ num, nothing is hidden.
                        int sub = UnityEngine.Random.Range(0, 100) % (idxlist.Count - num);
                        for (int i = 0; i < num; i++)
                        {
                            AllPai[playerSite][idxlist[sub + i]].Visible = false;
                        }
                        idx = idxlist[sub];
                    }
                }
                else
                {
                    // The returned index of 0 tells Chupai to throw from the drawn-tile slot.
                    AllPai[playerSite][0].Visible = false;
                    idx = 0;
                }
            }
            else
            {
                // Melds (num of 2–4) and discards by seats that aren't ready always take a random
                // run.
                List<byte> idxlist = GetHandsPaiIndex(playerSite);
                if (idxlist.Count > num)
                {
                    int sub = UnityEngine.Random.Range(0, 100) % (idxlist.Count - num);
                    for (int i = 0; i < num; i++)
                    {
                        AllPai[playerSite][idxlist[sub + i]].Visible = false;
                    }
                    idx = idxlist[sub];
                }
            }
            return idx;
        }

        /// <summary>
        /// Collects the list indices of a seat's visible tiles in ascending order. Its Count is the
        /// number of tiles currently in hand.
        /// </summary>
        private List<byte> GetHandsPaiIndex(sbyte playerSite)
        {
            List<byte> idxlist = new List<byte>();
            for (int i = 0; i < AllPai[playerSite].Count; i++)
            {
                if (AllPai[playerSite][i].Visible)
                {
                    idxlist.Add((byte)i);
                }
            }
            return idxlist;
        }

        /// <summary>
        /// With needAni, the reorder runs as the Sort coroutine on the SDK object. Otherwise the
        /// reorder and the moves happen in this call.
        /// </summary>
        public void SortHandsPai(sbyte playerSite, bool needAni, bool showRightPai)
        {
            if (needAni)
            {
                VelnetraSDK.Self.StartCoroutine(Sort(playerSite));
            }
            else
            {
                BubbleSort(playerSite);
                if (showRightPai)
                {
                    // After sorting, the last tile in sort order sits at index 13. Inserting it at
                    // 0 and dropping the last entry rotates the list right by one, so that tile
                    // shows in the separated drawn-tile slot.
                    Majiang tmp = AllPai[playerSite][cnPaiNum - 1];
                    AllPai[playerSite].Insert(0, tmp);
                    AllPai[playerSite].RemoveAt(AllPai[playerSite].Count - 1);
                }
                // Moves every slot, hidden ones included, so the list order and the on-screen
                // order agree again.
                for (int i = 0; i < cnPaiNum; i++)
                {
                    AllPai[playerSite][i].MoveTo(allPaiPos[i], -1);
                }
            }
        }

        public void RePlay_SortHandsPai(sbyte playerSite, bool needAni)
        {
            // Sorts and places every slot in this call, with no slot-0 rotation.
            if (!needAni)
            {
                BubbleSort(playerSite);
                for (int i = 0; i < cnPaiNum; i++)
                {
                    AllPai[playerSite][i].MoveTo(allPaiPos[i], -1);
                }
            }
            else if (needAni)
            {
                if (playerSite == DeskHelper.Self.MySite)
                {
                    BubbleSort(playerSite);
                    // A visible count ≡ 2 (mod 3), such as 14, 11 or 8, means a discard is owed.
                    // The last sorted tile is then rotated into slot 0, as SortHandsPai does with
                    // showRightPai.
                    if (GetHandsPaiIndex(playerSite).Count % 3 == 2)
                    {
                        Majiang tmp = AllPai[playerSite][cnPaiNum - 1];
                        AllPai[playerSite].Insert(0, tmp);
                        AllPai[playerSite].RemoveAt(AllPai[playerSite].Count - 1);
                    }
                    for (int i = 0; i < cnPaiNum; i++)
                    {
                        AllPai[playerSite][i].MoveTo(allPaiPos[i], -1);
                    }
                }
                else
                {
                    // Other seats get the animated reorder, run on the replay SDK object.
                    ReplaySDK.Self.StartCoroutine(Sort(playerSite));
                }
            }
        }

        /// <summary>
        /// Animated reorder. When a drawn tile is shown it is first lifted into a randomly chosen
        /// slot among the occupied ones, and then the whole hand slides into sorted order.
        /// </summary>
        IEnumerator Sort(sbyte playerSite)
        {
            if (AllPai[playerSite][0].Visible)
            {
                Majiang tmp = AllPai[playerSite][0];
                List<byte> list = GetHandsPaiIndex(playerSite);
                // list includes slot 0, so the occupied slots are 14 − Count … 13. For example,
                // with 4 visible tiles (slot 0 plus slots 11–13), tmpidx is 10 + r % 4, somewhere
                // in 10–13.
                int tmpidx = cnPaiNum - list.Count + UnityEngine.Random.Range(0, 100) % list.Count;
                // Insert then RemoveAt(0) drops the original slot-0 entry and keeps the tile once
                // in the list. BubbleSort then settles the final order, so tmpidx only decides
                // where the first visible move lands.
                AllPai[playerSite].Insert(tmpidx, tmp);
                AllPai[playerSite].RemoveAt(0);
                BubbleSort(playerSite);

                // Sequence: start animation, 0.1 s, move to the random slot over 0.3 s, wait,
                // slide all slots over 0.1 s, then the end animation.
                tmp.PlayAni(MjAni.mjMoveBeg, false);
                yield return new WaitForSeconds(0.1f);
                tmp.MoveTo(allPaiPos[tmpidx], 0.3f);
                yield return new WaitForSeconds(0.3f);
                for (int i = 0; i < cnPaiNum; i++)
                {
                    AllPai[playerSite][i].MoveTo(allPaiPos[i], 0.1f);
                }
                yield return new WaitForSeconds(0.1f);
                tmp.PlayAni(MjAni.mjMoveEnd, true);
            }
            else
            {
                // No drawn tile: the hand is sorted and slid into place over 0.3 s with no lift
                // step.
                BubbleSort(playerSite);
                for (int i = 0; i < cnPaiNum; i++)
                {
                    AllPai[playerSite][i].MoveTo(allPaiPos[i], 0.3f);
                }
            }
        }

        /// <summary>
        /// In-place bubble sort from the end toward the front. It is stable and works directly on
        /// the list because the index is the slot. Hidden tiles move to the low indices and visible
        /// tiles gather at the high end. Within the same visibility, higher Huase comes first, and
        /// within the same Huase, PaiVal rises.
        /// </summary>
        void BubbleSort(sbyte playerSite)
        {
            // With one tile or none there is nothing to compare.
            int count = AllPai[playerSite].Count - 1;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    for (int j = count; j > i; j--)
                    {
                        // Differing visibility: a visible tile ahead of a hidden one is swapped
                        // back, so hidden tiles drift to index 0 and the hand ends flush at slot
                        // 13.
                        if (AllPai[playerSite][j].Visible != AllPai[playerSite][j - 1].Visible)
                        {
                            if (AllPai[playerSite][j - 1].Visible)
                            {
                                Majiang t = AllPai[playerSite][j];
                                AllPai[playerSite][j] = AllPai[playerSite][j - 1];
                                AllPai[playerSite][j - 1] = t;
                            }
                        }
                        else if (AllPai[playerSite][j].Huase == AllPai[playerSite][j - 1].Huase)
                        {
                            // Same Huase: ascending PaiVal. Equal values never swap, so duplicates
                            // keep their relative order.
                            if (AllPai[playerSite][j].PaiVal < AllPai[playerSite][j - 1].PaiVal)
                            {
                                Majiang t = AllPai[playerSite][j];
                                AllPai[playerSite][j] = AllPai[playerSite][j - 1];
                                AllPai[playerSite][j - 1] = t;
                            }
                        }
                        else if (cmpHuase(AllPai[playerSite][j].Huase, AllPai[playerSite][j - 1].Huase))
                        {
                            // Different Huase with equal visibility: the higher Huase moves ahead,
                            // because cmpHuase is a plain greater-than.
                            Majiang t = AllPai[playerSite][j];
                            AllPai[playerSite][j] = AllPai[playerSite][j - 1];
                            AllPai[playerSite][j - 1] = t;
                        }
                    }
                }
            }
        }

        bool cmpHuase(sbyte h1, sbyte h2)
        {
            return (h1 > h2);
        }

        /// <summary>
        /// True when the local seat's visible count ≡ 2 (mod 3). For example, 14 tiles gives 14 % 3
        /// = 2, so a discard is owed, while 13 gives 1.
        /// </summary>
        public bool CanChupai
        {
            get
            {
                return GetHandsPaiIndex(DeskHelper.Self.MySite).Count % 3 == 2;
            }
        }

        /// <summary>
        /// 隐藏一组牌
        /// </summary>
        /// <param name="playerSite"></param>
        /// <param name="oper"></param>
        /// <param name="val"></param>
        public void HideOperPai(sbyte playerSite, _PaiOper oper, sbyte val)
        {
            // val is the lowest tile of a chi run, and the variant says which tile came from the
            // discard. For val = 3, CHI_L hides 4 and 5, CHI_M hides 3 and 5, and CHI_R hides 3
            // and 4. Melds take 2 tiles for PENG, 3 for MGANG and 4 for AGANG; the single-tile
            // operations take 1. Other seats hide the same count at random.
            switch (oper)
            {
                case _PaiOper.CHI_L:
                    // The local seat hides tiles by value. A value with no visible match is
                    // skipped, and nothing else is hidden in its place.
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide((sbyte)(val + 1), playerSite);
                        FindAndHide((sbyte)(val + 2), playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 2);
                    }
                    break;

                case _PaiOper.CHI_M:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                        FindAndHide((sbyte)(val + 2), playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 2);
                    }
                    break;

                case _PaiOper.CHI_R:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                        FindAndHide((sbyte)(val + 1), playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 2);
                    }
                    break;

                case _PaiOper.PENG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 2);
                    }
                    break;

                case _PaiOper.MGANG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 3);
                    }
                    break;

                case _PaiOper.AGANG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 4);
                    }
                    break;

                case _PaiOper.BGANG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        // A count of 1 lets a ready seat give up its drawn tile first, as
                        // FindRndPaiHide arranges.
                        FindRndPaiHide(playerSite, 1);
                    }
                    break;

                case _PaiOper.PIZIG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 1);
                    }
                    break;

                case _PaiOper.LAIZIG:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 1);
                    }
                    break;

                case _PaiOper.BUHUA:
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        FindAndHide(val, playerSite);
                    }
                    else
                    {
                        FindRndPaiHide(playerSite, 1);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Replay version: values are known for every seat, so all cases hide by value using the
        /// same val mapping as HideOperPai.
        /// </summary>
        public void RePlay_HideOperPai(sbyte playerSite, _PaiOper oper, sbyte val)
        {
            switch (oper)
            {
                case _PaiOper.CHI_L:
                    FindAndHide((sbyte)(val + 1), playerSite);
                    FindAndHide((sbyte)(val + 2), playerSite);
                    break;

                case _PaiOper.CHI_M:
                    FindAndHide(val, playerSite);
                    FindAndHide((sbyte)(val + 2), playerSite);
                    break;

                case _PaiOper.CHI_R:
                    FindAndHide(val, playerSite);
                    FindAndHide((sbyte)(val + 1), playerSite);
                    break;

                case _PaiOper.PENG:
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.MGANG:
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.AGANG:
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.BGANG:
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.PIZIG:
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.LAIZIG:
                    FindAndHide(val, playerSite);
                    break;

                case _PaiOper.BUHUA:
                    FindAndHide(val, playerSite);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the first visible tile with this value. A repeated call finds the next one because
        /// the previous match is now hidden. Nothing happens when no visible tile matches.
        /// </summary>
        public void FindAndHide(sbyte pai, sbyte playerSite)
        {
            Majiang m = FindPai(pai, playerSite);
            if (m != null)
            {
                m.Visible = false;
            }
        }

        /// <summary>
        /// Scans in list order and skips hidden tiles, so hidden duplicates are never returned.
        /// Returns null when nothing matches.
        /// </summary>
        public Majiang FindPai(sbyte pai, sbyte playerSite)
        {
            foreach (Majiang m in this.AllPai[playerSite])
            {
                if (m.PaiVal == pai && m.Visible)
                {
                    return m;
                }
            }
            return null;
        }

        public void TingColor()
        {
            // Greys every visible tile of the local seat. Hidden tiles are left untouched.
            for (int i = 0; i < AllPai[DeskHelper.Self.MySite].Count; i++)
            {
                if (AllPai[DeskHelper.Self.MySite][i].Visible)
                {
                    ChangeColor(AllPai[DeskHelper.Self.MySite][i], MjColor.unclick);
                }
            }
        }

        /// <summary>
        /// 开始导牌
        /// </summary>
        /// <param name="playerSite"></param>
        /// <param name="start1"></param>
        public void PlayEnd(sbyte playerSite, bool start1)
        {
            // Spectators and replays get the tilted pose for all anchors before tiles fall. Seated
            // play keeps its current pose.
            if (DeskHelper.Self.MySite < 0 || GlobalData.Self.IsReplay)
            {
                keyPoint[0].localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                keyPoint[1].localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
                keyPoint[2].localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
                keyPoint[3].localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                keyPoint[0].localPosition = new Vector3(2, 0.21f, -3.7f);
                keyPoint[1].localPosition = new Vector3(3.7f, 0.21f, 2);
                keyPoint[2].localPosition = new Vector3(-2, 0.21f, 3.7f);
                keyPoint[3].localPosition = new Vector3(-3.7f, 0.21f, -2);
            }

            int idx = 0;
            // start1 skips slot 0, so the drawn tile is left out of the falling animation.
            if (start1)
            {
                idx = 1;
            }
            // Only visible tiles fall. One sound plays per call, not one per tile.
            for (int i = idx; i < cnPaiNum; i++)
            {
                if (AllPai[playerSite][i].Visible)
                {
                    AllPai[playerSite][i].PlayAni(MjAni.mjDaopai);
                }
            }
            PlaySound("daopai", 0.2f);
        }

        public void Replay_PlayEnd(sbyte playerSite, bool start1)
        {
            // Replay forces the tilted pose for every seat, whatever Init chose, and switches the
            // local visible tiles to 3D before they fall.
            keyPoint[0].localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
            keyPoint[1].localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            keyPoint[2].localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
            keyPoint[3].localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
            keyPoint[0].localPosition = new Vector3(2, 0.21f, -3.7f);
            keyPoint[1].localPosition = new Vector3(3.7f, 0.21f, 2);
            keyPoint[2].localPosition = new Vector3(-2, 0.21f, 3.7f);
            keyPoint[3].localPosition = new Vector3(-3.7f, 0.21f, -2);

            To3D();

            int idx = 0;
            if (start1)
            {
                idx = 1;
            }
            for (int i = idx; i < cnPaiNum; i++)
            {
                if (AllPai[playerSite][i].Visible)
                {
                    AllPai[playerSite][i].PlayAni(MjAni.mjDaopai);
                }
            }
            PlaySound("daopai", 0.2f);
        }

        public void PlayerHuAni(sbyte playerSite, sbyte pai)
        {
            // Runs on the SDK object because this class is not a component and cannot start
            // coroutines itself.
            VelnetraSDK.Self.StartCoroutine(IEPlayerHuAni(playerSite, pai));
        }

        private IEnumerator IEPlayerHuAni(sbyte playerSite, sbyte pai)
        {
            // A current discard means the win came from another player's tile. That tile is flown
            // into the winner's slot 0 and given the winning value; otherwise the win was
            // self-drawn.
            if (CurrDachuPai != null)
            {
                SoundHelper.Self.PlaySound("effDianpao", 3, 1, 1.5f);
                _EffectHelper.Self.ShowEffect(playerSite, EffectNameIndex.Fangpao, CurrDachuPai.transform, 0.8f);
                // The 1 s wait lets the discard effect play before the tile moves.
                yield return new WaitForSeconds(1f);
                // Slot 0 first jumps to the discard's transform and then travels back to its own
                // slot over 0.5 s, so the winning tile appears to come from the discard. The
                // discard display is hidden in between.
                AllPai[playerSite][0].MoveTo(null, CurrDachuPai.transform, -1);
                _DachuPai.Self.Hide();
                AllPai[playerSite][0].Visible = true;
                AllPai[playerSite][0].PaiVal = pai;
                AllPai[playerSite][0].MoveBack(allPaiPos[0], 0.5f);
                AllPai[playerSite][0].PlayAni(MjAni.mjDaopai);
            }
            else
            {
                // The local seat's slot 0 already holds the real drawn value, so only other seats
                // have it written here.
                if (playerSite != DeskHelper.Self.MySite)
                {
                    AllPai[playerSite][0].PaiVal = pai;
                }
                AllPai[playerSite][0].PlayAni(MjAni.mjDaopai);
                SoundHelper.Self.PlaySound("effHu", 3, 1, 1.5f);
                _EffectHelper.Self.ShowEffect(playerSite, EffectNameIndex.Zimo, AllPai[playerSite][0].transform, 5);
            }
            // Clicks are disabled and the local tiles switched to 3D in both branches, after the
            // effect has started.
            OpenEvents(false);
            To3D();
        }

        public void Replay_PlayerHuAni(sbyte playerSite, sbyte pai)
        {
            // Only the winning seat's anchor is put back into the tilted pose before the same
            // coroutine runs on the replay SDK object. Other seats keep their replay pose.
            switch (playerSite)
            {
                case 0:
                    keyPoint[0].localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                    keyPoint[0].localPosition = new Vector3(2, 0.21f, -3.7f);
                    break;
                case 1:
                    keyPoint[1].localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
                    keyPoint[1].localPosition = new Vector3(3.7f, 0.21f, 2);
                    break;
                case 2:
                    keyPoint[2].localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
                    keyPoint[2].localPosition = new Vector3(-2, 0.21f, 3.7f);
                    break;
                case 3:
                    keyPoint[3].localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                    keyPoint[3].localPosition = new Vector3(-3.7f, 0.21f, -2);
                    break;

                default:
                    break;
            }
            ReplaySDK.Self.StartCoroutine(IEPlayerHuAni(playerSite, pai));
        }

        /// <summary>
        /// Same placement as IEPlayerHuAni with no effects, sounds or waits. Slot 0's move back
        /// uses a duration of −1.
        /// </summary>
        public void ReOperHu(sbyte playerSite, sbyte pai)
        {
            if (CurrDachuPai != null)
            {
                AllPai[playerSite][0].MoveTo(null, CurrDachuPai.transform, -1);
                AllPai[playerSite][0].Visible = true;
                AllPai[playerSite][0].PaiVal = pai;
                AllPai[playerSite][0].MoveBack(allPaiPos[0], -1);
                AllPai[playerSite][0].PlayAni(MjAni.mjDaopai);
            }
            else
            {
                if (playerSite != DeskHelper.Self.MySite)
                {
                    AllPai[playerSite][0].PaiVal = pai;
                }
                AllPai[playerSite][0].PlayAni(MjAni.mjDaopai);
            }
            OpenEvents(false);
            To3D();
        }

        public void OpenEvents(bool val)
        {
            // Only the local seat takes clicks, so a spectator returns at once.
            if (DeskHelper.Self.MySite < 0)
            {
                return;
            }

            // Disabling also clears selection. Hidden tiles keep whatever flags they had.
            if (!val)
            {
                foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
                {
                    if (mj.Visible)
                    {
                        mj.ISelected = false;
                        mj.EventsEnable = val;
                    }
                }
            }
            else
            {
                // A ready hand may only discard its drawn tile, so only slot 0 is enabled and the
                // others are left as they were.
                if (DeskData.Self.isTingpai[DeskHelper.Self.MySite])
                {
                    AllPai[DeskHelper.Self.MySite][0].EventsEnable = val;
                }
                else
                {
                    foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
                    {
                        if (mj.Visible)
                        {
                            mj.EventsEnable = val;
                        }
                    }
                }
            }
        }

        void To3D()
        {
            // Switches only the local seat's visible tiles. A spectator has no local seat, so
            // nothing happens.
            if (DeskHelper.Self.MySite < 0)
            {
                return;
            }
            foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
            {
                if (mj.Visible)
                {
                    mj.To3D = true;
                }
            }
        }

        /// <summary>
        /// Shows a drawn tile in slot 0. The local seat gets the value, 2D display and the draw
        /// animation, which is the bigger one after any kong-type operation or BUHUA. Other seats
        /// only show the tile, with no value.
        /// </summary>
        public void Qipai(sbyte playerSite, _PaiOper oper, sbyte val)
        {
            if (playerSite == DeskHelper.Self.MySite)
            {
                AllPai[playerSite][0].PaiVal = val;
                AllPai[playerSite][0].To2D = true;
                if (oper == _PaiOper.MGANG || oper == _PaiOper.BGANG || oper == _PaiOper.AGANG
                    || oper == _PaiOper.PIZIG || oper == _PaiOper.LAIZIG || oper == _PaiOper.BUHUA)
                {
                    AllPai[playerSite][0].PlayAni(MjAni.mjStandBigAni);
                }
                // Passes the wild-tile and kong arrays so the tile can mark itself.
                AllPai[playerSite][0].SetLaizi(LaiziArr, GangArr);
            }
            else
            {
                AllPai[playerSite][0].Visible = true;
            }
        }

        /// <summary>
        /// Replay sets the value for every seat. Only the display mode differs: 2D for the local
        /// seat, 3D for others.
        /// </summary>
        public void RePlay_Qipai(sbyte playerSite, _PaiOper oper, sbyte val)
        {
            if (playerSite == DeskHelper.Self.MySite)
            {
                AllPai[playerSite][0].To2D = true;
            }
            else
            {
                AllPai[playerSite][0].To3D = true;
            }

            AllPai[playerSite][0].PaiVal = val;
            if (oper == _PaiOper.MGANG || oper == _PaiOper.BGANG || oper == _PaiOper.AGANG
                || oper == _PaiOper.PIZIG || oper == _PaiOper.LAIZIG || oper == _PaiOper.BUHUA)
            {
                AllPai[playerSite][0].PlayAni(MjAni.mjStandBigAni);
            }
            AllPai[playerSite][0].SetLaizi(LaiziArr, GangArr);
        }

        /// <summary>
        /// 设置我的手牌
        /// </summary>
        /// <param name="ZhuangSite"></param>
        /// <param name="paiArr"></param>
        public void SetPlayerHandsPai(sbyte ZhuangSite, List<IndexPai> paiArr)
        {
            // Deals values to the local seat only. Other seats' values stay unset, and a spectator
            // gets nothing.
            if (DeskHelper.Self.MySite < 0)
            {
                return;
            }
            // The dealer starts at slot 0 and receives 14 tiles, while others start at slot 1 and
            // fill slots 1–13. For example, a non-dealer with 13 entries fills slots 1–13.
            int idx = 1;
            if (ZhuangSite == DeskHelper.Self.MySite)
            {
                idx = 0;
            }
            // Entries for other seats are skipped, and the local seat's entries are written in
            // list order.
            foreach (IndexPai I in paiArr)
            {
                if (I.playerSite == DeskHelper.Self.MySite)
                {
                    AllPai[DeskHelper.Self.MySite][idx].PaiVal =I.paiVal;
                    idx ++ ;
                }
            }
        }

        /// <summary>
        /// Replay deals every seat. Each seat has its own counter starting at 1, or 0 for the
        /// dealer seat, and each entry advances only its own seat's counter.
        /// </summary>
        public void Replay_SetPlayerHandsPai(sbyte zhuangSite, List<IndexPai> paiArr)
        {
            int[] handsIdx = new int[4];
            for (int i = 0; i < 4; i++)
            {
                handsIdx[i] = 1;
            }
            handsIdx[zhuangSite] = 0;
            foreach (IndexPai I in paiArr)
            {
                AllPai[I.playerSite][handsIdx[I.playerSite]].PaiVal = I.paiVal;
                handsIdx[I.playerSite]++;
            }
        }

        public void Fapai(sbyte playerSite, int index, byte num)
        {
            // Shows num tiles from slot index onward. A batch that would pass slot 13 (index + num
            // > 14) is ignored entirely, sound included.
            if ((index + num) <= cnPaiNum)
            {
                for (int i = 0; i < num; i++)
                {
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        AllPai[playerSite][index + i].To2D = true;
                        AllPai[playerSite][index + i].PlayAni(MjAni.mjStandAni);
                    }
                    else
                    {
                        AllPai[playerSite][index + i].Visible = true;
                        // Other seats' tiles are shown for everyone, but the standing animation
                        // plays only when someone is seated.
                        if (DeskHelper.Self.MySite > -1)
                        {
                            AllPai[playerSite][index + i].PlayAni(MjAni.mjStandAni1);
                        }
                    }
                }
                // One sound plays per batch.
                SoundHelper.Self.PlaySound("qipai", 3, 1, 1.5f);
            }
        }

        public void RePlay_Fapai(sbyte playerSite, int index, byte num)
        {
            // Same bounds rule as Fapai. Every seat plays the standing animation and is shown, in
            // 2D for the local seat and 3D for others.
            if ((index + num) <= cnPaiNum)
            {
                for (int i = 0; i < num; i++)
                {
                    if (playerSite == DeskHelper.Self.MySite)
                    {
                        AllPai[playerSite][index + i].To2D = true;
                    }
                    else
                    {
                        AllPai[playerSite][index + i].To3D = true;
                    }
                    AllPai[playerSite][index + i].PlayAni(MjAni.mjStandAni);
                    AllPai[playerSite][index + i].Visible = true;
                }
                SoundHelper.Self.PlaySound("qipai", 3, 1, 1.5f);
            }
        }

        public void LockTingPai()
        {
            // While choosing a discard to declare ready, visible tiles whose value is not a key of
            // CanDachuTingDic are greyed and disabled. Tiles that can be discarded are left as
            // they were.
            foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
            {
                if (mj.Visible && !DeskData.Self.CanDachuTingDic.ContainsKey(mj.PaiVal))
                {
                    ChangeColor(mj, MjColor.unclick);
                    mj.EventsEnable = false;
                }
            }
        }

        public void SetTingFlagPai()
        {
            // Flags visible tiles whose discard leads to a ready hand. Every other tile, hidden
            // ones included, has its flag cleared, so the set does not depend on earlier calls.
            foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
            {
                if (mj.Visible && DeskData.Self.CanDachuTingDic.ContainsKey(mj.PaiVal))
                {
                    mj.SetTingFlag();
                }
                else
                {
                    mj.HideTingFlag();
                }
            }
        }

        /// <summary>
        /// 打牌界面显示听牌后可胡的牌
        /// </summary>
        /// <param name="currmj"></param>
        public void ShowSelectTingPai(Majiang currmj)
        {
            // Hidden tiles show nothing. A seat that is already ready shows its current winning
            // tiles whatever tile is hovered, and otherwise the list for discarding this tile is
            // shown when one exists.
            if (currmj.Visible)
            {
                if (DeskData.Self.isTingpai[DeskHelper.Self.MySite])
                {
                    Ui_dand_uiGameOper.Self.ShowTingArr(DeskData.Self.CanHuArr);
                }
                else if (DeskData.Self.CanDachuTingDic.ContainsKey(currmj.PaiVal))
                {
                    Ui_dand_uiGameOper.Self.ShowTingArr(DeskData.Self.CanDachuTingDic[currmj.PaiVal]);
                }
            }
        }

        public void HideTingFlagPai()
        {
            // A spectator has no local seat to clear.
            if (DeskHelper.Self.MySite < 0)
            {
                return;
            }
            foreach (Majiang mj in AllPai[DeskHelper.Self.MySite])
            {
                mj.HideTingFlag();
            }
        }

        public void UnLockTingPai()
        {
            UnLockColor();
        }

        /// <summary>
        /// 激活可以操作的牌
        /// </summary>
        /// <param name="oper"></param>
        public void ActiveOperPai(_PlayerOper oper)
        {
            // Highlights the local tiles an offered operation would use, with the same val mapping
            // as HideOperPai. PENG, MGANG and AGANG mark 2, 3 and 4 copies. BUHUA is not listed,
            // so it highlights nothing.
            sbyte pai = oper.PaiVal;
            switch (oper.PaiOper)
            {
                case _PaiOper.CHI_L:
                    FindpaiChangecol((sbyte)(pai + 1));
                    FindpaiChangecol((sbyte)(pai + 2));
                    break;
                case _PaiOper.CHI_M:
                    FindpaiChangecol(pai);
                    FindpaiChangecol((sbyte)(pai + 2));
                    break;
                case _PaiOper.CHI_R:
                    FindpaiChangecol(pai);
                    FindpaiChangecol((sbyte)(pai + 1));
                    break;

                case _PaiOper.PENG:
                    FindpaiChangecol(pai, 2);
                    break;

                case _PaiOper.MGANG:
                    FindpaiChangecol(pai, 3);
                    break;

                case _PaiOper.AGANG:
                    FindpaiChangecol(pai, 4);
                    break;

                case _PaiOper.BGANG:
                case _PaiOper.PIZIG:
                case _PaiOper.LAIZIG:
                    FindpaiChangecol(pai);
                    break;

                default:
                    break;
            }
        }

        void FindpaiChangecol(sbyte val)
        {
            // Marks only the first visible match. Nothing happens when the value is not in hand.
            Majiang m = FindPai(val, DeskHelper.Self.MySite);
            if (m != null)
            {
                ChangeColor(m, MjColor.active);
            }
        }

        void FindpaiChangecol(sbyte val, sbyte count)
        {
            int useCnt = 0;
            foreach (Majiang m in AllPai[DeskHelper.Self.MySite])
            {
                // Marks at most count visible copies in list order. Any further copies are left
                // unmarked.
                if (useCnt < count && m.PaiVal == val && m.Visible)
                {
                    ChangeColor(m, MjColor.active);
                    useCnt++;
                }
            }
        }


        public int GetHandsPaiNum(sbyte siteid)
        {
            int cnt = 0;
            // Counts visible tiles, so hidden meld or discard tiles are excluded.
            foreach(Majiang m in AllPai[siteid])
            {
                if (m.Visible) { cnt++; }
            }
            return cnt;
        }

        /// <summary>
        /// Reveals the other seats' real hands at the end. PlayerHandpai gives each seat's values
        /// and lastpai its final tile (≤ 0 for none). The local seat is skipped because its values
        /// are already known. The caller's lists lose their lastpai entry.
        /// </summary>
        public void SetLeftPai(List<sbyte>[] PlayerHandpai, sbyte[] lastpai)
        {
            for (sbyte p = 0; p < 4; p++)
            {
                if (p == DeskHelper.Self.MySite) { continue; }
                sbyte lp = lastpai[p];
                if (lp > 0)
                {
                    // List.Remove drops only the first occurrence, so the final tile is kept out
                    // of the sorted run and goes to slot 0 afterwards.
                    PlayerHandpai[p].Remove(lp);
                    // All slots are hidden first, so tiles left over from the old layout don't
                    // remain; the values then fill slots 0 … Count − 1 before sorting.
                    AllPai[p].ForEach((mj) => { mj.Visible = false; });
                    for (int i = 0; i < PlayerHandpai[p].Count; i++)
                    {
                        AllPai[p][i].Visible = true;
                        AllPai[p][i].PaiVal = PlayerHandpai[p][i];
                    }
                    // The sort moves the visible tiles to the high slots. For example, 13 values
                    // end up in slots 1–13 with slot 0 hidden, which frees slot 0 for the final
                    // tile.
                    SortHandsPai(p, false, false);
                    if (lp > 0)
                    {
                        // Shown after the sort, so the final tile stays apart from the sorted run.
                        AllPai[p][0].Visible = true;
                        AllPai[p][0].PaiVal = lp;
                    }
                }
                else
                {
                    // With no final tile given, a shown slot-0 value is kept and put back after
                    // the refill. −1 marks that none was shown.
                    sbyte valsrc = -1;
                    if (AllPai[p][0].Visible)
                    {
                        valsrc = AllPai[p][0].PaiVal;
                    }
                    AllPai[p].ForEach((mj) => { mj.Visible = false; });
                    for (int i = 0; i < PlayerHandpai[p].Count; i++)
                    {
                        AllPai[p][i].Visible = true;
                        AllPai[p][i].PaiVal = PlayerHandpai[p][i];
                    }
                    SortHandsPai(p, false, false);
                    // A saved value of 0 or less is not restored, so slot 0 stays hidden.
                    if (valsrc > 0)
                    {
                        AllPai[p][0].Visible = true;
                        AllPai[p][0].PaiVal = valsrc;
                    }
                }
            }
            // When no winning seat is set, local clicks are turned off and the local tiles
            // switched to 3D here. Otherwise the win sequence handles that.
            if (DeskData.Self.CurrHuSite < 0)
            {
                OpenEvents(false);
                To3D();
            }
        }

        /// <summary>
        /// Rebuilds one seat's hand from a list of values. A count ≡ 2 (mod 3) means a discard is
        /// owed, and then one tile can be set apart in slot 0 as the drawn tile.
        /// </summary>
        public void ReFapai(sbyte psite, List<sbyte> pailist, Reconnect_oper lastopt, sbyte haidilaoPai)
        {
            bool isOper2 = false;
            sbyte operpai = 0;
            int cnt = pailist.Count;
            // For example, 14 or 11 tiles gives 2. Other seats always get a slot-0 tile in that
            // case, because the choice below applies only to the local seat.
            if (cnt % 3 == 2)
            {
                isOper2 = true;
                if (psite == DeskHelper.Self.MySite)
                {
                    // For the local seat, the last operation decides which value goes to slot 0.
                    // With no operation recorded, nothing is set apart.
                    if (lastopt == null)
                    {
                        isOper2 = false;
                    }
                    else if (lastopt != null && lastopt.oper == _PaiOper.FAPAI_2 && lastopt.site == DeskHelper.Self.MySite)
                    {
                        operpai = lastopt.pai_val;
                    }
                    else if (lastopt != null && lastopt.oper == _PaiOper.HAIDILAO)
                    {
                        operpai = haidilaoPai;
                    }
                    else
                    {
                        // After a chi or peng the extra tile came from a claim, so it stays among
                        // the sorted tiles. Any other operation takes the list's last value as the
                        // drawn tile.
                        if (lastopt != null && (lastopt.oper == _PaiOper.CHI_L
                            || lastopt.oper == _PaiOper.CHI_M
                            || lastopt.oper == _PaiOper.CHI_R
                            || lastopt.oper == _PaiOper.PENG))
                        {
                            isOper2 = false;
                        }
                        else
                        {
                            operpai = pailist[pailist.Count - 1];
                        }
                    }
                }
            }

            if (isOper2)
            {
                if (psite == DeskHelper.Self.MySite)
                {
                    // Removes the first occurrence of the drawn value from the caller's list. If
                    // that value is not present, nothing is removed and only the first cnt − 1
                    // entries are used.
                    pailist.Remove(operpai);
                    for (int i = 1; i <= cnt - 1; i++)
                    {
                        // Fills from the tail: i = 1 writes slot 13, and so on down to slot 14 −
                        // (cnt − 1). For example, cnt = 11 fills slots 13–4, and slot 0 gets the
                        // eleventh tile after sorting.
                        int idx = cnPaiNum - i;
                        AllPai[psite][idx].PaiVal = pailist[i - 1];
                        AllPai[psite][idx].To2D = true;
                        AllPai[psite][idx].Visible = true;
                    }
                    SortHandsPai(psite, false, false);
                    // Set after the sort so the drawn tile stays in the separate slot 0.
                    AllPai[psite][0].PaiVal = operpai;
                    AllPai[psite][0].To2D = true;
                    AllPai[psite][0].Visible = true;
                }
                else
                {
                    // Other seats get no values: the same tail slots are shown, plus slot 0.
                    for (int i = 1; i <= cnt - 1; i++)
                    {
                        int idx = cnPaiNum - i;
                        AllPai[psite][idx].Visible = true;
                    }
                    AllPai[psite][0].Visible = true;
                }
            }
            else
            {
                if (psite == DeskHelper.Self.MySite)
                {
                    // No drawn tile: all cnt values fill slots 13 down to 14 − cnt. With cnt = 14
                    // this includes slot 0, and the sort then orders all fourteen.
                    for (int i = 1; i <= cnt; i++)
                    {
                        int idx = cnPaiNum - i;
                        AllPai[psite][idx].PaiVal = pailist[i - 1];
                        AllPai[psite][idx].To2D = true;
                        AllPai[psite][idx].Visible = true;
                    }
                    SortHandsPai(psite, false, false);
                }
                else
                {
                    for (int i = 1; i <= cnt; i++)
                    {
                        int idx = cnPaiNum - i;
                        AllPai[psite][idx].Visible = true;
                    }
                }
            }
        }
    }
}
