using System;

namespace LANNOTRA
{
    /// <summary>
    /// Builds Modbus request text for CmdDebug.cmd. useProtocol 1 gives spaced hex bytes; any other
    /// value gives a colon and unspaced hex. No CRC or LRC is added here.
    /// </summary>
    public static class ModUtil
    {
        /// <summary>
        /// Modbus function codes. They must stay const because toModResponseLength uses them as
        /// case labels.
        /// </summary>
        public const short readDOCoils = 1;
        public const short readDICoils = 2;
        public const short readAORegisters = 3;
        public const short readAIRegisters = 4;
        public const short writeSingleDO = 5;
        public const short writeSingleAO = 6;
        public const short writeCoils = 15;
        public const short writeRegisters = 16;
        /// <summary>
        /// Address and count go high byte first, so 0x20 and 10 give "00 20 00 0A". The masks keep
        /// each byte of a negative count to two hex digits.
        /// </summary>
        public static void toModReadCoilsCmd(CIO io, ref CmdDebug p, short fnCode, ushort refAddr, short bitCnt)
        {
            if (io.useProtocol == 1)
                p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, (bitCnt / 256) & 0xff, (bitCnt % 256) & 0xff);
            else
                p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, (bitCnt / 256) & 0xff, (bitCnt % 256) & 0xff);
        }
        public static void toModReadRegistersCmd(CIO io, ref CmdDebug p, short fnCode, ushort refAddr, short wordCnt)
        {
            if (io.useProtocol == 1)
                p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, (wordCnt / 256) & 0xff, (wordCnt % 256) & 0xff);
            else
                p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, (wordCnt / 256) & 0xff, (wordCnt % 256) & 0xff);
        }
        /// <summary>
        /// A coil is switched on with FF 00 and off with 00 00, the only two values this text ever
        /// carries.
        /// </summary>
        public static void toModWriteSingleCoilCmd(CIO io, ref CmdDebug p, ushort refAddr, bool bitStatus)        
        {
            short fnCode = ModUtil.writeSingleDO;
            if (io.useProtocol == 1)
            {
                if (bitStatus)
                    p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} FF 00", io.netAddress, fnCode, refAddr / 256, refAddr % 256);
                else
                    p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} 00 00", io.netAddress, fnCode, refAddr / 256, refAddr % 256);
            }
            else
            {
                if (bitStatus)
                    p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}FF00", io.netAddress, fnCode, refAddr / 256, refAddr % 256);
                else
                    p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}0000", io.netAddress, fnCode, refAddr / 256, refAddr % 256);
            }
        }
        /// <summary>
        /// bitCnt and byteCnt are sent as given and not checked against byteArr. For example, 10
        /// bits need 2 bytes.
        /// </summary>
        public static void toModWriteCoilsCmd(CIO io, ref CmdDebug p, ushort refAddr, short bitCnt, short byteCnt, byte[] byteArr)
        {
            short fnCode = ModUtil.writeCoils;
            string exStr = string.Empty;
            // Each byte gets a leading space, which the ASCII form strips again.
            for (int i = 0; i < byteArr.Length; i++)
                exStr += string.Format(" {0:X2}", byteArr[i]);
            if (io.useProtocol == 1)
                p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2}{7}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, bitCnt / 256, bitCnt % 256, byteCnt, exStr);
            else
                p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}{6:X2}{7}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, bitCnt / 256, bitCnt % 256, byteCnt, exStr.Replace(" ", ""));
        }
        /* 6 */
        public static void toModWriteInt(CIO io, ref CmdDebug p, ushort refAddr, short IntVal)  // 06
        {
            short fnCode = ModUtil.writeSingleAO;
            // The cast keeps the bit pattern, so -1 goes out as FF FF. Dividing the negative short
            // would give negative bytes.
            ushort rIntVal = (ushort)IntVal;
            if (io.useProtocol == 1)
                p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, rIntVal / 256, rIntVal % 256);
            else
                p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, rIntVal / 256, rIntVal % 256);
        }
        /// <summary>
        /// Writes the 32-bit value into two registers from refAddr with a byte count of 4.
        /// 0x12345678 goes out as 56 78 12 34.
        /// </summary>
        public static void toModWriteLong(CIO io, ref CmdDebug p, ushort refAddr, uint Int32Val)
        {
            short fnCode = ModUtil.writeRegisters;
            short cnt = 0x02;
            uint[] r = new uint[] { Int32Val };
            byte[] v = new byte[4];
            string exStr = string.Empty;
            // BlockCopy copies the uint in machine byte order, so the index swap below relies on a
            // little-endian host.
            Buffer.BlockCopy(r, 0, v, 0, 4);
            for (int i = 0; i < 4; i++)//v is low byte first: send the low word first, each register high byte first
                exStr += string.Format(" {0:X2}", v[i ^ 1]);
            // exStr already starts with a space, so the RTU text has two spaces after the byte
            // count.
            if (io.useProtocol == 1)
                p.cmd = string.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, cnt / 256, cnt % 256, cnt * 2, exStr);
            else
                p.cmd = string.Format(":{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}{6:X2}{7}", io.netAddress, fnCode, refAddr / 256, refAddr % 256, cnt / 256, cnt % 256, cnt * 2, exStr.Replace(" ", ""));
        }
        /// <summary>
        /// Reply length in bytes for the request in sendBuf, CRC included: address, function, byte
        /// count, data, then two CRC bytes. Writes echo 8 bytes. 0x46 gives -1, which transfer
        /// reads until the line falls quiet. Any other code gives 0.
        /// </summary>
        public static short toModResponseLength(byte[] sendBuf, byte[] recBuf)
        {
            short rLen = 0;
            short fnCode = sendBuf[1];
            short rspLen = 0;
            switch (fnCode)
            {
                case readDOCoils:
                case readDICoils:
                    // The count is in bits. 10 coils give 3 + 2 + 2 = 7 bytes, and 8 coils give 6.
                    rLen = (short)(sendBuf[4] * 256 + sendBuf[5]);
                    rspLen = (short)(3 + DIOProtocol.toByte(rLen) + 2);
                    break;
                case readAORegisters:
                case readAIRegisters:
                    // Two bytes per register, so 2 registers give 3 + 4 + 2 = 9.
                    rLen = (short)(2 * (sendBuf[4] * 256 + sendBuf[5]));
                    rspLen = (short)(3 + rLen + 2);
                    break;
                case writeSingleDO:
                case writeSingleAO:
                case writeCoils:
                case writeRegisters:
                    rspLen = 8;
                    break;
                case 0x46:
                    rspLen = -1;
                    break;
            }
            return rspLen;
        }
    }
}
