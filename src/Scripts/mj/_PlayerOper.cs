/*
 * Carries one player operation: its seat, operation type, tile value and index; SendMsg_4_21 sends
 * all of them except PaiIndex.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;

namespace telrelia
{
    public class _PlayerOper
    {
        public _PaiOper PaiOper = _PaiOper.NULL;
        public sbyte PaiVal;
        public short PaiIndex = 0;
        public sbyte Psite;

        public _PlayerOper(sbyte pSite, _PaiOper oper, sbyte paival = 0, short paiindex = 0)
        {
            Psite = pSite;
            PaiOper = oper;
            PaiVal = paival;
            PaiIndex = paiindex;
        }
    }
}
