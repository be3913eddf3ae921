/*
 * Decides which claims and wins a mahjong hand allows. It works on count arrays of 46 slots, where
 * each index is a tile value and slot 43 holds wildcard tiles that may fill any gap. CanHu copies
 * the counts and hands them to Hu23333, which picks a pair and then lets dealAAA and dealABC
 * recurse through triplets and sequences; each tries the other on a copy when its own branch
 * fails. CanTing drives GetTingList, which tries adding each nearby tile and calls CanHu. The chi,
 * peng and gang checks read table state from DeskData.Self and return lists of _PlayerOper, which
 * are empty when nothing applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------牌类数组-----------------
namespace telrelia {
	public class _MJHelper
	{
		public const int cnMaxMajiang = 46;
		public const int cnMinMajiang = 1;
		const int AnyMajiang = 43;
		const int NULL_MAJIANG = 8;
		const int END_MAJIANG = 40;
		const int AA_MAJIANG = 2;
		const int AAA_MAJIANG = 3;
		const int ABC_MAJIANG = 1;
		
		/// <summary>
		/// Waiting tiles that let a hand declare ting; CanTing offers TING only when some discard
		/// leaves a wait that is listed here.
		/// </summary>
		List<sbyte> needPaiTing;
		
		/// <summary>
		/// The constructor is private, so the single instance is only reached through Self.
		/// </summary>
		private _MJHelper(){
			needPaiTing = new List<sbyte>();
			needPaiTing.Add(1);needPaiTing.Add(2);needPaiTing.Add(3);needPaiTing.Add(4);needPaiTing.Add(5);needPaiTing.Add(6);needPaiTing.Add(7);
			needPaiTing.Add(15);needPaiTing.Add(16);needPaiTing.Add(17);needPaiTing.Add(18);needPaiTing.Add(26);needPaiTing.Add(27);needPaiTing.Add(28);needPaiTing.Add(29);
			needPaiTing.Add(37);needPaiTing.Add(38);needPaiTing.Add(39);needPaiTing.Add(END_MAJIANG);
		}
		
		static _MJHelper self = null;
		
		public static _MJHelper Self{
			get{
				if(self == null){
					self = new _MJHelper();
				}
				return self;
			}
		}
		
		/// <summary>
		/// Removes one sequence starting at the lowest positive index in begin..end, then tests the
		/// rest: a copy goes to dealAAA, and if that fails this method recurses on the same array
		/// to take another sequence. Each of the three tiles that drops below zero borrows one
		/// wildcard. For example, counts 1,0,1 at 12,13,14 with one wildcard leave the wildcard at
		/// 0 and succeed. Returns true once no positive count is left.
		/// </summary>
		private bool dealABC(sbyte[] ABCString, int begin, int end)
		{
			int i = 0;
			
			int[] Loca = new int[3];
			sbyte[] newArr = new sbyte[cnMaxMajiang];
			while (ABCString[begin] <= 0 && begin <= end) begin++;//找出最小值
			if (begin > end) { return true; }
			// Sequences may not start below index 10, so a lowest tile there can only go out as a
			// triplet.
			if (begin < NULL_MAJIANG+2) { return false; }
			for (i = 0; i < 3; i++)//处理前三张牌
			{
				Loca[i] = begin + i; //记录此次处理的牌的下标，如果ABC三数中有不存在，则以万能牌替代该值，如果减到负数，则不可行
				ABCString[Loca[i]] -= 1;
				if (ABCString[Loca[i]] < 0) { ABCString[AnyMajiang]--; }//如果为负值,万能牌减1
			}
			if (ABCString[AnyMajiang] < 0) { return false; }//如果万能牌是负值，则此路不通
			
			// dealAAA gets a copy because this array is changed further by the recursive dealABC
			// call that follows.
			Array.Copy(ABCString, newArr, cnMaxMajiang);//搞个新的字符串
			if (dealAAA(newArr, begin, end)) { return true; }
			if (dealABC(ABCString, begin, end)) { return true; }
			return false;
		}
		
		/// <summary>
		/// Removes three of the lowest positive tile and charges any shortfall to the wildcard
		/// slot. For example, two tiles and one wildcard give 2-3=-1, then wildcards 1-1=0, which
		/// is still allowed. On success it keeps taking triplets from the same array, and falls
		/// back to sequences on a copy made before that recursion.
		/// </summary>
		private bool dealAAA(sbyte[] AAAString, int begin, int end)
		{
			sbyte[] newArr = new sbyte[cnMaxMajiang];
			while (AAAString[begin] <= 0 && begin <= end) begin++;//找出最小值
			if (begin > end) { return true; }
			
			AAAString[begin] -= 3;
			if (AAAString[begin] < 0) { AAAString[AnyMajiang] += AAAString[begin]; }//向所有牌三缺一的情况开始探测
			if (AAAString[AnyMajiang] < 0)
			{
				return false;
			}
			
			Array.Copy(AAAString, newArr, cnMaxMajiang);//搞个新的字符串
			if (dealAAA(AAAString, begin, end)) { return true; }
			if (dealABC(newArr, begin, end)) { return true; }
			return false;
		}
		//=========================================================================================
		private bool dealAAA_ABC(sbyte[] cardString, int begin, int end)
		{
			sbyte[] newArr = new sbyte[cnMaxMajiang];
			Array.Copy(cardString, newArr, cnMaxMajiang);//搞个新的字符串
			if (dealAAA(newArr, begin, end)) { return true; }
			if (dealABC(cardString, begin, end)) { return true; }
			return false;
		}
		//=========================================================================================
		private bool Hu23333(sbyte[] cntString)
		{
			int begin = 0;
			int end = END_MAJIANG;
			sbyte[] cardArr = new sbyte[cnMaxMajiang];
			
			Array.Copy(cntString, cardArr, cnMaxMajiang);
			
			while (cardArr[begin] <= 0 && begin <= end) begin++;//找出最小值
			if (begin > end) { return true; }
			
			for (int idx = begin; idx <= end; idx++)
			{
				if (cardArr[idx] > 0)
				{
					cardArr[idx] -= 2;
					// Skips a pair that even all the wildcards cannot complete, and puts back the
					// two tiles taken; for example, one tile and no wildcards gives -1+0<0.
					if (cardArr[idx] + cardArr[AnyMajiang] < 0) { cardArr[idx] += 2; continue; }
					if (cardArr[idx] < 0) { cardArr[AnyMajiang] += cardArr[idx]; }
					if (dealAAA_ABC(cardArr, begin, end)) { return true; }
					// Restores the full counts before trying the next pair, since the failed
					// decomposition changed cardArr.
					Array.Copy(cntString, cardArr, cnMaxMajiang);
				}
			}
			return false;
		}
		
		//=========================================================================================
		///特殊和牌：七对-------------------------------
		//=========================================================================================
		private bool HuQiDui(sbyte[] cntString)
		{
			
			// Seven-pairs check. A count of 3 or 4 is charged as two pairs (4 tiles) and 1 or 2 as
			// one pair (2 tiles), with wildcards covering the gap; for example, 3 tiles minus 4
			// leaves -1, which is borrowed from the wildcards. Exactly seven pairs must result.
			sbyte[] cardArr = new sbyte[cnMaxMajiang];
			Array.Copy(cntString, cardArr, cnMaxMajiang);
			
			int num = 0;//胡牌具备的牌型数
			for (int i = 0; i < cnMaxMajiang; i++)
			{
				
				//检查4张
				if (cardArr[i] > AA_MAJIANG) { cardArr[i] -= AAA_MAJIANG+1; num += AA_MAJIANG; }//3到4张=2对
				else if (cardArr[i] > 0) { cardArr[i] -= AA_MAJIANG; num++; }//1到2张=1对
				
				if (cardArr[i] < 0) { cardArr[AnyMajiang] += cardArr[i]; }//负值
				
				//如果连万能牌都补不齐，则此牌一定不是胡牌
				if (cardArr[AnyMajiang] < 0) { return false; }
			}
			if (num != 7) { return false; } //循环结束
			return true;
		}
		///检查吃-----------------------------------
		public List<_PlayerOper> CanChi(sbyte pindex,sbyte[] handspai, sbyte pai){
			sbyte[] _handsPaiCount = new sbyte[cnMaxMajiang];
			Array.Copy(handspai, _handsPaiCount, cnMaxMajiang);
			sbyte currOperIdx = Ui_dand_user.Self.CurrOperIdx;
			List<_PlayerOper> opers = new List<_PlayerOper>();
			// Chi is offered only when the current operator index is 3, the tile value is above 7
			// and the hand holds more than four tiles.
			if (currOperIdx == 3 && pai > 7) {
				int count = GetHandsPaiCount(handspai);
				if (count > 4) {
					// Each option records the lowest tile of the resulting run. For pai 15,
					// holding 13 and 14 gives CHI_R with 13, holding 14 and 16 gives CHI_M with
					// 14, and holding 16 and 17 gives CHI_L with 15.
					if (_handsPaiCount[(pai - 2)] > 0 && _handsPaiCount[(pai-1)] > 0) {
						opers.Add(new _PlayerOper(pindex,_PaiOper.CHI_R,(sbyte)(pai-2)));
					}
	
					if (_handsPaiCount[(pai-1)] > 0 && _handsPaiCount[(pai+1)] > 0) {
						opers.Add(new _PlayerOper(pindex,_PaiOper.CHI_M,(sbyte)(pai-1)));
					}
	
					if (_handsPaiCount[(pai+1)] > 0 && _handsPaiCount[(pai+2)] > 0) {
						opers.Add(new _PlayerOper(pindex,_PaiOper.CHI_L,pai));
					}
					if(opers.Count>0)return opers;
				}
			}
			return opers;
		}
		
		///检查碰-------------------------------------
		public List<_PlayerOper> CanPeng(sbyte psite,sbyte[] handspai, sbyte pai){
			// Peng needs at least two copies in hand, and is refused when the hand has four tiles
			// or fewer while DeskData reports IsChiPai.
			List<_PlayerOper> opers = new List<_PlayerOper>();
			if(handspai[pai] > 1){
				int count = GetHandsPaiCount(handspai);
				
				if(count <= 4 && DeskData.Self.IsChiPai){
					return opers;
				}
				opers.Add(new _PlayerOper(psite,_PaiOper.PENG,pai));
			}
			return opers;
		}
		
		public List<_PlayerOper> CanMingang(sbyte psite,sbyte[] handspai, sbyte pai){
			List<_PlayerOper> opers = new List<_PlayerOper>();
			// All three gang checks return nothing once 19 or fewer tiles are left on the desk.
			if (DeskData.Self.DeskLeftPai <= 19) {
				//剩余牌数少于19张 不能杠牌
				return opers;
			}
			// An exposed gang needs exactly three copies, with the same small-hand rule as
			// CanPeng.
			if(handspai[pai] == 3){
				int count = GetHandsPaiCount(handspai);
				if(count <= 4 && DeskData.Self.IsChiPai){
					return opers;
				}
				opers.Add(new _PlayerOper(psite,_PaiOper.MGANG,pai));
			}
			return opers;
		}
		
		/// <summary>
		/// Sums every positive slot, the wildcard slot included, to give the hand size used by the
		/// chi, peng and gang rules.
		/// </summary>
		private sbyte GetHandsPaiCount(sbyte[] handspai){
			sbyte count = 0;
			for(sbyte i = 0; i < handspai.Length; i++){
				if(handspai[i] > 0){
					count += handspai[i];
				}
			}
			return count;
		}
		
		///检查暗杠-------------------------------------
		public List<_PlayerOper> CanAngang(sbyte psite,sbyte[] handspai){
			sbyte[] _handsPaiCount = new sbyte[cnMaxMajiang];
			Array.Copy(handspai, _handsPaiCount, cnMaxMajiang);
			List<_PlayerOper> opers = new List<_PlayerOper>();
			if (DeskData.Self.DeskLeftPai <= 19) {
				//剩余牌数少于19张 不能杠牌
				return opers;
			}
			
			// Every tile held four times yields its own AGANG entry.
			for(sbyte i = 0; i < cnMaxMajiang; i++){
				if(_handsPaiCount[i] == 4){
					opers.Add(new _PlayerOper(psite,_PaiOper.AGANG,i));
				}
			}
			return opers;
		}
		
		///检查补杠-------------------------------------
		public List<_PlayerOper> CanBugang(sbyte psite,sbyte[] handspai, List<_PlayerOper> operarr){
			List<_PlayerOper> opers = new List<_PlayerOper>();
			if (DeskData.Self.DeskLeftPai <= 19) {
				//剩余牌数少于19张 不能杠牌
				return opers;
			}
			// A bugang is offered for each earlier PENG whose tile is now held again.
			foreach(_PlayerOper poper in operarr){
				if(poper.PaiOper == _PaiOper.PENG){
					if(handspai[poper.PaiVal] > 0){
						opers.Add(new _PlayerOper(psite,_PaiOper.BGANG,poper.PaiVal));
					}
				}
			}
			return opers;
		}

		//================================================================================================
		///检查可胡牌型       若operPai在1到cnMaxMajiang之间，则先把它加入手牌
		//================================================================================================
		public bool CanHu(sbyte[] handspai, sbyte operPai)
		{
			// Works on a copy, so the caller's counts stay unchanged. Only the pair-plus-sets
			// shape is tested here; seven pairs is not.
			sbyte[] _handsPaiCount = new sbyte[cnMaxMajiang];
			
			Array.Copy(handspai, _handsPaiCount, cnMaxMajiang);
			//设置一张牌张计数
			if (operPai >= 1 && operPai < cnMaxMajiang) { _handsPaiCount[operPai]+=1;  } 
			if (Hu23333(_handsPaiCount)) { return true; }
			return false;
		}
		
		
		//================================================================================================
		///检查可听牌型       返回一个List.Count为0表示不能听
		//================================================================================================
		public List<_PlayerOper> CanTing(sbyte site, sbyte[] handspai){
			List<_PlayerOper> opers = new List<_PlayerOper>();
			// A seat already marked as ting gets no new offer.
			if(DeskData.Self.isTingpai[site]){
				return opers;
			}
			Dictionary<sbyte, List<sbyte>> canDachuTingDic = new Dictionary<sbyte, List<sbyte>>();
			sbyte[] pailib = new sbyte[cnMaxMajiang];
			sbyte[] getPailib = new sbyte[cnMaxMajiang];
			Array.Copy(handspai, pailib, cnMaxMajiang);
			// Tries discarding each held tile once and asks GetTingList which tiles would then
			// complete the hand.
			for(sbyte i = cnMinMajiang;i < cnMaxMajiang; i++){
				if(pailib[i] > 0){
					Array.Copy(pailib, getPailib, cnMaxMajiang);
					getPailib[i]-=1;
					List<sbyte> count = GetTingList(getPailib);
					if(count.Count != 0){
						foreach(sbyte k in count){
							if(needPaiTing.Contains(k)){
								// The key is the discard and the value is its full wait list; each
								// index is visited once, so Add never meets a duplicate key.
								canDachuTingDic.Add(i, count);
								break;
							}
						}
					}
				}
			}
			
			if(canDachuTingDic.Count>0){
				// The dictionary is published on DeskData and one TING operation with tile 0 is
				// returned; when there is no option, the shared dictionary is cleared instead.
				DeskData.Self.CanDachuTingDic = canDachuTingDic;
				opers.Add(new _PlayerOper(site,_PaiOper.TING,0));
			}else{
				DeskData.Self.CanDachuTingDic.Clear();
			}
			return opers;
		}
		
		/// <summary>
		/// Marks candidate winning tiles: indices 1 to 7 only if held, and from index 10 up each
		/// held tile together with its two neighbours. It then clears a fixed set of indices so
		/// they are never tried, which narrows the tiles GetTingList must test.
		/// </summary>
		private sbyte[] getNearPai(sbyte[] handspai){
			sbyte[] arr = new sbyte[cnMaxMajiang];
			for(byte i = 1;i < NULL_MAJIANG; i++){
				if(handspai[i] > 0){
					arr[i] = 1;
				}
			}
			
			for(byte j = NULL_MAJIANG+2; j < cnMaxMajiang; j++){
				if(handspai[j] > 0){
					arr[j-1] = 1;
					arr[j] = 1;
					arr[j+1] = 1;
				}
			}
			arr[0] = 0;
			arr[NULL_MAJIANG] = 0;
			arr[NULL_MAJIANG+1] = 0;
			arr[19] = 0;
			arr[20] = 0;
			arr[30] = 0;
			arr[31] = 0;
			arr[41] = 0;
			arr[42] = 0;
			
			arr[NULL_MAJIANG+2] = 0;
			arr[NULL_MAJIANG+3] = 0;
			arr[NULL_MAJIANG+4] = 0;
			arr[21] = 0;
			arr[22] = 0;
			arr[23] = 0;
			arr[32] = 0;
			arr[33] = 0;
			arr[34] = 0;
			return arr;
		}
		
		/// <summary>
		/// Adds each candidate once to a fresh copy and keeps it if CanHu succeeds; the -1 tells
		/// CanHu to add nothing more. The result comes out in ascending index order.
		/// </summary>
		public List<sbyte> GetTingList(sbyte[] handspai)
		{
			List<sbyte> TingList = new List<sbyte>();
			sbyte[] _handspai = new sbyte[cnMaxMajiang];
			
			sbyte[] nearpai = getNearPai(handspai);
			for (sbyte i = 0; i < cnMaxMajiang; i++){
				if(nearpai[i] <= 0){continue;}
				Array.Copy(handspai, _handspai, cnMaxMajiang);
				_handspai[i]+=1;
				if(CanHu(_handspai,-1)){
					TingList.Add(i);
				}
			}
			return TingList;
		}
		
		//================================================================================================
		///检查听牌
		//================================================================================================
		private bool CheckHuArr(sbyte[] handspai, List<sbyte> huarr){
			// Treats one extra wildcard as the drawn tile, so the check passes when the hand is
			// one tile away from winning with any tile; operPai 0 adds nothing.
			sbyte[] _handsPai = new sbyte[cnMaxMajiang];
			Array.Copy(handspai, _handsPai, cnMaxMajiang);
			_handsPai[AnyMajiang]++;
			if(CanHu(_handsPai,0)){
				return true;
			}
			return false;
		}
		
		//================================================================================================
		///把数组转化为列表
		//================================================================================================
		public List<sbyte> GetListPaiByArray(sbyte[] handspai){
			sbyte val;
			List<sbyte> paiArr = new List<sbyte>();
			// Expands the counts into ascending tile values and skips slot 0; counts[12]=2 and
			// counts[15]=1 give [12,12,15].
			for(sbyte i = 1;i<cnMaxMajiang;i++){
				val = handspai[i];
				if(val > 0){
					for(sbyte j = 0; j<val; j++){
						paiArr.Add(i);
					}
				}
			}
			return paiArr;
		}
	}
}
