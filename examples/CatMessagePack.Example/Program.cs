/*
 * Encodes a command-line text as UTF-8 into a MessagePack with a caller-given type number. It
 * serializes that pack with each of the two serializers and prints each byte sequence in hex.
 * Beside each sequence it prints the values read back by the matching deserializer, so a mismatch
 * between a format's writer and reader shows up directly.
 */
using System;
using System.Text;

namespace CatMessagePack.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: CatMessagePack.Example <innerType> <text>");
                return 1;
            }

            byte[] data = Encoding.UTF8.GetBytes(args[1]);
            // DataSize is the UTF-8 byte count, not the character count, so "é" gives 2; int.Parse
            // throws on a non-numeric first argument.
            MessagePack pack = new MessagePack { InnerType = int.Parse(args[0]), DataSize = data.Length, Data = data };

            byte[] bytes = MessagePack.Serialize(pack);
            Print("Serialize ", bytes, MessagePack.Deserialize(bytes));

            byte[] bytes2 = MessagePack.Serialize2(pack);
            Print("Serialize2", bytes2, MessagePack.Deserialize2(bytes2));
            return 0;
        }

        private static void Print(string format, byte[] bytes, MessagePack back)
        {
            // BitConverter.ToString yields "07-00-00-00"; swapping dashes for spaces prints "07 00
            // 00 00".
            Console.WriteLine(format + ": " + BitConverter.ToString(bytes).Replace('-', ' '));
            Console.WriteLine("  read back: InnerType=" + back.InnerType + " DataSize=" + back.DataSize
                + " Text=" + Encoding.UTF8.GetString(back.Data));
        }
    }
}
