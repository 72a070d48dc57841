/*
 * Checks how CmdParser turns a module ID into its supported command names, simulator services and
 * registers, and how it builds DCON, Modbus RTU and Modbus ASCII command strings for a named
 * command, all without a link to a device. Each test first runs LoadSupportCmdName through
 * LoadModule, because the later calls read the module fields it fills in. The offline tests put
 * texts into OffLineIO's static list and expect the status reads to answer from them rather than
 * from a link. That list is shared by every test in the process, so each offline test uses slots
 * that no other test uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOTRA;
using Xunit;

namespace LANNOTRA.Tests
{
    public class CmdParserTests
    {
        //a module as the program sets it up: LoadSupportCmdName first
        internal static CIO LoadModule(string id, Int16 useProtocol, List<string> names = null)
        {
            CIO io = new CIO();
            io.netAddress = 1;
            io.useProtocol = useProtocol;
            io.module.ID = id;
            // The return value is ignored, so an unknown ID still gives a CIO. names defaults to a
            // throwaway list for callers that only need the module fields LoadSupportCmdName sets,
            // such as moduleType and the trimmed ID.
            CmdParser.LoadSupportCmdName(io, names ?? new List<string>());
            return io;
        }

        /// <summary>
        /// Returns the built command string. If GetCmdByName reports the name as unknown, the test
        /// fails with the command name as its message.
        /// </summary>
        static string Cmd(CIO io, string name)
        {
            CmdDebug p = new CmdDebug(name);
            Assert.True(CmdParser.GetCmdByName(io, ref p), name);
            return p.cmd;
        }

        [Fact]
        public void ListsTheCommandsAModuleSupports()
        {
            List<string> dio = new List<string>();
            // For 7044 in DCON, moduleType is -1 and there are 26 names. The DO bit names stop at
            // 7 and the DI counter names stop at 3.
            CIO io = LoadModule("7044", 0, dio);
            Assert.Equal(-1, io.module.moduleType);
            Assert.Equal(26, dio.Count);
            Assert.Contains("Get Module Configure", dio);
            Assert.Contains("Write DO Bit 7", dio);
            Assert.DoesNotContain("Write DO Bit 8", dio);
            Assert.Contains("Clear DI Counter 3", dio);
            Assert.DoesNotContain("Read DI Counter 4", dio);

            List<string> ai = new List<string>();
            LoadModule("7017", 0, ai);
            Assert.Contains("Read AI ALL", ai);
            Assert.Contains("Read AI 7", ai);
            Assert.DoesNotContain("Read AI 8", ai);

            List<string> suffixed = new List<string>();
            // The suffix after the slash is cut from module.ID, yet the list still reaches AI
            // channel F, while plain "7017" stops at channel 7.
            io = LoadModule("7017/16Ch", 0, suffixed);
            Assert.Equal("7017", io.module.ID);
            Assert.Contains("Read AI F", suffixed);

            List<string> unknown = new List<string>();
            io = new CIO();
            io.module.ID = "9999";
            // An unknown ID returns false but still leaves "Get Module Name" and "Get Firmware" in
            // the list, in that order.
            Assert.False(CmdParser.LoadSupportCmdName(io, unknown));
            Assert.Equal(new[] { "Get Module Name", "Get Firmware" }, unknown);
        }

        [Fact]
        public void ModbusListsNoModuleConfigureCommands()
        {
            List<string> names = new List<string>();
            LoadModule("7044", 1, names);
            Assert.DoesNotContain("Get Module Configure", names);
            Assert.DoesNotContain("Set Module Configure", names);
            // 24 is the 26 DCON names of 7044 less the two module configure commands.
            Assert.Equal(24, names.Count);
        }

        [Fact]
        public void BuildsANamedCommandInEachProtocol()
        {
            CIO io = LoadModule("7044", 0);
            // DCON strings put the address 01 after the lead character and the channel as a hex
            // digit, such as 2 in "#012" and 3 in "#01A301".
            Assert.Equal("#012", Cmd(io, "Read DI Counter 2"));
            Assert.Equal("$01C2", Cmd(io, "Clear DI Counter 2"));
            Assert.Equal("#01A301", Cmd(io, "Write DO Bit 3"));
            Assert.Equal("@0100", Cmd(io, "Write DO"));

            io = LoadModule("7044", 1);
            // In RTU, DI counter 2 is read as input register 2 with function 04 and cleared by
            // writing FF 00 to coil 0x0202 with function 05. Write DO writes 8 coils from 0 with
            // one data byte.
            Assert.Equal("01 04 00 02 00 01", Cmd(io, "Read DI Counter 2"));
            Assert.Equal("01 05 02 02 FF 00", Cmd(io, "Clear DI Counter 2"));
            Assert.Equal("01 0F 00 00 00 08 01 00", Cmd(io, "Write DO"));

            io = LoadModule("7044", 3);
            // ASCII strings hold the same bytes as unspaced hex after a colon, without LRC or
            // CR/LF. IOAPI.doModbusCmd adds those from the bytes when it sends.
            Assert.Equal(":010400020001", Cmd(io, "Read DI Counter 2"));
            Assert.Equal(":010100000008", Cmd(io, "Read DO"));
            Assert.Equal(":010F000000080100", Cmd(io, "Write DO"));

            io = LoadModule("87211", 0);
            Assert.Equal("#01", Cmd(io, "Read GPS"));

            //channel numbers of two hex digits
            Assert.Equal("#01D701", Cmd(LoadModule("87041", 0), "Write DO Bit 1F"));
            // "Write DO Bit 1F" addresses coil 0x1F. Channel names above F use two hex digits, and
            // both digits stay in the string, as in "$01C10" for counter 10.
            Assert.Equal("01 05 00 1F FF 00", Cmd(LoadModule("87041", 1), "Write DO Bit 1F"));
            Assert.Equal("#011A", Cmd(LoadModule("87040", 0), "Read DI Counter 1A"));
            Assert.Equal("$01C10", Cmd(LoadModule("87040", 0), "Clear DI Counter 10"));

            //"Read AI" without a channel reads the module's whole AI
            Assert.Equal("#01", Cmd(LoadModule("7033", 0), "Read AI"));
            // For 7033 the whole-AI read is function 04 from register 0 for 3 registers.
            Assert.Equal("01 04 00 00 00 03", Cmd(LoadModule("7033", 1), "Read AI"));

            // An unknown name returns false and leaves p.cmd as the empty string CmdDebug starts
            // with.
            CmdDebug p = new CmdDebug("Read Everything");
            Assert.False(CmdParser.GetCmdByName(io, ref p));
            Assert.Equal(string.Empty, p.cmd);
        }

        [Fact]
        public void ListsTheSimulatorIOScanServices()
        {
            // For 7044 in Modbus there are 12 scan services. DO Bits is a coil service of 8
            // registers whose register 7 is named "DO 7". DI is discrete with 4 registers, and the
            // service at index 4, DI Counter 0, uses UInt16 data.
            CIO io = LoadModule("7044", 1);
            Assert.True(CmdParser.LoadSupportIOScanService(io));
            Assert.Equal(new[] { "DO Bits", "DI", "DI High Latch", "DI Low Latch", "DI Counter 0", "Clear DI Counter 0" },
                io.serviceList.Take(6).Select(s => s.cmdName));
            Assert.Equal(12, io.serviceList.Count);
            CmdDebug doBits = io.serviceList[0];
            Assert.Equal(RegType.Coil, doBits.registerType);
            Assert.Equal(8, doBits.registerCount);
            Assert.Equal("DO 7", doBits.memRegList[7].regName);
            Assert.Equal(RegType.Discrete, io.serviceList[1].registerType);
            Assert.Equal(4, io.serviceList[1].memRegList.Count);
            Assert.Equal(UseDataType.UInt16, io.serviceList[4].dataType);
        }

        [Fact]
        public void ListsTheSimulatorServiceRegisters()
        {
            CIO io = LoadModule("7044", 1);
            List<string> services = new List<string>();
            List<MemoryReg> discrete = new List<MemoryReg>(), coils = new List<MemoryReg>(), inputs = new List<MemoryReg>(), holding = new List<MemoryReg>();
            // The registers come back sorted by kind: 4 discrete DI registers, 20 coils ending in
            // "DO Bit 7", 4 input registers for the counters and no holding registers.
            Assert.True(CmdParser.LoadSupportServiceRegister(io, services, discrete, coils, inputs, holding));
            Assert.Equal(new[] { "DI", "DI High Latch", "DI Low Latch", "DI Counter", "Clear DI Counter", "DO Bit" }, services);
            Assert.Equal(new[] { "DI 0", "DI 1", "DI 2", "DI 3" }, discrete.Select(r => r.regName));
            Assert.Equal(20, coils.Count);
            Assert.Equal("DO Bit 7", coils[19].regName);
            Assert.Equal(new[] { "DI Counter 0", "DI Counter 1", "DI Counter 2", "DI Counter 3" }, inputs.Select(r => r.regName));
            Assert.Empty(holding);

            // The lists are not cleared between these calls, so only the true result is checked
            // for these modules.
            foreach (string id in new[] { "7080D", "7080B", "7080BD", "7084B" })
                Assert.True(CmdParser.LoadSupportServiceRegister(LoadModule(id, 1), services, discrete, coils, inputs, holding), id);
        }

        [Fact]
        public void AnalogAndCounterModulesGetTheirOwnServices()
        {
            // An AI module returns true with an empty scan service list. Its only register service
            // is "AI", with 8 input registers.
            CIO ai = LoadModule("7017", 1);
            Assert.True(CmdParser.LoadSupportIOScanService(ai));
            Assert.Empty(ai.serviceList);
            List<string> services = new List<string>();
            List<MemoryReg> discrete = new List<MemoryReg>(), coils = new List<MemoryReg>(), inputs = new List<MemoryReg>(), holding = new List<MemoryReg>();
            Assert.True(CmdParser.LoadSupportServiceRegister(ai, services, discrete, coils, inputs, holding));
            Assert.Equal(new[] { "AI" }, services);
            Assert.Equal(8, inputs.Count);

            // The counter module lists a read and a clear service for each counter, then its DO
            // services. Write DO takes 2 registers.
            CIO counter = LoadModule("7080", 1);
            Assert.True(CmdParser.LoadSupportIOScanService(counter));
            Assert.Equal(new[] { "Read Counter 0", "Clear Counter 0", "Read Counter 1", "Clear Counter 1", "Write DO", "Read DO" },
                counter.serviceList.Select(s => s.cmdName));
            Assert.Equal(2, counter.serviceList[4].registerCount);
            // Only services and holding are cleared, while the other lists still hold the AI
            // module's registers. So only these two are checked, and the 2 holding registers come
            // from the counter module alone.
            services.Clear();
            holding.Clear();
            Assert.True(CmdParser.LoadSupportServiceRegister(counter, services, discrete, coils, inputs, holding));
            Assert.Equal(new[] { "DO Bit", "Counter/Frequency", "Clear Counter" }, services);
            Assert.Equal(2, holding.Count);

            CIO unknown = new CIO();
            unknown.module.ID = "9999";
            // An ID with no module entry makes the scan service load return false.
            Assert.False(CmdParser.LoadSupportIOScanService(unknown));
        }

        [Fact]
        public void BuildsTheOtherCommands()
        {
            CIO io = LoadModule("7011", 0);
            CIO mod = LoadModule("7011", 1);
            // p is reused. Each builder overwrites p.cmd, so each assert sees only the string from
            // the call just before it.
            CmdDebug p = new CmdDebug("");
            CmdParser.GetCJCTemperatureCmd(io, ref p);
            Assert.Equal("$013", p.cmd);
            CmdParser.GetCJCTemperatureCmd(mod, ref p);
            Assert.Equal("01 04 00 80 00 01", p.cmd);

            CmdParser.GetINIPinCmd(io, ref p);
            Assert.Equal("$01I", p.cmd);
            // With isRemote set, the DCON address becomes 00 in place of netAddress 01.
            io.isRemote = true;
            CmdParser.GetINIPinCmd(io, ref p);
            Assert.Equal("$00I", p.cmd);

            // wdt only receives a value here; the asserts check just the built commands.
            Boolean wdt = false;
            CmdParser.GetWDTTimer(io, ref p);
            Assert.Equal("~012", p.cmd);
            CmdParser.ModGetWDTTimer(mod, ref p);
            Assert.Equal("01 03 01 E8 00 01", p.cmd);
            CmdParser.GetWDTStatus(mod, ref p, ref wdt);
            Assert.Equal("01 01 01 0D 00 01", p.cmd);
            CmdParser.ResetWDT(io, ref p);
            Assert.Equal("~011", p.cmd);
            CmdParser.ResetWDT(mod, ref p);
            Assert.Equal("01 05 01 0D FF 00", p.cmd);
            CmdParser.HostOK(io, ref p);
            Assert.Equal("~**", p.cmd);

            CmdParser.SetPWMDuty(io, ref p, 1);
            Assert.Equal("$01C1D50.0", p.cmd);
            CmdParser.SetPWMDuty(mod, ref p, 1);
            Assert.Equal("01 06 02 0D 01 F4", p.cmd);
            CmdParser.SetPWMFrequency(mod, ref p, 1);
            // The built string has a double space before 03. ModbusStrToByte treats a run of
            // spaces as one separator, so it still parses to the 11 bytes of the frame.
            Assert.Equal("01 10 02 E2 00 02 04  03 E8 00 00", p.cmd);
            Assert.Equal(11, Protocol.ModbusStrToByte(p.cmd).Length);

            CmdParser.SetLEDDataCmd(io, ref p, "1234");
            Assert.Equal("$01Z1234", p.cmd);
            // The DCON LED command letter depends on the module: Z for 7011 and 9 for 7012.
            CmdParser.SetLEDDataCmd(LoadModule("7012", 0), ref p, "1234");
            Assert.Equal("$0191234", p.cmd);
            CmdParser.SetLEDDataCmd(mod, ref p, "1234");
            // Modbus writes "1234" as the number 1234, which is 0x04D2, to holding register 0x01EF
            // with function 06.
            Assert.Equal("01 06 01 EF 04 D2", p.cmd);
        }

        [Fact]
        public void OfflineReadsAnswerFromTheStoredProject()
        {
            CIO io = LoadModule("7012", 0);
            io.isOffline = true;
            io.slotLocate = 5;
            int idx = -1;
            // idx -1 makes UpdateCmd add a new entry for slot 5. GetCmd later finds it by slot and
            // name only.
            OffLineIO.UpdateCmd(io, io.netAddress, io.slotLocate, ref idx, "SET_ALARM_STATUS", "40EAL21F");
            CmdDebug p = new CmdDebug("");
            Int16 alarm = -1, doVal = -1, diVal = -1;
            // Offline, the read returns 0 with values taken from the stored text. p.rec holds a
            // DCON-form reply built from those values, not one read from a link.
            Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
            Assert.Equal(2, alarm);
            Assert.Equal(0, doVal);
            Assert.Equal(0, diVal);
            Assert.Equal("!0120000", p.rec);

            Int16 hi = -1, lo = -1;
            Byte[] hiBits = { 9, 9 }, loBits = { 9, 9 };
            // The hi/lo read still builds its DCON command "@01RAO0" but answers 0 for both and
            // zeroes the bit arrays. The arrays start at 9 to show they were overwritten.
            Assert.Equal(0, CmdParser.GetAIAlarmON_HiLo(io, ref p, 0, ref hi, ref lo, hiBits, loBits));
            Assert.Equal("@01RAO0", p.cmd);
            Assert.Equal(0, hi);
            Assert.Equal(0, lo);
            Assert.Equal(new Byte[] { 0, 0 }, hiBits);

            CmdDebug config = new CmdDebug("Set Module Configure");
            idx = -1;
            OffLineIO.UpdateCmd(io, io.netAddress, io.slotLocate, ref idx, "MODULE_CONFIG", "%0101000600");
            // Offline, Set Module Configure returns the text stored under MODULE_CONFIG unchanged
            // instead of a built command.
            Assert.True(CmdParser.GetCmdByName(io, ref config));
            Assert.Equal("%0101000600", config.cmd);
        }

        [Fact]
        public void OfflineAlarmTextGivesTheAlarmModeAndIsStoredBack()
        {
            CIO io = LoadModule("7012", 0);
            io.isOffline = true;
            io.slotLocate = 6;
            int idx = -1;
            CmdDebug p = new CmdDebug("");
            Int16 alarm = -1, doVal = 0, diVal = 0;
            // The idx from the first UpdateCmd is reused, so each stored text replaces the one
            // before in the same entry and yields its own alarm mode.
            foreach (var (stored, mode) in new[] { ("40DA21F", 0), ("40EAM21F", 1) })
            {
                OffLineIO.UpdateCmd(io, io.netAddress, io.slotLocate, ref idx, "SET_ALARM_STATUS", stored);
                Assert.Equal(0, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
                Assert.Equal(mode, alarm);
                int found = -1;
                // After the read, the entry at the same index still holds the stored text
                // unchanged, and no second entry is found first.
                Assert.Equal(stored, OffLineIO.GetCmd(io.slotLocate, "SET_ALARM_STATUS", ref found));
                Assert.Equal(idx, found);
            }

            CmdDebug config = new CmdDebug("Set Module Configure");
            // Slot 7 has no stored text. Set Module Configure still returns true but with an empty
            // command, and the alarm read returns 0x0f.
            io.slotLocate = 7;
            Assert.True(CmdParser.GetCmdByName(io, ref config));
            Assert.Equal(string.Empty, config.cmd);
            Assert.Equal(0x0f, CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarm, ref doVal, ref diVal));
        }
    }
}
