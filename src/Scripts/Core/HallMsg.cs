/*
 * Builds the outgoing hall requests and decodes the incoming hall replies for main commands 2 and
 * 3. Each send method starts a MessageDate with InitMessageHead, writes its fields in the order
 * the server expects and sends it. MessageManage passes incoming messages to DealMsg, which routes
 * them by command. Each handler reads fields in the same fixed order and then updates DeskHelper
 * or GlobalData or invokes a GlobalData event. AskLoginGame must run before any main-command-4
 * message arrives, because it registers that command's handler.
 */
using LitJson;

namespace telrelia
{
    /// <summary>
    /// 大厅消息（主命令2、3）：登录、进房、入座、离开、解散和战绩
    /// </summary>
    public class HallMsg
    {
        #region Singleton
        private HallMsg()
        {
        }

        static HallMsg self = null;
        public static HallMsg Self
        {
            get
            {
                if (self == null)
                {
                    self = new HallMsg();
                }
                return self;
            }
        }
        #endregion

        /// <summary>
        /// 注册游戏消息处理者并登录游戏
        /// </summary>
        public void AskLoginGame(IGameMsg gameMsg)
        {
            // Registered before the login is sent, so game messages that arrive after the login
            // reply already have a handler.
            MessageManage.CurrGameMsg = gameMsg;
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 3, 1);
            tmpMsg.WriteDate(GlobalData.Self.LoginUserInfo.uid);
            MessageManage.SendGameMessage(tmpMsg);
        }

        /// <summary>
        /// 请求入座
        /// </summary>
        public void send_3_34(int bfid, int bfidx, int site)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 3, 34);
            tmpMsg.WriteDate(bfid);
            tmpMsg.WriteDate(bfidx);
            // The site is sent as one signed byte, so a value outside -128 to 127 wraps.
            tmpMsg.WriteDate((sbyte)site);
            MessageManage.SendGameMessage(tmpMsg);
        }

        /// <summary>
        /// 请求玩家详情
        /// </summary>
        public void send_2_11(sbyte site)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 2, 11);
            tmpMsg.WriteDate(site);
            MessageManage.SendGameMessage(tmpMsg);
        }

        /// <summary>
        /// 离开房间
        /// </summary>
        public void send_3_33(int bfid, int type)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 3, 33);
            tmpMsg.WriteDate(bfid);
            // The type is truncated to one signed byte on the wire.
            tmpMsg.WriteDate((sbyte)type);
            MessageManage.SendGameMessage(tmpMsg);
        }

        /// <summary>
        /// 申请解散或投票：0申请，1同意，2拒绝
        /// </summary>
        public void send_3_40(int opt, int bfid, int bfidx, sbyte site)
        {
            MessageDate tmpMsg = new MessageDate();
            MessageManage.InitMessageHead(tmpMsg, 3, 40);
            // The option goes first, as one byte, followed by the room id, room index and site.
            tmpMsg.WriteDate((sbyte)opt);
            tmpMsg.WriteDate(bfid);
            tmpMsg.WriteDate(bfidx);
            tmpMsg.WriteDate(site);
            MessageManage.SendGameMessage(tmpMsg);
        }

        public void DealMsg(MessageDate msg)
        {
            // The key combines both command bytes. For example, main 3 with sub 34 gives 334.
            // Unknown keys are dropped without error.
            switch (msg.MessageMCmd * 100 + msg.MessageSCmd)
            {
                case 211:
                    DealMsg_2_11(msg);
                    break;
                case 301:
                    // The login result is one signed byte, widened to int for the callback.
                    GlobalData.Self.Event_Login?.Invoke(msg.ReadSByte());
                    break;
                case 331:
                    DealMsg_3_31(msg);
                    break;
                case 333:
                    DealMsg_3_33(msg);
                    break;
                case 334:
                    DealMsg_3_34(msg);
                    break;
                case 339:
                    DealMsg_3_39(msg);
                    break;
                case 340:
                    DealMsg_3_40(msg);
                    break;
                case 341:
                    DealMsg_3_41(msg);
                    break;
                default:
                    break;
            }
        }

        string ReadString(MessageDate msg)
        {
            // A string on the wire is an int16 byte count followed by that many UTF-8 bytes.
            short len = msg.ReadInt16();
            return msg.ReadUTf8String(len);
        }

        void DealMsg_2_11(MessageDate msg)
        {
            sbyte site = msg.ReadSByte();
            // Both fields are read even when the seat is empty, which keeps the read position
            // consistent.
            GameUserInfo info = DeskHelper.Self.PlayerArr[site];
            string thead = ReadString(msg);
            int ip = msg.ReadInt32();
            if (info != null)
            {
                info.thead = thead;
                info.ip = ip;
                DeskHelper.Self.OnPlayerChanged(site, Desk_Event.Thead);
            }
        }

        void DealMsg_3_31(MessageDate msg)
        {
            BF_Room room = GlobalData.Self.CurrBf_Room;
            room.bfid = msg.ReadInt32();
            room.bfidx = msg.ReadInt32();
            room.fangzb = msg.ReadSByte();
            room.dijin = msg.ReadInt32();
            room.currju = msg.ReadInt32();
            room.maxju = msg.ReadInt32();
            // Entering a room clears all seats before EnterRoom fires, so seat messages that
            // follow fill a fresh table.
            DeskHelper.Self.Init();
            GlobalData.Self.Event_EnterRoom?.Invoke(1);
        }

        void DealMsg_3_33(MessageDate msg)
        {
            sbyte site = msg.ReadSByte();
            // When the leaving site is the user's own, only OutRoom fires and the seat array is
            // left as it is. Any other site is emptied and reported as OutDesk.
            if (site == DeskHelper.Self.MySite)
            {
                GlobalData.Self.Event_OutRoom?.Invoke(0);
            }
            else
            {
                DeskHelper.Self.PlayerArr[site] = null;
                DeskHelper.Self.OnPlayerChanged(site, Desk_Event.OutDesk);
            }
        }

        void DealMsg_3_34(MessageDate msg)
        {
            sbyte site = msg.ReadSByte();
            // A negative site is an error reply: only the error text follows, and no seat changes.
            if (site < 0)
            {
                GlobalData.Self.Event_IndeskErr?.Invoke(ReadString(msg));
                return;
            }
            GameUserInfo info = new GameUserInfo();
            info.uid = msg.ReadInt32();
            info.nick = ReadString(msg);
            info.tsex = ReadString(msg);
            info.jifen = msg.ReadInt32();
            // Replaces whatever was in that seat. The thead and ip fields stay empty until a 2_11
            // reply fills them.
            DeskHelper.Self.PlayerArr[site] = info;
            if (info.uid == GlobalData.Self.LoginUserInfo.uid)
            {
                DeskHelper.Self.MySite = site;
            }
            DeskHelper.Self.OnPlayerChanged(site, Desk_Event.Indesk);
        }

        void DealMsg_3_39(MessageDate msg)
        {
            Msg_3_39 data = new Msg_3_39();
            data.flag = msg.ReadSByte();
            data.desc = ReadString(msg);
            GlobalData.Self.Event_OverRoom?.Invoke(data);
        }

        void DealMsg_3_40(MessageDate msg)
        {
            Msg_3_40 data = new Msg_3_40();
            data.BF_id = msg.ReadInt32();
            data.BF_index = msg.ReadInt32();
            data.resite = msg.ReadSByte();
            data.optSite = msg.ReadSByte();
            data.time = msg.ReadByte();
            data.opt = msg.ReadSByte();
            // The four per-seat vote states follow in seat order.
            for (int i = 0; i < 4; i++)
            {
                data.stateArr[i] = msg.ReadSByte();
            }
            GlobalData.Self.Event_OverRoomRequest?.Invoke(data);
        }

        void DealMsg_3_41(MessageDate msg)
        {
            int bfid = msg.ReadInt32();
            // The record arrives as a JSON string and is stored under the room id as text. A later
            // record for the same room replaces the earlier one.
            BF_Record record = JsonMapper.ToObject<BF_Record>(ReadString(msg));
            GlobalData.Self.CurrRecordArr.arr[bfid.ToString()] = record;
        }
    }
}
