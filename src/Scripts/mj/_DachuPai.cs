/*
 * Keeps the discarded tiles of all four seats on the table. Every tile a seat can discard is
 * created once at load, placed on a fixed grid under that seat's key point and hidden; play then
 * only reveals tiles and changes their values. A per-seat counter names the next free slot.
 * Chupai, Replay_Chupai, PlayEnd and ReShowOper each fill that slot and advance the counter, while
 * both Hide overloads step it back for the tile last shown. The shared CurrDachuPai holds the most
 * recent discard between these calls. LoadGame must run before any other member, Init resets a
 * round, and UnloadGame destroys the tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    public class _DachuPai : _PaiArr
    {
        //data field
        private List<Majiang>[] AllPai;
        /// <summary>
        /// Local offsets shared by all four seats, one per slot; slot index is layer*30 + row*6 +
        /// col, and AllPai[seat] holds one tile per slot in the same order.
        /// </summary>
        private Vector3[] allPaiPos;
        /// <summary>
        /// Next free slot per seat, which also equals the number of discards currently shown for
        /// that seat.
        /// </summary>
        private sbyte[] DachuIndex;
        //row and col
        private int cnLayNum = 1;
        private int cnRowNum = 5;
        private int cnColNum = 6;

        /// <summary>
        /// Anchor positions for the seat equal to DeskHelper.Self.MySite, set one step further out
        /// than keyPos on that seat's axis (for example z -1.22 instead of -1.1 for seat 0).
        /// </summary>
        private Vector3[] keyPosMy = new Vector3[]
        {
            new Vector3(-0.75f, 0.11f, -1.22f),
            new Vector3(1.22f, 0.11f, -0.75f),
            new Vector3(0.75f, 0.11f, 1.22f),
            new Vector3(-1.22f, 0.11f, 0.75f)
        };

        private Vector3[] keyPos = new Vector3[]
        {
            new Vector3(-0.75f, 0.11f, -1.1f),
            new Vector3(1.1f, 0.11f, -0.75f),
            new Vector3(0.75f, 0.11f, 1.1f),
            new Vector3(-1.1f, 0.11f, 0.75f)
        };
        //extra pointer
        private Transform[] midPos = new Transform[4];

        //instance data field
        private static _DachuPai self = null;

        //pattern section
        private _DachuPai() { }
        public static _DachuPai Self { get { return self; } }
        public static _DachuPai LoadGame()
        {
            // Creates the singleton and builds all tiles only on the first call; later calls
            // return the existing instance without rebuilding.
            if (self == null)
            {
                self = new _DachuPai();
                self.loadGame();
            }
            return self;
        }
        public void InitMyPos()
        {
            // Runs at each round start because MySite can change; only that seat's anchor moves to
            // keyPosMy, and the others go back to keyPos.
            for (int i = 0; i < 4; ++i)
            {
                if (i == DeskHelper.Self.MySite)
                {
                    keyPoint[i].localPosition = keyPosMy[i];
                }
                else
                {
                    keyPoint[i].localPosition = keyPos[i];
                }
            }
        }
        private void loadGame()
        {
            string[] PathArr = new string[] {
                "root/keyPoint/tDachu0" ,
                "root/keyPoint/tDachu1" ,
                "root/keyPoint/tDachu2" ,
                "root/keyPoint/tDachu3" };
            // keyPos sets the initial anchors; InitMyPos later swaps in keyPosMy for one seat.
            InitKeyPoint(PathArr, keyPos);
            //init extra pointer
            for (int i = 0; i < 4; ++i)
            {
                // A fresh discard first flies to its seat's midPos anchor before settling into its
                // slot.
                midPos[i] = GameRunObj.Self.Tranself.Find(string.Format("root/keyPoint/tMid{0}", i));
            }
            //init data lsit
            AllPai = new List<Majiang>[4];
            allPaiPos = new Vector3[cnColNum * cnRowNum * cnLayNum];
            DachuIndex = new sbyte[4];
            for (int i = 0; i < 4; ++i)
            {
                AllPai[i] = new List<Majiang>();
                DachuIndex[i] = 0;
            }
            //init number
            InitAllPos();
            InitAllPai();
        }

        public static void UnloadGame()
        {
            // Expects LoadGame to have run, since self is dereferenced directly; afterwards Self
            // is null until LoadGame is called again.
            _PaiArr._UnloadGame();
            for (int i = 0; i < 4; ++i)
            {
                foreach(Majiang mj in self.AllPai[i])
                {
                    UnityEngine.Object.Destroy(mj.gameObject);
                }
            }
            self.AllPai = null;
            self.allPaiPos = null;
            self = null;
        }

        //private function initAllPos
        private void InitAllPos()
        {
            int allPaiIndex = 0;
            for (int layer = 0; layer < cnLayNum; ++layer)
            {
                for (int row = 0; row < cnRowNum; ++row)
                {
                    for (int col = 0; col < cnColNum; ++col)
                    {
                        // Columns step along xoffset, rows along zoffset, and layers go downward
                        // by yoffset. For example, index 8 is row 1, col 2, so its position is
                        // 2*xoffset + zoffset.
                        allPaiPos[allPaiIndex] = col * xoffset + zoffset * row + layer * -yoffset;
                        allPaiIndex++;
                    }
                }
            }
        }
        //private function initAllPai
        private void InitAllPai()
        {
            for (sbyte i = 0; i < 4; ++i)
            {
                for (int j = 0; j < allPaiPos.Length; ++j)
                {
                    // 4 seats × 30 slots gives 120 tiles. Each is parented to its seat's key
                    // point, so the shared local offsets land on that seat's side.
                    Majiang pai = ResHelper.Self.GetMajiang();
                    pai.SetParent(keyPoint[i], i);
                    pai.LocalPos = allPaiPos[j];
                    pai.Visible = false;
                    AllPai[i].Add(pai);
                }
            }
        }

        public void WakeUp()
        {
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                foreach (Majiang mj in AllPai[playerSite])
                {
                    mj.WakeUp();
                }
            }
        }
        //public function show
        public void Show()
        {
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                foreach (Majiang mj in AllPai[playerSite])
                {
                    mj.Visible = true;
                }
            }
        }

        public void Hide()
        {
            // Rolls back the last discard: the owning seat's counter is lowered (clamped at 0),
            // the tile is hidden, and CurrDachuPai is cleared, so a second call does nothing.
            if (_PaiArr.CurrDachuPai != null)
            {
                sbyte playerSite = _PaiArr.CurrDachuPai.Owner;
                DachuIndex[playerSite]--;
                if (DachuIndex[playerSite] < 0)
                    DachuIndex[playerSite] = 0;
                _PaiArr.CurrDachuPai.Visible = false;
                _PaiArr.CurrDachuPai = null;
            }
        }

        public void Init()
        {
            // InitMyPos comes first so the anchors are right before any tile is revealed in the
            // new round.
            InitMyPos();
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                DachuIndex[playerSite] = 0;
            }
            _PaiArr.CurrDachuPai = null;
            //clear visible
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                foreach (Majiang mj in AllPai[playerSite])
                {
                    mj.Visible = false;
                }
            }
        }

        public void Hide(bool isHu)
        {
            // Same rollback as Hide(), but only when isHu is true. It leaves CurrDachuPai pointing
            // at the hidden tile, and an owner of 4 or more skips the counter change.
            if (isHu)
            {
                if (_PaiArr.CurrDachuPai != null)
                {
                    sbyte playerSite = _PaiArr.CurrDachuPai.Owner;
                    if (playerSite < 4)
                    {
                        DachuIndex[playerSite]--;
                        if (DachuIndex[playerSite] < 0)
                        {
                            DachuIndex[playerSite] = 0;
                        }
                    }
                    _PaiArr.CurrDachuPai.Visible = false;
                }
            }
        }

        //public function chupai
        public void Chupai(sbyte playerSite, sbyte val, bool turnRound)
        {
            // Requires DachuIndex[playerSite] below 30, the size of the seat's list, or the
            // indexing throws. The slot is revealed, given val, flown to midPos and back, and
            // marked with the laizi and gang sets. The sound and marker follow 0.48 s later, and
            // the counter advances last so every step uses the same slot.
            if (turnRound)
            {
                AllPai[playerSite][DachuIndex[playerSite]].TurnRound = true;
            }
            AllPai[playerSite][DachuIndex[playerSite]].Visible = true;
            AllPai[playerSite][DachuIndex[playerSite]].PaiVal = val;
            //set curr dachu
            _PaiArr.CurrDachuPai = AllPai[playerSite][DachuIndex[playerSite]];
            _PaiArr.CurrDachuPai.MoveTo(midPos[playerSite], -1f);
            _PaiArr.CurrDachuPai.MoveBack(0.2f, 0.3f);
            _PaiArr.CurrDachuPai.SetLaizi(_PaiArr.LaiziArr, _PaiArr.GangArr);
            VelnetraSDK.Self.StartCoroutine(PlaySound(0.48f, _PaiArr.CurrDachuPai.transform));
            DachuIndex[playerSite]++;
        }
        //replay function chupai
        public void Replay_Chupai(sbyte playerSite, sbyte val, bool turnRound)
        {
            // Same flow as Chupai, but with a longer move back (0.5 s) and sound delay (0.68 s),
            // and the coroutine runs on ReplaySDK instead of VelnetraSDK.
            if (turnRound)
            {
                AllPai[playerSite][DachuIndex[playerSite]].TurnRound = true;
            }
            AllPai[playerSite][DachuIndex[playerSite]].Visible = true;
            AllPai[playerSite][DachuIndex[playerSite]].PaiVal = val;
            //set curr dachu
            _PaiArr.CurrDachuPai = AllPai[playerSite][DachuIndex[playerSite]];
            _PaiArr.CurrDachuPai.MoveTo(midPos[playerSite], -1f);
            _PaiArr.CurrDachuPai.MoveBack(0.2f, 0.5f);
            _PaiArr.CurrDachuPai.SetLaizi(_PaiArr.LaiziArr, _PaiArr.GangArr);
            ReplaySDK.Self.StartCoroutine(PlaySound(0.68f,_PaiArr.CurrDachuPai.transform));
            DachuIndex[playerSite]++;
        }
        IEnumerator PlaySound(float time,Transform tmp)
        {
            // The wait lets the sound and the current-discard marker come after the tile starts
            // moving.
            yield return new WaitForSeconds(time);
            SoundHelper.Self.PlaySound("dapai", 3, 1, 1.5f);
            _EffectHelper.Self.ShowCurrDachu(tmp);
        }
        //public function PlayEnd
        public void PlayEnd(sbyte playerSite, sbyte val)
        {
            // Restores a discard in place, with no movement or sound, and gives it the unclick
            // colour; CurrDachuPai is left unchanged.
            AllPai[playerSite][DachuIndex[playerSite]].Visible = true;
            AllPai[playerSite][DachuIndex[playerSite]].PaiVal = val;
            ChangeColor(AllPai[playerSite][DachuIndex[playerSite]], MjColor.unclick);
            DachuIndex[playerSite]++;
        }

        //public function change pai col
        public void FindPaiChangecol(sbyte val)
        {
            // Highlights every shown, face-up discard of value val on all seats, leaving turned
            // tiles out; FindPaiRecol undoes this with the same filter.
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                foreach (Majiang mj in AllPai[playerSite])
                {
                    if (mj.Visible && mj.PaiVal == val && !mj.TurnRound)
                    {
                        ChangeColor(mj, MjColor.select);
                    }
                }
            }
        }
        //public function recol
        public void FindPaiRecol(sbyte val)
        {
            for (int playerSite = 0; playerSite < 4; ++playerSite)
            {
                foreach (Majiang mj in AllPai[playerSite])
                {
                    if (mj.Visible && mj.PaiVal == val && !mj.TurnRound)
                    {
                        mj.ReColor();
                    }
                }
            }
        }

        public void ReShowOper(sbyte site, sbyte pai, _PaiOper curroper)
        {
            // Rebuilds one discard without animation; a TING operation shows it turned.
            // CurrDachuPai is captured before the counter moves, so the later lines still address
            // the right tile.
            _PaiArr.CurrDachuPai = AllPai[site][DachuIndex[site]];
            if (curroper == _PaiOper.TING)
            {
                AllPai[site][DachuIndex[site]].TurnRound = true;
            }
            DachuIndex[site]++;
            _PaiArr.CurrDachuPai.Visible = true;
            _PaiArr.CurrDachuPai.PaiVal = pai;
        }
    }
}
