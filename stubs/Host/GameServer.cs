// Stand-in for the game server: a plain relay on the settings' host and port. It sends the frames
// that the session names and keeps the frames that the client sends; it holds no game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Host
{
    public class GameServer
    {
        public class Frame
        {
            public int Main;
            public int Sub;
            public byte[] Body;
        }

        private readonly TcpListener listener;
        private readonly Queue<Frame> received = new Queue<Frame>();
        private NetworkStream stream;

        public GameServer(string host, int port)
        {
            listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread accept = new Thread(AcceptAndRead) { IsBackground = true };
            accept.Start();
        }

        private void AcceptAndRead()
        {
            TcpClient client = listener.AcceptTcpClient();
            client.NoDelay = true;
            lock (received) stream = client.GetStream();
            BinaryReader reader = new BinaryReader(stream);
            try
            {
                while (true)
                {
                    int len = reader.ReadInt32();
                    Frame f = new Frame { Main = reader.ReadByte(), Sub = reader.ReadByte() };
                    f.Body = reader.ReadBytes(len - 2);
                    lock (received)
                    {
                        received.Enqueue(f);
                        ReceivedCount++;
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The frames that the client sent since the last call.</summary>
        public List<Frame> TakeReceived()
        {
            lock (received)
            {
                List<Frame> list = new List<Frame>(received);
                received.Clear();
                return list;
            }
        }

        /// <summary>How many frames the client has sent here.</summary>
        public int ReceivedCount { get; private set; }

        public void Send(int main, int sub, byte[] body)
        {
            byte[] frame = new byte[6 + body.Length];
            BitConverter.GetBytes(body.Length + 2).CopyTo(frame, 0);
            frame[4] = (byte)main;
            frame[5] = (byte)sub;
            body.CopyTo(frame, 6);
            stream.Write(frame, 0, frame.Length);
        }

        public void Stop()
        {
            listener.Stop();
        }
    }
}
