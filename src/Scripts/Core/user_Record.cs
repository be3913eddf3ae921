/*
 * Stores one player's record. GetTcpPaiArr copies the hand and melded tile lists into fixed arrays
 * of 14 and 16 slots.
 */
using System.Collections.Generic;

namespace telrelia
{
    /// <summary>
    /// 战绩里的一个玩家
    /// </summary>
    public class user_Record
    {
        public int uid;
        public string nick = string.Empty;
        public sbyte site;
        public int jifen;
        public int uiflg;
        public string tsex = "0";
        public string thead = string.Empty;
        /// <summary>
        /// 最后一局的手牌和吃碰杠牌
        /// </summary>
        public List<sbyte> handsPai = new List<sbyte>();
        public List<sbyte> cpgPai = new List<sbyte>();

        public sbyte[] tcp_handsPai;
        public sbyte[] tcp_cpgPai;

        public void GetTcpPaiArr()
        {
            // Each call makes new arrays. Slots past a list's length stay 0, and entries beyond 14
            // or 16 are dropped, so a 13-tile hand leaves tcp_handsPai[13] at 0.
            tcp_handsPai = new sbyte[14];
            tcp_cpgPai = new sbyte[16];
            for (int i = 0; i < handsPai.Count && i < tcp_handsPai.Length; i++)
            {
                tcp_handsPai[i] = handsPai[i];
            }
            for (int i = 0; i < cpgPai.Count && i < tcp_cpgPai.Length; i++)
            {
                tcp_cpgPai[i] = cpgPai[i];
            }
        }
    }
}
