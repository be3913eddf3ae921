/*
 * Draws each seat's chi, peng and gang melds from a fixed pool of sixteen hidden pieces per seat:
 * four groups of four slots, where the fourth slot is stacked on the middle tile. currOper records
 * each seat's melds in order, and its count picks the next free group. ShowOper, RePlayShowOper
 * and ReShowOper must therefore be called in meld order, and Init must clear the records between
 * rounds. A BGANG adds no group but upgrades an earlier peng of the same value. The highlight and
 * reveal methods then search these same pieces by value and turned state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace telrelia
{
	public class _CpgPai :_PaiArr
	{
		// 4个玩家的吃碰杠牌
		private List<Majiang>[] AllPai;
		
		// 吃碰杠牌的位置信息
		private Vector3[] allPaiPos;

		// 每一行吃碰的组数
		private int cnOperNum = 4;
	
		// 吃碰杠一个牌的数量
		private int cnOperPai = 4;

		// 吃碰杠牌的位置
		private Vector3[] keyPos = new Vector3[4]{new Vector3(-2.8f,0.11f, -3.65f),new Vector3(3.65f, 0.11f, -2.8f),new Vector3(2.8f, 0.11f, 3.65f),new Vector3(-3.65f, 0.11f, 2.8f) };

		// 吃碰杠牌位置的路径
		private string[] keyPath = new string[4]{"root/keyPoint/tCpg0","root/keyPoint/tCpg1","root/keyPoint/tCpg2","root/keyPoint/tCpg3"};

		// 碰之间牌的位置
		private Vector3 Oper_width = (0.5f)*xoffset;

		// 保存玩家碰或者吃的牌
		private List<_PlayerOper>[] currOper = new List<_PlayerOper>[4];

		// 自己的吃碰位置设置
		private Vector3[] keyPosMy = new Vector3[]{new Vector3(-3.3f,0.11f, -3.65f),new Vector3(3.65f, 0.11f, -3.3f),new Vector3(3.3f, 0.11f, 3.65f),new Vector3(-3.65f, 0.11f, 3.3f)};

		private _CpgPai()
		{
		}

		private static _CpgPai self = null;
		public static _CpgPai Self
		{
			get{
				return self;
			}
		}

		/// <summary>
		/// Builds and loads the instance only on the first call; UnloadGame sets self to null so
		/// the next call builds a new one.
		/// </summary>
		public static _CpgPai LoadGame()
		{
			if(self == null)
			{
				self = new _CpgPai();
				self.loadGame();
			}
			return self;
		}

		private void loadGame()
		{
			
			// 每一行吃碰的组数
			cnOperNum = 4;
			// 吃碰杠一个牌的数量
			cnOperPai = 4;

			// 初始化4个吃碰牌的组的父节点
			InitKeyPoint(keyPath, keyPos);
			
			// 4个玩家
			AllPai = new List<Majiang>[4];
			
			// 吃碰杠牌的位置信息
			allPaiPos = new Vector3[cnOperNum*cnOperPai];
			
			// The currOper array comes from its field initializer; only its four per-seat lists
			// are created here.
			for (int i=0;i<4;i++)
			{
				// 为4个玩家new空间
				AllPai[i] = new List<Majiang>();
				currOper[i] = new List<_PlayerOper>();
			}
			
			// Positions must be computed first, because InitAllPai copies them into each piece's
			// LocalPos.
			InitAllPos();
			InitAllPai();

		}

		/// <summary>
		/// Moves the local seat's meld anchor to keyPosMy and every other seat's anchor to keyPos.
		/// It reads DeskHelper.Self.MySite, so the seat must be known before this runs; Init calls
		/// it on every reset.
		/// </summary>
		public void InitMyPos()
		{
			for(int i = 0;i<4;i++)
			{
				if(i==DeskHelper.Self.MySite)
				{
					keyPoint[i].localPosition = keyPosMy[i];
				}else{
					keyPoint[i].localPosition = keyPos[i];
				}
			}
		}
		
		/// <summary>
		/// Destroys all sixty-four pieces (four seats times sixteen slots) after the base unload,
		/// then drops self so that LoadGame starts over.
		/// </summary>
		public static void UnloadGame()
		{
			_PaiArr._UnloadGame();

			for (int i=0;i<4;i++)
			{
				foreach(Majiang maj in self.AllPai[i])
				{
					UnityEngine.Object.Destroy(maj.gameObject);
				}
			}

			self.cnOperNum = 3;
			self.cnOperPai = 4;
			
			self.AllPai = null;
			self.allPaiPos = null;

			self = null;
		}
		
		private void InitAllPos()
		{
			for(int i=0;i<cnOperNum;i++){
				for(int j=0;j<cnOperPai;j++){
					int p = (i*cnOperPai+j);
					// 第4张牌是叠杠
					if(j==3)
					{
						// The fourth slot copies the position of slot 1 of the same group (p-2)
						// and subtracts yoffset, stacking the gang tile on the middle tile.
						allPaiPos[p] = allPaiPos[p-2] - yoffset;
					}else{
						// Groups are spaced three tiles apart plus half a tile of gap. Group 1,
						// slot 0 gives p = 4 at xoffset*3 + 0.5*xoffset = 3.5*xoffset, so groups
						// start at 0, 3.5, 7 and 10.5 tile widths. The stride i*(cnOperNum-1) is
						// three only while cnOperNum is 4.
						allPaiPos[p] = xoffset*(i*(cnOperNum-1)+j)+Oper_width*i;
					}
				}
			}
		}
		
		private void InitAllPai()
		{
			for (sbyte i=0;i<4;i++)
			{
				for(int j=0;j<cnOperNum;j++){
					for(int k=0;k<cnOperPai;k++){
						int p = (j*cnOperPai+k);
						
						// Pieces are added in slot order, so AllPai[seat][p] lines up with
						// allPaiPos[p]; all of them start hidden.
						Majiang majiangScript = ResHelper.Self.GetMajiang(); 

						majiangScript.SetParent(keyPoint[i], i);
						
						majiangScript.LocalPos = allPaiPos[p];

						majiangScript.Visible = false;
						AllPai[i].Add(majiangScript);
					}
				}
			}
		}
		
		/// <summary>
		/// 发牌之后要根据位置唤醒相应位置的麻将，便于后续操作
		/// </summary>
		public void WakeUp()
		{
			for (int i=0;i<4;i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					maj.WakeUp();
				}
			}
		}

		/// <summary>
		/// 这是为判断断线重连打的补丁啊
		/// </summary>
		public void Show()
		{
			for (int i=0;i<4;i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					maj.Visible = true;
				}
			}
		}
		
		/// <summary>
		/// Resets for a new round: re-anchors the seats, hides every piece and empties currOper so
		/// that each seat's next meld starts at slot 0.
		/// </summary>
		public void Init()
		{
			InitMyPos();
			
			for (int i=0;i<4;i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					maj.Visible = false;
				}
				currOper[i].Clear();
			}
		}

		/// <summary>
		/// 显示吃碰杠动画
		/// </summary>
		/// <param name="playerSite">那个玩家吃碰杠</param>
		/// <param name="oper">吃碰杠牌的内容是什么,亮完牌才会到这个方法</param>
		/// <param name="val">牌值</param>
		public void ShowOper(sbyte playerSite, _PaiOper oper, sbyte val,bool needani){
			
			// tm is the time the claimed piece takes to move back into its slot, and it also sets
			// the delay inside PlaySound.
			float tm = 0.3f;

			// 每组吃碰杠占4个位置
			int currIndex = currOper[playerSite].Count*cnOperPai;

	
			byte operNum = 0;
			// Every case except BGANG records a new group at currIndex; operNum is the number of
			// pieces shown (3 or 4).
			switch(oper)
			{
			// Chi values are laid out from val. With val = 5, CHI_L shows 5,6,7, CHI_M shows 6,5,7
			// and CHI_R shows 7,5,6; slot 0 is the piece animated from the discard.
			case _PaiOper.CHI_L:
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = (sbyte)(val+1);
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+2);
				
				// Recording the meld here advances currIndex for the seat's next call. With four
				// melds recorded, currIndex would be 16 and indexing AllPai would throw, so a seat
				// holds at most four groups.
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));

				operNum = 3;

				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				// The animation runs only when needani is set and a discard exists. The piece
				// moves from the discard's transform back to its slot over tm, and From keeps the
				// discard's owner.
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
					
				}

				// PlaySound runs as a coroutine on VelnetraSDK.Self, so its second sound can wait
				// tm - 0.1 seconds.
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				
				break;
			case _PaiOper.CHI_M:
				AllPai[playerSite][currIndex].PaiVal = (sbyte)(val+1);
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+2);
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));

				operNum = 3;

				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));
				

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				break;
			case _PaiOper.CHI_R:
				AllPai[playerSite][currIndex].PaiVal = (sbyte)(val+2);
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+1);
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));

				operNum = 3;

				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				
				break;
			// Peng shows three equal tiles and animates the middle one, slot 1; ReShowOper also
			// stores From on that slot.
			case _PaiOper.PENG:
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));

				operNum = 3;

				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex+1].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex+1].MoveBack(tm);
					AllPai[playerSite][currIndex+1].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));
				
				break;
			// An exposed gang fills all four slots, with the fourth stacked over slot 1, and
			// animates that fourth piece.
			case _PaiOper.MGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);

				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				AllPai[playerSite][currIndex+3].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));

				operNum = 4;

				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex+3].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex+3].MoveBack(tm);
					AllPai[playerSite][currIndex+3].From = _PaiArr.CurrDachuPai.Owner;
					
				}

				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));
				
				break;
			// Upgrades the first recorded peng of the same value instead of adding a group. It
			// reveals that group's stacked slot 3, relabels the record as BGANG and makes the
			// piece CurrDachuPai. For example, a peng of 8 recorded as the second meld uses slot
			// 1*4+3 = 7. With no matching peng, nothing is shown.
			case _PaiOper.BGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);
				
				for(int i = 0; i<currOper[playerSite].Count; i++)
				{

					if(currOper[playerSite][i].PaiOper == _PaiOper.PENG)
					{
						int currIndex1 = i*cnOperPai;
						
						if(currOper[playerSite][i].PaiVal == val)
						{
							AllPai[playerSite][currIndex1+3].PaiVal = val;
							AllPai[playerSite][currIndex1+3].Visible = true;
							currOper[playerSite][i].PaiOper = _PaiOper.BGANG;

							// From here on, code that reads CurrDachuPai sees this gang piece.
							_PaiArr.CurrDachuPai = AllPai[playerSite][currIndex1+3];	

							break;
						}
					}
				}

				break;
			// A concealed gang sets TurnRound on all four pieces, then clears it on the stacked
			// fourth piece only for the local seat. No PlaySound coroutine is started for this
			// case.
			case _PaiOper.AGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);

				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				AllPai[playerSite][currIndex+3].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 4;

				for (int i=0;i<4;i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
					AllPai[playerSite][currIndex+i].TurnRound = true;
				}

				if(playerSite == DeskHelper.Self.MySite) {
					
					AllPai[playerSite][currIndex+3].TurnRound = false;
					
				}
				else
				{

					AllPai[playerSite][currIndex+3].TurnRound = true;
				}

				break;
			default:
				break;
			}

		}

		/// <summary>
		/// Uses the same layout, animation and sounds as ShowOper. The only difference is AGANG,
		/// which clears TurnRound on the fourth piece for every seat, not just the local one.
		/// </summary>
		public void RePlayShowOper(sbyte playerSite, _PaiOper oper, sbyte val,bool needani){

			float tm = 0.3f;

			// 每组吃碰杠占4个位置
			int currIndex = currOper[playerSite].Count*cnOperPai;
			
			
			byte operNum = 0;
			switch(oper)
			{
			case _PaiOper.CHI_L:
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = (sbyte)(val+1);
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+2);
				
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 3;
				
				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				
				break;
			case _PaiOper.CHI_M:
				AllPai[playerSite][currIndex].PaiVal = (sbyte)(val+1);
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+2);
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));				
				operNum = 3;
				
				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				break;
			case _PaiOper.CHI_R:
				AllPai[playerSite][currIndex].PaiVal = (sbyte)(val+2);
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = (sbyte)(val+1);
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 3;
				
				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex].MoveBack(tm);
					AllPai[playerSite][currIndex].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));

				AllPai[playerSite][currIndex].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+1].SetLaizi(LaiziArr, GangArr);
				AllPai[playerSite][currIndex+2].SetLaizi(LaiziArr, GangArr);
				
				break;
			case _PaiOper.PENG:
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 3;
				
				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex+1].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex+1].MoveBack(tm);
					AllPai[playerSite][currIndex+1].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));
				
				break;
			case _PaiOper.MGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);
				
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				AllPai[playerSite][currIndex+3].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 4;
				
				for(int i = 0; i<operNum; i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
				}
				
				if(needani && _PaiArr.CurrDachuPai != null)
				{
					AllPai[playerSite][currIndex+3].MoveTo(null, _PaiArr.CurrDachuPai.transform, -1);
					AllPai[playerSite][currIndex+3].MoveBack(tm);
					AllPai[playerSite][currIndex+3].From = _PaiArr.CurrDachuPai.Owner;
					
				}
				
				VelnetraSDK.Self.StartCoroutine(PlaySound(oper,tm));
				
				break;
			case _PaiOper.BGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);
				
				for(int i = 0; i<currOper[playerSite].Count; i++)
				{
					
					if(currOper[playerSite][i].PaiOper == _PaiOper.PENG)
					{
						int currIndex1 = i*cnOperPai;
						
						if(currOper[playerSite][i].PaiVal == val)
						{
							AllPai[playerSite][currIndex1+3].PaiVal = val;
							AllPai[playerSite][currIndex1+3].Visible = true;
							currOper[playerSite][i].PaiOper = _PaiOper.BGANG;
							
							_PaiArr.CurrDachuPai = AllPai[playerSite][currIndex1+3];	
							
							break;
						}
					}
				}
				
				break;
			case _PaiOper.AGANG:
				SoundHelper.Self.PlaySound("gangpai", 3, 1f, 1.5f);
				
				AllPai[playerSite][currIndex].PaiVal = val;
				AllPai[playerSite][currIndex+1].PaiVal = val;
				AllPai[playerSite][currIndex+2].PaiVal = val;
				AllPai[playerSite][currIndex+3].PaiVal = val;
				currOper[playerSite].Add(new _PlayerOper(playerSite,oper,val,0));
				
				operNum = 4;
				
				for (int i=0;i<4;i++)
				{
					AllPai[playerSite][currIndex + i].Visible = true;
					AllPai[playerSite][currIndex+i].TurnRound = true;
				}
				
				// There is no seat check here, so a replayed concealed gang shows its fourth tile
				// unturned on every seat.
				AllPai[playerSite][currIndex+3].TurnRound = false;
				break;
			default:
				break;
			}
			
		}

		/// <summary>
		/// Plays effChi at once. For chi, peng and exposed gang it then waits time - 0.1 seconds
		/// (0.2 with tm = 0.3) before playing daopu; for AGANG it plays daopu, and for BGANG dapai,
		/// with no wait.
		/// </summary>
		private IEnumerator PlaySound(_PaiOper oper,float time)
		{
			//播放吃碰杠音效
			SoundHelper.Self.PlaySound("effChi", 3, 1f, 1.5f);
			
			if(oper == _PaiOper.CHI_L || oper == _PaiOper.CHI_M || oper == _PaiOper.CHI_R || oper == _PaiOper.PENG || oper == _PaiOper.MGANG)
			{
				yield return new WaitForSeconds(time - 0.1f);
				SoundHelper.Self.PlaySound("daopu", 3, 1f, 1.5f);
			}
			else if(oper== _PaiOper.AGANG)
			{
				SoundHelper.Self.PlaySound("daopu", 3, 1f, 1.5f);
			}
			else if(oper== _PaiOper.BGANG)
			{
				SoundHelper.Self.PlaySound("dapai", 3, 1f, 1.5f);
			}
			
		}

		/// <summary>
		/// 找到吃碰杠的牌，做颜色提示
		/// </summary>
		/// <param name="val">Value.</param>
		public void FindPaiChangecol(sbyte val)
		{
			// Highlights every visible, unturned piece of the given value on all four seats, so
			// pieces still marked TurnRound are skipped; FindPaiRecol reverses this with the same
			// filter.
			for(int i = 0; i < 4; i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					if(maj.Visible == true && maj.PaiVal == val && maj.TurnRound == false)
					{
						ChangeColor(maj, MjColor.select);		
					}
				}
			}
		}

		/// <summary>
		/// Applies the same filter as FindPaiChangecol, so a piece whose visibility or TurnRound
		/// changed in between keeps its highlight color.
		/// </summary>
		public void FindPaiRecol(sbyte val)
		{
			for(int i = 0; i < 4; i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					if(maj.Visible == true && maj.PaiVal == val && maj.TurnRound == false)
					{
						maj.ReColor();
					}
				}
			}
		}

		
		/// <summary>
		/// 重新登录游戏的时候，恢复吃碰杠的牌，玩家位置，牌数，牌值，牌是否转圈
		/// </summary>
		/// <param name="site">玩家位置</param>
		/// <param name="paival">牌的值</param>
		/// <param name="paioper">吃碰杠的类型</param>
		/// <param name="paiOwn">牌的来源</param>
		public void ReShowOper(sbyte site, sbyte paival, _PaiOper paioper, sbyte paiOwn)
		{
			// Restores a meld after reconnect without animation or sound. Values and visibility
			// follow the same slot rules as ShowOper, and paiOwn goes into From on the slot the
			// animation would have used: slot 0 for chi, 1 for peng, 3 for exposed gang.
			List<Majiang> sitePai = AllPai[site];

			// 位置也需要根据自己的吃碰之前有几个操作，如果没有，就全部是0
			int currIndex = currOper[site].Count*cnOperPai;

			byte operNum = 0;
			switch(paioper)
			{
			case _PaiOper.CHI_L:
				sitePai[currIndex].PaiVal = paival;
				sitePai[currIndex+1].PaiVal = (sbyte)(paival+1);
				sitePai[currIndex+2].PaiVal = (sbyte)(paival+2);

				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));

				operNum = 3;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
					}
				}
				sitePai[currIndex].From = paiOwn;

				break;
			case _PaiOper.CHI_M:
				sitePai[currIndex].PaiVal = (sbyte)(paival+1);
				sitePai[currIndex+1].PaiVal = paival;
				sitePai[currIndex+2].PaiVal = (sbyte)(paival+2);
				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));
				
				operNum = 3;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
					}
				}
				sitePai[currIndex].From = paiOwn;
				break;
			case _PaiOper.CHI_R:
				sitePai[currIndex].PaiVal = (sbyte)(paival+2);
				sitePai[currIndex+1].PaiVal = paival;
				sitePai[currIndex+2].PaiVal = (sbyte)(paival+1);
				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));
				
				operNum = 3;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
					}
				}
				sitePai[currIndex].From = paiOwn;
				break;
			case _PaiOper.PENG:
				sitePai[currIndex].PaiVal = paival;
				sitePai[currIndex+1].PaiVal = paival;
				sitePai[currIndex+2].PaiVal = paival;
				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));
				
				operNum = 3;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
					}
				}
				sitePai[currIndex+1].From = paiOwn;

				break;
			case _PaiOper.MGANG:
				sitePai[currIndex].PaiVal = paival;
				sitePai[currIndex+1].PaiVal = paival;
				sitePai[currIndex+2].PaiVal = paival;
				sitePai[currIndex+3].PaiVal = paival;
				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));
				
				operNum = 4;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
					}
				}
				sitePai[currIndex+3].From = paiOwn;
				
				break;
			case _PaiOper.BGANG:

				// Matches PENG and value in a single test; currIndex1 already includes the +3 for
				// the stacked slot.
				for(int i = 0; i<currOper[site].Count; i++)
				{
					
					if(currOper[site][i].PaiOper == _PaiOper.PENG && currOper[site][i].PaiVal == paival)
					{

						currOper[site][i].PaiOper = paioper;
						int currIndex1 = i*cnOperPai+3;

						sitePai[currIndex1].PaiVal = paival;
						sitePai[currIndex1].Visible = true;
						
						_PaiArr.CurrDachuPai = sitePai[currIndex1];
						
						break;
					}
				}
				break;
			case _PaiOper.AGANG:
				sitePai[currIndex].PaiVal = paival;
				sitePai[currIndex+1].PaiVal = paival;
				sitePai[currIndex+2].PaiVal = paival;
				sitePai[currIndex+3].PaiVal = paival;
				currOper[site].Add(new _PlayerOper(site,paioper,paival,0));

				operNum = 4;
				if(operNum > 0)
				{
					for(int i = 0; i<operNum; i++)
					{
						sitePai[currIndex + i].Visible = true;
						sitePai[currIndex + i].TurnRound = true;
					}
				}
				// As in ShowOper, only the local seat sees its fourth concealed tile unturned.
				if(site == DeskHelper.Self.MySite) {
					AllPai[site][currIndex+3].TurnRound = false;
					
				}else{
					AllPai[site][currIndex+3].TurnRound = true;
				}

				break;
			default:
				break;
			}
		}


		/// <summary>
		/// Maps the forward seat distance from c1 to c2, modulo 4, to an index: one step gives 2,
		/// two steps give 1 and three steps give 0, while c2 == c1 gives -1. For example, c1 = 3,
		/// c2 = 0 matches at i = 1 because (3+1)%4 = 0, so the result is 2.
		/// </summary>
		private sbyte getIdx(sbyte c1, sbyte c2)
		{
			
			sbyte ret = -1;
			for (int i = 1; i < 4; i++)
			{
				if ((c1 + i)%4 == c2)
				{
					if (i == 1)
					{
						ret = 2;
					}
					if (i == 2)
					{
						ret = 1;
					}
					if (i == 3)
					{
						ret = 0;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 把所有暗杠的第四张牌翻开
		/// </summary>
		/// <param name="angArr">Ang arr.</param>
		public void SetLeftPai(List<sbyte>[] angArr)
		{
			// Clears TurnRound on the stacked fourth piece of every concealed gang on all seats.
			// The groups are found through currOper, with each AGANG at slot j*4+3.
			for (sbyte i = 0; i< 4; i++)
			{
				for(int j = 0;j< currOper[i].Count;j++)
				{
					if(currOper[i][j].PaiOper == _PaiOper.AGANG)
					{
						int currIndex = j*cnOperPai;
						AllPai[i][currIndex+3].TurnRound = false;
					}
				}
			}
		}
		
	}
}
