/*
 * Builds and drives the tile wall. 136 tiles, 34 per side in 17 rows of 2 stacked layers, are made
 * once at load and hidden, plus one separate tile, Laizipi, parented to side 0. SetSaiziArr turns
 * the dice and dealer seat into PaiIndex, the order in which wall slots are taken; Fapai and
 * SetLeftPai address tiles through that order rather than by slot. The visible flag set by Show
 * and Hide gates the laizi highlight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    public class _DeskPai : _PaiArr
    {
        //data field
        private List<Majiang> AllPai;
        /// <summary>
        /// Local offsets for one side, indexed row*2 + layer; AllPai itself is indexed side*34 +
        /// row*2 + layer.
        /// </summary>
        private Vector3[] allPaiPos;
        //row and col
        private const int cnNumOfAllPai = 136;
        /// <summary>
        /// 17 rows × 2 layers × 4 sides gives 136, matching cnNumOfAllPai, so PaiIndex can list
        /// each wall tile exactly once.
        /// </summary>
        private const int cnRowNum = 17;
        private const int cnLayerNum = 2;
        /// <summary>
        /// Deal order: entry k is the AllPai index of the k-th tile taken from the wall.
        /// </summary>
        private List<int> PaiIndex;
        private Majiang Laizipi;
        private bool visible = true;
        //instance data field
        private static _DeskPai self = null;



        //pattern section
        private _DeskPai() { }
        public static _DeskPai Self { get { return self; } }
        public static _DeskPai LoadGame()
        {
            if (self == null)
            {
                self = new _DeskPai();
                self.loadGame();
            }
            return self;
        }
        private void loadGame()
        {
            string[] PathArr = new string[] {
                "root/desk/ani1/tDesk0/kp" ,
                "root/desk/ani1/tDesk1/kp" ,
                "root/desk/ani1/tDesk2/kp" ,
                "root/desk/ani1/tDesk3/kp" };
            PaiIndex = new List<int>();
            //init data list
            AllPai = new List<Majiang>();
            allPaiPos = new Vector3[cnRowNum * cnLayerNum];
            InitKeyPoint(PathArr, new Vector3[]
                {
                    new Vector3(0, 0, 0),
                    new Vector3( 0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0)
                }
                );
            //init number
            InitAllPos();
            InitAllPai();
        }
        //private function initAllPos

      

        private void InitAllPos()
        {
            // Centres the 17 rows on the key point: initPos is (1-17)/2 = -8 xoffset, so row 0
            // sits at -8, row 8 at 0 and row 16 at +8 xoffset. Layer 1 adds yoffset to layer 0.
            Vector3 initPos = (xoffset - cnRowNum * xoffset) / 2;
            for (int row = 0; row < cnRowNum; row++)
            {
                for (int layer = 0; layer < cnLayerNum; layer++)
                {
                    int index = row * cnLayerNum + layer;
                    allPaiPos[index] = xoffset * row + yoffset * layer + initPos;
                }
            }
        }
        public static void UnloadGame()
        {
            _PaiArr._UnloadGame();
            foreach (Majiang mj in self.AllPai)
            {
                UnityEngine.Object.Destroy(mj.gameObject);
            }
            // Laizipi is kept outside AllPai, so it is destroyed separately.
            UnityEngine.Object.Destroy(self.Laizipi.gameObject);
            self.AllPai = null;
            self.allPaiPos = null;
            self.PaiIndex = null;
            self = null;
        }
        //private function initAllPai
        private void InitAllPai()
        {
            for (sbyte playerSite = 0; playerSite < 4; ++playerSite)
            {
                for (int row = 0; row < cnRowNum; row++)
                {
                    for (int layer = 0; layer < cnLayerNum; layer++)
                    {
                        int index = row * cnLayerNum + layer;
                        Majiang pai = ResHelper.Self.GetMajiang();
                        pai.SetParent(keyPoint[playerSite], playerSite);
                        pai.LocalPos = allPaiPos[index];
                        pai.Visible = false;
                        AllPai.Add(pai);
                    }
                }
            }
            Laizipi = ResHelper.Self.GetMajiang();
            // Owner -1 ties it to no seat.
            Laizipi.SetParent(keyPoint[0], -1);
            Laizipi.Visible = false;
        }

        public void WakeUp()
        {
            Laizipi.WakeUp();
            foreach (Majiang mj in AllPai)
            {
                mj.WakeUp();
            }
        }

        public void Init()
        {
            visible = true;
            Laizipi.Visible = false;
            foreach (Majiang mj in AllPai)
            {
                mj.Visible = false;
            }
        }

        //public function find pai change col
        public void FindPaiChangecol(byte val)
        {
            // While the wall is hidden nothing is highlighted, and only Laizipi is compared with
            // val.
            if (!visible)
            {
                return;
            }
            if (Laizipi.PaiVal == val)
            {
                ChangeColor(Laizipi, MjColor.select);
            }
        }

        //public function show
        public void Show()
        {
            visible = true;
            foreach (Majiang mj in AllPai)
            {
                mj.Visible = true;
            }
        }

        //public function hide
        public void Hide()
        {
            visible = false;
            foreach (Majiang mj in AllPai)
            {
                mj.Visible = false;
            }
        }

        //public function fapai
        public void Fapai(short index)
        {
            // index is a position in deal order, so SetSaiziArr must have run first. The tile is
            // hidden once; repeat calls do nothing.
            if (AllPai[PaiIndex[index]].Visible)
            {
                AllPai[PaiIndex[index]].Visible = false;
            }
        }

        //public function set saizi
        public void SetSaiziArr(sbyte zhuangSite, sbyte[] saizi)
        {
            PaiIndex.Clear();
            int saiziNum = 0;
            sbyte zhengmian = 7;
            //calc saizi num
            saiziNum = saizi[0] + saizi[1];
            if (zhengmian > saizi[0])
            {
                zhengmian = saizi[0];
            }
            if (zhengmian > saizi[1])
            {
                zhengmian = saizi[1];
            }
            // Dealing starts on the side opposite the dealer. Each side owns 34 consecutive AllPai
            // entries, so setStartIndex is side*34.
            int setIndex = GetFaPaiSite(zhuangSite);
            // Counts 16 - saiziNum rows into that side. Example: dealer 0 with dice 3 and 4 gives
            // sum 7, side 2, setStartIndex 68 and startIndex 9, so laiZiPosIndex = 68 + 18 + 1 =
            // 87, the layer-1 tile of row 9 on side 2.
            int startIndex = 16 - saiziNum;
            int setStartIndex = 0;
            switch (setIndex)
            {
                case 0:
                    setStartIndex = 0;
                    break;
                case 1:
                    setStartIndex = 34;
                    break;
                case 2:
                    setStartIndex = 68;
                    break;
                case 3:
                    setStartIndex = 102;
                    break;
            }
            // PaiIndex runs down from laiZiPosIndex to 0, then wraps from 135 down to
            // laiZiPosIndex+1, covering all 136 indices: 87, 86, …, 0, 135, …, 88 in the example.
            int laiZiPosIndex = setStartIndex + startIndex * 2 + 1;
            for (int i = laiZiPosIndex; i > -1; --i)
            {
                PaiIndex.Add(i);
            }
            for (int i = cnNumOfAllPai - 1; i > laiZiPosIndex; --i)
            {
                PaiIndex.Add(i);
            }
        }
        //calc fapai site
        public int GetFaPaiSite(sbyte zhuangSiteId)
        {
            // Maps each seat to the opposite one ((seat + 2) mod 4). Any other value returns -1,
            // for which the switch leaves the start index at 0.
            int site = -1;
            if (zhuangSiteId == 0)
                site = 2;
            if (zhuangSiteId == 1)
                site = 3;
            if (zhuangSiteId == 2)
                site = 0;
            if (zhuangSiteId == 3)
                site = 1;
            return site;
        }
        //public function SetLeftPai
        public void SetLeftPai(List<IndexPai> deskleft)
        {
            // Each item's paiIndex is a deal-order position, translated through PaiIndex to the
            // wall tile whose value it sets.
            foreach (IndexPai item_ in deskleft)
            {
                AllPai[PaiIndex[item_.paiIndex]].PaiVal = item_.paiVal;
            }
        }
    }
}
