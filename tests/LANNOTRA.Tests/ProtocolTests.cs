/*
 * xUnit tests that check Modbus hex-text parsing and formatting, bit expansion, DIO
 * channel-to-byte mapping, and module INI loading.
 */
using System;
using LANNOTRA;
using Xunit;

namespace LANNOTRA.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void ConvertsBetweenModbusTextBytesAndBits()
        {
            // The double space before E8 must be skipped, since 11 bytes are expected.
            Byte[] data = Protocol.ModbusStrToByte("01 10 02 E0 00 02 04  E8 03 00 00");
            Assert.Equal(11, data.Length);
            Assert.Equal(0xE8, data[7]);
            Assert.Equal("01 10 02", Protocol.ModbusByteToStr(data, 3));
            Byte[] bits = { 9, 9, 9, 9, 9 };
            // 0x05 fills only 4 entries, least significant bit first (1,0,1,0), so the fifth entry
            // keeps its 9.
            Protocol.toBinary(0x05, 4, bits);
            Assert.Equal(new Byte[] { 1, 0, 1, 0, 9 }, bits);
            Assert.Equal(1, DIOProtocol.toByte(8));
            Assert.Equal(2, DIOProtocol.toByte(9));
        }

        [Fact]
        public void ModuleINIGivesZeroForWhatItDoesNotName()
        {
            CIO io = new CIO();
            Document.LoadModuleINI("7044", ref io);
            Assert.Equal(4, io.module.diCh);
            Assert.Equal(8, io.module.doCh);
            Assert.Equal(0, io.module.aiCh);
            // Reusing io shows that an unknown model resets the counts set for 7044.
            Document.LoadModuleINI("9999", ref io);
            Assert.Equal(0, io.module.diCh);
            Assert.Equal(0, io.module.doCh);
        }
    }
}
