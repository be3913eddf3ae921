/*
 * Drives an in-game operation panel made of six buttons and two sub-panels: one lists tile values
 * with a remaining count for each, the other offers a choice among several operations of the same
 * kind. One instance is created lazily and kept in a static field. Self builds it and runs
 * LoadGame, which finds the buttons and panels under TranSelf and wires their events. ShowOper
 * starts a coroutine that waits while DeskData.Self.IsAskingServerHu is set, then either shows the
 * buttons matching GameSDK.Self.GetPlayerCanOper() or sends a pass at once. Clicks send the chosen
 * _PlayerOper through GameSDK.Self.G_OperRet and then hide buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    public class Ui_dand_uiGameOper : UIBase
    {
        //基类

        const int btnNum = 6;
        /// <summary>
        /// By index, the buttons are CHI, PENG, the gang kinds, HU, TING, and 5, which passes or
        /// steps back.
        /// </summary>
        GameObject[] objBtns;
       //操作按钮根节
       GameObject operBtnroot;

       /// <summary>
       /// Panel of up to nine tile sprites, each with a label showing
       /// GameSDK.Self.GetLeftNumByPaiVal for that value. The panel hides itself once it is built.
       /// </summary>
       public class frmTingArr
       {
           const int paiNum = 9;
           public GameObject objSelf;
           public Transform paiRoot;
           public UISprite back;
           public UISprite[] paiArr = new UISprite[paiNum];
           public UILabel[] numArr = new UILabel[paiNum];

           /// <summary>
           /// Expects children anchor/Grid/0 to anchor/Grid/8, each with a "num" child, plus an
           /// anchor/bg0 sprite for the background.
           /// </summary>
           public frmTingArr(Transform t)
           {
               this.objSelf = t.gameObject;
               this.paiRoot = t.FindChild("anchor/Grid");
               this.back = t.FindChild("anchor/bg0").GetComponent<UISprite>();
               for (int i = 0; i < paiNum; i++)
               {
                   paiArr[i] = t.FindChild("anchor/Grid/" + i).GetComponent<UISprite>();
                   numArr[i] = t.FindChild("anchor/Grid/" + i + "/num").GetComponent<UILabel>();
               }
               objSelf.SetActive(false);
           }

           /// <summary>
           /// A null or empty list hides the panel. Otherwise the grid offset and the background
           /// width scale linearly with the count. For example, 1 value gives x 415 and width 190,
           /// 5 values give rate 0.5, x 215 and width 590, and 9 values give x 15 and width 990.
           /// </summary>
           public void Show(List<sbyte> arr)
           {
               if (arr == null)
               {
                   objSelf.SetActive(false);
                   return;
               }

               int count = arr.Count;

               if (count == 0)
               {
                   objSelf.SetActive(false);
                   return;
               }

               var rate = Mathf.InverseLerp(1, paiNum, count);
               paiRoot.localPosition = new Vector3(Mathf.Lerp(415, 15, rate), 0, 0);
               back.width = (int)Mathf.Lerp(190, 990, rate);

               // Every slot is disabled first, so slots beyond the new count don't keep sprites
               // from an earlier call.
               foreach (var p in paiArr)
               {
                   p.enabled = false;
               }

               foreach (var n in numArr)
               {
                   n.enabled = false;
               }

               // Callers must pass at most nine values. Each value serves as both the sprite name
               // and the key for the remaining-count lookup.
               for (int i = 0; i < arr.Count; i++)
               {
                   paiArr[i].spriteName = arr[i].ToString();
                   paiArr[i].enabled = true;

                   numArr[i].text = GameSDK.Self.GetLeftNumByPaiVal(arr[i]).ToString();
                   numArr[i].enabled = true;
               }

               objSelf.SetActive(true);
           }

           public void Hide()
           {
               objSelf.SetActive(false);
           }

       }

       /// <summary>
       /// Choice panel of 16 sprites split into four groups of four, one group per candidate
       /// operation. Clicking any sprite in a group sends that group's operation.
       /// </summary>
       public class frmSelect
       {
           const int paiNum = 16;
           public GameObject objSelf;
           public Transform paiRoot;
           public UISprite back;
           public UISprite[] paiArr = new UISprite[paiNum];

           /// <summary>
           /// Positions into the GetPlayerCanOper list, in display order. Group g stands for
           /// OperIndex[g]. Show replaces this list.
           /// </summary>
           private List<sbyte> OperIndex = new List<sbyte>();

           /// <summary>
           /// Each sprite is named by its slot number, 0 to 15, and gets paiClick as its click
           /// handler.
           /// </summary>
           public frmSelect(Transform t)
           {
               this.objSelf = t.gameObject;
               this.paiRoot = t.FindChild("anchor/root");
               this.back = t.FindChild("anchor/bg0").GetComponent<UISprite>();
               for (int i = 0; i < paiNum; i++)
               {
                   var o = t.FindChild("anchor/root/" + i).gameObject;
                   paiArr[i] = o.GetComponent<UISprite>();
                   UIEventListener.Get(o).onClick = paiClick;
               }
               objSelf.SetActive(false);
           }

           /// <summary>
           /// Maps a slot to its group by integer division. For example, the sprite named "9" gives
           /// 9 / 4 = 2, so OperIndex[2] picks the entry in canOper. This relies on the can-operate
           /// list being unchanged since Show. A new _PlayerOper is built from that entry's Psite,
           /// PaiOper and PaiVal.
           /// </summary>
           void paiClick(GameObject obj)
           {
               var index = int.Parse(obj.name);
               var indexList = index / 4;

               var canOper = GameSDK.Self.GetPlayerCanOper();
               var operListIndex = OperIndex[indexList];
               var poper = canOper[operListIndex];

               GameSDK.Self.G_OperRet(new _PlayerOper(poper.Psite, poper.PaiOper, poper.PaiVal));

               if (objSelf.activeSelf)
               {
                   // Show with null hides the panel.
                   Show(null, false);
               }

			   // self is the outer class's static instance. This hides all six buttons, including
			   // button 5.
			   self.HideAllBtn();
           }

           /// <summary>
           /// idx holds positions in the can-operate list. It can hold at most four, since each
           /// takes four of the 16 slots. Null hides the panel. With operchi set, groups are drawn
           /// as runs. Otherwise they are drawn as gang or single-tile groups.
           /// </summary>
           public void Show(List<sbyte> idx,bool operchi = false)
           {
               if (idx == null)
               {
                   objSelf.SetActive(false);
                   return;
               }

               var canOper = GameSDK.Self.GetPlayerCanOper();
               OperIndex = idx;
               // Opaque yellow marks one tile inside a group.
               var c1 = new Color32(0xff, 0xff, 0x00, 0xff);
               // Resets every slot to white and disabled, so groups from a previous call vanish.
               foreach (var p in paiArr)
               {
                   p.color = new Color(1, 1, 1, 1);
                   p.enabled = false;
               }

               int i = 0;

               // Each group shows three consecutive values starting at PaiVal, with the fourth
               // slot off. CHI_L marks the first, CHI_M the middle and CHI_R the third. For
               // example, PaiVal 3 gives sprites "3", "4" and "5", and CHI_M colours "4".
               if (operchi)
               {
                   foreach (var j in idx)
                   {
                       var index = i * 4;
                       paiArr[index].enabled = true;
                       paiArr[index + 1].enabled = true;
                       paiArr[index + 2].enabled = true;
                       paiArr[index + 3].enabled = false;

                       paiArr[index].spriteName = canOper[j].PaiVal.ToString();
                       paiArr[index + 1].spriteName = (canOper[j].PaiVal + 1).ToString();
                       paiArr[index + 2].spriteName = (canOper[j].PaiVal + 2).ToString();

                       if (canOper[j].PaiOper == _PaiOper.CHI_L)
                       {
                           paiArr[index].color = c1;
                       }
                       else if (canOper[j].PaiOper == _PaiOper.CHI_M)
                       {
                           paiArr[index + 1].color = c1;
                       }
                       else if (canOper[j].PaiOper == _PaiOper.CHI_R)
                       {
                           paiArr[index + 2].color = c1;
                       }

                       i++;
                   }
               }
               else
               {
                   foreach (var j in idx)
                   {
                       var index = i * 4;
                       paiArr[index].enabled = true;
                       paiArr[index + 1].enabled = true;
                       paiArr[index + 2].enabled = true;
                       paiArr[index + 3].enabled = true;

                       // BGANG and MGANG show four copies of PaiVal with the fourth marked. AGANG
                       // shows sprite "100" three times and PaiVal in the fourth slot. Any other
                       // kind, such as LAIZIG or PIZIG, shows only the first slot.
                       if (canOper[j].PaiOper == _PaiOper.BGANG || canOper[j].PaiOper == _PaiOper.MGANG)
                       {
                           paiArr[index].spriteName = canOper[j].PaiVal.ToString();
                           paiArr[index + 1].spriteName = canOper[j].PaiVal.ToString();
                           paiArr[index + 2].spriteName = canOper[j].PaiVal.ToString();
                           paiArr[index + 3].spriteName = canOper[j].PaiVal.ToString();
                           paiArr[index + 3].color = c1;
                       }
                       else if (canOper[j].PaiOper == _PaiOper.AGANG)
                       {
                           paiArr[index].spriteName = "100";
                           paiArr[index + 1].spriteName = "100";
                           paiArr[index + 2].spriteName = "100";
                           paiArr[index + 3].spriteName = canOper[j].PaiVal.ToString();
                       }
                       else
                       {
                           paiArr[index].spriteName = canOper[j].PaiVal.ToString();
                           paiArr[index + 1].enabled = false;
                           paiArr[index + 2].enabled = false;
                           paiArr[index + 3].enabled = false;
                       }
                       i++;
                   }
               }

               // Layout scales with the group count i between 1 and 4. With i=1, x is -50 and
               // width 230. With i=2, rate is 1/3, x is -135 and width 393. With i=4, x is -305
               // and width 720. An empty list clamps to i=1 sizing and shows no sprites.
               var rate = Mathf.InverseLerp(1, 4, i);
               paiRoot.localPosition = new Vector3(Mathf.Lerp(-50, -305, rate), 0, 0);
               back.width = (int)Mathf.Lerp(230, 720, rate);

               objSelf.SetActive(true);
           }
       }

    //静态变量
    static Ui_dand_uiGameOper self = null;

        /// <summary>
        /// Both panels are built in LoadGame.
        /// </summary>
        frmTingArr ObjTingFrm;
        frmSelect ObjSelectFrm;

        /// <summary>
        /// Does nothing until Self has created the instance.
        /// </summary>
        public static void StaticHide()
        {
            if (self != null)
            {
                self.Hide();
            }
        }

        /// <summary>
        /// self is assigned before LoadGame runs, so anything reached from LoadGame that reads Self
        /// gets this same object instead of creating another.
        /// </summary>
        public static Ui_dand_uiGameOper Self
        {
            get
            {
                if (self == null)
                {
                    self = new Ui_dand_uiGameOper();
                    self.LoadGame();
                }
                return self;
            }
        }

        //开始加载游戏GUI
        protected override void LoadGame()
        {
            // formName is set before the base call. The lookups below use TranSelf after that call
            // returns.
            this.formName = "dand_uiGameOper";
            //开始加载
            base.LoadGame();
            //获取按钮节点
            operBtnroot = TranSelf.FindChild("left/btns").gameObject;

            // Click, hover and press handlers are attached to each button, and each of them parses
            // the object name.
            objBtns = new UnityEngine.GameObject[btnNum];
            for (int i = 0; i < btnNum; i++)
            {
                objBtns[i] = TranSelf.FindChild("left/btns/Grid/" + i).gameObject;
                UIEventListener.Get(objBtns[i]).onClick = OnButtonClick;
                UIEventListener.Get(objBtns[i]).onHover = OnButtonHover;
                UIEventListener.Get(objBtns[i]).onPress = OnButtonPress;
            }

            // Both panels hide themselves in their constructors, so the form starts with neither
            // visible.
            ObjTingFrm = new frmTingArr(TranSelf.FindChild("bottom/ctingpais"));
            ObjSelectFrm = new frmSelect(TranSelf.FindChild("bottom/operpais"));
        }

        /// <summary>
        /// Resets the form to hidden panels and buttons. Does nothing before the instance exists.
        /// </summary>
        public static void Init()
        {
            if (self != null)
            {
                self.ObjTingFrm.Show(null);
                self.ObjSelectFrm.Show(null, false);
                self.operBtnroot.SetActive(false);
                for (sbyte i = 0; i < btnNum; i++)
                {
                    self.objBtns[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Runs showoper as a coroutine on VelnetraSDK.Self, so the wait inside it can span frames.
        /// </summary>
        public void ShowOper()
        {
            VelnetraSDK.Self.StartCoroutine(showoper());
        }

        System.Collections.IEnumerator showoper()
        {

            // TingPaiOper stays 0 while the wait below lasts and becomes 1 once it ends.
            DeskData.Self.TingPaiOper = 0;
            // The array has one spare entry beyond the six buttons. Only indices 0 to 5 are read.
            bool[] btnShow = new bool[btnNum + 1] { false, false, false, false, false, false, false };
            string sound = "btnChi";

            // The list is read before the wait, and this same list is used after it.
            List<_PlayerOper> ret = GameSDK.Self.GetPlayerCanOper();

            // yield return 1 resumes on the next frame, so the check repeats each frame until the
            // flag clears.
            while (DeskData.Self.IsAskingServerHu)
            {
                yield return 1;
            }

            DeskData.Self.TingPaiOper = 1;
            if (ret.Count > 0)
            {

                // Any recognised operation also enables button 5. The sound becomes "btnHu" when
                // any HU is present and stays "btnChi" otherwise. TING also calls SetTingFlagPai.
                foreach (_PlayerOper op in ret)
                {
                    switch (op.PaiOper)
                    {
                        case _PaiOper.CHI_L:
                        case _PaiOper.CHI_M:
                        case _PaiOper.CHI_R:
                            btnShow[0] = true;
                            btnShow[5] = true;
                            break;
                        case _PaiOper.PENG:
                            btnShow[1] = true;
                            btnShow[5] = true;
                            break;
                        case _PaiOper.MGANG:
                        case _PaiOper.BGANG:
                        case _PaiOper.AGANG:
                            btnShow[2] = true;
                            btnShow[5] = true;
                            break;
                        case _PaiOper.HU:
                            sound = "btnHu";
                            btnShow[3] = true;
                            btnShow[5] = true;
                            break;
                        case _PaiOper.TING:
                            btnShow[4] = true;
                            btnShow[5] = true;
                            _HandsPai.Self.SetTingFlagPai();
                            break;
                        default:
                            break;
                    }

                }

                //显示操作按钮
                int i = btnNum - 1;
                int count = 0;
                // Walks from button 5 down to 0 and places each visible one 135 units further
                // left. For example, with CHI and PENG available, button 5 sits at 0, button 1 at
                // -135 and button 0 at -270. Hidden buttons are deactivated.
                for (; i > -1; i--)
                {
                    if (btnShow[i])
                    {
                        objBtns[i].transform.localPosition = new Vector3(-135 * count, 0, 0);
                        count++;
                    }
                    objBtns[i].SetActive(btnShow[i]);
                }
                Show();
                SoundHelper.Self.PlaySound(sound, 3, 1, 1.5f);
                operBtnroot.SetActive(true);
                // Both panels are hidden whenever the buttons are rebuilt. Button 5 relies on this
                // when it closes the selection panel.
                ObjTingFrm.Show(null);
                ObjSelectFrm.Show(null);
            }
            else
            {
                // With nothing to do, no UI appears. A pass for site 0 is sent at once,
                // HAIDILAOGUO when IsHaiDiLao is set and GUO otherwise.
                if (DeskData.Self.IsHaiDiLao)
                {
                    GameSDK.Self.G_OperRet(new _PlayerOper(0, _PaiOper.HAIDILAOGUO));
                }
                else
                {
                    GameSDK.Self.G_OperRet(new _PlayerOper(0, _PaiOper.GUO));
                }
            }
        }

        /// <summary>
        /// The can-operate list is read fresh on each click, and the button index comes from the
        /// object name.
        /// </summary>
        void OnButtonClick(GameObject btn)
        {
            //获取当前操作
            var ret = GameSDK.Self.GetPlayerCanOper();

            int index = int.Parse(btn.name);
            switch (index)
            {
                case 0:
                    if (ret.Count > 0)
                    {
                        // More than one CHI option opens the selection panel in run layout and
                        // hides buttons 0 to 2, leaving 3 to 5. A single option is sent directly
                        // and the whole form hides. With none, nothing happens.
                        List<sbyte> chiIndex = new List<sbyte>();
                        for (sbyte i = 0; i < ret.Count; i++)
                        {
                            if (ret[i].PaiOper == _PaiOper.CHI_L || ret[i].PaiOper == _PaiOper.CHI_M || ret[i].PaiOper == _PaiOper.CHI_R)
                            {
                                chiIndex.Add(i);
                            }
                        }

                        if (chiIndex.Count > 1)
                        {
                            showOperSelect(chiIndex,true);
                            HideOperBtn();
                        }
                        else if (chiIndex.Count == 1)
                        {
                            _PaiArr.ReColor();
                            GameSDK.Self.G_OperRet(ret[chiIndex[0]]);
                            Hide();
                        }
                    }
                    break;
                case 1:
                    // Sends the first PENG found. The buttons are hidden whether or not one was
                    // found.
                    _PaiArr.ReColor();
                    foreach (_PlayerOper op in ret)
                    {
                        if (op.PaiOper == _PaiOper.PENG)
                        {
                            GameSDK.Self.G_OperRet(op);
                            break;
                        }
                    }
                    HideAllBtn();
                    break;
                case 2:
                    if (ret.Count > 0)
                    {
                        // Five kinds count as gang here. With several, the selection panel opens
                        // and only button 5 stays, so the choice can be cancelled. With exactly
                        // one, it is sent at once.
                        List<sbyte> gangIndex = new List<sbyte>();
                        for (sbyte i = 0; i < ret.Count; i++)
                        {
                            if (ret[i].PaiOper == _PaiOper.LAIZIG || ret[i].PaiOper == _PaiOper.BGANG || ret[i].PaiOper == _PaiOper.AGANG || ret[i].PaiOper == _PaiOper.PIZIG|| ret[i].PaiOper == _PaiOper.MGANG)
                            {
                                gangIndex.Add(i);
                            }
                        }

                        if (gangIndex.Count > 1)
                        {
                            showOperSelect(gangIndex,false);
                            HideAllBtnWithoutGUO();
                        }
                        else if (gangIndex.Count == 1)
                        {
                            _PaiArr.ReColor();
                            HideAllBtn();
                            GameSDK.Self.G_OperRet(ret[gangIndex[0]]);
                        }
                    }
                    break;
                case 3:
                    // The buttons are hidden only when an HU entry is found and sent.
                    _PaiArr.ReColor();
                    foreach (_PlayerOper op in ret)
                    {
                        if (op.PaiOper == _PaiOper.HU)
                        {
                            HideAllBtn();
                            GameSDK.Self.G_OperRet(op);
                            break;
                        }
                    }
                    break;
                case 4:
                    // Nothing is sent yet. The flag and LockTingPai put hand tiles into ting
                    // selection, and button 5 stays so the step can be undone.
                    _PaiArr.ReColor();
                    //听牌 把轉換后的牌发送给服务器 并刷新界面
                    DeskData.Self.FlgTingOperIng = true;
                    _HandsPai.Self.LockTingPai();
                    HideAllBtnWithoutGUO();
                    break;
                case 5:
                    // Button 5 has three roles. With the selection panel open, it closes the panel
                    // and rebuilds the buttons. During ting selection, it unlocks the hand and
                    // rebuilds them. Otherwise it sends GUO for site 0.
                    if(ObjSelectFrm.objSelf.activeSelf)
                    {
                        ObjSelectFrm.Show(null);
                        ShowOper();
                    }
                    else if (DeskData.Self.FlgTingOperIng)
                    {
                        DeskData.Self.FlgTingOperIng = false;
                        _HandsPai.Self.UnLockTingPai();
                        _HandsPai.Self.OpenEvents(true);
                        ShowOper();
                    }
                    else
                    {
                        foreach (_PlayerOper op in ret)
                        {
                            if (op.PaiOper == _PaiOper.PENG)
                            {
                                break;
                            }
                        }
                        GameSDK.Self.G_OperRet(new _PlayerOper(0, _PaiOper.GUO));
                        HideAllBtn();
                    }
                    break;
                default:
                    break;
            }
        }

        void showOperSelect(List<sbyte> idx, bool operchi)
        {
            ObjSelectFrm.Show(idx, operchi);
        }

        /// <summary>
        /// Hides only buttons 0 to 2. HU, TING and button 5 stay visible.
        /// </summary>
        void HideOperBtn()
        {
            for (int i = 0; i < 3; i++)
            {
                objBtns[i].SetActive(false);
            }
        }

        /// <summary>
        /// Shows the whole form first, then the tile panel. A null list hides only the panel.
        /// </summary>
        public void ShowTingArr(List<sbyte> huList)
        {
            Show();
            ObjTingFrm.Show(huList);
        }

        public void HideTingArr()
        {
            ObjTingFrm.Hide();
        }

        /// <summary>
        /// On hover enter, PENG highlights the first PENG in the hand. Gang highlights only when
        /// exactly one gang option exists. On hover exit from buttons 0 to 2, colours are reset,
        /// and the ting colouring is reapplied when the player's own seat is flagged as ting.
        /// </summary>
        void OnButtonHover(GameObject btn, bool val)
        {
            //获取当前操作
            int index = int.Parse(btn.name);
            if (val)
            {
                var ret = GameSDK.Self.GetPlayerCanOper();
                switch (index)
                {
                    case 1:
                        if (ret.Count > 0)
                        {
                            foreach (_PlayerOper op in ret)
                            {
                                if (op.PaiOper == _PaiOper.PENG)
                                {
                                    _PaiArr.ReColor();
                                    _HandsPai.Self.ActiveOperPai(op);
                                    break;
                                }
                            }
                        }
                        break;
                    case 2:
                        if (ret.Count > 0)
                        {
                            List<_PlayerOper> canGangOper = new List<_PlayerOper>();
                            foreach (_PlayerOper op in ret)
                            {
                                if (op.PaiOper == _PaiOper.LAIZIG || op.PaiOper == _PaiOper.BGANG || op.PaiOper == _PaiOper.AGANG || op.PaiOper == _PaiOper.PIZIG || op.PaiOper == _PaiOper.MGANG)
                                {
                                    canGangOper.Add(op);
                                }
                            }

                            if (canGangOper.Count == 1)
                            {
                                _PaiArr.ReColor();
                                _HandsPai.Self.ActiveOperPai(canGangOper[0]);
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (index)
				{
				case 0:
                    case 1:
                    case 2:
                        _PaiArr.ReColor();
                        if (DeskData.Self.isTingpai[DeskHelper.Self.MySite])
                        {
                            _HandsPai.Self.TingColor();
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Acts only on an object named "6" while the player's own seat is flagged as ting. The
        /// CanHuArr panel shows while the button is pressed and hides on release.
        /// </summary>
        void OnButtonPress(GameObject btn, bool val)
        {
            var index = int.Parse(btn.name);
            if (index == 6 && DeskData.Self.isTingpai[DeskHelper.Self.MySite])
            {
                if (val)
                {
                    ShowTingArr(DeskData.Self.CanHuArr);
                }
                else
                {
                    ShowTingArr(null);
                }
            }
        }

        /// <summary>
        /// Hides every button except 5, which stays so a pending choice can be cancelled.
        /// </summary>
        void HideAllBtnWithoutGUO()
        {
            for (int i = 0; i < btnNum; i++)
            {
                if (i != 5)
                {
                    objBtns[i].SetActive(false);
                }
            }
        }

        public void HideAllBtn()
        {
            for (int i = 0; i < btnNum; i++)
            {
                objBtns[i].SetActive(false);
            }
        }

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Besides the base hide, deactivates every button. The two panels are left as they are.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            HideAllBtn();
        }

        /// <summary>
        /// Acts only while the HU button is active, and then follows the same path as clicking it.
        /// </summary>
        public void AutoHuClick()
        {
            if (objBtns[3].activeSelf)
            {
                OnButtonClick(objBtns[3]);
            }
        }
    }
}
