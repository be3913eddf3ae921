/*
 * Base for tile-row classes, holding static state shared by all of them: tile offsets, the last
 * discarded tile and two lists of tiles whose colours were changed. ChangeColor sends a tile to
 * the locked list when the colour is unclick, and to the changed list otherwise. ReColor and
 * UnLockColor each restore and empty one list, while _UnloadGame empties both without restoring
 * any colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using telrelia;

namespace telrelia
{
public class _PaiArr{
	//=====================================================================================
	public const int cnMaxMajiang = 46;
	public const int cnPlayerNum = 4;
	protected const bool flgInitRndPos = false;
	//=====================================================================================
	protected Transform[] keyPoint;
	//=====================================================================================
	public static Vector3 PosDachuFrom = Vector3.zero;
	//=====================================================================================
	//摸牌用的偏移
	protected static readonly Vector3 xoffset = new Vector3(0.3f,0f,0f);
	protected static readonly Vector3 yoffset = new Vector3(0f,0.22f,0f);
	protected static readonly Vector3 zoffset = new Vector3(0f,0f,0.41f);
	
	//=====================================================================================
	private static List<Majiang> ChangeColorArr = new List<Majiang>();//某个麻将的颜色被修改
	private static List<Majiang> LockColorArr = new List<Majiang>();//锁住的麻将颜色
	
	protected static List<sbyte> LaiziArr = new List<sbyte>();
	protected static List<sbyte> GangArr = new List<sbyte>();
	public static Majiang CurrDachuPai = null;
	
	
	//=====================================================================================
	protected void InitKeyPoint(string[] keyPath,Vector3[] paiPos){
		// Expects at least four paths and four positions; each found transform is moved to its
		// matching local position.
		keyPoint = new Transform[4];
		for(int i = 0;i<4;i++){
			keyPoint[i] = GameRunObj.Self.Tranself.Find(keyPath[i]);
			keyPoint[i].localPosition = paiPos[i];
		}
	}
	
	/// <summary>
	/// Delays the sound by time seconds using a coroutine hosted on VelnetraSDK.Self, so the caller
	/// does not wait.
	/// </summary>
	protected void PlaySound(string sound,float time){
		VelnetraSDK.Self.StartCoroutine(laterSound(sound,time));
	}
	
	private IEnumerator laterSound(string sound,float time){
		yield return new WaitForSeconds(time);
		
		SoundHelper.Self.PlaySound(sound,3,1f,1.5f);
	}
	
	public static void ChangeColor(Majiang mj,MjColor col){
		if(MjColor.unclick!=col){
			ChangeColorArr.Add(mj);
		}else
			LockColorArr.Add(mj);
		mj.SetColor(col);
	}
	public static void UnLockColor(){
		if(LockColorArr.Count>0){
			foreach(Majiang mj in LockColorArr){
				mj.ReColor();
			}
			LockColorArr.Clear();
		}
	}
	
	public static void ReColor(){
		if(ChangeColorArr.Count>0){
			foreach(Majiang mj in ChangeColorArr){
				mj.ReColor();
			}
			ChangeColorArr.Clear();
		}
	}
	
	protected static void _UnloadGame(){
		ChangeColorArr.Clear();
		LockColorArr.Clear();
	}
}
}
