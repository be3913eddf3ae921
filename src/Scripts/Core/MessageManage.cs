/*
 * Runs the TCP link to the game server. Connect opens the socket and starts a background thread
 * that splits the incoming stream into frames and queues each one. The main thread must call
 * DealMessages regularly to empty that queue, routing main commands 2 and 3 to HallMsg and 4 to
 * CurrGameMsg. Outgoing messages are built with InitMessageHead and WriteDate and then framed by
 * SendGameMessage. Connect must run before any send, and the queue is touched only under its lock
 * because both threads use it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace telrelia
{
    /// <summary>
    /// 与游戏服务器的连接：一帧 = int32长度 + 主命令 + 子命令 + 消息体
    /// 收到的消息由读线程排队，在主线程的Update里分发
    /// </summary>
    public static class MessageManage
    {
        private static TcpClient client;
        private static NetworkStream stream;
        /// <summary>
        /// Filled by the reader thread and emptied by the main thread, always under lock(received).
        /// </summary>
        private static readonly Queue<MessageDate> received = new Queue<MessageDate>();

        /// <summary>
        /// 主命令4的处理者，由HallMsg.AskLoginGame注册
        /// </summary>
        public static IGameMsg CurrGameMsg;

        /// <summary>
        /// 收到和发出的消息数
        /// </summary>
        public static int Received;
        /// <summary>
        /// Raised under the send lock in SendGameMessage.
        /// </summary>
        public static int Sent;

        public static void Connect(string host, int port)
        {
            client = new TcpClient();
            // Disables Nagle batching so small command frames go out at once.
            client.NoDelay = true;
            // Connects synchronously and throws if the server cannot be reached, in which case no
            // reader thread starts.
            client.Connect(host, port);
            stream = client.GetStream();
            Thread reader = new Thread(ReadLoop);
            // A background thread does not keep the process alive when the app quits.
            reader.IsBackground = true;
            reader.Start();
        }

        private static void ReadLoop()
        {
            BinaryReader br = new BinaryReader(stream);
            try
            {
                while (true)
                {
                    // The length counts the two command bytes plus the body. For example, a length
                    // of 11 means a 9-byte body.
                    int len = br.ReadInt32();
                    byte mcmd = br.ReadByte();
                    byte scmd = br.ReadByte();
                    // ReadBytes can return fewer bytes if the stream ends partway; the next read
                    // then throws and ends the loop.
                    byte[] body = br.ReadBytes(len - 2);
                    MessageDate msg = new MessageDate();
                    // Rebuilds the frame as a MessageDate with the body already written, so
                    // handlers read it from the start.
                    msg.InitMessageHead(mcmd, scmd, body.Length, 0, 0);
                    msg.WriteDate(body);
                    lock (received)
                    {
                        received.Enqueue(msg);
                        Received++;
                    }
                }
            }
            catch (IOException)
            {
                // 连接断开
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public static void InitMessageHead(MessageDate msg, int mcmd, int scmd)
        {
            // Every outgoing message starts with a 256-byte buffer, which grows if more is
            // written.
            msg.InitMessageHead(mcmd, scmd, 256, 0, 0);
        }

        public static void SendGameMessage(MessageDate msg)
        {
            byte[] body = msg.GetBody();
            byte[] frame = new byte[6 + body.Length];
            // The length field counts the two command bytes. For example, a 9-byte body sends 11,
            // in a 15-byte frame.
            BitConverter.GetBytes(body.Length + 2).CopyTo(frame, 0);
            frame[4] = msg.MessageMCmd;
            frame[5] = msg.MessageSCmd;
            body.CopyTo(frame, 6);
            // The lock keeps frames sent from different threads from interleaving on the stream.
            lock (client)
            {
                stream.Write(frame, 0, frame.Length);
                Sent++;
            }
        }

        /// <summary>
        /// 主线程分发收到的消息
        /// </summary>
        public static void DealMessages()
        {
            while (true)
            {
                MessageDate msg;
                lock (received)
                {
                    if (received.Count == 0)
                    {
                        return;
                    }
                    // The message is dequeued under the lock but handled outside it, so the reader
                    // thread is never blocked by a handler.
                    msg = received.Dequeue();
                }
                switch (msg.MessageMCmd)
                {
                    case 2:
                    case 3:
                        HallMsg.Self.DealMsg(msg);
                        break;
                    case 4:
                        // This throws if a main-command-4 message arrives before AskLoginGame has
                        // set CurrGameMsg. Other main commands are dropped.
                        CurrGameMsg.DealMsg_4_x(msg);
                        break;
                }
            }
        }
    }
}
