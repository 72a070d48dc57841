using System;
using System.Collections.Generic;
using System.Diagnostics;
using LANNOTRA;
using Stubs;
using Xunit;

namespace LANNOTRA.Tests
{
    //the live status reads through IOAPI, against the device stand-in on a free port of this machine
    public class LiveTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own sim, started in the
        /// constructor and stopped in Dispose.
        /// </summary>
        readonly ModuleSim sim = new ModuleSim(0, "7012", 0x01, 0x01, 0x02, 0x01);

        public LiveTests()
        {
            sim.Start();
        }

        public void Dispose()
        {
            sim.Stop();
        }

        CIO Module(string id, Int16 useProtocol, List<string> names = null)
        {
            // The one sim answers as whichever module ID the last Module call set.
            sim.id = id;
            CIO io = CmdParserTests.LoadModule(id, useProtocol, names);
            io.host = "127.0.0.1";
            io.port = sim.Port;
            return io;
        }

        [Fact]
        public void ReadsAlarmStatusDOAndDI()
        {
            sim.DO = 0x02;
            sim.alarmMode = 1;
            CIO io = Module("7012", 0);
            CmdDebug p = new CmdDebug("");
            Int16 alarm = -1, doVal = -1, diVal = -1;
            Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            // The DCON reply carries alarm mode 1, DO 2 and DI 1, which parse to (1, 2, 1).
            Assert.Equal("!0110201", p.rec);
            Assert.Equal((1, 2, 1), (alarm, doVal, diVal));

            sim.alarmMode = 2;
            io = Module("7012", 1);
            alarm = doVal = diVal = -1;
            Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            // In RTU the status is read with function 01 for 2 coils from 0x0105, and the changed
            // alarm mode 2 is picked up.
            Assert.Equal("01 01 01 05 00 02", p.cmd);
            Assert.Equal((2, 2, 1), (alarm, doVal, diVal));
        }

        [Fact]
        public void ReadsHighAndLowLatch()
        {
            Int16 hi = -1, lo = -1;
            Byte[] hiBits = new Byte[4], loBits = new Byte[4];
            CmdDebug p = new CmdDebug("");
            Assert.Equal(0, CmdParser.GetAIAlarmON_HiLo(Module("7012", 0), ref p, 0, ref hi, ref lo, hiBits, loBits));
            Assert.Equal("!010201", p.rec);
            // hi 2 and lo 1 are spread into the bit arrays lowest bit first: 2 gives {0,1,0,0} and
            // 1 gives {1,0,0,0}.
            Assert.Equal((2, 1), (hi, lo));
            Assert.Equal(new Byte[] { 0, 1, 0, 0 }, hiBits);
            Assert.Equal(new Byte[] { 1, 0, 0, 0 }, loBits);

            hi = lo = -1;
            // loBits[0] is set to 9 so the assert shows that the Modbus read writes it back to 1.
            loBits[0] = 9;
            Assert.Equal(0, CmdParser.GetAIAlarmON_HiLo(Module("7012", 1), ref p, 0, ref hi, ref lo, hiBits, loBits));
            // 7012 reads one holding register at 0x02C0 with function 03. 7002 instead reads 4
            // coils from 0x0130 with function 01, and both give the same hi and lo.
            Assert.Equal("01 03 02 C0 00 01", p.cmd);
            Assert.Equal((2, 1), (hi, lo));
            Assert.Equal(1, loBits[0]);

            hi = lo = -1;
            Assert.Equal(0, CmdParser.GetAIAlarmON_HiLo(Module("7002", 1), ref p, 0, ref hi, ref lo, hiBits, loBits));
            Assert.Equal("01 01 01 30 00 04", p.cmd);
            Assert.Equal((2, 1), (hi, lo));
        }

        [Fact]
        public void ReadsDOOfAMultiChannelAIModule()
        {
            sim.DO = 0x25;
            Int16 dOVal = -1;
            Byte[] bits = new Byte[6];
            CmdDebug p = new CmdDebug("");
            Assert.Equal(0, CmdParser.GetMulti_AI_DOStatus(Module("7005", 3), ref p, ref dOVal, bits));
            // The ASCII reply is unpacked from hex into address 01, function 01, byte count 01,
            // data 0x25 and LRC D8. D8 is the two's complement of 01+01+01+25 = 0x28. The 6 bits
            // of 0x25, lowest first, are 1,0,1,0,0,1.
            Assert.Equal("01 01 01 25 D8", p.rec);
            Assert.Equal(0x25, dOVal);
            Assert.Equal(new Byte[] { 1, 0, 1, 0, 0, 1 }, bits);

            dOVal = -1;
            Assert.Equal(0, CmdParser.GetMulti_AI_DOStatus(Module("7005", 0), ref p, ref dOVal, bits));
            Assert.Equal("!012501", p.rec);
            Assert.Equal(0x25, dOVal);

            sim.DO = 0x1002;
            bits = new Byte[13];
            Assert.Equal(0, CmdParser.GetMulti_AI_DOStatus(Module("7042", 1), ref p, ref dOVal, bits));
            // 7042 reads 13 coils from 0. 0x1002 sets bits 1 and 12, so two data bytes come back
            // and the bits read 0100000000001.
            Assert.Equal("01 01 00 00 00 0D", p.cmd);
            Assert.Equal(0x1002, dOVal);
            Assert.Equal("0100000000001", string.Join("", bits));
        }

        [Fact]
        public void ACommandSentWithIOAPIChangesTheModule()
        {
            List<string> names = new List<string>();
            CIO io = Module("7044", 1, names);
            // names.Find gives the name only if LoadSupportCmdName listed it, and null otherwise.
            CmdDebug p = new CmdDebug(names.Find(n => n == "Write DO Bit 3"));
            Assert.True(CmdParser.GetCmdByName(io, ref p));
            Byte[] send = Protocol.ModbusStrToByte(p.cmd);
            Byte[] recv = new Byte[256];
            Int16 response = 0, responseTime = 0, alarm = 0, doVal = -1, diVal = -1;
            Assert.Equal(0, IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recv, ref responseTime));
            // A write-single-coil reply echoes the request, so its first 6 bytes match what was
            // sent. The read after it shows DO 0x08, which is bit 3.
            Assert.Equal("01 05 00 03 FF 00", Protocol.ModbusByteToStr(recv, 6));
            Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            Assert.Equal(0x08, doVal);

            io.useProtocol = 3;
            send = Protocol.ModbusStrToByte("01 05 01 00 FF 00");
            // In ASCII, doModbusCmd returns 1 either when no reply comes or when the reply's
            // function byte has its 0x80 bit set.
            Assert.Equal(1, IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recv, ref responseTime));

            io = Module("7012", 0);
            string reply = string.Empty;
            Assert.Equal(0, IOAPI.doDCONCmd(io, p, ref response, "@01DO03", ref reply, ref responseTime));
            Assert.Equal("!01", reply);
            // response is the reply length without its CR, so 3 for "!01". The next read shows
            // that the DCON write set DO to 3.
            Assert.Equal(3, response);
            Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            Assert.Equal(3, doVal);
        }

        [Fact]
        public void AModuleThatDoesNotAnswerTimesOutAndNothingIsParsed()
        {
            CIO io = Module("7012", 0);
            // Nothing answers address 2, so transfer waits out its 1000 ms timeout. The range
            // leaves room for connect and scheduling time.
            io.netAddress = 2;
            CmdDebug p = new CmdDebug("");
            Int16 alarm = -1, doVal = -1, diVal = -1;
            Stopwatch sw = Stopwatch.StartNew();
            Assert.NotEqual(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            Assert.InRange(sw.ElapsedMilliseconds, 900, 3000);
            // A failed read leaves every output at its starting -1.
            Assert.Equal((-1, -1, -1), (alarm, doVal, diVal));

            io = Module("7005", 1);
            io.netAddress = 2;
            Int16 dOVal = -1;
            Assert.NotEqual(0, CmdParser.GetMulti_AI_DOStatus(io, ref p, ref dOVal, new Byte[6]));
            Assert.Equal(-1, dOVal);
            Assert.Equal(string.Empty, p.rec);

            // Port 1 is not the sim's port, so the link itself fails and the read still returns
            // nonzero.
            io.port = 1;
            Assert.NotEqual(0, CmdParser.GetMulti_AI_DOStatus(io, ref p, ref dOVal, new Byte[6]));
        }

        [Fact]
        public void AReplyOfUnknownLengthIsReadUntilTheLineFallsQuiet()
        {
            CIO io = Module("7012", 1);
            CmdDebug p = new CmdDebug("Get Module Name");
            Assert.True(CmdParser.GetCmdByName(io, ref p));
            Byte[] send = Protocol.ModbusStrToByte(p.cmd);
            Byte[] recv = new Byte[256];
            Int16 response = 0, responseTime = 0;
            // The request does not tell the reply length, so transfer reads until the line stays
            // quiet for 50 ms. The 5 bytes are 01 C6 01 plus two CRC bytes, and the RTU path
            // returns 0 for them.
            Assert.Equal(0, IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recv, ref responseTime));
            Assert.Equal(5, response);
            Assert.Equal("01 C6 01", Protocol.ModbusByteToStr(recv, 3));
        }
    }
}
