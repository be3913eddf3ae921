/*
 * Checks that MessageDate reads back, in the same order, each value type written after
 * InitMessageHead, and that ReadDate copies bytes from the current read place.
 */
using telrelia;
using Xunit;

namespace Game.Tests
{
    public class MessageDateTests
    {
        [Fact]
        public void WhatIsWrittenInEachTypeReadsBackTheSame()
        {
            MessageDate msg = new MessageDate();
            msg.InitMessageHead(4, 21, 4, 0, 0);
            msg.WriteDate((sbyte)-3);
            msg.WriteDate((byte)200);
            msg.WriteDate((short)-1234);
            msg.WriteDate(123456789);
            msg.WriteDate(-9876543210L);
            msg.WriteStringLen("房间解散");

            Assert.Equal(4, msg.MessageMCmd);
            Assert.Equal(21, msg.MessageSCmd);
            // The size counts only the body: 1 + 1 + 2 + 4 + 8 bytes of numbers, a 2-byte length,
            // and 12 UTF-8 bytes for the four three-byte characters, 30 in all.
            Assert.Equal(1 + 1 + 2 + 4 + 8 + 2 + 12, msg.MessageSize);
            Assert.Equal(-3, msg.ReadSByte());
            Assert.Equal(200, msg.ReadByte());
            Assert.Equal(-1234, msg.ReadInt16());
            Assert.Equal(123456789, msg.ReadInt32());
            Assert.Equal(-9876543210L, msg.ReadInt64());
            // The string's length has to be read first and passed to ReadUTf8String, which reads
            // that many bytes.
            short len = msg.ReadInt16();
            Assert.Equal(12, len);
            Assert.Equal("房间解散", msg.ReadUTf8String(len));
        }

        [Fact]
        public void ReadDateFillsTheArrayFromTheReadPlace()
        {
            MessageDate msg = new MessageDate();
            msg.InitMessageHead(1, 1, 0x800, 1, 1);
            msg.WriteDate(new byte[] { 9, 1, 2, 3, 4 });
            Assert.Equal(9, msg.ReadByte());
            byte[] rest = new byte[3];
            // ReadDate fills all three places of the array from the read position, after the 9,
            // and leaves the 4 to be read next.
            msg.ReadDate(ref rest);
            Assert.Equal(new byte[] { 1, 2, 3 }, rest);
            Assert.Equal(4, msg.ReadByte());
            // All five written bytes have been read, so one more read throws.
            Assert.Throws<System.IndexOutOfRangeException>(() => msg.ReadByte());
        }
    }
}
