/*
 * Holds per-hand table state in one lazily created instance: seat numbers, the current tile and
 * operation, the dice, ting flags and the tile lists used for ting, hu and peng decisions. Init
 * puts these back to start values, and GameMsg writes CurrZhuangSite when a hand begins.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

namespace telrelia
{
    public class DeskData
    {
        #region Singleton
        /// <summary>
        /// The constructor is private, so Self is the only way to get the instance.
        /// </summary>
        private DeskData()
        {
        }

        static DeskData self = null;
        public static DeskData Self
        {
            get
            {
                if (self == null)
                {
                    self = new DeskData();
                }
                return self;
            }
        }
        #endregion

        /// <summary>
        /// Seat fields go back to -1, which means no seat, and every per-seat array is cleared for
        /// all four seats. CurrDeskShow is zeroed over cnMaxMajiang entries, the same length it was
        /// created with.
        /// </summary>
        public void Init()
        {
            CurrMyDachu = 0;
            for (int i = 0; i < 4; i++)
            {
                SaiziArr[i] = 0;
                isTingpai[i] = false;
            }
            FlgTingOperIng = false;
            CanDachuTingDic.Clear();
            CanHuArr.Clear();
            CantPengArr.Clear();
            CurrZhuangSite = -1;
            CurrHuSite = -1;
            CurrPlayerSite = -1;
            CurrOper = _PaiOper.NULL;
            CurrPaiVal = 0;
            DeskLeftPai = 0;
            CurrGameState = 0;
            IsAskingServerHu = false;
            IsChiPai = false;
            IsHaiDiLao = false;
            Array.Clear(CurrDeskShow, 0, _MJHelper.cnMaxMajiang);
        }

        public sbyte CurrMyDachu;
        public sbyte[] SaiziArr = new sbyte[4];
        public int TingPaiOper;
        /// <summary>
        /// 听牌中
        /// </summary>
        public bool FlgTingOperIng;
        /// <summary>
        /// One flag per seat, indexed 0 to 3.
        /// </summary>
        public bool[] isTingpai = new bool[4];                      /// <summary>
        /// 可打牌，应胡牌
        /// </summary>
        public Dictionary<sbyte, List<sbyte>> CanDachuTingDic = new Dictionary<sbyte, List<sbyte>>();
        public sbyte CurrPaiVal;                                  /// <summary>
        /// 记录的列表
        /// </summary>
        public sbyte[] CurrDeskShow = new sbyte[_MJHelper.cnMaxMajiang];      /// <summary>
        /// 可以胡牌的值
        /// </summary>
        public List<sbyte> CanHuArr = new List<sbyte>();     /// <summary>
        /// 不能碰牌的值
        /// </summary>
        public List<sbyte> CantPengArr = new List<sbyte>();
        public int DeskLeftPai;
        public sbyte CurrZhuangSite = -1;
        /// <summary>
        /// Stays -1 until a seat is assigned.
        /// </summary>
        public sbyte CurrHuSite = -1;              //Hu玩家
        public sbyte CurrPlayerSite = -1;
        public _PaiOper CurrOper = _PaiOper.NULL;
        public int CurrGameState;
        public bool IsAskingServerHu;
        public bool IsChiPai;
        public bool IsHaiDiLao;
    }
}
