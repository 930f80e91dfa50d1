/*
 * Converts a MessagePack (int type, int payload length, payload bytes) to and from a flat byte
 * array in two header layouts. Serialize and Deserialize write the type first and then the payload
 * length. Serialize2 and Deserialize2 write the whole packet length first, header included, and
 * then the type. A buffer must be read with the partner of the method that wrote it. BitConverter
 * sets the byte order of the ints, so it follows the machine's own order.
 */
using System;

namespace CatMessagePack
{
    public sealed class MessagePack
    {
        /**
         * Protocol
         * 
         * Pack  = Header + Body
         * 
         * Header
         *   int type : 消息类型
         *   int dataSize : 消息数据长度
         *   
         * Body
         *   byte[] data byte数组，存储包的正文
         */

        //消息内部类型: 如PB协议的中各项对应的类型范围.
        public int InnerType { get; set; }

        //数据(正文)长度
        public int DataSize;

        //数据(正文)内容
        public byte[] Data;

        public static byte[] Serialize(MessagePack pack)
        {
            if (pack == null)
                return null;

            int intLen = 4;

            // The packet is two 4-byte header ints plus the payload. For example, DataSize 10
            // gives 4 + 4 + 10 = 18 bytes.
            int totalSize = intLen * 2 + pack.DataSize;

            byte[] type = BitConverter.GetBytes(pack.InnerType);

            //header
            byte[] dataSize = BitConverter.GetBytes(pack.DataSize);

            //序列后的整个包的缓冲.
            byte[] buff = new byte[totalSize];
            Buffer.BlockCopy(type, 0, buff, 0, type.Length);
            Buffer.BlockCopy(dataSize, 0, buff, intLen, dataSize.Length);
            // This copies DataSize bytes from Data, so Data must hold at least that many or
            // BlockCopy throws.
            Buffer.BlockCopy(pack.Data, 0, buff, intLen*2, pack.DataSize);

            return buff;
        }

        public static MessagePack Deserialize(byte[] serData)
        {
            if (serData == null)
                return null;

            int intLen = 4;

            int offset = 0;

            // An input shorter than 8 bytes makes ToInt32 throw here, before the size check below
            // runs.
            int innerType = BitConverter.ToInt32(serData, offset);
            offset += intLen;

            int dSize = BitConverter.ToInt32(serData, offset);
            offset += intLen;

            // This rejects a negative length or one longer than the bytes left. For example, a
            // 12-byte input allows dSize 0 to 4.
            if (dSize < 0 || dSize > serData.Length - offset)
                throw new ArgumentException("Data size does not match the serialized buffer.", "serData");
            byte[] data = new byte[dSize];
            Buffer.BlockCopy(serData, offset, data, 0, dSize);

            MessagePack pack = new MessagePack();
            pack.InnerType = innerType;
            pack.DataSize = dSize;
            pack.Data = data;

            return pack;
        }


        //更加通用的易于承载的pack. 均指定为 int作为内部数据类型，可以直接转换为枚举.
        public static byte[] Serialize2(MessagePack pack)
        {
            if (pack == null)
                return null;

            int intLen = 4;

            int totalSize = intLen * 2 + pack.DataSize;

            // Unlike Serialize, the first header int is the whole packet size, not the payload
            // size. A 10-byte payload writes 18.
            byte[] totalSizeSer = BitConverter.GetBytes(totalSize);
            byte[] innerTypeSer = BitConverter.GetBytes(pack.InnerType);

            //序列后的整个包的缓冲.
            byte[] buff = new byte[totalSize];
            Buffer.BlockCopy(totalSizeSer, 0, buff, 0, totalSizeSer.Length);
            Buffer.BlockCopy(innerTypeSer, 0, buff, intLen, innerTypeSer.Length);
            Buffer.BlockCopy(pack.Data, 0, buff, intLen * 2, pack.DataSize);

            return buff;
        }

        public static MessagePack Deserialize2(byte[] serData)
        {
            if (serData == null)
                return null;

            int intLen = 4;

            int offset = 0;

            int totalSize = BitConverter.ToInt32(serData, offset);
            offset += intLen;

            int innerType = BitConverter.ToInt32(serData, offset);
            offset += intLen;

            // Taking off the 8 header bytes gives the payload length. A totalSize below 8 comes
            // out negative and is rejected on the next line.
            int bufferSize = totalSize - 2 * intLen;
            if (bufferSize < 0 || bufferSize > serData.Length - offset)
                throw new ArgumentException("Total size does not match the serialized buffer.", "serData");
            byte[] buffer = new byte[bufferSize];
            Buffer.BlockCopy(serData, offset, buffer, 0, bufferSize);

            MessagePack pack = new MessagePack();
            pack.InnerType = innerType;
            pack.DataSize = bufferSize;
            pack.Data = buffer;

            return pack;
        }
    }
}
