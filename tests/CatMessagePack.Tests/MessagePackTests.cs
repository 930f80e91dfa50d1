/*
 * Tests both wire formats against exact expected bytes for one fixed pack (type 7, three data
 * bytes), then reads each back with its own deserializer. Further tests cover null passed in
 * either direction and size fields that disagree with the buffer length.
 */
using System;
using Xunit;

namespace CatMessagePack.Tests
{
    public class MessagePackTests
    {
        private static MessagePack NewPack()
        {
            return new MessagePack { InnerType = 7, DataSize = 3, Data = new byte[] { 1, 2, 3 } };
        }

        private static void AssertPack(MessagePack pack)
        {
            Assert.Equal(7, pack.InnerType);
            Assert.Equal(3, pack.DataSize);
            Assert.Equal(new byte[] { 1, 2, 3 }, pack.Data);
        }

        [Fact]
        public void Format1WritesTypeSizeDataAndReadsItBack()
        {
            byte[] bytes = MessagePack.Serialize(NewPack());

            // InnerType 7 and DataSize 3 are each written as four little-endian bytes, followed by
            // the raw data.
            Assert.Equal(new byte[] { 7, 0, 0, 0, 3, 0, 0, 0, 1, 2, 3 }, bytes);
            AssertPack(MessagePack.Deserialize(bytes));
        }

        [Fact]
        public void Format2WritesTotalSizeTypeDataAndReadsItBack()
        {
            byte[] bytes = MessagePack.Serialize2(NewPack());

            // The leading 11 is the whole buffer length (4 + 4 + 3), and DataSize is not written,
            // so reading back 3 shows Deserialize2 derives it as 11 − 8.
            Assert.Equal(new byte[] { 11, 0, 0, 0, 7, 0, 0, 0, 1, 2, 3 }, bytes);
            AssertPack(MessagePack.Deserialize2(bytes));
        }

        [Fact]
        public void NullInGivesNullOut()
        {
            Assert.Null(MessagePack.Serialize(null));
            Assert.Null(MessagePack.Deserialize(null));
            Assert.Null(MessagePack.Serialize2(null));
            Assert.Null(MessagePack.Deserialize2(null));
        }

        [Fact]
        public void SizeFieldThatDoesNotFitTheBufferThrows()
        {
            // A size of 4 overruns the three bytes left, and an all-ones size, −1 as a signed int,
            // must be rejected too.
            Assert.Throws<ArgumentException>(() => MessagePack.Deserialize(new byte[] { 7, 0, 0, 0, 4, 0, 0, 0, 1, 2, 3 }));
            Assert.Throws<ArgumentException>(() => MessagePack.Deserialize(new byte[] { 7, 0, 0, 0, 255, 255, 255, 255 }));
            // A total of 12 exceeds the 11-byte buffer, and 7 is smaller than the 8-byte header.
            Assert.Throws<ArgumentException>(() => MessagePack.Deserialize2(new byte[] { 12, 0, 0, 0, 7, 0, 0, 0, 1, 2, 3 }));
            Assert.Throws<ArgumentException>(() => MessagePack.Deserialize2(new byte[] { 7, 0, 0, 0, 7, 0, 0, 0 }));
        }
    }
}
