/*
 * Defines plain data holders for a four-seat table, plus a GameMsg singleton that exchanges
 * main-command 4 messages with the server. Incoming messages go through DealMsg_4_x, which picks a
 * handler by sub-command. Each handler reads fields in a fixed wire order and passes the result to
 * GameSDK, DeskHelper or the UI. Send methods start a (4, n) head, usually write the own seat from
 * DeskHelper followed by their fields, and send through MessageManage. Reconnect data arrives in
 * two parts: sub-command 60 stores the first bytes in CurrMsg_4_60, and sub-command 61 appends the
 * rest and then parses the whole buffer.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace telrelia
{
    /// <summary>
    /// Snapshot of the table that DealMsg_4_61 fills and hands to GameSDK.G_Reconnect; the arrays
    /// of four are indexed by seat.
    /// </summary>
    public class reConnectData
    {
        /// <summary>
        /// Stays -1 until DealMsg_4_61 reads the seat from the stream.
        /// </summary>
        public sbyte siteid = -1;

        /// <summary>
        /// Always filled with four Int32 values, whatever the player count in the message.
        /// </summary>
        public int[] currjifen = new int[4];

        public sbyte baoting;

        /// <summary>
        /// The wire carries an Int32 that is cast down to short, so any value outside the short
        /// range is truncated.
        /// </summary>
        public short dijin;

        public sbyte zhuangsite = -1;

        public sbyte currju;

        public sbyte deskstate;

        /// <summary>
        /// Built from value and Int16 index pairs only, so every entry keeps playerSite -1.
        /// </summary>
        public List<IndexPai> leftArr = new List<IndexPai>();

        public sbyte zlastpai;

        /// <summary>
        /// DealMsg_4_61 fills these by loop position, so the lists for seats 0 up to playersize-1
        /// get tiles and the rest stay empty.
        /// </summary>
        public List<sbyte>[] handsArr = new List<sbyte>[4];

        /// <summary>
        /// Unlike handsArr, this is indexed by a seat byte read from the stream.
        /// </summary>
        public List<sbyte>[] anGangPai = new List<sbyte>[4];

        public sbyte[] saizi = new sbyte[4];

        public sbyte curropt;

        public List<sbyte> cantPengArr = new List<sbyte>();

        /// <summary>
        /// Records are kept in the order they appear in the stream.
        /// </summary>
        public List<Reconnect_oper> operList = new List<Reconnect_oper>();

        public reConnectData()
        {
            // A new array of List holds nulls, so each seat's list must be created here before the
            // parser calls Add on it.
            for (int i = 0; i < 4; i++)
            {
                handsArr[i] = new List<sbyte>();
                anGangPai[i] = new List<sbyte>();
            }
        }
    }
    /// <summary>
    /// Score result for one operation, built by DealMsg_4_40 and passed to G_Piaofen; defen and
    /// change are indexed by seat read from the stream, while gangdefen and gangchange are filled
    /// by loop position.
    /// </summary>
    public class suanfenData
    {
        public sbyte site;

        public sbyte operPai;

        /// <summary>
        /// Stays NULL unless the message supplies an operation.
        /// </summary>
        public _PaiOper operType = _PaiOper.NULL;

        public int huOpt;

        public string strName = string.Empty;

        /// <summary>
        /// Both seats stay -1 unless the operation is HU, which is the only branch that reads them.
        /// </summary>
        public sbyte paoSite = -1;

        public sbyte baohuSite = -1;

        public int[] defen = new int[4];

        public int[] change = new int[4];

        public int[] gangdefen = new int[4];

        public int[] gangchange = new int[4];

    }

    /// <summary>
    /// End-of-hand tile layout, filled by DealMsg_4_49 and passed to G_SetLeft.
    /// </summary>
    public class leftPaiData
    {
        public List<sbyte>[] handsPai = new List<sbyte>[4];

        /// <summary>
        /// Indexed by the seat byte that precedes each tile in the stream.
        /// </summary>
        public sbyte[] zimoPai = new sbyte[4];

        public List<IndexPai> deskPai = new List<IndexPai>();

        public List<sbyte>[] anGangPai = new List<sbyte>[4];

        /// <summary>
        /// Creates each seat's list so the parser can Add to it without null checks.
        /// </summary>
        public leftPaiData()
        {
            for (int i = 0; i < 4; i++)
            {
                handsPai[i] = new List<sbyte>();
                anGangPai[i] = new List<sbyte>();
            }
        }
    }
    /// <summary>
    /// One tile with its value, its index and the seat it belongs to; -1 in any field means not
    /// set.
    /// </summary>
    public class IndexPai
    {
        public sbyte paiVal = -1;

        public short paiIndex = -1;

        public sbyte playerSite = -1;

        /// <summary>
        /// Parameters come in seat, value, index order, which is not the order of the fields;
        /// DealMsg_4_10 relies on this to pass seat, value and index straight from the stream.
        /// </summary>
        public IndexPai(sbyte playerSite = -1, sbyte paiVal = -1, short paiIndex = -1)
        {
            this.paiVal = paiVal;
            this.paiIndex = paiIndex;
            this.playerSite = playerSite;
        }
    }

    public class GameMsg : IGameMsg
    {
        #region Singleton
        /// <summary>
        /// The constructor is public, so other instances can exist, and each one keeps its own
        /// CurrMsg_4_60.
        /// </summary>
        public GameMsg()
        {
        }

        static GameMsg self = null;
        /// <summary>
        /// Created on first access and returned on every later call.
        /// </summary>
        public static GameMsg Self
        {
            get
            {
                if (self == null)
                {
                    self = new GameMsg();
                }
                return self;
            }
        }
        #endregion


        /// <summary>
        /// Reconnect buffer: DealMsg_4_60 creates it and DealMsg_4_61 appends to it and reads from
        /// it with no null check, so sub-command 60 has to arrive before 61.
        /// </summary>
        MessageDate CurrMsg_4_60;
        
        
        /// <summary>
        /// Sub-commands without a case are ignored.
        /// </summary>
        public void DealMsg_4_x(MessageDate msg)
        {
            switch (msg.MessageSCmd)
            {
                case 1:
                    DealMsg_4_1(msg);
                    break;
                case 3:
                    DealMsg_4_3(msg);
                    break;
                case 10:
                    DealMsg_4_10(msg);
                    break;
                case 13:
                    DealMsg_4_13(msg);
                    break;
                case 20:
                    DealMsg_4_20(msg);
                    break;
                case 21:
                    DealMsg_4_21(msg);
                    break;
                case 22:
                    DealMsg_4_22(msg);
                    break;
                case 40:
                    DealMsg_4_40(msg);
                    break;
                case 49:
                    DealMsg_4_49(msg);
                    break;
                case 50:
                    DealMsg_4_50(msg);
                    break;
                case 60:
                    DealMsg_4_60(msg);
                    break;
                case 61:
                    DealMsg_4_61(msg);
                    break;
                case 110:
                    DealMsg_4_110(msg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 请求准备
        /// </summary>
        public void SendMsg_4_1(bool isReady)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 1);
            // Sends 10 for not ready and 20 for ready; DealMsg_4_1 maps the same two codes back to
            // ReadyState.normal and ReadyState.ready.
            sbyte sendState = 10;
            if (isReady)
            {
                sendState = 20;
            }
            tmpMsg.WriteDate(DeskHelper.Self.MySite);
            tmpMsg.WriteDate(sendState);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_1(MessageDate msg)
        {
            // The reply carries a seat and a state; any state other than 10 or 20 leaves the
            // seat's ready state unchanged.
            sbyte pSite = msg.ReadSByte();
            sbyte state = msg.ReadSByte();
            if (state == 10)
            {
                DeskHelper.Self.SetReadyState(pSite, ReadyState.normal);
            }
            else if (state == 20)
            {
                DeskHelper.Self.SetReadyState(pSite, ReadyState.ready);
            }
        }

        /// <summary>
        /// 请求上下线状态
        /// </summary>
        public void SendMsg_4_3()
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 3);
            // The only payload is the constant byte 4; no seat is written.
            tmpMsg.WriteDate((sbyte)4);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_3(MessageDate msg)
        {
            sbyte pSite = msg.ReadSByte();
            sbyte state = msg.ReadSByte();
            // Only the value 1 counts as Offline; any other value is treated as Online.
            PlayerNetState netState = state == 1 ? PlayerNetState.Offline : PlayerNetState.Online;
            DeskHelper.Self.SetNetState(pSite, netState);
        }

        /// <summary>
        /// 游戏开始，请求砌牌
        /// </summary>
        public void SendMsg_4_10()
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 10);
            sbyte sendsite = DeskHelper.Self.MySite;
            tmpMsg.WriteDate(sendsite);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_10(MessageDate msg)
        {
            sbyte siteid = msg.ReadSByte();     /// site
            sbyte zhuangsite = msg.ReadSByte();
            // The banker seat is stored for every such message, but G_Begin below is called only
            // when the message names the own seat.
            DeskData.Self.CurrZhuangSite = zhuangsite;
            sbyte[] saiziarr = new sbyte[4];
            saiziarr[0] = msg.ReadSByte();
            saiziarr[1] = msg.ReadSByte();
            saiziarr[2] = msg.ReadSByte();
            saiziarr[3] = msg.ReadSByte();

            // These two fields are read only to move the stream past them, so that haisize lines
            // up.
            short gangpai = msg.ReadInt16();
            sbyte gangnum = msg.ReadSByte();
            sbyte haisize = msg.ReadSByte();

            List<IndexPai> deskpaiarr = new List<IndexPai>();
            // Each entry is seat sbyte, value sbyte and Int16 index, passed in the IndexPai
            // constructor's order; a negative haisize reads no entries.
            for (int i = 0; i < haisize; i++)
            {
                deskpaiarr.Add(new IndexPai(msg.ReadSByte(), msg.ReadSByte(), msg.ReadInt16()));
            }
            if (siteid == DeskHelper.Self.MySite)
            {
                GameSDK.Self.G_Begin(zhuangsite, saiziarr, deskpaiarr);
            }
        }

        /// <summary>
        /// 请求开局底金
        /// </summary>
        public void SendMsg_4_13()
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 13);
            sbyte sendsite = DeskHelper.Self.MySite;
            tmpMsg.WriteDate(sendsite);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_13(MessageDate msg)
        { 
            // Layout: Int32 base, four Int32 scores, Int16 round number, then one sbyte.
            int baseValue = msg.ReadInt32();
            int[] jifen = new int[4];
            for (sbyte tmpSite = 0; tmpSite < 4; tmpSite++)
            {
                jifen[tmpSite] = msg.ReadInt32();
            }
            int currju = msg.ReadInt16();
            // Read to consume the byte; it is not passed on.
            sbyte laizi = msg.ReadSByte();
            // The game-begun flag and the begin state for all four seats are set before GameSDK
            // gets the base and scores.
            DeskHelper.Self.IsGameBegin = true;

            for (sbyte i = 0; i < 4; i++)
            {
                DeskHelper.Self.SetReadyState(i, ReadyState.begin);
            }
            GameSDK.Self.G_SetDiJin(baseValue, currju, jifen);
        }

        void DealMsg_4_20(MessageDate msg)
        {
            sbyte sSite = msg.ReadSByte();
            _PaiOper oper = (_PaiOper)msg.ReadSByte();
            sbyte nowPai = msg.ReadSByte();
            short indexpai = msg.ReadInt16();
            short leftnum = msg.ReadInt16();
            // The left-tile count from the message is passed straight through to GameSDK.
            GameSDK.Self.G_Qipai(sSite, oper, nowPai, indexpai, leftnum);
        }

        /// <summary>
        /// 请求碰杠胡
        /// </summary>
        public void SendMsg_4_21(_PlayerOper playerOper, sbyte hold = 0)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 21);
            sbyte sendsite = DeskHelper.Self.MySite;
            tmpMsg.WriteDate(sendsite);
            // Payload order: own seat, operation as sbyte, tile value, Psite widened to Int16,
            // hold; PaiIndex is not sent.
            tmpMsg.WriteDate((sbyte)playerOper.PaiOper);
            tmpMsg.WriteDate(playerOper.PaiVal);
            tmpMsg.WriteDate((short)playerOper.Psite);
            tmpMsg.WriteDate(hold);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_21(MessageDate msg)
        {
            sbyte sSite = msg.ReadSByte();
            // Layout: seat, operation byte, tile value, Int16 tile index, and the seat the
            // operation acts on.
            _PaiOper oper = (_PaiOper)msg.ReadByte();
            sbyte operPai = msg.ReadSByte();
            short indexpai = msg.ReadInt16();
            sbyte operPSite = msg.ReadSByte();
            GameSDK.Self.G_Oper(sSite, oper, operPai, indexpai, operPSite);
        }

        /// <summary>
        /// 请求胡糊
        /// </summary>
        public void SendMsg_4_22(sbyte paiVal)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 22);
            sbyte sendsite = DeskHelper.Self.MySite;
            tmpMsg.WriteDate(sendsite);
            tmpMsg.WriteDate(paiVal);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_22(MessageDate msg)
        {
            sbyte siteid = msg.ReadSByte();
            sbyte ret = msg.ReadSByte();
            // The result is only acted on for the own seat, and the other three arguments are
            // passed as zero.
            if (siteid == DeskHelper.Self.MySite)
            {
                GameSDK.Self.AskHuCallBack(ret, 0, 0, 0);
            }
        }

        void DealMsg_4_40(MessageDate msg)
        {
            // Layout: seat, tile, operation; a HU entry adds its extra fields, and any operation
            // other than the three gangs then continues to the score block.
            suanfenData _SuanfenData = new suanfenData();
            _SuanfenData.site = msg.ReadSByte();
            _SuanfenData.operPai = msg.ReadSByte();

            _SuanfenData.operType = (_PaiOper)msg.ReadSByte();
            if (_SuanfenData.operType == _PaiOper.HU)
            {
                // The HU name is UTF-8 with a one-byte length, then Int32 huOpt, Int64 huType,
                // paoSite, one skipped byte and baohuSite.
                int huNameLen = msg.ReadByte();
                _SuanfenData.strName = msg.ReadUTf8String(huNameLen);
                _SuanfenData.huOpt = msg.ReadInt32();
                long huType = msg.ReadInt64();
                _SuanfenData.paoSite = msg.ReadSByte();
                // Consumed only so that baohuSite is read from the correct position.
                msg.ReadSByte();
                _SuanfenData.baohuSite = msg.ReadSByte();
                // The HU sound plays while the message is parsed, before GameSDK receives the
                // scores.
                _SoundHelper.Self.PlayOper(_SuanfenData.site, _PaiOper.HU, _SuanfenData.operPai, huType);
            }
            else if (_SuanfenData.operType == _PaiOper.AGANG || _SuanfenData.operType == _PaiOper.MGANG || _SuanfenData.operType == _PaiOper.BGANG)
            {
                // For AGANG, MGANG and BGANG nothing is passed to GameSDK, and the rest of the
                // message stays unread.
                return;
            }
            // The score block holds playerSize entries of seat, Int32 defen and Int32 change,
            // followed by playerSize Int32 pairs for gang scores.
            sbyte playerSize = msg.ReadSByte();

            for (int i = 0; i < playerSize; i++)
            {
                sbyte _playerSite = msg.ReadSByte();
                // The seat read from the stream indexes arrays of length 4, so a seat outside 0 to
                // 3 throws IndexOutOfRangeException.
                _SuanfenData.defen[_playerSite] = msg.ReadInt32();
                _SuanfenData.change[_playerSite] = msg.ReadInt32();
            }

            for (int i = 0; i < playerSize; i++)
            {
                // Gang pairs are stored by loop position, not by seat; with playerSize 2, only
                // indexes 0 and 1 are filled.
                _SuanfenData.gangdefen[i] = msg.ReadInt32();
                _SuanfenData.gangchange[i] = msg.ReadInt32();
            }


            GameSDK.Self.G_Piaofen(_SuanfenData);
        }

        void DealMsg_4_49(MessageDate msg)
        {
            leftPaiData logData = new leftPaiData();
            // The operation buttons are hidden before any parsing starts.
            Ui_dand_uiGameOper.Self.Hide();       /// 流局，隐藏操作按钮
            // Hand block: for each player, a seat byte and a group count, then groups of tile
            // value and copy count; a group (5, 3) adds tile 5 three times to that seat's hand.
            sbyte handsSize = msg.ReadSByte();
            for (sbyte i = 0; i < handsSize; i++)
            {
                sbyte _playerSite = msg.ReadSByte();
                sbyte _Size = msg.ReadSByte();
                sbyte okPai = 0;
                sbyte _okSize = 0;
                for (sbyte j = 0; j < _Size; j++)
                {
                    okPai = msg.ReadSByte();
                    _okSize = msg.ReadSByte();
                    for (int k = 0; k < _okSize; k++)
                    {
                        logData.handsPai[_playerSite].Add(okPai);
                    }
                }
            }

            // Always exactly four pairs of seat byte and tile, with the seat used as the array
            // index.
            for (sbyte i = 0; i < 4; i++)
            {
                sbyte index = msg.ReadSByte();
                logData.zimoPai[index] = msg.ReadSByte();
            }

            // Desk tiles are value and Int16 index pairs with no seat, so each one gets playerSite
            // -1.
            sbyte dSize = msg.ReadSByte();
            for (int i = 0; i < dSize; i++)
            {
                logData.deskPai.Add(new IndexPai(-1, msg.ReadSByte(), msg.ReadInt16()));
            }

            // Concealed-gang block: a count of players, then for each a seat byte, a tile count
            // and that many tile values.
            int aSize = msg.ReadSByte();
            for (sbyte i = 0; i < aSize; i++)
            {
                sbyte _playerSite = msg.ReadSByte();
                sbyte _agSize = msg.ReadSByte();
                for (int j = 0; j < _agSize; j++)
                {
                    logData.anGangPai[_playerSite].Add(msg.ReadSByte());
                }
            }
            GameSDK.Self.G_SetLeft(logData);
        }

        /// <summary>
        /// 同意黄庄
        /// </summary>
        public void SendMsg_4_50()
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 50);
            tmpMsg.WriteDate(DeskHelper.Self.MySite);
            // The second byte is always 1.
            tmpMsg.WriteDate((sbyte)1);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_50(MessageDate msg)
        {
            sbyte sSite = msg.ReadSByte();
            sbyte result = msg.ReadSByte();
            // The count is followed by that many Int32 and Int16 pairs, which are read here so the
            // whole message is consumed.
            sbyte jifensize = msg.ReadSByte();
            int[] jifenarr = new int[jifensize];
            for (sbyte tmpS = 0; tmpS < jifensize; tmpS++)
            {
                jifenarr[tmpS] = msg.ReadInt32();
                msg.ReadInt16();
            }

            GameSDK.Self.G_Huangzhuang(sSite, result);
        }

        void DealMsg_4_60(MessageDate _tmpMsg)
        {
            // Copies MessageSize bytes from the incoming message into a byte array.
            byte[] bytes = new byte[_tmpMsg.MessageSize];
            _tmpMsg.ReadDate(ref bytes);
            // Starts a fresh buffer, replacing any earlier one, so that DealMsg_4_61 can append
            // further bytes and read everything as one stream.
            CurrMsg_4_60 = new MessageDate();
            CurrMsg_4_60.InitMessageHead(1, 1, 0x800, 1, 1);
            CurrMsg_4_60.WriteDate(bytes);
        }

        void DealMsg_4_61(MessageDate _tmpMsg)
        {
            // The message starts with an Int16 count, and the byte length is that count times 5; a
            // count of 3 appends 15 bytes. A count of zero or less appends nothing, but parsing
            // still runs on the bytes stored by 60.
            int size = _tmpMsg.ReadInt16() * 5;
            if (size > 0)
            {
                byte[] bytes = new byte[size];
                _tmpMsg.ReadDate(ref bytes);
                CurrMsg_4_60.WriteDate(bytes);
            }

            // Only type 1 builds a reconnect snapshot; any other type parses nothing more.
            sbyte type = CurrMsg_4_60.ReadSByte();
            if (type == 1)
            {
                reConnectData tmpData = new reConnectData();
                tmpData.siteid = CurrMsg_4_60.ReadSByte();
                // playersize sets the hand and concealed-gang loops, while scores and saizi are
                // always read four at a time.
                sbyte playersize = CurrMsg_4_60.ReadSByte();
                for (sbyte i = 0; i < 4; i++)
                {
                    tmpData.currjifen[i] = CurrMsg_4_60.ReadInt32();
                }

                tmpData.dijin = (short)CurrMsg_4_60.ReadInt32();
                tmpData.zhuangsite = CurrMsg_4_60.ReadSByte();
                tmpData.currju = CurrMsg_4_60.ReadSByte();
                tmpData.deskstate = CurrMsg_4_60.ReadSByte();

                // Left-tile entries are a value sbyte and an Int16 index.
                short leftsize = CurrMsg_4_60.ReadInt16();
                for (int i = 0; i < leftsize; i++)
                {
                    tmpData.leftArr.Add(new IndexPai(-1, CurrMsg_4_60.ReadSByte(), CurrMsg_4_60.ReadInt16()));
                }
                tmpData.zlastpai = CurrMsg_4_60.ReadSByte();
                // Each hand is a size byte followed by that many tile values, with no seat byte,
                // so hands are stored by loop position.
                for (sbyte i = 0; i < playersize; i++)
                {
                    sbyte _Psize = CurrMsg_4_60.ReadSByte();
                    for (int j = 0; j < _Psize; j++)
                    {
                        sbyte _paiVal = CurrMsg_4_60.ReadSByte();
                        tmpData.handsArr[i].Add(_paiVal);
                    }
                }

                for (sbyte i = 0; i < playersize; i++)
                {
                    // This block carries its own seat byte, which is used directly as the index
                    // into anGangPai.
                    sbyte pindex = CurrMsg_4_60.ReadSByte();
                    sbyte agsize = CurrMsg_4_60.ReadSByte();
                    for (sbyte j = 0; j < agsize; j++)
                    {
                        sbyte _paiVal = CurrMsg_4_60.ReadSByte();
                        tmpData.anGangPai[pindex].Add(_paiVal);
                    }
                }
                for (sbyte i = 0; i < 4; i++)
                {
                    tmpData.saizi[i] = CurrMsg_4_60.ReadSByte();
                }



                tmpData.curropt = CurrMsg_4_60.ReadSByte();
                short doSize = CurrMsg_4_60.ReadInt16();
                short optSize = CurrMsg_4_60.ReadInt16();
                // Each operation record is 5 bytes: tile value, index read as an unsigned byte,
                // operation, seat and hold.
                for (int i = 0; i < doSize; i++)
                {
                    sbyte paival = CurrMsg_4_60.ReadSByte();
                    short paiindex = CurrMsg_4_60.ReadByte();
                    sbyte oper = CurrMsg_4_60.ReadSByte();
                    sbyte _site = CurrMsg_4_60.ReadSByte();
                    sbyte hold = CurrMsg_4_60.ReadSByte();
                    tmpData.operList.Add(new Reconnect_oper(paival, paiindex, oper, _site, hold));
                }
                // The snapshot reaches GameSDK only after every block has been read in order.
                GameSDK.Self.G_Reconnect(tmpData);
            }
        }

        public void SendMsg_4_110(chatData chat)
        {
            // The chat object is serialised to JSON with LitJson; DealMsg_4_110 reads it back as
            // an Int16 length followed by UTF-8 text.
            string tmpStr = LitJson.JsonMapper.ToJson(chat);
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 4, 110);
            tmpMsg.WriteStringLen(tmpStr);
            MessageManage.SendGameMessage(tmpMsg);
        }

        void DealMsg_4_110(MessageDate msg)
        {
            short len = msg.ReadInt16();
            string tmpStr = msg.ReadUTf8String(len);
            chatData chat = LitJson.JsonMapper.ToObject<chatData>(tmpStr);
            // systype 1 goes to ShowVoice with text, 2 to ShowFace and 3 to ShowEff with sender
            // and target; any other value does nothing.
            if (chat.systype == 1)
            {
                Ui_dand_user.Self.ShowVoice(chat.effID, chat.from, chat.textval);
            }
            else if (chat.systype == 2)
            {
                Ui_dand_user.Self.ShowFace(chat.from, chat.effID);
            }
            else if (chat.systype == 3)
            {
                Ui_dand_user.Self.ShowEff(chat.from, chat.to, chat.effID);
            }
        }
    }
    /// <summary>
    /// One operation record from the reconnect snapshot, built from the bytes read in DealMsg_4_61.
    /// </summary>
    public class Reconnect_oper
    {
        public sbyte pai_val;
        public short pai_index;
        public _PaiOper oper;
        public sbyte site;
        public sbyte hold;

        /// <summary>
        /// Parameters follow the wire order in DealMsg_4_61; the operation byte is cast to _PaiOper
        /// without a range check.
        /// </summary>
        public Reconnect_oper(sbyte in_paival, short in_paiindex, sbyte in_oper, sbyte in_site, sbyte in_hold)
        {
            pai_val = in_paival;
            pai_index = in_paiindex;
            oper = (_PaiOper)in_oper;
            site = in_site;
            hold = in_hold;
        }
    }
}
