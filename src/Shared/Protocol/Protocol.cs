using System;

namespace LANNOTRA
{
    public static class Protocol
    {
        //"01 01 00 00 00 08" to its bytes, runs of spaces are one separator
        public static Byte[] ModbusStrToByte(string str)
        {
            string[] arr = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Byte[] data = new Byte[arr.Length];
            for (int i = 0; i < arr.Length; i++)
                data[i] = Convert.ToByte(arr[i], 16);
            return data;
        }
        //the first count bytes as "01 01 01 00"
        public static string ModbusByteToStr(Byte[] data, Int16 count)
        {
            string[] arr = new string[count];
            for (int i = 0; i < count; i++)
                arr[i] = string.Format("{0:X2}", data[i]);
            return string.Join(" ", arr);
        }
        //arr[i] = bit i of value
        public static void toBinary(UInt32 value, Int16 bits, Byte[] arr)
        {
            for (int i = 0; i < bits; i++)
                arr[i] = (Byte)((value >> i) & 0x01);
        }
    }
    public static class DIOProtocol
    {
        //bytes that hold that many bits
        public static Int16 toByte(Int16 bits)
        {
            return (Int16)((bits + 7) / 8);
        }
    }
}
