/*
 * Buffers one message as two command bytes plus a body. Writes append at writePos and grow the
 * buffer as needed, while reads move readPos forward through what has been written. Multi-byte
 * values go through BitConverter, so the byte order is that of the running machine. Reads past the
 * written data throw instead of returning stale bytes.
 */
using System;
using System.Text;

namespace telrelia
{
    /// <summary>
    /// 消息：头（主命令、子命令）和消息体，消息体从尾写入、从头读出，小端
    /// </summary>
    public class MessageDate
    {
        public byte MessageMCmd;
        public byte MessageSCmd;

        private byte[] buffer = new byte[256];
        private int writePos;
        private int readPos;

        /// <summary>
        /// Resets the command bytes and gives the message a fresh buffer of at least 16 bytes,
        /// which discards any earlier body. The last two arguments do not affect anything.
        /// </summary>
        public void InitMessageHead(int mcmd, int scmd, int capacity, int c, int d)
        {
            MessageMCmd = (byte)mcmd;
            MessageSCmd = (byte)scmd;
            buffer = new byte[Math.Max(capacity, 16)];
            writePos = 0;
            readPos = 0;
        }

        /// <summary>
        /// 消息体长度
        /// </summary>
        public int MessageSize
        {
            // Counts the bytes written so far, not the buffer's capacity.
            get { return writePos; }
        }

        /// <summary>
        /// 整个消息体
        /// </summary>
        public byte[] GetBody()
        {
            // Copies only the written bytes, so the spare capacity is never sent.
            byte[] body = new byte[writePos];
            Array.Copy(buffer, body, writePos);
            return body;
        }

        #region 写
        private void Write(byte[] bytes, int count)
        {
            if (writePos + count > buffer.Length)
            {
                // Grows to double the size, or to the exact need if that is larger. For example, a
                // 256-byte buffer with 250 used and 10 to add grows to 512.
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, writePos + count));
            }
            Array.Copy(bytes, 0, buffer, writePos, count);
            writePos += count;
        }

        public void WriteDate(sbyte val) { Write(new byte[] { (byte)val }, 1); }
        public void WriteDate(byte val) { Write(new byte[] { val }, 1); }
        public void WriteDate(short val) { Write(BitConverter.GetBytes(val), 2); }
        public void WriteDate(int val) { Write(BitConverter.GetBytes(val), 4); }
        public void WriteDate(long val) { Write(BitConverter.GetBytes(val), 8); }
        /// <summary>
        /// Writes the array's full length; a null array throws.
        /// </summary>
        public void WriteDate(byte[] val) { Write(val, val.Length); }

        /// <summary>
        /// int16字节长度 + UTF-8
        /// </summary>
        public void WriteStringLen(string val)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(val);
            // The byte count, not the character count, is written. A string of more than 32767
            // UTF-8 bytes does not fit the signed int16 count.
            WriteDate((short)bytes.Length);
            WriteDate(bytes);
        }
        #endregion

        #region 读
        private int Take(int count)
        {
            // Checking against writePos, not buffer.Length, stops reads from entering the
            // unwritten capacity.
            if (readPos + count > writePos)
            {
                throw new IndexOutOfRangeException("message body too short");
            }
            int pos = readPos;
            readPos += count;
            return pos;
        }

        public sbyte ReadSByte() { return (sbyte)buffer[Take(1)]; }
        public byte ReadByte() { return buffer[Take(1)]; }
        public short ReadInt16() { return BitConverter.ToInt16(buffer, Take(2)); }
        public int ReadInt32() { return BitConverter.ToInt32(buffer, Take(4)); }
        public long ReadInt64() { return BitConverter.ToInt64(buffer, Take(8)); }

        public string ReadUTf8String(int len)
        {
            // The length is a byte count; a negative len makes Take move readPos backward.
            return Encoding.UTF8.GetString(buffer, Take(len), len);
        }

        public void ReadDate(ref byte[] val)
        {
            // Fills the whole given array, so its length sets how many bytes are read.
            Array.Copy(buffer, Take(val.Length), val, 0, val.Length);
        }
        #endregion
    }
}
