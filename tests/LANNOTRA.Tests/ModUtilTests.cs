/*
 * Checks ModUtil's Modbus request builders in RTU form, as spaced hex, and ASCII form, as a colon
 * and unspaced hex with no LRC. Also checks how many reply bytes toModResponseLength expects for a
 * request.
 */
using System;
using LANNOTRA;
using Xunit;

namespace LANNOTRA.Tests
{
    public class ModUtilTests
    {
        [Fact]
        public void FormatsEachKindOfRequest()
        {
            CIO rtu = new CIO();
            rtu.netAddress = 1;
            rtu.useProtocol = 1;
            CIO ascii = new CIO();
            ascii.netAddress = 1;
            ascii.useProtocol = 3;
            CmdDebug p = new CmdDebug("");
            // Start 0x20 and count 10 become the big-endian words 00 20 and 00 0A.
            ModUtil.toModReadCoilsCmd(rtu, ref p, ModUtil.readDOCoils, 0x20, 10);
            Assert.Equal("01 01 00 20 00 0A", p.cmd);
            ModUtil.toModReadCoilsCmd(ascii, ref p, ModUtil.readDOCoils, 0x20, 10);
            Assert.Equal(":01010020000A", p.cmd);
            ModUtil.toModReadRegistersCmd(rtu, ref p, ModUtil.readAIRegisters, 0x0100, 2);
            Assert.Equal("01 04 01 00 00 02", p.cmd);
            ModUtil.toModWriteSingleCoilCmd(rtu, ref p, 3, true);
            Assert.Equal("01 05 00 03 FF 00", p.cmd);
            ModUtil.toModWriteSingleCoilCmd(ascii, ref p, 3, false);
            Assert.Equal(":010500030000", p.cmd);
            ModUtil.toModWriteCoilsCmd(rtu, ref p, 0, 10, 2, new Byte[] { 0xFF, 0x03 });
            Assert.Equal("01 0F 00 00 00 0A 02 FF 03", p.cmd);
            // -1 is written as its 16-bit two's complement, FF FF.
            ModUtil.toModWriteInt(rtu, ref p, 0x20, -1);
            Assert.Equal("01 06 00 20 FF FF", p.cmd);
            // The 32-bit value fills two registers low word first, 5678 then 1234, after byte
            // count 04.
            ModUtil.toModWriteLong(ascii, ref p, 0x02E0, 0x12345678);
            Assert.Equal(":011002E000020456781234", p.cmd);
        }

        [Fact]
        public void ToldReplyLengthCountsWholeBytesOfBits()
        {
            Byte[] recv = new Byte[256];
            // Reading 10 coils needs 2 data bytes, so address, function, byte count, 2 data bytes
            // and 2 CRC bytes make 7. 8 discrete inputs need 1 data byte, giving 6, and 2 holding
            // registers need 4, giving 9.
            Assert.Equal(7, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 01 00 20 00 0A"), recv));
            Assert.Equal(6, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 02 00 00 00 08"), recv));
            Assert.Equal(9, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 03 02 C0 00 02"), recv));
            // A write-multiple-coils reply is address, function, start, quantity and CRC, so 8
            // bytes whatever data was sent.
            Assert.Equal(8, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 0F 00 00 00 0A 02 FF 03"), recv));
            // transfer takes -1 as reading until the line falls quiet. It takes 0 as reading up to
            // the end byte that doModbusCmd passes.
            Assert.Equal(-1, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 46 00"), recv));
            Assert.Equal(0, ModUtil.toModResponseLength(Protocol.ModbusStrToByte("01 2B 0E 01 00"), recv));
        }
    }
}
