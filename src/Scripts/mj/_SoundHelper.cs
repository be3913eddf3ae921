/*
 * Plays voice and action sounds by building a name of the form prefix_speaker_SoundType_value and
 * handing it to SoundHelper.Self.PlaySound, with prefix 1 for operations and 2 for voice lines.
 * The speaker part is 8 when tsex is "0" and 2 otherwise, taken from DeskHelper during play or
 * passed in directly for replays. The singleton is created on first use of Self and dropped by
 * UnloadGame, which also passes an empty array to the resource cache.
 */
using System;
using UnityEngine;

namespace telrelia
{
	///游戏的音效管理类
	public class _SoundHelper{
		private static _SoundHelper self;
		
		private _SoundHelper(){}
		
		public static string SoundType = "0";//0普通话，1粤语
		
		//================================================================================
		///获取类的单例对象
		//================================================================================
		public static _SoundHelper Self{
			get{
				if(self == null){LoadGame();}
				return self;
			}
		}
		
		//================================================================================
		///创建单例对象
		//================================================================================
		public static _SoundHelper LoadGame(){
			self = new _SoundHelper();
			self.Init();
			return self;
		}
		
		public static void UnloadGame(){
			//清缓存
			ResHelper.Self.LoadGameSoundFromCache(new UnityEngine.Object[0]);
			self = null;
		}
		
		//================================================================================
		private void Init(){
			
		}
		
		///玩家说话，需要播放相应的提示语音
		public void PlayVoice(sbyte siteId,sbyte val){
			string index = GetSoundIndex(siteId);
			string value = string.Format("2_{0}_{1}_{2}",index,SoundType,val);
			SoundHelper.Self.PlaySound(value,2,1f,1.5f);
		}
		
		///播放动作音效
		public void PlayOper(sbyte siteId,_PaiOper oper,sbyte pai,long hutype0=0){
			// With a nonzero hutype0, the win flags decide the sound. Otherwise a discard plays
			// the tile value itself, chi 51, peng 52, any gang 53 and ting 60, while other
			// operations keep 0.
			int val=0;
			string index = GetSoundIndex(siteId);
			if(hutype0==0){
				switch(oper){
					case _PaiOper.CHUPAI:
						val = pai;
						break;
					case _PaiOper.CHI_L:
					case _PaiOper.CHI_M:
					case _PaiOper.CHI_R:
						val = 51;
						break;
					case _PaiOper.PENG:
						val = 52;
						break;
					case _PaiOper.MGANG:
					case _PaiOper.BGANG:
					case _PaiOper.AGANG:
						val = 53;
						break;
				case _PaiOper.TING:
					val = 60;
					break;
				}
			}else{
				val = GetSoundID(hutype0);
			}
			
			string value = string.Format("1_{0}_{1}_{2}",index,SoundType,val);
			SoundHelper.Self.PlaySound(value,2,1f,1.5f);
		}
		
		///获取播放音效的语音对象的前缀索引
		private string GetSoundIndex(int siteId){
			string sex = "8";
			if(DeskHelper.Self.PlayerArr[siteId].tsex == "0"){
				sex = "8";
			}else{
				sex = "2";
			}
			return sex;
		}

		//////////////////////////////////////////////////////////
		///播放动作音效
		public void Replay_PlayOper(string tsex,_PaiOper oper,sbyte pai,long hutype0=0){

			// Uses the same mapping as PlayOper but also gives HU the value 54, and the speaker
			// comes from the tsex string instead of the seat.
			int val=0;
			string index = Replay_GetSoundIndex(tsex);
			if(hutype0==0){
				switch(oper){
					case _PaiOper.CHUPAI:
						val = pai;
						break;
					case _PaiOper.CHI_L:
					case _PaiOper.CHI_M:
					case _PaiOper.CHI_R:
						val = 51;
						break;
					case _PaiOper.PENG:
						val = 52;
						break;
					case _PaiOper.MGANG:
					case _PaiOper.BGANG:
					case _PaiOper.AGANG:
						val = 53;
						break;
				case _PaiOper.HU:
					val = 54;
					break;
				case _PaiOper.TING:
					val = 60;
					break;
				}
			}else{
				val = GetSoundID(hutype0);
			}
			
			string value = string.Format("1_{0}_{1}_{2}",index,SoundType,val);
			SoundHelper.Self.PlaySound(value,2,1f,1.5f);
		}
		
		///获取播放音效的语音对象的前缀索引
		private string Replay_GetSoundIndex(string tsex){
			string sex = "8";
			if(tsex == "0"){
				sex = "8";
			}else{
				sex = "2";
			}
			return sex;
		}
		/////////////////////////////////////////////////////////
		
		//判定和牌类型并放音效
		private int GetSoundID(long hutype0){
			// Checks flag combinations in a fixed order and the first full match wins, so a value
			// holding several combinations gets the earliest one. For example, hutype0 21 contains
			// 17 and yields 56, while 20 fails 17 and 24 and yields 58. No match gives 54.
			int val=0;
			if((hutype0 & 17L)==17L){
				val = 56;
			}else if((hutype0 & 24L)==24L){
				val = 57;
			}else if((hutype0 & 20L)==20L){
				val = 58;
			}else if((hutype0 & 4L)==4L){
				val = 59;
			}else if((hutype0 & 16L)==16L){
				val = 60;
			}else{
				val = 54;
			}
			return val;
		}
	}
	
}
