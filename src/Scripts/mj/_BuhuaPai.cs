/*
 * Keeps one shared instance that lays out the 补花 tiles for four seats. Loading fetches twelve
 * hidden pieces per seat from ResHelper, parents them to that seat's key point and places them on
 * a three-row, four-column grid. Init resets the per-seat counters and hides the pieces between
 * rounds. ShowOper then reveals each seat's pieces one at a time in grid order, and WakeUp and
 * Show act on all of them at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace telrelia
{
	public class _BuhuaPai :_PaiArr
	{
		// 每一行的数量
		private int cnLineNum;

		// 每一列的数量
		private int cnRowNum;

		// 4个玩家的牌
		private System.Collections.Generic.List<Majiang>[] AllPai;
		
		// 补花牌的位置信息
		private Vector3[] allPaiPos;
	
		// 用来表示4个玩家的补花轮循
		private sbyte[] BuhuaIndex;

		private _BuhuaPai()
		{
		}

		private static _BuhuaPai self = null;
		public static _BuhuaPai Self
		{
			get{
				return self;
			}
		}

		/// <summary>
		/// Builds and loads the instance only on the first call; later calls return the existing
		/// one. A fresh load therefore needs UnloadGame first, which sets self back to null.
		/// </summary>
		public static _BuhuaPai LoadGame()
		{
			if(self == null)
			{
				self = new _BuhuaPai();
				self.loadGame();
			}
			return self;
		}

		private void loadGame()
		{
			
			string[] BuhuaPath = new string[]{"root/keyPoint/tBuh0","root/keyPoint/tBuh1","root/keyPoint/tBuh2","root/keyPoint/tBuh3"};

			Vector3[] BuhuaPosPath = new Vector3[]{
				new Vector3(-3.8f,0.11f, -3.35f),
				new Vector3(3.39f, 0.11f, -3f),
				new Vector3(3.8f, 0.11f, 3.35f),
				new Vector3(-3.35f, 0.11f, 3.8f)
			};
	
			// Each path pairs with the position at the same index, one key point per seat 0–3.
			// These key points must exist before InitAllPai parents pieces to them.
			InitKeyPoint(BuhuaPath, BuhuaPosPath);

			cnLineNum = 3;
			cnRowNum = 4;

			// 4个玩家
			AllPai = new List<Majiang>[4];
			
			// 补花牌的位置信息
			allPaiPos = new Vector3[cnRowNum*cnLineNum];

			// 用来表示4个玩家的补花轮循
			BuhuaIndex = new sbyte[4];

			for (int i=0;i<4;i++)
			{
				// 每一玩家的牌
				AllPai[i] = new List<Majiang>();
				BuhuaIndex[i] = 0;

			}
			// 初始化相对补花中心点的偏移
			InitAllPos();

			// 初始化3D麻将
			InitAllPai();

		}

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

			self.cnLineNum = 3;
			self.cnRowNum = 4;

			self.AllPai = null;
			self.allPaiPos = null;
			self.BuhuaIndex = null;

			self = null;
		}

		private void InitAllPos()
		{
			for(int i=0;i<cnLineNum;i++){
				for(int j=0;j<cnRowNum;j++){
					int p = (i*cnRowNum+j);
					// Slot p = row*4 + column is offset along xoffset per column and back by
					// zoffset per row; for example, row 1, column 2 gives p = 6 at 2*xoffset -
					// zoffset.
					allPaiPos[p] = xoffset*j + (-zoffset*i);
				}
			}
		}

		private void InitAllPai()
		{
			for (sbyte i=0;i<4;i++)
			{
				for(int j=0;j<cnLineNum;j++){
					for(int k=0;k<cnRowNum;k++){
						int p = (j*cnRowNum+k);
						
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
        
        public void Init()
		{
			for (int i=0;i<4;i++)
			{
				BuhuaIndex[i] = 0;
			}

			for (int i=0;i<4;i++)
			{
				foreach(Majiang maj in AllPai[i])
				{
					maj.Visible = false;
				}
			}
		}
	
		/// <summary>
		/// 显示补花牌
		/// </summary>
		/// <param name="playerSite">Player site.</param>
		/// <param name="oper">Oper.</param>
		/// <param name="val">Value.</param>
		public void ShowOper(sbyte playerSite, _PaiOper oper, sbyte val)
		{
			// Once all twelve slots of a seat have been used, any further tile for that seat is
			// dropped.
			if(BuhuaIndex[playerSite] > AllPai[playerSite].Count -1)
			{
				return;
			}
			
			// If the slot at the counter is already visible, nothing is shown and the counter does
			// not advance.
			if(AllPai[playerSite][BuhuaIndex[playerSite]].Visible == false)
			{
				AllPai[playerSite][BuhuaIndex[playerSite]].Visible = true;
				AllPai[playerSite][BuhuaIndex[playerSite]].PaiVal = val;

				
				AllPai[playerSite][BuhuaIndex[playerSite]].SetLaizi(LaiziArr, GangArr);

				BuhuaIndex[playerSite] ++;
				
				return;
			}
		}
	}
}
