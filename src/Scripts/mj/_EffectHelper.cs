/*
 * Pools effect GameObjects by EffectNameIndex and shows them under four anchor Transforms, one per
 * table position, then hides or destroys them after a delay using a coroutine. The instance exists
 * only between LoadGame and UnloadGame, and Self returns null outside that span. GetEffect reuses
 * an inactive pooled object or asks ResHelper for a new one. New objects go into the pool, except
 * Fangpao objects, which are destroyed when their timer ends. A separate single object marks the
 * current discarded tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace telrelia
{

    public class _EffectHelper
    {
        #region Singleton
        static _EffectHelper self = null;
        public static _EffectHelper Self
        {
            get
            {
                return self;
            }
        }
        #endregion

        /// <summary>
        /// The four anchors must exist under GameRunObj's transform; if Find returns null, setting
        /// localPosition throws. Each anchor gets a fixed local offset.
        /// </summary>
        private _EffectHelper()
        {
            KeyPoint = new Transform[4];
            string[] pathArr = new string[] { "croot/effPos/pos0", "croot/effPos/pos1", "croot/effPos/pos2", "croot/effPos/pos3" };
            Vector3[] pVecArr = new Vector3[4] { new Vector3(0f, -1.6f, 0f), new Vector3(1.7f, -0.4f, 0f), new Vector3(0f, 0.7f, 0f), new Vector3(-1.7f, -0.4f, 0f) };
            for (int i = 0; i < 4; i++)
            {
                KeyPoint[i] = GameRunObj.Self.Tranself.Find(pathArr[i]);
                KeyPoint[i].localPosition = pVecArr[i];
            }

            // Creates one empty pool for each name in indexToName, keyed by (EffectNameIndex)i, so
            // GetEffect can index the dictionary directly.
            for (int i = 0; i < indexToName.Length; i++)
            {
                List<GameObject> tmp = new List<GameObject>();
                dicAlleff.Add((EffectNameIndex)i, tmp);
            }
        }
        Transform[] KeyPoint;
        GameObject dachuEffect;

        Dictionary<EffectNameIndex, List<GameObject>> dicAlleff = new Dictionary<EffectNameIndex, List<GameObject>>();

        /// <summary>
        /// Position i is the resource name for (EffectNameIndex)i, so this order must match the
        /// enum values.
        /// </summary>
        readonly string[] indexToName = new string[] { "CurrPai", "Zimo", "Fangpao", "Chi", "Peng", "Gang", "Hu", "Huang", "HuangPai", "LaoPai", "Ting", "liu", "Caigang", "Jiahu", "Piaohu" };

        public static void LoadGame()
        {
            if (self == null)
            {
                self = new _EffectHelper();
            }
        }

        /// <summary>
        /// Destroys every pooled object, the discard marker and all anchor children, then drops the
        /// references so the next LoadGame builds a new instance. The anchors themselves are kept.
        /// </summary>
        public static void UnloadGame()
        {
            if (self != null)
            {
                foreach (List<GameObject> item in self.dicAlleff.Values)
                {
                    foreach (GameObject item1 in item)
                    {
                        if (item1 != null)
                        {
                            GameObject.Destroy(item1);
                        }
                    }
                }
                if (self.dachuEffect != null)
                {
                    GameObject.Destroy(self.dachuEffect);
                }

                for (int i = 0; i < 4; i++)
                {
                    // jMax is taken once before the loop, and Unity delays Destroy until the end
                    // of the frame, so the child count and GetChild(j) stay stable while the loop
                    // runs.
                    for (int j = 0, jMax = self.KeyPoint[i].childCount; j < jMax; j++)
                    {
                        GameObject tmpObj = self.KeyPoint[i].GetChild(j).gameObject;
                        if (tmpObj != null)
                        {
                            GameObject.Destroy(tmpObj);
                        }
                    }
                }

                self.dicAlleff = null;
                self.KeyPoint = null;
                self = null;
            }
        }

        /// <summary>
        /// Deactivates anchor children without destroying them, which makes pooled objects
        /// available to GetEffect again.
        /// </summary>
        public static void Init()
        {
            if (self != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0, jMax = self.KeyPoint[i].childCount; j < jMax; j++)
                    {
                        GameObject tmpObj = self.KeyPoint[i].GetChild(j).gameObject;
                        if (tmpObj != null)
                        {
                            tmpObj.SetActive(false);
                        }
                    }
                }
            }
        }

        public void ShowOperEffect(sbyte playerSite, _PaiOper oper)
        {
            EffectNameIndex effidx = EffectNameIndex.None;

            // Chi variants, the gang kinds, TING and HU map to an effect; every other operation
            // leaves None and shows nothing.
            switch (oper)
            {
                case _PaiOper.CHI_L:
                case _PaiOper.CHI_M:
                case _PaiOper.CHI_R:
                    effidx = EffectNameIndex.Chi;
                    break;
                case _PaiOper.PENG:
                    effidx = EffectNameIndex.Peng;
                    break;
                case _PaiOper.MGANG:
                case _PaiOper.BGANG:
                case _PaiOper.AGANG:
                case _PaiOper.PIZIG:
                case _PaiOper.LAIZIG:
                    effidx = EffectNameIndex.Gang;
                    break;
                case _PaiOper.BUHUA:
                    break;
                case _PaiOper.TING:
                    effidx = EffectNameIndex.Ting;
                    break;
                case _PaiOper.JIABEI:
                    break;
                case _PaiOper.HU:
                    effidx = EffectNameIndex.Hu;
                    break;
                case _PaiOper.ZHAHU:
                    break;
                case _PaiOper.HAIDILAO:
                    break;
                default:
                    break;
            }
            if (effidx != EffectNameIndex.None)  //播放动画
            {
                GameObject effOBJ = GetEffect(effidx);
                if (effOBJ != null)
                {
                    effOBJ.SetActive(true);
                    Transform effTrans = effOBJ.transform;
                    // GetIndexBySite turns the seat into an anchor index; the effect is turned 180
                    // degrees around Y, scaled by 8 and hidden after 1.5 seconds.
                    effTrans.parent = KeyPoint[GameSDK.Self.GetIndexBySite(playerSite)];
                    effTrans.localPosition = Vector3.zero;
                    effTrans.localRotation = Quaternion.Euler(0, 180f, 0);
                    effTrans.localScale = Vector3.one * 8;
                    VelnetraSDK.Self.StartCoroutine(laterHide(effidx, effOBJ, 1.5f));
                }
            }
        }

        IEnumerator laterHide(EffectNameIndex eff, GameObject obj, float time)
        {
            yield return new WaitForSeconds(time);
            // Fangpao objects are never added to the pool, so they are destroyed; all others are
            // only deactivated so they can be reused.
            if (eff == EffectNameIndex.Fangpao)
            {
                GameObject.Destroy(obj);
            }
            else
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// 查找可重用的特效物体
        /// </summary>
        GameObject GetEffect(EffectNameIndex idx)
        {
            GameObject retObj = null;
            // The loop keeps the last inactive object it finds, and a new object is loaded only
            // when every pooled one is active.
            foreach (GameObject obj in dicAlleff[idx])
            {
                if (!obj.activeSelf)
                {
                    retObj = obj;
                }
            }
            if (retObj == null)
            {
                retObj = ResHelper.Self.GetEffect(indexToName[(int)idx]);
                if (retObj != null && idx != EffectNameIndex.Fangpao)
                {
                    dicAlleff[idx].Add(retObj);
                }
            }
            return retObj;
        }


        public void ShowCurrDachu(Transform trans)
        {
            // The marker is fetched once and kept; later calls only reparent it under the given
            // transform and reset its local transform.
            if (dachuEffect == null)
            {
                dachuEffect = GetEffect(EffectNameIndex.CurrPai);
            }
            dachuEffect.SetActive(true);
            Transform effTrans = dachuEffect.transform;
            effTrans.parent = trans;
            effTrans.localScale = new Vector3(1, 1, 1);
            effTrans.localRotation = Quaternion.identity;
            effTrans.localPosition = new Vector3(0, -0.01f, 0);
        }

        public void HideCurrDachu()
        {
            if (dachuEffect != null)
            {
                dachuEffect.SetActive(false);
            }
        }

        public void ShowEffect(sbyte site, EffectNameIndex eff, Transform trans, float time)
        {
            // A time of zero or less shows nothing; this overload places the effect at the world
            // position of trans, under the anchor chosen through GetIndexBySite.
            if (time > 0)
            {
                GameObject effOBJ = GetEffect(eff);
                if (effOBJ != null)
                {
                    Transform effTrans = effOBJ.transform;
                    effTrans.parent = KeyPoint[GameSDK.Self.GetIndexBySite(site)];
                    effTrans.position = trans.position;
                    effOBJ.SetActive(true);
                    VelnetraSDK.Self.StartCoroutine(laterHide(eff, effOBJ, time));
                }
            }
        }

        public void ShowEffect(sbyte site, EffectNameIndex eff, float time)
        {
            if (time > 0)
            {
                GameObject effOBJ = GetEffect(eff);
                if (effOBJ != null)
                {
                    Transform effTrans = effOBJ.transform;
                    // Unlike the overload above, site is used directly as the anchor index, so it
                    // must be 0 to 3.
                    effTrans.parent = KeyPoint[site];
                    effTrans.localPosition = Vector3.zero;
                    effTrans.localRotation = Quaternion.Euler(0, 180f, 0);
                    effTrans.localScale = Vector3.one * 12f;
                    effOBJ.SetActive(true);
                    VelnetraSDK.Self.StartCoroutine(laterHide(eff, effOBJ, time));
                }
            }
        }


        /// <summary>
        /// Same as ShowEffect, but the hide coroutine runs on ReplaySDK, so it stops if that host's
        /// GameObject is deactivated or destroyed.
        /// </summary>
        public void ReplayShowEffect(sbyte site, EffectNameIndex eff, Transform trans, float time)
        {
            if (time > 0)
            {
                GameObject effOBJ = GetEffect(eff);
                if (effOBJ != null)
                {
                    Transform effTrans = effOBJ.transform;
                    effTrans.parent = KeyPoint[GameSDK.Self.GetIndexBySite(site)];
                    effTrans.position = trans.position;
                    effOBJ.SetActive(true);
                    ReplaySDK.Self.StartCoroutine(laterHide(eff, effOBJ, time));
                }
            }
        }

        public void ReplayShowEffect(sbyte site, EffectNameIndex eff, float time)
        {
            if (time > 0)
            {

                GameObject effOBJ = GetEffect(eff);
                if (effOBJ != null)
                {
                    Transform effTrans = effOBJ.transform;
                    // site is used directly as the anchor index, and the scale is 12 instead of
                    // the 8 used by ShowOperEffect.
                    effTrans.parent = KeyPoint[site];
                    effTrans.localPosition = Vector3.zero;
                    effTrans.localRotation = Quaternion.Euler(0, 180f, 0);
                    effTrans.localScale = Vector3.one * 12f;
                    effOBJ.SetActive(true);
                    ReplaySDK.Self.StartCoroutine(laterHide(eff, effOBJ, time));
                }
            }
        }
    }
}
