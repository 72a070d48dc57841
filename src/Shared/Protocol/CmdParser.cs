/*
 * Turns command names such as "Read AI 3" or "Write DO Bit 5" into request text stored in
 * CmdDebug.cmd. ASCII command text is produced when io.useProtocol is below 1; Modbus requests,
 * built directly or through ModUtil, are produced otherwise. LoadSupportCmdName lists the names a
 * module ID offers, GetCmdByName maps such a name back to a builder, and each builder reads
 * address, slot, protocol and channel counts from the CIO. All three Load methods first strip a
 * "/8Ch"-style suffix from io.module.ID and call Document.LoadModuleINI before they read the
 * channel counts that size their lists. Three methods (GetMulti_AI_DOStatus, GetAIAlarmON_HiLo,
 * GetSimpleAI_AlarmStatus_DIO) also send the request through IOAPI and decode the reply into their
 * ref parameters.
 */
using System;
using System.Text;
using System.Timers;
using System.Collections.Generic;
using LANNOTRA;

namespace LANNOTRA
{
    /// <summary>
    /// Holds no fields. Every method is static and works through the CIO and CmdDebug arguments
    /// plus the helper classes it calls, so two modules processed one after another share nothing
    /// through this class.
    /// </summary>
    static public class CmdParser
    {
        /// <summary>
        /// Dispatches on p.cmdName, trying exact names and substring tests in a fixed order, and
        /// calls the builder that writes p.cmd. Returns true when any branch matched; an unmatched
        /// name returns false and leaves p.cmd as it was. Channel numbers are taken from the end of
        /// the name and parsed as hexadecimal, the form most of LoadSupportCmdName's names carry. A
        /// tail that is not hex makes Convert.ToInt16 throw FormatException instead of returning
        /// false.
        /// </summary>
        public static Boolean GetCmdByName(CIO io, ref CmdDebug p)
        {
            Boolean b = false;
            Int16 chIndex = 0;
            // String equality and IndexOf are both case-sensitive here, so "read ai 1" matches no
            // branch and the method returns false.
            if (p.cmdName == "Get Module Name")
            {
                b = true;
                GetModuleNameCmd(io, ref p);
            }
            else if (p.cmdName == "Get Firmware")
            {
                b = true;
                GetFirmwareCmd(io, ref p);
            }
            else if (p.cmdName == "Get Module Configure")
            {
                b = true;
                GetModuleConfigCmd(io, ref p);
            }
            else if (p.cmdName == "Set Module Configure")
            {
                b = true;
                SetModuleConfigCmd(io, ref p);
            }
            else if (p.cmdName == "Get Channel Enable Status")
            {
                b = true;
                GetChannelStatusCmd(io, ref p);
            }
            else if (p.cmdName == "Set Channel Enable Status")
            {
                b = true;
                SetChannelStatusCmd(io, ref p);
            }
            else if (p.cmdName.IndexOf("Read AI") >= 0)
            {
                b = true;
                if (p.cmdName == "Read AI")
                {
                    // -1 marks a whole-module read; ReadAICmd passes that value on to
                    // ReadAI_ALLCmd on every protocol.
                    ReadAICmd(io, ref p, -1);
                }
                else if (p.cmdName == "Read AI ALL")
                {
                    ReadAI_ALLCmd(io, ref p);
                }
                else
                {
                    // Only suffixes of two characters ("Read AI 0A") or one character ("Read AI
                    // A") are parsed. Any other length leaves chIndex at 0, so channel 0 is read.
                    // Example: "Read AI 13" has length 10, and its "13" parsed as hex gives
                    // channel 19.
                    if (p.cmdName.Length == "Read AI 02".Length)
                        chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 2, 2), 16);
                    else if (p.cmdName.Length == "Read AI 2".Length)
                        chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                    ReadAICmd(io, ref p, chIndex);
                }
            }
            else if (p.cmdName == "Write Excitation AO")
            {
                b = true;
                // The ASCII path has a dedicated excitation command. Every Modbus protocol value
                // goes to Write_AOHexCmd with channel -1, which maps IDs containing "7016" (87016
                // included) to register 0x20, so the -1 never becomes the register address for
                // those modules.
                if (io.useProtocol < 1)
                    Set16_ExcitationAOCmd(io, ref p);
                else
                    Write_AOHexCmd(io, ref p, -1);
            }
            else if (p.cmdName == "Read Excitation AO")
            {
                b = true;
                // The read reuses the general AO reader with -1. On Modbus, modules with AI
                // channels read register 0x20 whatever the channel value is.
                Read_AOCmd(io, ref p, -1);
            }
            else if (p.cmdName.IndexOf("Read Counter") >= 0)
            {
                b = true;
                // Only the final character is taken, so this form addresses channels 0 to F. "Read
                // Counter A" gives channel 10.
                chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                GetCounter_Freq_CFCmd(io, ref p, chIndex);
            }
            else if (p.cmdName.IndexOf("Clear Counter") >= 0)
            {
                b = true;
                chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                ClearCounter_CFCmd(io, ref p, chIndex);
            }
            else if (p.cmdName.IndexOf("Read DI Counter") >= 0)
            {
                b = true;
                // Everything after the last space is parsed, so multi-digit hex suffixes work
                // here: "Read DI Counter 1F" gives channel 31.
                chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.LastIndexOf(' ') + 1), 16);
                ReadDICntCmd(io, ref p, chIndex);
            }
            else if (p.cmdName.IndexOf("Clear DI Counter") >= 0)
            {
                b = true;
                // The same last-space parsing as the read branch, so "Clear DI Counter 12" clears
                // channel 18.
                chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.LastIndexOf(' ') + 1), 16);
                ClearDICntCmd(io, ref p, chIndex);
            }
            else if (p.cmdName == "Read DI")
            {
                b = true;
                ReadDICmd(io, ref p);
            }
            else if (p.cmdName == "Read DIO High Latch")
            {
                b = true;
                // 1 selects the high latch and 0 the low latch; ReadDILatchCmd prints this number
                // into the ASCII text and uses it to pick the Modbus start coil.
                ReadDILatchCmd(io, ref p, 1);
            }
            else if (p.cmdName == "Read DIO Low Latch")
            {
                b = true;
                ReadDILatchCmd(io, ref p, 0);
            }
            else if (p.cmdName == "Clear DIO Latch")
            {
                b = true;
                // Clears both latches at once. No channel is parsed because the builder addresses
                // the whole module.
                ClearDILatch(io, ref p);
            }
            else if (p.cmdName.IndexOf("Write DO Bit") >= 0)
            {
                b = true;
                // Last-space parsing, so "Write DO Bit 1A" targets channel 26. WriteDOBitCmd then
                // picks the letter group for that channel.
                chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.LastIndexOf(' ') + 1), 16);
                WriteDOBitCmd(io, ref p, chIndex);
            }
            else if (p.cmdName == "Read DO")
            {
                b = true;
                ReadDOCmd(io, ref p);
            }
            else if (p.cmdName == "Write DO")
            {
                b = true;
                WriteDOCmd(io, ref p);
            }
            else if (p.cmdName.IndexOf("Read AO") >= 0)
            {
                b = true;
                if (p.cmdName == "Read AO")//Console_APP's return "Read AO"
                {
                    Read_AOCmd(io, ref p, -1);
                }
                else
                {
                    // Reads the last character as hex. LoadSupportCmdName builds AO names with
                    // decimal si.ToString(), and the two readings agree for channels 0 to 9.
                    chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                    Read_AOCmd(io, ref p, chIndex);
                }
            }
            else if (p.cmdName.IndexOf("Read Last AO") >= 0)
            {
                b = true;
                if (p.cmdName == "Read Last AO")
                {
                    Read_LastAOCmd(io, ref p, -1);
                }
                else
                {
                    chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                    Read_LastAOCmd(io, ref p, chIndex);
                }
            }
            else if (p.cmdName.IndexOf("Write Hex AO") >= 0)
            {
                b = true;
                if (p.cmdName == "Write Hex AO")//Console_APP's return "Write Hex AO"
                {
                    Write_AOHexCmd(io, ref p, -1);
                }
                else
                {
                    chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                    Write_AOHexCmd(io, ref p, chIndex);
                }
            }
            else if (p.cmdName.IndexOf("Write AO") >= 0)
            {
                b = true;
                if (p.cmdName == "Write AO")//Console_APP's return "Write AO"
                {
                    // -1 passes through to Write_AOCmd, which formats chIndex with X1 in several
                    // ASCII forms and casts it to UInt16 on Modbus.
                    Write_AOCmd(io, ref p, -1);
                }
                else
                {
                    chIndex = Convert.ToInt16(p.cmdName.Substring(p.cmdName.Length - 1, 1), 16);
                    Write_AOCmd(io, ref p, chIndex);
                }
            }
            else if (p.cmdName == "Read GPS")
            {
                b = true;
                // The GPS request has no channel part. Only the ASCII protocol values build text
                // for it.
                Get_GPS_DataCmd(io, ref p);
            }

            // True only when a branch matched. Whether the builder produced non-empty text depends
            // on the builder and on io's protocol and module type.
            return b;
        }
        // for Edit real time command, to load modbus support command name
        public static Boolean LoadSupportCmdName(CIO io,  List<string> cmdList)
        {
            bool isSupport = false;
            Int16 si = 0;
            //-----::IO number from MF-0010(x)
            string moduleID = io.module.ID;
            // An ID such as "87017/16Ch" is cut to "87017", and io.module.ID is overwritten, so
            // later calls see the bare ID. aiCh is assigned after LoadModuleINI, so the suffix
            // value is the one left in io.module. A suffix other than the four listed leaves aiCh
            // as it was after the load; only the part after the first '/' is examined.
            if (moduleID.IndexOf("/")>= 0)
            {
                string[] arrID = moduleID.Split('/');
                io.module.ID = arrID[0];
                Document.LoadModuleINI(io.module.ID, ref io);
                if (arrID[1] == "8Ch")
                    io.module.aiCh = 8;
                else if (arrID[1] == "16Ch")
                    io.module.aiCh = 16;
                else if (arrID[1] == "10Ch")
                    io.module.aiCh = 10;
                else if (arrID[1] == "20Ch")
                    io.module.aiCh = 20;
            }
            else
                Document.LoadModuleINI(io.module.ID, ref io);
            // These two names are added before the switch. They appear even for an unsupported ID,
            // where the method returns false.
            cmdList.Add("Get Module Name");
            cmdList.Add("Get Firmware");
            switch (io.module.ID)
            {
                case "87082":
                case "7080":
                case "7080D":
                case "7080B":
                case "7080BD":
                case "87084":
                case "7084":
                case "7084B":
                    // Counter modules get no AI or DO names here, only one read and one clear name
                    // per counter channel.
                    isSupport = true;
                    // Every supported case sets moduleType to -1. The builders treat -1 as the
                    // non-slot form of their commands, so slot-style "S{slot}" text is not
                    // produced for these modules.
                    io.module.moduleType = -1;
                    // Configuration names are offered only on the ASCII path. GetModuleConfigCmd
                    // builds ASCII text whatever the protocol, so listing it for Modbus would give
                    // an unusable request.
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    si = 0;
                    while (si < io.module.cfCh)
                    {
                        // Suffixes are hex: cfCh 12 yields "Read Counter 0" through "Read Counter
                        // B". GetCmdByName reads back only the last character, which covers up to
                        // 16 channels.
                        cmdList.Add("Read Counter " + si.ToString("X"));
                        cmdList.Add("Clear Counter " + si.ToString("X"));

                        si++;
                    }
                    break;
                case "87002":
                case "7002":
                case "tAD4P2C2":
                    // The 87002 group offers channel-enable commands, a whole-module read and one
                    // read per AI channel.
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                       cmdList.Add("Get Module Configure");
                       cmdList.Add("Set Module Configure");
                    }
                    // Channel-enable names are listed for the AI groups, where SetChannelStatusCmd
                    // builds a mask from aiCh.
                    cmdList.Add("Get Channel Enable Status");
                    cmdList.Add("Set Channel Enable Status");
                    cmdList.Add("Read AI ALL");
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        // With aiCh 16 the last name is "Read AI F". With aiCh 20 the names run to
                        // "Read AI 13", whose two-character suffix GetCmdByName parses back to 19.
                        cmdList.Add("Read AI " + si.ToString("X"));
                        si++;
                    }
                    break;
                case "87013":
                case "87015":
                case "87015P":
                case "7015":
                case "7015P":
                case "87015T":
                case "87017":
                case "87017A5":
                case "87017D":
                case "87017E5":
                case "87017ML":
                case "87017R":
                case "87017RC":
                case "87017Z":
                case "87018":
                case "7018":
                case "7018R":
                case "7018BL":
                case "87018R":
                case "7018P":
                case "87018P":
                case "87019R":
                case "87019":
                case "87019P":
                case "7019R":
                case "87019Z":
                case "7019Z":
                case "87018Z":
                case "7018Z":
                case "7017":
                case "7017A5":
                case "7017C":
                case "7017F":
                case "7017FC":
                case "7017HL":
                case "7017R":
                case "7017RC":
                case "7017Z":
                case "tAD5":
                case "tAD8":
                case "tAD5C":
                case "tAD8C":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    cmdList.Add("Get Channel Enable Status");
                    cmdList.Add("Set Channel Enable Status");
                    cmdList.Add("Read AI ALL");
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        cmdList.Add("Read AI " + si.ToString("X"));
                        si++;
                    }
                    break;
                case "tTH8":
                case "87005":
                case "7005":
                    isSupport = true;
                    io.module.moduleType = -1;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    cmdList.Add("Get Channel Enable Status");
                    cmdList.Add("Set Channel Enable Status");
                    cmdList.Add("Read AI ALL");
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        cmdList.Add("Read AI " + si.ToString("X"));
                        si++;
                    }
                    break;
                // 87016 gets per-channel reads plus the excitation write and read. The write is
                // sent through Set16_ExcitationAOCmd on ASCII and through Write_AOHexCmd
                // otherwise.
                case "87016":
                    isSupport = true;
                    io.module.moduleType = -1;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    cmdList.Add("Get Channel Enable Status");
                    cmdList.Add("Set Channel Enable Status");
                    cmdList.Add("Read AI ALL");
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        cmdList.Add("Read AI " + si.ToString("X"));
                        si++;
                    }
                    cmdList.Add("Write Excitation AO");
                    cmdList.Add("Read Excitation AO");
                    break;
                case "7016":
                case "7016D":
                case "7016P":
                case "7016PD":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    // These modules get a single "Read AI" name. GetCmdByName sends it to
                    // ReadAICmd with -1, which becomes a whole-module read.
                    cmdList.Add("Read AI");
                    cmdList.Add("Write Excitation AO");
                    cmdList.Add("Read Excitation AO");
                    break;
                case "7011":
                case "7011P":
                case "7011D":
                case "7011PD":
                case "7012":
                case "7012D":
                case "7012F":
                case "7012FD":
                case "7014":
                case "7014D":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    // The 7011-7014 group lists no per-channel names. All AI reading goes through
                    // the whole-module "Read AI".
                    cmdList.Add("Read AI");
                    break;
                case "7013":
                case "7013D":
                case "7013P":
                case "7013PD":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    cmdList.Add("Read AI");
                    break;
                case "7033":
                case "7033D":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    cmdList.Add("Read AI");
                    break;
                case "7058":
                case "7058D":
                case "7059":
                case "7059D":
                case "87040":
                case "87046":
                case "87046W":
                case "87051":
                case "87052":
                case "87053":
                case "87053ML":
                case "87053A5":
                case "87053E5":
                case "87058":
                case "87059":
                case "7041":
                case "7041D":
                case "7051":
                case "7051D":
                case "7052":
                case "7052D":
                case "7053":
                case "7054":
                case "7054D":
                case "7053D":
                case "87041":
                case "87037":
                case "87057P":
                case "87057":
                case "87061":
                case "87042":
                case "7043":
                case "7043D":
                case "7045":
                case "7045D":
                case "7042":
                case "7042D":
                case "7061":
                case "7061D":
                case "87064":
                case "87065":
                case "87066":
                case "87068":
                case "87069":
                case "7066":
                case "7066D":
                case "7067":
                case "7067D":
                case "87054":
                case "87055":
                case "87063":
                case "7055":
                case "7055D":
                case "7044":
                case "7044D":
                case "7050":
                case "7050A":
                case "7050AD":
                case "7050D":
                case "7065":
                case "7065A":
                case "7065AD":
                case "7065B":
                case "7065BD":
                case "7065D":
                case "7063":
                case "7063A":
                case "7063AD":
                case "7063B":
                case "7063BD":
                case "7063D":
                case "7060":
                case "7060D":
                case "2060":
                case "ZT-2060":
                case "tC8":
                case "tR5":
                case "tP3R3":
                case "tP8":
                case "tP4C4":
                case "tP4A4":
                case "tP2R2":
                case "tP2POR2":
                case "tP3POR3":
                    // The DIO group's names depend only on doCh and diCh from the INI. A module
                    // reporting neither gets just the two opening names and the config pair.
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    // DO names appear only when the INI reports DO channels, so a DI-only module
                    // skips this block.
                    if (io.module.doCh > 0)
                    {
                        cmdList.Add("Read DO");
                        cmdList.Add("Write DO");
                        si = 0;
                        while (si < io.module.doCh)
                        {
                            cmdList.Add("Write DO Bit " + si.ToString("X"));

                            si++;
                        }
                    }
                    if (io.module.diCh > 0)
                    {
                        cmdList.Add("Read DI");
                        // Both latch reads and the latch clear are module-wide, so they are added
                        // once, not per channel.
                        cmdList.Add("Read DIO High Latch");
                        cmdList.Add("Read DIO Low Latch");
                        cmdList.Add("Clear DIO Latch");
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            // Counter names reuse the DI channel count and hex suffixes: diCh 16
                            // yields "Read DI Counter 0" through "Read DI Counter F".
                            cmdList.Add("Read DI Counter " + si.ToString("X"));
                            cmdList.Add("Clear DI Counter " + si.ToString("X"));
                            si++;
                        }
                    }
                    break;
                case "7021":
                case "7022":
                case "7024":
                case "7024R":
                case "7021P":
                case "7021A":
                case "7026":
                case "87022":
                case "87024":
                case "87024C":
                case "87024D":
                case "87024U":
                case "87026":
                case "87026P":
                case "87028C":
                case "87028U":
                case "87028V":
                case "87028V2":
                case "tDA1P1R1":
                case "Z2026":
                case "ZT-2026":
                    // The AO group lists per-channel AO reads and writes and, for four IDs, AI
                    // reads as well.
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    si = 0;
                    while (si < io.module.aoCh)
                    {
                        // AO suffixes here are decimal, unlike the hex suffixes above.
                        // GetCmdByName parses only the last character as hex, so the two readings
                        // agree up to channel 9.
                        cmdList.Add("Read AO " + si.ToString());
                        cmdList.Add("Write AO " + si.ToString());
                        si++;
                    }
                    // Only these four IDs add AI reads in this group, listed after the AO names.
                    if (io.module.ID == "Z2026" || io.module.ID == "ZT-2026" || io.module.ID == "7026" || io.module.ID == "87026P")
                    {
                        cmdList.Add("Read AI ALL");
                        si = 0;
                        while (si < io.module.aiCh)
                        {
                            cmdList.Add("Read AI " + si.ToString());
                            si++;
                        }
                    }
                    break;
                case "87211":
                    io.module.moduleType = -1;
                    isSupport = true;
                    if (io.useProtocol < 1)
                    {
                        cmdList.Add("Get Module Configure");
                        cmdList.Add("Set Module Configure");
                    }
                    // 87211 gets whole-module DO read and write plus the GPS read; no per-channel
                    // names.
                    cmdList.Add("Read DO");
                    cmdList.Add("Write DO");
                    cmdList.Add("Read GPS");
                    break;
            }
            // False for any ID without a case, although the two opening names were still appended.
            return isSupport;
        }
        //for simulator, to load modbus support i/o map
        public static Boolean LoadSupportIOScanService(CIO io)
        {
            Boolean isSupport = false;

            CmdDebug sv = new CmdDebug("");

            Int16 si = 0;
            //-----::IO number from MF-0010(x)
            string moduleID = io.module.ID;
            // Same suffix split as in LoadSupportCmdName; aiCh is assigned after the INI load, so
            // the suffix value is the one that stays.
            if (moduleID.IndexOf("/") >= 0)
            {
                string[] arrID = moduleID.Split('/');
                io.module.ID = arrID[0];
                Document.LoadModuleINI(io.module.ID, ref io);
                if (arrID[1] == "8Ch")
                    io.module.aiCh = 8;
                else if (arrID[1] == "16Ch")
                    io.module.aiCh = 16;
                else if (arrID[1] == "10Ch")
                    io.module.aiCh = 10;
                else if (arrID[1] == "20Ch")
                    io.module.aiCh = 20;
            }
            else
                Document.LoadModuleINI(io.module.ID, ref io);
            switch (io.module.ID)
            {
                case "87082":
                case "7080":
                case "7080D":
                case "7080B":
                case "7080BD":
                case "87084":
                case "7084":
                case "7084B":
                    isSupport = true;
                    io.module.moduleType = -1;

                    //,** READ Counter
                    si = 0;
                    while (si < io.module.cfCh)
                    {
                        // Counter reads span 2 input registers, 4 bytes in all, read as UInt32.
                        // The matching clear entry is a single Boolean coil. Names use hex
                        // suffixes, the same as the names LoadSupportCmdName lists.
                        sv = new CmdDebug("Read Counter " + si.ToString("X"));
                        sv.useSharedMemory = true;
                        sv.registerType = RegType.Input;
                        sv.dataSize = 4;
                        sv.registerCount = 2;
                        sv.dataType = UseDataType.UInt32;
                        io.serviceList.Add(sv);

                        //***Clear counter
                        sv = new CmdDebug("Clear Counter " + si.ToString("X"));
                        sv.useSharedMemory = true;
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;
                        sv.registerCount = 1;
                        sv.dataType = UseDataType.Boolean;
                        io.serviceList.Add(sv);
                        si++;
                    }

                    // IndexOf matches 7080, 7080D, 7080B and 7080BD as well as 87082. 87084 and
                    // the 7084 IDs get no DO entries.
                    if (io.module.ID.IndexOf("7080") >= 0 || io.module.ID.IndexOf("87082") >= 0)
                    {
                        sv = new CmdDebug("Write DO");
                        sv.useSharedMemory = true;
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;
                        sv.dataType = UseDataType.UInt32;
                        // registerCount follows doCh for the write entry. The read entry added
                        // next sets no registerCount.
                        sv.registerCount = io.module.doCh;
                        io.serviceList.Add(sv);

                        sv = new CmdDebug("Read DO");
                        sv.useSharedMemory = true;
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;
                        sv.dataType = UseDataType.Boolean;
                        io.serviceList.Add(sv);
                    }
                    break;
                case "87002":
                case "7002":
                case "tAD4P2C2":
                    // AI-only groups add nothing to serviceList; only moduleType and the return
                    // value change.
                    io.module.moduleType = -1;
                    isSupport = true;
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        si++;
                    }
                    break;
                case "87013":
                case "87015":
                case "87015P":
                case "7015":
                case "7015P":
                case "87015T":
                case "87017":
                case "87017A5":
                case "87017D":
                case "87017E5":
                case "87017ML":
                case "87017R":
                case "87017RC":
                case "87017Z":
                case "87018":
                case "7018":
                case "7018R":
                case "7018BL":
                case "87018R":
                case "7018P":
                case "87018P":
                case "87019R":
                case "87019":
                case "87019P":
                case "7019R":
                case "87019Z":
                case "7019Z":
                case "87018Z":
                case "7018Z":
                case "7017":
                case "7017A5":
                case "7017C":
                case "7017F":
                case "7017FC":
                case "7017HL":
                case "7017R":
                case "7017RC":
                case "7017Z":
                case "tAD5":
                case "tAD8":
                case "tAD5C":
                case "tAD8C":
                    io.module.moduleType = -1;
                    isSupport = true;
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        si++;
                    }
                    break;
                case "tTH8":
                case "87005":
                case "7005":
                    isSupport = true;
                    io.module.moduleType = -1;
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        si++;
                    }
                    break;
                case "87016":
                    isSupport = true;
                    io.module.moduleType = -1;
                    si = 0;
                    while (si < io.module.aiCh)
                    {
                        si++;
                    }
                    break;
                case "7016":
                case "7016D":
                case "7016P":
                case "7016PD":
                    io.module.moduleType = -1;
                    isSupport = true;
                    break;
                case "7011":
                case "7011P":
                case "7011D":
                case "7011PD":
                case "7012":
                case "7012D":
                case "7012F":
                case "7012FD":
                case "7014":
                case "7014D":
                    io.module.moduleType = -1;
                    isSupport = true;
                    break;
                case "7013":
                case "7013D":
                case "7013P":
                case "7013PD":
                    io.module.moduleType = -1;
                    isSupport = true;
                    break;
                case "7033":
                case "7033D":
                    io.module.moduleType = -1;
                    isSupport = true;
                    break;
                case "7058":
                case "7058D":
                case "7059":
                case "7059D":
                case "87040":
                case "87046":
                case "87046W":
                case "87051":
                case "87052":
                case "87053":
                case "87053ML":
                case "87053A5":
                case "87053E5":
                case "87058":
                case "87059":
                case "7041":
                case "7041D":
                case "7051":
                case "7051D":
                case "7052":
                case "7052D":
                case "7053":
                case "7053D":
                case "87041":
                case "87037":
                case "87057P":
                case "87057":
                case "87061":
                case "87042":
                case "7043":
                case "7043D":
                case "7045":
                case "7045D":
                case "7042":
                case "7042D":
                case "7061":
                case "7061D":
                case "87064":
                case "87065":
                case "87066":
                case "87068":
                case "87069":
                case "7066":
                case "7066D":
                case "7067":
                case "7067D":
                case "87054":
                case "87055":
                case "87063":
                case "7055":
                case "7055D":
                case "7044":
                case "7044D":
                case "7050":
                case "7050A":
                case "7050AD":
                case "7050D":
                case "7065":
                case "7065A":
                case "7065AD":
                case "7065B":
                case "7065BD":
                case "7065D":
                case "7063":
                case "7063A":
                case "7063AD":
                case "7063B":
                case "7063BD":
                case "7063D":
                case "7060":
                case "7060D":
                case "2060":
                case "ZT-2060":
                case "tC8":
                case "tR5":
                case "tP3R3":
                case "tP8":
                case "tP4C4":
                case "tP4A4":
                case "tP2R2":
                case "tP2POR2":
                case "tP3POR3":
                    io.module.moduleType = -1;
                    isSupport = true;
                    // DO Bits, DI and the two latch entries are one service each, with one
                    // single-register MemoryReg per channel and hex names ("DO A" for channel 10).
                    // useSharedMemory is false on every entry this case adds.
                    if (io.module.doCh > 0)
                    {
                        //**WRITE DO Bits
                        sv = new CmdDebug("DO Bits");
                        sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                        sv.useSharedMemory = false;//***Do not use shared memory
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;
                        sv.dataType = UseDataType.Boolean;
                        sv.registerCount = io.module.doCh;
                        si = 0;
                        while (si < io.module.doCh)
                        {
                            MemoryReg tempRegDO = new MemoryReg("DO " + si.ToString("X"));
                            tempRegDO.regType = RegType.Coil;
                            tempRegDO.RegCount = 1;
                            sv.memRegList.Add(tempRegDO);
                            si++;
                        }
                        io.serviceList.Add(sv);
                    }
                    if (io.module.diCh > 0)
                    {
                        // The DI service and its MemoryRegs are Discrete typed, one Boolean per
                        // channel; registerCount equals diCh.
                        sv = new CmdDebug("DI");
                        sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                        sv.useSharedMemory = false;//***Do not use shared memory
                        sv.registerType = RegType.Discrete;
                        sv.dataSize = 1;
                        sv.dataType = UseDataType.Boolean;
                        sv.registerCount = io.module.diCh;
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            MemoryReg tempRegDO = new MemoryReg("DI " + si.ToString("X"));
                            tempRegDO.regType = RegType.Discrete;
                            tempRegDO.RegCount = 1;
                            sv.memRegList.Add(tempRegDO);
                            si++;
                        }
                        io.serviceList.Add(sv);

                        //**READ DI High latch
                        sv = new CmdDebug("DI High Latch");
                        sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                        sv.useSharedMemory = false;//***Do not use shared memory
                        // The latch services are Coil typed, one Boolean per DI channel, unlike
                        // the Discrete DI service above.
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;//1:Boolean,2;Int16,4:Int32, 
                        sv.dataType = UseDataType.Boolean;
                        sv.registerCount = io.module.diCh;
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            MemoryReg tempRegDO = new MemoryReg("DI High Latch " + si.ToString("X"));
                            tempRegDO.regType = RegType.Coil;
                            tempRegDO.RegCount = 1;
                            sv.memRegList.Add(tempRegDO);
                            si++;
                        }
                        io.serviceList.Add(sv);

                        //**READ DI low latch
                        sv = new CmdDebug("DI Low Latch");
                        sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                        sv.useSharedMemory = false;//***Do not use shared memory
                        sv.registerType = RegType.Coil;
                        sv.dataSize = 1;//1:Boolean,2;Int16,4:Int32, 
                        sv.dataType = UseDataType.Boolean;
                        sv.registerCount = io.module.diCh;
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            MemoryReg tempRegDO = new MemoryReg("DI Low Latch " + si.ToString("X"));
                            tempRegDO.regType = RegType.Coil;
                            tempRegDO.RegCount = 1;
                            sv.memRegList.Add(tempRegDO);
                            si++;
                        }
                        io.serviceList.Add(sv);

                        // Counter services are per channel: each CmdDebug holds one MemoryReg, a
                        // UInt16 input register for the count or a Boolean coil for the clear. The
                        // CmdDebug name takes a decimal suffix and its MemoryReg a hex one, so for
                        // channel 10 they read "DI Counter 10" and "DI Counter A".
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            //**READ DI counter
                            sv = new CmdDebug("DI Counter " + si.ToString());
                            sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                            sv.useSharedMemory = false;
                            sv.registerType = RegType.Input;
                            sv.dataSize = 2;
                            sv.dataType = UseDataType.UInt16;
                            sv.registerCount = 1;
                            MemoryReg tempRegDOCnt = new MemoryReg("DI Counter " + si.ToString("X"));
                            tempRegDOCnt.regType = RegType.Input;
                            tempRegDOCnt.RegCount = 1;
                            sv.memRegList.Add(tempRegDOCnt);
                            io.serviceList.Add(sv);

                            //**Clear DI counter
                            sv = new CmdDebug("Clear DI Counter " + si.ToString());
                            sv.memRegList = new System.Collections.Generic.List<MemoryReg>();
                            sv.useSharedMemory = false;
                            sv.registerType = RegType.Coil;
                            sv.dataSize = 1;
                            sv.dataType = UseDataType.Boolean;
                            sv.registerCount = 1;
                            MemoryReg tempRegDOCnt2 = new MemoryReg("Clear DI Counter " + si.ToString("X"));
                            tempRegDOCnt2.regType = RegType.Coil;
                            tempRegDOCnt2.RegCount = 1;
                            sv.memRegList.Add(tempRegDOCnt2);
                            io.serviceList.Add(sv);

                            si++;
                        }
                    }
                    break;
                case "7021":
                case "7022":
                case "7024":
                case "7024R":
                case "7021P":
                case "7021A":
                case "7026":
                case "87022":
                case "87024":
                case "87024C":
                case "87024D":
                case "87024U":
                case "87026":
                case "87026P":
                case "87028C":
                case "87028U":
                case "87028V":
                case "87028V2":
                case "tDA1P1R1":
                case "Z2026":
                case "ZT-2026":
                    // The AO group adds no services; only moduleType and the return value change.
                    io.module.moduleType = -1;
                    isSupport = true;
                    //***AO features
                    si = 0;
                    while (si < io.module.aoCh)
                    {
                        si++;
                    }

                    break;

                case "87211":
                    io.module.moduleType = -1;
                    isSupport = true;
                    break;

                // An unknown ID returns false and adds nothing, but the ID split and INI load
                // above have already run and io.module.ID may have changed.
                default:
                    isSupport = false;
                    break;
            }
            return isSupport;
        }

        //for simulator
        public static Boolean LoadSupportServiceRegister(CIO io, List<string> serviceList, List<MemoryReg> DiscretRegs, List<MemoryReg> CoilRegs, List<MemoryReg> InputRegs, List<MemoryReg> HoldRegs)
        {
            Boolean isSupport = false;
            Int16 si = 0;

            string moduleID = io.module.ID;
            // Same "/" suffix handling as the other Load methods; aiCh is assigned after
            // LoadModuleINI.
            if (moduleID.IndexOf("/") >= 0)
            {
                string[] arrID = moduleID.Split('/');
                io.module.ID = arrID[0];
                Document.LoadModuleINI(io.module.ID, ref io);
                if (arrID[1] == "8Ch")
                    io.module.aiCh = 8;
                else if (arrID[1] == "16Ch")
                    io.module.aiCh = 16;
                else if (arrID[1] == "10Ch")
                    io.module.aiCh = 10;
                else if (arrID[1] == "20Ch")
                    io.module.aiCh = 20;               
            }
            else
                Document.LoadModuleINI(io.module.ID, ref io);
            switch (io.module.ID)
            {
                case "87082":
                case "7080":
                case "7080D":
                case "7080B":
                case "7080BD":
                case "87084":
                case "7084":
                case "7084B":
                case "87002":
                case "7002":
                case "tAD4P2C2":
                case "87013":
                case "87015":
                case "87015P":
                case "7015":
                case "7015P":
                case "87015T":
                case "87017":
                case "87017A5":
                case "87017D":
                case "87017E5":
                case "87017ML":
                case "87017R":
                case "87017RC":
                case "87017Z":
                case "87018":
                case "7018":
                case "7018R":
                case "7018BL":
                case "87018R":
                case "7018P":
                case "87018P":
                case "87019R":
                case "87019":
                case "87019P":
                case "7019R":
                case "87019Z":
                case "7019Z":
                case "87018Z":
                case "7018Z":
                case "7017":
                case "7017A5":
                case "7017C":
                case "7017F":
                case "7017FC":
                case "7017HL":
                case "7017R":
                case "7017RC":
                case "7017Z":
                case "tAD5":
                case "tAD8":
                case "tAD5C":
                case "tAD8C":
                case "tTH8":
                case "87005":
                case "7005":
                case "87016":
                case "7016":
                case "7016D":
                case "7016P":
                case "7016PD":
                case "7011":
                case "7011P":
                case "7011D":
                case "7011PD":
                case "7012":
                case "7012D":
                case "7012F":
                case "7012FD":
                case "7014":
                case "7014D":
                case "7013":
                case "7013D":
                case "7013P":
                case "7013PD":
                case "7033":
                case "7033D":
                case "7058":
                case "7058D":
                case "7059":
                case "7059D":
                case "87040":
                case "87046":
                case "87046W":
                case "87051":
                case "87052":
                case "87053":
                case "87053ML":
                case "87053A5":
                case "87053E5":
                case "87058":
                case "87059":
                case "7041":
                case "7041D":
                case "7051":
                case "7051D":
                case "7052":
                case "7052D":
                case "7053":
                case "7053D":
                case "87041":
                case "87037":
                case "87057P":
                case "87057":
                case "87061":
                case "87042":
                case "7043":
                case "7043D":
                case "7045":
                case "7045D":
                case "7042":
                case "7042D":
                case "7061":
                case "7061D":
                case "87064":
                case "87065":
                case "87066":
                case "87068":
                case "87069":
                case "7066":
                case "7066D":
                case "7067":
                case "7067D":
                case "87054":
                case "87055":
                case "87063":
                case "7055":
                case "7055D":
                case "7044":
                case "7044D":
                case "7050":
                case "7050A":
                case "7050AD":
                case "7050D":
                case "7065":
                case "7065A":
                case "7065AD":
                case "7065B":
                case "7065BD":
                case "7065D":
                case "7063":
                case "7063A":
                case "7063AD":
                case "7063B":
                case "7063BD":
                case "7063D":
                case "7060":
                case "7060D":
                case "2060":
                case "ZT-2060":
                case "tC8":
                case "tR5":
                case "tP3R3":
                case "tP8":
                case "tP4C4":
                case "tP4A4":
                case "tP2R2":
                case "tP2POR2":
                case "tP3POR3":
                case "7021":
                case "7022":
                case "7024":
                case "7024R":
                case "7021P":
                case "7021A":
                case "7026":
                case "87022":
                case "87024":
                case "87024C":
                case "87024D":
                case "87024U":
                case "87026":
                case "87026P":
                case "87028C":
                case "87028U":
                case "87028V":
                case "87028V2":
                case "tDA1P1R1":
                case "Z2026":
                case "ZT-2026":
                case "87211":
                    isSupport = true;
                    // Each AI channel becomes a 2-register input entry with a decimal name: aiCh 8
                    // adds "AI 0" to "AI 7".
                    if (io.module.aiCh > 0)
                    {
                        serviceList.Add("AI");
                        si = 0;
                        while (si < io.module.aiCh)
                        {
                            MemoryReg inRegAI = new MemoryReg("AI " + si.ToString());
                            inRegAI.regType = RegType.Input;
                            inRegAI.RegCount = 2;
                            InputRegs.Add(inRegAI);
                            si++;
                        }
                    }
                    if (io.module.diCh > 0)
                    {
                        serviceList.Add("DI");
                        ServiceCmd servicecmd = new ServiceCmd();
                        CmdDebug CMD_register = new CmdDebug("");
                        // GetCmdByName runs on a fresh CmdDebug. Only when it reports a match are
                        // the read command, DI count, size 1 and type 1 stored in servicecmd and
                        // one Discrete register added per DI channel.
                        if (GetCmdByName(io, ref CMD_register))
                        {
                            servicecmd.readCmd = CMD_register.cmd;
                            servicecmd.readRegCount = io.module.diCh;
                            servicecmd.readRegDataSize = 1;
                            servicecmd.readRegType = 1;
                            si = 0;
                            while (si < io.module.diCh)///***From Input status 0 to 7
                            {
                                MemoryReg inReg = new MemoryReg("DI " + si.ToString());
                                inReg.regType = RegType.Discrete;
                                inReg.RegCount = 1;
                                DiscretRegs.Add(inReg);
                                si++;
                            }
                        }
                        // The four DI service names are added whether or not the GetCmdByName
                        // match above succeeded.
                        serviceList.Add("DI High Latch");
                        serviceList.Add("DI Low Latch");
                        serviceList.Add("DI Counter");
                        serviceList.Add("Clear DI Counter");

                        // Per DI channel: one Discrete DI entry, two latch coils, a 2-register
                        // input counter and a clear coil. diCh 4 adds 4 Discrete, 12 Coil and 4
                        // Input entries here.
                        si = 0;
                        while (si < io.module.diCh)
                        {
                            MemoryReg inReg1 = new MemoryReg("DI " + si.ToString());
                            inReg1.regType = RegType.Discrete;
                            inReg1.RegCount = 1;
                            DiscretRegs.Add(inReg1);

                            MemoryReg inReg2 = new MemoryReg("DI High Latch " + si.ToString());
                            inReg2.regType = RegType.Coil;
                            inReg2.RegCount = 1;
                            CoilRegs.Add(inReg2);

                            MemoryReg inReg3 = new MemoryReg("DI Low Latch " + si.ToString());
                            inReg3.regType = RegType.Coil;
                            inReg3.RegCount = 1;
                            CoilRegs.Add(inReg3);

                            MemoryReg inReg6 = new MemoryReg("DI Counter " + si.ToString());
                            inReg6.regType = RegType.Input;
                            inReg6.RegCount = 2;
                            InputRegs.Add(inReg6);

                            MemoryReg inReg7 = new MemoryReg("Clear DI Counter " + si.ToString());
                            inReg7.regType = RegType.Coil;
                            inReg7.RegCount = 1;
                            CoilRegs.Add(inReg7);

                            si++;
                        }
                    }
                    if (io.module.doCh > 0)
                    {
                        serviceList.Add("DO Bit");
                        si = 0;
                        while (si < io.module.doCh)///***From DO channel 0 to 7
                        {
                            MemoryReg outReg = new MemoryReg("DO Bit " + si.ToString());
                            outReg.regType = RegType.Coil;
                            outReg.RegCount = 1;
                            CoilRegs.Add(outReg);
                            si++;
                        }
                    }
                    // Each AO channel becomes a 2-register holding entry named with a decimal
                    // suffix, e.g. "AO 0" and "AO 1" for aoCh 2.
                    if (io.module.aoCh > 0)
                    {
                        serviceList.Add("AO");
                        si = 0;
                        while (si < io.module.aoCh)
                        {
                            MemoryReg outReg = new MemoryReg("AO " + si.ToString());
                            outReg.regType = RegType.Holding;
                            outReg.RegCount = 2;
                            HoldRegs.Add(outReg);
                            si++;
                        }
                    }
                    // Counter/frequency channels take 4 registers each and are added to HoldRegs;
                    // the clear coils go to CoilRegs. cfCh 2 adds two 4-register entries and two
                    // coils.
                    if (io.module.cfCh > 0)
                    {
                        serviceList.Add("Counter/Frequency");
                        serviceList.Add("Clear Counter");
                        si = 0;
                        while (si < io.module.cfCh)
                        {
                            MemoryReg inReg = new MemoryReg("Counter/Frequency " + si.ToString());
                            inReg.regType = RegType.Input;
                            inReg.RegCount = 4;
                            HoldRegs.Add(inReg);

                            MemoryReg inReg2 = new MemoryReg("Clear Counter " + si.ToString());
                            inReg2.regType = RegType.Coil;
                            inReg2.RegCount = 1;
                            CoilRegs.Add(inReg2);

                            si++;
                        }
                    }
                    break;
            }
            return isSupport;
        }

        /// <summary>
        /// Writes the module-name request in one of three encodings. useProtocol below 1 gives
        /// ASCII "$AAM", 1 gives a space-separated hex string, and any higher value gives a
        /// ':'-prefixed compact hex string. For netAddress 0x12 the results are "$12M", "12 46 00"
        /// and ":124600".
        /// </summary>
        public static void GetModuleNameCmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = "$" + string.Format("{0:X2}", io.netAddress) + "M";
                p.cmd = cmd;
            }
            else
            {
                // The hex forms mask the address to its low byte, while the ASCII form prints the
                // whole value. X2 sets a minimum of two digits, so an address above 0xFF prints
                // three or more digits there.
                if (io.useProtocol == 1)
                    p.cmd = string.Format("{0:X2} 46 00", io.netAddress & 0xFF);
                else
                    p.cmd = string.Format(":{0:X2}4600", io.netAddress & 0xFF);
            }
        }
        /// <summary>
        /// Uses the same three encodings as GetModuleNameCmd with "F" and "46 20": address 5 gives
        /// "$05F", "05 46 20" or ":054620". The return value is 0 on every path.
        /// </summary>
        public static Int16 GetFirmwareCmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = "$" + string.Format("{0:X2}", io.netAddress) + "F";
                p.cmd = cmd;
            }
            else
            {
                if (io.useProtocol == 1)
                    p.cmd = string.Format("{0:X2} 46 20", io.netAddress & 0xFF);
                else
                    p.cmd = string.Format(":{0:X2}4620", io.netAddress & 0xFF);
            }
            return 0;
        }
        /// <summary>
        /// Builds the INI-pin query only for moduleType -1. For any other module type, p.cmd
        /// receives the string it was initialised with. The remote format has no placeholder, so it
        /// sends "$00I" whatever netAddress is.
        /// </summary>
        public static void GetINIPinCmd(CIO io, ref CmdDebug p)
        {
            string cmd = string.Empty;//command string
            if (io.module.moduleType == -1)
            {
                if (io.isRemote)
                    cmd = string.Format("$00I", io.netAddress);
                else
                    cmd = string.Format("${0:X2}I", io.netAddress);
            }
            p.cmd = cmd;
        }
        /// <summary>
        /// Ignores useProtocol and moduleType and always produces ASCII "$AA2"; address 0x0A gives
        /// "$0A2".
        /// </summary>
        public static void GetModuleConfigCmd(CIO io, ref CmdDebug p)
        {
            string cmd = string.Empty;//command string
            cmd = string.Format("${0:X2}2", io.netAddress);
            p.cmd = cmd;
        }
        //for remote IO only , Set module configurtion
        public static void SetModuleConfigCmd(CIO io, ref CmdDebug p)
        {
            if (io.module.moduleType == -1)///***Remote I/O module
            {
                p.cmd = OffLineIO.SearchOfflineCmd(io, "MODULE_CONFIG");
            }
        }
        /// <summary>
        /// Builds an enable request for every AI channel: a mask with one bit per channel, written
        /// in the width each module class expects. Example: aiCh 10 gives mask 0x3FF. At address 1
        /// that becomes "$01503FF" in ASCII, "01 46 26 03 FF" on protocol 1, or ":01462603FF" on
        /// higher values.
        /// </summary>
        public static void SetChannelStatusCmd(CIO io, ref CmdDebug p)
        {
            UInt32 iCh = 0;
            int idxAI;
            idxAI = 0;
            // C# uses only the low 5 bits of a shift count on uint, so an aiCh above 32 wraps and
            // sets low bits again. aiCh 0 leaves the mask at 0.
            while (idxAI < io.module.aiCh)
            {
                iCh = iCh | (0x01u << idxAI);
                idxAI++;
            }
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    // Width follows channel count: 9-15 channels and exactly 16 use 4 hex digits,
                    // more than 16 use 6, and up to 8 use 2.
                    if (io.module.aiCh > 8 && io.module.aiCh < 16)
                    {
                        if (io.module.ID == "7018Z" || io.module.ID == "87018Z")
                        {
                            // 7018Z and 87018Z with specialVer 1 use 3 digits, so aiCh 10 gives
                            // "$015" followed by "3FF" rather than "03FF".
                            if (io.module.specialVer == 1)
                            {
                                cmd = string.Format("${0:X2}5{1:X3}", io.netAddress, iCh);
                            }
                            else
                            {
                                cmd = string.Format("${0:X2}5{1:X4}", io.netAddress, iCh);
                            }
                        }
                        else
                        {
                            cmd = string.Format("${0:X2}5{1:X4}", io.netAddress, iCh);
                        }
                    }
                    else if (io.module.aiCh >= 16)
                    {
                        if (io.module.aiCh == 16)
                        {
                            cmd = string.Format("${0:X2}5{1:X4}", io.netAddress, iCh);
                        }
                        else
                        {
                            // aiCh 20 gives mask 0xFFFFF, printed as "0FFFFF".
                            cmd = string.Format("${0:X2}5{1:X6}", io.netAddress, iCh);
                        }
                    }
                    else
                        cmd = string.Format("${0:X2}5{1:X2}", io.netAddress, iCh);
                }
                else
                {
                    // The slot form puts "S" and the slot number before the "5". Address 1, slot 2
                    // and aiCh 8 give "$01S25FF"; above 8 channels it switches to 4 digits.
                    if (io.module.aiCh > 8)
                        cmd = string.Format("${0:X2}S{1}5{2:X4}", io.netAddress, io.slotLocate, iCh);
                    else
                        cmd = string.Format("${0:X2}S{1}5{2:X2}", io.netAddress, io.slotLocate, iCh);
                }
                p.cmd = cmd;
            }
            else
            {
                if (io.useProtocol == 1)
                {
                    // Mask bytes are sent high first. 9-15 channels send two bytes, 16 or more
                    // send four: aiCh 20 gives "00 0F FF FF" after "46 26".
                    if (io.module.aiCh > 8 && io.module.aiCh < 16)
                        p.cmd = string.Format("{0:X2}", io.netAddress) + " 46 26 " + string.Format("{0:X2} {1:X2}", ((iCh >> 8) & 0xFF), (iCh & 0xFF));
                    else if (io.module.aiCh >= 16)
                        p.cmd = string.Format("{0:X2}", io.netAddress) + " 46 26 " + string.Format("{0:X2} {1:X2} {2:X2} {3:X2}", ((iCh >> 24) & 0xFF), ((iCh >> 16) & 0xFF), ((iCh >> 8) & 0xFF), (iCh & 0xFF));
                    else
                        p.cmd = string.Format("{0:X2}", io.netAddress) + " 46 26 " + string.Format("{0:X2}", (iCh & 0xFF));
                }
                else
                {
                    // Same byte order as the spaced form, written with no separators after the ':'
                    // and address.
                    if (io.module.aiCh > 8 && io.module.aiCh < 16)
                        p.cmd = string.Format(":{0:X2}", io.netAddress) + "4626" + string.Format("{0:X2}{1:X2}", ((iCh >> 8) & 0xFF), (iCh & 0xFF));
                    else if (io.module.aiCh >= 16)
                        p.cmd = string.Format(":{0:X2}", io.netAddress) + "4626" + string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", ((iCh >> 24) & 0xFF), ((iCh >> 16) & 0xFF), ((iCh >> 8) & 0xFF), (iCh & 0xFF));
                    else
                        p.cmd = string.Format(":{0:X2}", io.netAddress) + "4626" + string.Format("{0:X2}", (iCh & 0xFF));
                }
            }
        }
        //for remote IO only, Get module channel setting
        public static void GetChannelStatusCmd(CIO io, ref CmdDebug p)
        {
            // The ASCII query is "$AA3" for 87016, "$AA6" for other remote modules, and
            // "$AAS{slot}6" in slot form.
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.ID == "87016")
                        cmd = string.Format("${0:X2}3", io.netAddress);
                    else
                        cmd = string.Format("${0:X2}6", io.netAddress);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1:X1}6", io.netAddress, io.slotLocate);
                }

                p.cmd = cmd;
            }
            else
            {
                // Protocol 1 gives "AA 46 25"; higher values give ":AA4625".
                if (io.useProtocol == 1)
                    p.cmd = string.Format("{0:X2}", io.netAddress) + " 46 25";
                else
                    p.cmd = string.Format(":{0:X2}", io.netAddress) + "4625";
            }
        }
        /// <summary>
        /// Builds a single-channel AI read; chIndex -1 is passed to ReadAI_ALLCmd on any protocol.
        /// The ASCII channel field width follows aiCh: 3 to 16 channels take one hex digit ("#02A"
        /// for channel 10 at address 2), and more than 16 take two ("#020A"). On Modbus one
        /// register is read at address chIndex with ModUtil.readAIRegisters.
        /// </summary>
        public static void ReadAICmd(CIO io, ref CmdDebug p, Int16 chIndex)//Byte chIndex)
        {
            if (chIndex == -1)//***Read AI: the module's whole AI reading
                ReadAI_ALLCmd(io, ref p);
            else if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.aiCh > 2 && io.module.aiCh <= 16)
                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex);
                    else if (io.module.aiCh > 16)
                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X2}", chIndex);
                    else//***2 channels or 1 channel
                    {
                        if (io.module.ID.IndexOf("87016")>=0)
                            cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex);
                        else
                        {
                            if (io.module.ID == "7016" || io.module.ID == "7016P")
                            {
                                if (chIndex == -1)//***Read AI
                                    cmd = "#" + string.Format("{0:X2}", io.netAddress);
                                else
                                    cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex);
                            }
                            else//***1 channel
                            {
                                cmd = "#" + string.Format("{0:X2}", io.netAddress);
                            }
                        }
                    }
                }
                else
                {
                    // Slot form is "#AAS{slot}C{ch}": address 1, slot 3 and channel 2 give
                    // "#01S3C2".
                    cmd = "#" + string.Format("{0:X2}S{1:X1}C{2:X1}", io.netAddress, io.slotLocate, chIndex);
                }
                p.cmd = cmd;
            }
            else
            {
                // For a non-negative chIndex the ushort cast keeps the value, so channel 5 reads
                // register 5.
                ModUtil.toModReadRegistersCmd(io, ref p, ModUtil.readAIRegisters, (ushort)chIndex, 1);
            }
        }
        /// <summary>
        /// ASCII text is "#AA", or "#AAS{slot}" in slot form. Modbus reads aiCh registers starting
        /// at 0, one per channel.
        /// </summary>
        public static void ReadAI_ALLCmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = "#" + string.Format("{0:X2}", io.netAddress);
                }
                else
                {
                    cmd = "#" + string.Format("{0:X2}S{1:X1}", io.netAddress, io.slotLocate);
                }
                p.cmd = cmd;
            }
            else
            {
                ModUtil.toModReadRegistersCmd(io, ref p, ModUtil.readAIRegisters, 0, io.module.aiCh);
            }
        }
        /// <summary>
        /// Builds the same "$AA3" text GetChannelStatusCmd uses for 87016, or "$AAS{slot}3" in slot
        /// form. On Modbus it reads one register at address 128 with ModUtil.readAIRegisters.
        /// </summary>
        public static void GetCJCTemperatureCmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string

                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}3", io.netAddress);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1:X1}3", io.netAddress, io.slotLocate);
                }
                p.cmd = cmd;
            }
            else
            {
                ModUtil.toModReadRegistersCmd(io, ref p, ModUtil.readAIRegisters, 128, 1);
            }
        }
        //Set excitation for 16 channels module
        public static void Set16_ExcitationAOCmd(CIO io, ref CmdDebug p)
        {
            float aovalue = 0;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    string cmd = string.Empty;//command string
                    if (io.module.moduleType == -1)
                    {
                        if (aovalue >= 0)
                            cmd = string.Format("${0:X2}S+{1:F3}", io.netAddress, aovalue);
                        else
                            cmd = string.Format("${0:X2}S{1:F3}", io.netAddress, aovalue);
                    }
                    else
                    {
                        if (aovalue >= 0)
                            cmd = string.Format("${0:X2}S{1}S+{2:F3}", io.netAddress, io.slotLocate, aovalue);
                        else
                            cmd = string.Format("${0:X2}S{1}S{2:F3}", io.netAddress, io.slotLocate, aovalue);
                    }
                    p.cmd = cmd;
                    break;
                case 1:
                    break;
                case 3:
                    break;
            }
        }
        //Write Do all
        public static void WriteDOCmd(CIO io, ref CmdDebug p)
        {
            UInt32 val = 0;
            Int16 RespByte;
            // RespByte is the byte count DIOProtocol.toByte returns for doCh. It sizes the coil
            // buffer in the Modbus branch.
            RespByte = DIOProtocol.toByte(io.module.doCh);
            if (io.module.aiCh > 0 || io.module.aoCh > 0 || io.module.cfCh > 0)
            {
                SetAI_DOOutputCmd(io, ref p);
            }
            else
            {
                if (io.useProtocol < 1)
                {
                    string cmd = string.Empty;//command string

                    if (io.module.moduleType == -1)
                    {
                        if (io.module.doCh <= 4)
                            cmd = string.Format("@{0:X2}{1:X1}", io.netAddress, val);
                        else if (io.module.doCh > 4 && io.module.doCh <= 8)
                            cmd = string.Format("@{0:X2}{1:X2}", io.netAddress, val);
                        else if (io.module.doCh > 8 && io.module.doCh <= 16)
                            cmd = string.Format("@{0:X2}{1:X4}", io.netAddress, val);
                        else if (io.module.doCh > 16 && io.module.doCh <= 24)
                            cmd = string.Format("@{0:X2}{1:X6}", io.netAddress, val);
                        else
                            cmd = string.Format("@{0:X2}{1:X8}", io.netAddress, val);
                    }
                    else
                    {
                        // Slot form: up to 8 channels uses a '#' prefix and 2 digits masked to
                        // 0xFF, up to 16 uses '@' and 4 digits, and more uses '@' and 8 digits;
                        // the "00" before the value is fixed text.
                        if (io.module.doCh <= 8)
                            cmd = string.Format("#{0:X2}S{1}00{2:X2}", io.netAddress, io.slotLocate, ((val) & 0xFF));
                        else if (io.module.doCh > 8 && io.module.doCh <= 16)
                            cmd = string.Format("@{0:X2}S{1}00{2:X4}", io.netAddress, io.slotLocate, ((val) & 0xFFFF));
                        else
                            cmd = string.Format("@{0:X2}S{1}00{2:X8}", io.netAddress, io.slotLocate, val);
                    }
                    p.cmd = cmd;
                }
                else
                {
                    // A new Byte array is zero-filled, so the request writes every coil from 0 to
                    // doCh-1 as off.
                    Byte[] DataByte = new Byte[RespByte];
                    ModUtil.toModWriteCoilsCmd(io, ref p, 0x00, io.module.doCh, RespByte, DataByte);
                }
            }
        }
        //Write one DO bit
        public static void WriteDOBitCmd(CIO io, ref CmdDebug p, int chIndex)
        {
            int val = 1;
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (chIndex < 8)
                        cmd = string.Format("#{0:X2}A{1:X1}{2:X2}", io.netAddress, chIndex, val);
                    else if (chIndex >= 8 && chIndex < 16)
                        cmd = string.Format("#{0:X2}B{1:X1}{2:X2}", io.netAddress, chIndex - 8, val);
                    else if (chIndex >= 16 && chIndex < 24)
                        cmd = string.Format("#{0:X2}C{1:X1}{2:X2}", io.netAddress, chIndex - 16, val);
                    else if (chIndex >= 24 && chIndex < 32)
                        cmd = string.Format("#{0:X2}D{1:X1}{2:X2}", io.netAddress, chIndex - 24, val);
                    else if (chIndex >= 32)
                        cmd = string.Format("#{0:X2}SC{1:X3}{2:X1}", io.netAddress, chIndex, val);
                }
                else
                {
                    // Slot form depends on the combined DI and DO count. Up to 16 uses
                    // "#AAS{slot}1{ch}0{val}", and 17-32 uses "@AAS{slot}SC{ch:X2}0{val}". Above
                    // 32 no branch matches and p.cmd gets the string cmd was initialised with.
                    if (io.module.diCh + io.module.doCh <= 16)
                        cmd = string.Format("#{0:X2}S{1:X1}1{2:X1}0{3:X1}", io.netAddress, io.slotLocate, chIndex, val);
                    else if (io.module.diCh + io.module.doCh > 16 && io.module.diCh + io.module.doCh <= 32)
                        cmd = string.Format("@{0:X2}S{1:X1}SC{2:X2}0{3:X1}", io.netAddress, io.slotLocate, chIndex, val);
                }
                p.cmd = cmd;
            }
            else
            {
                if (val == 1)
                    ModUtil.toModWriteSingleCoilCmd(io, ref p, (ushort)chIndex, true);
                else
                    ModUtil.toModWriteSingleCoilCmd(io, ref p, (ushort)chIndex, false);
            }
        }
        //use AI digital output mode,all DO channels
        public static void SetAI_DOOutputCmd(CIO io, ref CmdDebug p)
        {
            Int16 val = 0;
            Int16 DataByte = 0;
            DataByte = DIOProtocol.toByte(io.module.doCh);
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("@{0:X2}DO{1:X2}", io.netAddress, val);
                        }
                        else
                        {
                            cmd = string.Format("@{0:X2}S{1}DO{2:X2}", io.netAddress, io.slotLocate, val);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = 0;
                    // The coils start at 0 for 7005, 7002 and 2002, and for IDs containing "026"
                    // (7026, 87026, 87026P, Z2026, ZT-2026). Every other ID starts at coil 32.
                    if (io.module.ID == "7005" || io.module.ID.IndexOf("026") >= 0 || io.module.ID == "7002" || io.module.ID=="2002")
                    {
                        StartAddr = 0x00;
                    }
                    else
                    {
                        StartAddr = 32;
                    }
                    Byte[] buffer = new Byte[DataByte];
                    ModUtil.toModWriteCoilsCmd(io, ref p, StartAddr, io.module.doCh, DataByte, buffer);
                    break;
            }
        }
        public static void ReadDOCmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.ID == "WDT03")
                        cmd = string.Format("${0:X2}6", io.netAddress);
                    else
                        cmd = string.Format("@{0:X2}", io.netAddress);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1}6", io.netAddress, io.slotLocate);
                }
                p.cmd = cmd;
            }
            else
            {
                ModUtil.toModReadCoilsCmd(io, ref p, ModUtil.readDOCoils, 0x00, io.module.doCh);//Read coils
            }
        }
        //for remote IO only, Read AI/DI channel(s)
        public static void ReadDICmd(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.ID == "WDT03")
                        cmd = string.Format("${0:X2}6", io.netAddress);
                    else if (io.module.ID == "87026P" || io.module.ID.IndexOf("026") >= 0)
                        cmd = string.Format("@{0:X2}DI", io.netAddress);
                    else
                        cmd = string.Format("@{0:X2}", io.netAddress);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1}6", io.netAddress, io.slotLocate);
                }
                p.cmd = cmd;
            }
            else
            {
                //DIx channels are start from 0x0020 
                if (io.module.ID.IndexOf("t") >= 0 || io.module.ID == "7024R")
                {
                    ModUtil.toModReadCoilsCmd(io, ref p, ModUtil.readDICoils, 32, io.module.diCh);//Read coils;
                }
                else
                {
                    //DIx and DOx are start from 0x0000 
                    ModUtil.toModReadCoilsCmd(io, ref p, ModUtil.readDICoils, 0x00, io.module.diCh);//Read coils;
                }
            }
        }
        //for remote IO only, Read the DI/DIO Count
        public static void ReadDICntCmd(CIO io, ref CmdDebug p, int chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.diCh <= 16)
                    {
                        if (io.module.aiCh > 0)
                        {
                            // Analog modules split two ways: these IDs take a per-channel
                            // "@AAREC{ch}", and other analog modules get "@AARE" with no channel.
                            // Modules without AI channels use "#AA{ch}".
                            if (io.module.ID == "87016" || io.module.ID == "87026P" || io.module.ID.IndexOf("026") >= 0 || io.module.ID.IndexOf("002") >= 0 || io.module.ID == "tAD4P2C2")//87026P in analog input mode
                                cmd = string.Format("@{0:X2}REC{1:X1}", io.netAddress, chIndex);
                            else
                                cmd = string.Format("@{0:X2}RE", io.netAddress);
                        }
                        else
                            cmd = string.Format("#{0:X2}{1:X1}", io.netAddress, chIndex);
                    }
                    else
                    {
                        // Above 16 DI channels the channel takes two hex digits: channel 20 at
                        // address 1 gives "#0114".
                        cmd = string.Format("#{0:X2}{1:X2}", io.netAddress, chIndex);
                    }
                }
                else
                {
                    if (io.module.diCh <= 16)
                    {
                        // Slot form "#AAS{slot}C{ch}", one hex digit up to 16 DI channels and two
                        // above.
                        cmd = string.Format("#{0:X2}S{1}C{2:X1}", io.netAddress, io.slotLocate, chIndex);
                    }
                    else
                    {
                        cmd = string.Format("#{0:X2}S{1}C{2:X2}", io.netAddress, io.slotLocate, chIndex);
                    }
                }
                p.cmd = cmd;
            }
            else
            {
                //DIOs channels are start from 0
                UInt16 StartAddr = 0;
                // Order matters. Any module with AI channels, except Z2026, takes this branch, so
                // 7026, ZT-2026 and 7024R reach the next branch only when aiCh is 0. Analog
                // modules other than 7002 and tAD4P2C2 read register 96 whatever chIndex is.
                if (io.module.aiCh > 0 && io.module.ID != "Z2026")
                {
                    if (io.module.ID == "7002")
                        StartAddr = (UInt16)(96 + chIndex);
                    else if (io.module.ID == "tAD4P2C2")
                        StartAddr = (UInt16)(128 + chIndex);
                    else
                        StartAddr = 96;
                    ModUtil.toModReadRegistersCmd(io, ref p, 0x03, StartAddr, 1);
                }
                else if (io.module.ID == "Z2026" || io.module.ID == "7024R" || io.module.ID == "ZT-2026" || io.module.ID == "7026")
                {
                    // IDs containing "26" use two registers per channel: channel 3 starts at 128 +
                    // 6 = 134. 7024R starts at 128 + channel, and both read 2 registers.
                    if (io.module.ID.IndexOf("26") >= 0)
                        StartAddr = (UInt16)((chIndex) * 2 + 128);
                    else
                        StartAddr = (UInt16)(chIndex + 128);
                    ModUtil.toModReadRegistersCmd(io, ref p, 0x03, StartAddr, 2);
                }
                else
                {
                    // Pure DIO modules read the count from the input register numbered as the
                    // channel, with function 0x04.
                    StartAddr = (UInt16)(chIndex);
                    ModUtil.toModReadRegistersCmd(io, ref p, 0x04, StartAddr, 1);
                }
            }
        }
        //for remote IO only, Clear the DI/DIO Count
        public static void ClearDICntCmd(CIO io, ref CmdDebug p, int chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.diCh <= 16)
                    {
                        if (io.module.aiCh > 0)
                        {
                            // These IDs clear one channel with "@AACEC{ch}"; other analog modules
                            // send "@AACE" with no channel.
                            if (io.module.ID == "87026P" || io.module.ID == "87016" || io.module.ID.IndexOf("026") >= 0 || io.module.ID.IndexOf("002") >= 0 || io.module.ID == "tAD4P2C2")//87026P in analog input mode
                            {
                                cmd = string.Format("@{0:X2}CEC{1:X1}", io.netAddress, chIndex);
                            }
                            else
                            {
                                cmd = string.Format("@{0:X2}CE", io.netAddress);
                            }
                        }
                        else
                            cmd = string.Format("${0:X2}C{1:X1}", io.netAddress, chIndex);
                    }
                    else
                    {
                        cmd = string.Format("${0:X2}C{1:X2}", io.netAddress, chIndex);
                    }
                }
                else
                {
                    if (io.module.diCh <= 16)
                    {
                        cmd = string.Format("${0:X2}S{1}C{2:X1}", io.netAddress, io.slotLocate, chIndex);
                    }
                    else
                    {
                        cmd = string.Format("${0:X2}S{1}C{2:X2}", io.netAddress, io.slotLocate, chIndex);
                    }
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = 0;
                // Modbus coil order: analog modules whose ID lacks "026" come first, 7002 at 512 +
                // channel and the rest at fixed 265. Then IDs containing "7026" (7026, 87026,
                // 87026P) use 512 and IDs containing "2026" (Z2026, ZT-2026) use 768. Pure DIO
                // modules use 512 + channel, so channel 4 clears coil 516.
                if (io.module.aiCh > 0 && io.module.ID.IndexOf("026") < 0)
                {
                    if (io.module.ID == "7002")
                        StartAddr = (UInt16)(512 + chIndex);
                    else
                        StartAddr = 265;
                }
                else if (io.module.ID.IndexOf("7026") >= 0)
                {
                    StartAddr = 512;
                }
                else if (io.module.ID.IndexOf("2026") >= 0)
                {
                    StartAddr = 768;
                }
                else
                {
                    //***DIO  channels
                    StartAddr = (UInt16)(512 + chIndex);
                }
                // The selected coil is written true in every case, so clearing is a single coil
                // write.
                ModUtil.toModWriteSingleCoilCmd(io, ref p, StartAddr, true);
            }
        }
        //for remote IO only, Read DI High/Low Latch
        public static void ReadDILatchCmd(CIO io, ref CmdDebug p, int HiLo)
        {
            UInt16 StartAddr = 0;
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}L{1}", io.netAddress, HiLo);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1}L{2}", io.netAddress, io.slotLocate, HiLo);
                }
                p.cmd = cmd;
            }
            else
            {
                if (HiLo == 0)
                {
                    StartAddr = 0x60;//Modbus DI LSB channels are start from 96

                }
                else
                {
                    StartAddr = 0x40;//Modbus DI MSB channels are start from 64

                }

                ModUtil.toModReadCoilsCmd(io, ref p, 0x01, StartAddr, io.module.diCh);//Read coils

            }
        }
        //for remote IO only, Clear DI High/Low Latch
        public static void ClearDILatch(CIO io, ref CmdDebug p)
        {
            UInt16 StartAddr = 0x00;
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string

                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}C", io.netAddress);
                }
                else
                {
                    cmd = string.Format("${0:X2}S{1}C", io.netAddress, io.slotLocate);
                }
                p.cmd = cmd;
            }
            else
            {
                // 7065 and any module with AI or AO channels use coil 0x0107; the rest use 0x0100.
                if (io.module.ID == "7065" || io.module.aiCh > 0 || io.module.aoCh > 0)
                {
                    StartAddr = 0x0107;
                    // p.cmd gets a fixed request text here, and toModWriteSingleCoilCmd is then
                    // called with the same address 0x0107 and true.
                    p.cmd = string.Format("{0:X2}", io.netAddress) + " 05 01 07 FF 00";
                }
                else
                {
                    StartAddr = 0x0100;
                }
                ModUtil.toModWriteSingleCoilCmd(io, ref p, StartAddr, true);
            }
        }
        //for remote IO only, Write AO channel
        public static void Write_AOCmd(CIO io, ref CmdDebug p, Int16 chIndex)//Byte chIndex)
        {
            float aovalue = 0;
            Int16 val = 0;
            Int16 bitLen = 0;

            if (io.useProtocol < 1)
            {
                string tempH = string.Empty;
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    // Substring(0, 1) throws ArgumentOutOfRangeException when the ID is empty.
                    if (io.module.ID.Substring(0, 1) == "X")
                    {
                        string _str;
                        if (aovalue >= 0)
                            _str = string.Format("+{0:00.000}", aovalue);
                        else
                            _str = string.Format("{0:00.000}", aovalue).Trim();
                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + _str;
                    }
                    else
                    {
                        if (io.module.ID.IndexOf("7016") >= 0)

                        {
                            string _str;
                            if (aovalue >= 0)
                                _str = string.Format("+{0:00.000}", aovalue);
                            else
                                _str = string.Format("{0:00.000}", aovalue).Trim();
                            // 7016 IDs send no channel: address 1 gives "$017+00.000".
                            cmd = "$" + string.Format("{0:X2}", io.netAddress) + "7" + _str;
                        }
                        else
                        {
                            switch (io.module.aoCh)
                            {
                                case 4:

                                    // Z2024 builds tempH by bitLen and appends it after the
                                    // channel digit, giving "#012+00.000" for channel 2 at address
                                    // 1.
                                    if (io.module.ID == "Z2024")
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                break;
                                            case 2:
                                                tempH = string.Format("{0:X4}", val);
                                                break;
                                        }
                                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                    }
                                    else if (io.module.ID.IndexOf("7024C") >= 0 || io.module.ID.IndexOf("7024U") >= 0)
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));

                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                                break;
                                            case 2:
                                                //***Hex 0000-FFFF for 87024, others are 0000-FFF
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + string.Format("{0:X4}", (val&0xFFFF));
                                                break;
                                        }

                                    }
                                    else//accord with 87024/87028U
                                    {
                                        // Other 4-channel modules always use the signed 00.000
                                        // layout, whatever bitLen is.
                                        if (aovalue >= 0)
                                            tempH = string.Format("+{0:00.000}", aovalue);
                                        else
                                            tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}",chIndex) +
                                            tempH;
                                    }
                                    break;
                                case 2:
                                case 8:
                                    //87028:8 ch and 87028c:2 ch

                                    switch (bitLen)
                                    {
                                        case 0:
                                            // IDs containing "7028C" use a "+" prefix with no sign
                                            // test, so a negative value would print as "+-01.500".
                                            if (io.module.ID.IndexOf("7028C") >= 0)
                                            {
                                                tempH = string.Format("+{0:00.000}", aovalue);
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                            }
                                            else
                                            {
                                                // IDs containing "22", and 87026, send the value
                                                // without a sign: channel 0 at address 1 gives
                                                // "#01000.000".
                                                if (io.module.ID.IndexOf("22") >= 0 || io.module.ID == "87026")
                                                {
                                                    tempH = string.Format("{0:00.000}", aovalue);
                                                    cmd = "#" + string.Format("{0:X2}", io.netAddress) + 
                                                        string.Format("{0:X1}",chIndex) + tempH;
                                                }
                                                else
                                                {
                                                    if (aovalue >= 0)
                                                        tempH = string.Format("+{0:00.000}", aovalue);
                                                    else
                                                        tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                    cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + 
                                                        tempH;
                                                }
                                            }
                                            break;
                                        case 1:
                                            if (aovalue >= 0)
                                                tempH = string.Format("+{0:000.00}", aovalue);
                                            else
                                                tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                            cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + 
                                                tempH;
                                            break;
                                        case 2:
                                            //***Hex 0000-FFFF for 87028, others are 0000-FFF
                                            if (io.module.ID.IndexOf("22") >= 0 || io.module.ID == "87028C")
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                    string.Format("{0:X3}", (val&0xFFF));
                                            else
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                    string.Format("{0:X4}", (val&0xFFFF));
                                            break;
                                    }
                                    break;
                                case 1:
                                    //***From AO MD3
                                    if (io.module.ID.IndexOf("7021") >= 0)
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                //00.000
                                                tempH = string.Format("{0:00.000}", aovalue);
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + tempH;
                                                break;
                                            case 1:
                                                //+000.00
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + tempH;
                                                break;
                                            case 2:
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X3}", (val&0xFFF));
                                                break;
                                        }
                                    }
                                    else if (io.module.ID == "LC221" || io.module.ID == "tDA1P1R1")//from MV-008
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + tempH;
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + tempH;
                                                break;
                                            case 2:
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + string.Format("{0:X4}", val&0xFFFF);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Slot form uses the +000.00 layout: address 1, slot 2 and channel 3 give
                    // "#01S2C3+000.00".
                    if (aovalue >= 0)
                        tempH = string.Format("+{0:000.00}", aovalue);
                    else
                        tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));

                    cmd = string.Format("#{0:X2}S{1:X1}C{2:X1}{3}", io.netAddress, io.slotLocate, chIndex, tempH);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = 0;
                if (io.module.ID.IndexOf("7016") >= 0)
                {
                    StartAddr = 0x20;
                }
                else
                {
                    // For a non-negative chIndex, the UInt16 cast keeps channel n as register n.
                    StartAddr = (UInt16)chIndex;
                }
                // aovalue is scaled by 1000 and cast to Int16, so values from about -32.768 to
                // 32.767 fit. With aovalue fixed at 0 the request writes 0.
                ModUtil.toModWriteInt(io, ref p, StartAddr, (Int16)(aovalue * 1000));
            }
        }

        //for remote IO only, Write AO hex channel
        public static void Write_AOHexCmd(CIO io, ref CmdDebug p, Int16 chIndex)//Byte chIndex)
        {
            float aovalue = 0;
            Int16 val = 0;
            Int16 bitLen = 0;

            if (io.useProtocol < 1)
            {
                string tempH = string.Empty;
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    if (io.module.ID.Substring(0, 1) == "X")
                    {
                        string _str;
                        if (aovalue >= 0)
                            _str = string.Format("+{0:00.000}", aovalue);
                        else
                            _str = string.Format("{0:00.000}", aovalue).Trim();
                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + _str;
                    }
                    else
                    {
                        if (io.module.ID.IndexOf("7016") >= 0)

                        {
                            string _str;
                            if (aovalue >= 0)
                                _str = string.Format("+{0:00.000}", aovalue);
                            else
                                _str = string.Format("{0:00.000}", aovalue).Trim();
                            cmd = "$" + string.Format("{0:X2}", io.netAddress) + "7" + _str;
                        }
                        else
                        {
                            switch (io.module.aoCh)
                            {
                                case 4:

                                    if (io.module.ID == "Z2024")
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                break;
                                            case 2:
                                                tempH = string.Format("{0:X4}", val);
                                                break;
                                        }
                                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                    }
                                    else if (io.module.ID.IndexOf("7024C") >= 0 || io.module.ID.IndexOf("7024U") >= 0)
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));

                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                                break;
                                            case 2:
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + string.Format("{0:X4}", (val & 0xFFFF));
                                                break;
                                        }

                                    }
                                    else//accord with 87024/87028U
                                    {
                                        if (aovalue >= 0)
                                            tempH = string.Format("+{0:00.000}", aovalue);
                                        else
                                            tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                        cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                            tempH;
                                    }
                                    break;
                                case 2:
                                case 8:
                                    //87028:8 ch and 87028c:2 ch

                                    switch (bitLen)
                                    {
                                        case 0:
                                            if (io.module.ID.IndexOf("7028C") >= 0)
                                            {
                                                tempH = string.Format("+{0:00.000}", aovalue);
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) + tempH;
                                            }
                                            else
                                            {
                                                if (io.module.ID.IndexOf("22") >= 0 || io.module.ID == "87026")
                                                {
                                                    tempH = string.Format("{0:00.000}", aovalue);
                                                    cmd = "#" + string.Format("{0:X2}", io.netAddress) +
                                                        string.Format("{0:X1}", chIndex) + tempH;
                                                }
                                                else
                                                {
                                                    if (aovalue >= 0)
                                                        tempH = string.Format("+{0:00.000}", aovalue);
                                                    else
                                                        tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                    cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                        tempH;
                                                }
                                            }
                                            break;
                                        case 1:
                                            if (aovalue >= 0)
                                                tempH = string.Format("+{0:000.00}", aovalue);
                                            else
                                                tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                            cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                tempH;
                                            break;
                                        case 2:
                                            //***Hex 0000-FFFF for 87028, others are 0000-FFF
                                            if (io.module.ID.IndexOf("22") >= 0 || io.module.ID == "87028C")
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                    string.Format("{0:X3}", (val & 0xFFF));
                                            else
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex) +
                                                    string.Format("{0:X4}", (val & 0xFFFF));
                                            break;
                                    }
                                    break;
                                case 1:
                                    //***From AO MD3
                                    if (io.module.ID.IndexOf("7021") >= 0)
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                //00.000
                                                tempH = string.Format("{0:00.000}", aovalue);
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + tempH;
                                                break;
                                            case 1:
                                                //+000.00
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + tempH;
                                                break;
                                            case 2:
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X3}", (val & 0xFFF));
                                                break;
                                        }
                                    }
                                    else if (io.module.ID == "LC221" || io.module.ID == "tDA1P1R1")//from MV-008
                                    {
                                        switch (bitLen)
                                        {
                                            case 0:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:00.000}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:00.000}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + tempH;
                                                break;
                                            case 1:
                                                if (aovalue >= 0)
                                                    tempH = string.Format("+{0:000.00}", aovalue);
                                                else
                                                    tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + tempH;
                                                break;
                                            case 2:
                                                cmd = "#" + string.Format("{0:X2}", io.netAddress) + "0" + string.Format("{0:X4}", val & 0xFFFF);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (aovalue >= 0)
                        tempH = string.Format("+{0:000.00}", aovalue);
                    else
                        tempH = string.Format("-{0:000.00}", Math.Abs(aovalue));

                    cmd = string.Format("#{0:X2}S{1:X1}C{2:X1}{3}", io.netAddress, io.slotLocate, chIndex, tempH);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = 0;
                if (io.module.ID.IndexOf("7016") >= 0)
                {
                    StartAddr = 0x20;
                }
                else
                {
                    StartAddr = (UInt16)chIndex;
                }
                // For IDs containing "7016" the register is 0x20, so the excitation write from
                // GetCmdByName lands there even though it passes channel -1.
                ModUtil.toModWriteInt(io, ref p, StartAddr, val);
            }
        }
        //for remote IO only, Read AO channel or slot AO
        public static void Read_AOCmd(CIO io, ref CmdDebug p, Int16 chIndex)//Byte chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType < 0)
                {
                    //----::For 87022 by all channel
                    if (io.module.aiCh > 0 && io.module.ID != "87026P" && io.module.ID != "Z2026" && io.module.ID!="ZT-2026" && io.module.ID.Substring(0, 1) != "X")//M-87023,not include 87026P)
                    {
                        cmd = string.Format("${0:X2}6", io.netAddress);
                    }
                    else
                        //for 87024 by one channel
                    {
                        // Single-AO modules send no channel: "$AA80" for LC221 and tDA1P1R1,
                        // "$AA8" for the rest.
                        if (io.module.aoCh == 1)
                        {
                            if (io.module.ID == "LC221" || io.module.ID == "tDA1P1R1")
                                cmd = string.Format("${0:X2}80", io.netAddress);
                            else
                                cmd = string.Format("${0:X2}8", io.netAddress);
                        }
                        else
                            cmd = string.Format("${0:X2}8{1:X1}", io.netAddress, chIndex);
                    }
                }
                else
                {
                    // Slot form "$AAS{slot}C{ch}6"; address 1, slot 2 and channel 0 give
                    // "$01S2C06".
                    cmd = string.Format("${0:X2}S{1:X1}C{2:X1}6", io.netAddress, io.slotLocate, chIndex);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = 0;
                Int16 FunCode = ModUtil.readAORegisters;
                // On Modbus, modules with AI channels read register 0x20 whatever the channel is.
                // Pure AO modules read 0x40 + channel, so channel 2 reads 0x42.
                if (io.module.aiCh > 0)
                {
                    StartAddr = 0x20;
                }
                else
                {
                    StartAddr = (UInt16)(0x40 + chIndex);
                }
                ModUtil.toModReadRegistersCmd(io, ref p, FunCode, StartAddr, 1);
            }
        }
        //for remote IO only, Get Last AO
        public static void Read_LastAOCmd(CIO io, ref CmdDebug p, Int16 chIndex)//Byte chIndex)
        {
            p.cmdType = -1;
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType < 0)
                {
                    //for 87024 by one channel
                    if (io.module.aoCh == 1)
                    {
                        if (io.module.ID == "LC221" || io.module.ID == "tDA1P1R1")
                            cmd = string.Format("${0:X2}80", io.netAddress);
                        else
                            cmd = string.Format("${0:X2}6", io.netAddress);

                    }
                    else
                        cmd = string.Format("${0:X2}6{1:X1}", io.netAddress, chIndex);
                }
                p.cmd = cmd;
            }
            else//modbus
            {
                Int16 FunCode = ModUtil.readAORegisters;
                UInt16 StartAddr = (UInt16)(chIndex);
                ModUtil.toModReadRegistersCmd(io, ref p, FunCode, StartAddr, 1);
            }
        }
        /// <summary>
        /// Builds ASCII "~AA2" only; protocols 1 and above leave p.cmd as it was.
        /// </summary>
        public static void GetWDTTimer(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;

                cmd = string.Format("~{0:X2}2", io.netAddress);
                p.cmd = cmd;
            }
        }
        /// <summary>
        /// Builds a one-register read at 0x01E8 with function 0x03, whatever useProtocol is.
        /// </summary>
        public static void ModGetWDTTimer(CIO io, ref CmdDebug p)
        {
            UInt16 modRegAddr = 0x01E8;
            ModUtil.toModReadRegistersCmd(io, ref p, 0x03, modRegAddr, 1);
        }
        /// <summary>
        /// Builds a one-coil read at 0x0104 with function 0x01, whatever useProtocol is.
        /// </summary>
        public static void ModGetWDTEnableStatus(CIO io, ref CmdDebug p)
        {
            UInt16 modRegAddr = 0x0104;
            ModUtil.toModReadCoilsCmd(io,ref p,0x01,modRegAddr,1);
        }
        /// <summary>
        /// Builds ASCII "~AA0", or on Modbus a one-coil read at 0x010D. wdtStatus is not assigned
        /// here.
        /// </summary>
        public static void GetWDTStatus(CIO io, ref CmdDebug p, ref Boolean wdtStatus)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;

                cmd = string.Format("~{0:X2}0", io.netAddress);
                p.cmd = cmd;
            }
            else
            {
                UInt16 modRegAddr = 0x010D;
                ModUtil.toModReadCoilsCmd(io, ref p, 0x01, modRegAddr, 1);
            }
        }
        /// <summary>
        /// ASCII "~AA1". Modbus writes true to coil 0x010D, the same coil GetWDTStatus reads.
        /// </summary>
        public static void ResetWDT(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;

                cmd = string.Format("~{0:X2}1", io.netAddress);
                p.cmd = cmd;
            }
            else
            {
                UInt16 modRegAddr = 0x010D;
                ModUtil.toModWriteSingleCoilCmd(io, ref p, modRegAddr, true);
            }
        }
        /// <summary>
        /// "~**" carries no address. Protocols 1 and above leave p.cmd as it was.
        /// </summary>
        public static void HostOK(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;

                cmd = "~**";
                p.cmd = cmd;
            }
        }
        /// <summary>
        /// Duty is fixed at 50. ASCII builds "$AAC{ch}D{00.0}", so channel 0 at address 1 gives
        /// "$01C0D50.0". Protocols 1 and 3 write 50 * 10 = 500 to register 0x020C + channel. ASCII
        /// text is built only for moduleType -1.
        /// </summary>
        public static void SetPWMDuty(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            Single aovalue = 50;//Percentage
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("${0:X2}C{1:X1}D{2:00.0}", io.netAddress, chIndex, aovalue);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = (UInt16)(0x020c + chIndex);
                    ModUtil.toModWriteInt(io, ref p, StartAddr, (Int16)(aovalue * 10));
                    break;
            }
        }
        /// <summary>
        /// Reads back the register SetPWMDuty writes, 0x020C + channel, with function 0x03. ASCII
        /// "$AAC{ch}D" is built for moduleType -1; other module types get the string cmd was
        /// initialised with.
        /// </summary>
        public static void GetPWMDuty(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}C{1:X1}D", io.netAddress, chIndex);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = (UInt16)(0x020c + chIndex);
                ModUtil.toModReadRegistersCmd(io, ref p, 0x03, StartAddr, 1);
            }
        }
        /// <summary>
        /// Frequency is fixed at 1000 and printed as six decimal digits: "$01C0F001000" for channel
        /// 0. Protocols 1 and 3 write it as a long at 0x02E0 + 2 * channel, two registers per
        /// channel, so channel 1 starts at 0x02E2.
        /// </summary>
        public static void SetPWMFrequency(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            UInt32 aovalue = 1000;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("${0:X2}C{1:X1}F{2:000000}", io.netAddress, chIndex, aovalue);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = (UInt16)(0x02e0 + chIndex * 2);
                    ModUtil.toModWriteLong(io, ref p, StartAddr, aovalue);
                    break;
            }
        }
        /// <summary>
        /// Reads the two registers SetPWMFrequency writes, starting at 0x02E0 + 2 * channel; ASCII
        /// "$AAC{ch}F" for moduleType -1.
        /// </summary>
        public static void GetPWMFrequency(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}C{1:X1}F", io.netAddress, chIndex);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = (UInt16)(0x02e0 + chIndex * 2);
                ModUtil.toModReadRegistersCmd(io, ref p, 0x03, StartAddr, 2);
            }
        }
        /// <summary>
        /// Pulse count is fixed at 0 and printed as four hex digits: "$01C0P0000". Protocols 1 and
        /// 3 write its Int16 value to 0x0320 + channel.
        /// </summary>
        public static void SetPWMPulseCount(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            Int32 aovalue = 0;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("${0:X2}C{1:X1}P{2:X4}", io.netAddress, chIndex, aovalue);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = (UInt16)(0x0320 + chIndex);
                    ModUtil.toModWriteInt(io, ref p, StartAddr, (Int16)aovalue);
                    break;
            }
        }
        /// <summary>
        /// Reads one register at 0x0320 + channel, the address SetPWMPulseCount writes; ASCII
        /// "$AAC{ch}P" for moduleType -1.
        /// </summary>
        public static void GetPWMPulseCount(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("${0:X2}C{1:X1}P", io.netAddress, chIndex);
                }
                p.cmd = cmd;
            }
            else
            {
                UInt16 StartAddr = (UInt16)(0x0320 + chIndex);
                ModUtil.toModReadRegistersCmd(io, ref p, 0x03, StartAddr, 1);
            }
        }
        public static void SetPWMStart(CIO io, ref CmdDebug p, Int16 enStatus)
        {
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("@{0:X2}DO{1:X2}", io.netAddress, enStatus);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    //Func 0F
                    UInt16 StartAddr = 0x00;
                    //short switch flag
                    Int16 DataByte = 1;
                    Byte[] buffer = new Byte[DataByte];
                    buffer[0] = (Byte)enStatus;
                    ModUtil.toModWriteCoilsCmd(io, ref p, StartAddr, io.module.pwmCh, DataByte, buffer);
                    break;
            }
        }
        /// <summary>
        /// enSync is fixed at 1, so ASCII gives "$01Y1" at address 1 and Modbus writes true to coil
        /// 0x0121.
        /// </summary>
        public static void SyncPWMStart(CIO io, ref CmdDebug p)
        {
            Int16 enSync = 1;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("${0:X2}Y{1:X1}", io.netAddress, enSync);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = 0x0121;
                    if (enSync == 1)
                    {
                        ModUtil.toModWriteSingleCoilCmd(io, ref p, StartAddr, true);
                    }
                    else
                    {
                        ModUtil.toModWriteSingleCoilCmd(io, ref p, StartAddr, false);
                    }
                    break;
            }
        }
        public static void GetPWMDIOStatus(CIO io, ref CmdDebug p)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = string.Format("@{0:X2}DI", io.netAddress);
                }
                p.cmd = cmd;
            }
        }
        /// <summary>
        /// Reads pwmCh coils from 0 with ModUtil.readDOCoils, whatever useProtocol is.
        /// </summary>
        public static void GetPWMDO(CIO io, ref CmdDebug p)
        {
            UInt16 StartAddr = 0;
            ModUtil.toModReadCoilsCmd(io, ref p, ModUtil.readDOCoils, StartAddr, io.module.pwmCh);//Read coils
        }
        /// <summary>
        /// Reads pwmCh coils from 32 with function 0x01, the same start that ReadDICmd uses for
        /// lowercase-t IDs.
        /// </summary>
        public static void GetPWMDI(CIO io, ref CmdDebug p)
        {
            UInt16 StartAddr = 32;
            ModUtil.toModReadCoilsCmd(io, ref p, 0x01, StartAddr, io.module.pwmCh);//Read coils
        }

        //Set/Get LED functions
        public static void SetLEDDataCmd(CIO io, ref CmdDebug p, string ledStr)
        {
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    if (io.module.moduleType == -1)
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            if (io.module.ID == "7011")
                            {
                                cmd = string.Format("${0:X2}Z{1}", io.netAddress, ledStr);
                            }
                            else
                            {
                                cmd = string.Format("${0:X2}9{1}", io.netAddress, ledStr);
                            }
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = 0x01EF;
                    UInt16 len = Convert.ToUInt16(ledStr);
                    ModUtil.toModWriteInt(io, ref p, StartAddr, (Int16)len);
                    break;
            }
        }
        /// <summary>
        /// Sends the request and decodes DO states into dOVal and bitArr instead of only building
        /// text. It returns 0 on success and 0x0C for an ASCII reply not starting with '!'. On
        /// failure it passes through the nonzero code from IOAPI. Protocol values other than -1, 0,
        /// 1 and 3 return 0 without doing anything.
        /// </summary>
        public static Int16 GetMulti_AI_DOStatus(CIO io, ref CmdDebug p, ref Int16 dOVal, Byte[] bitArr)
        {
            Int16 retVal = 0;
            Int16 responseTime = 0;
            Int16 response = 0;
            Int16 retByte;
            p.cmdType = -1;
            retByte = DIOProtocol.toByte(io.module.doCh);
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    string cmd = string.Empty;//command string
                    string reply = string.Empty;//reply received
                    if (io.module.moduleType == -1)
                    {
                        cmd = string.Format("@{0:X2}DI", io.netAddress);//Read DI output
                    }
                    p.cmd = cmd;
                    retVal = IOAPI.doDCONCmd(io, p, ref response, cmd,
                        ref reply, ref responseTime);
                    if (retVal == 0)
                    {
                        p.responseTime = responseTime;
                        p.rec = reply;
                        // reply[0] throws IndexOutOfRangeException on an empty reply. Characters
                        // 3-4 hold the DO byte: "!0103" gives dOVal 3, which is passed with doCh
                        // to Protocol.toBinary to fill bitArr.
                        if (reply[0] == '!')
                        {
                            //***dOVal,4 channels only
                            dOVal = Convert.ToInt16(reply.Substring(3, 2), 16);
                            Protocol.toBinary((UInt32)dOVal, io.module.doCh, bitArr);
                            retVal = 0;
                        }
                        else
                            retVal = 0x0C;
                    }
                    break;
                case 1:
                case 3:
                    Int16 FunCode = ModUtil.readDOCoils;
                    // The quantity is doCh in two hex digits, so address 1 with 16 channels ends
                    // in "00 00 00 10".
                    p.cmd = string.Format("{0:X2} {1:X2} 00 00 00 {2:X2}", io.netAddress, FunCode, io.module.doCh);
                    Byte[] send = Protocol.ModbusStrToByte(p.cmd);
                    Byte[] recvData = new Byte[1024];
                    retVal = IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                    if (retVal == 0)
                    {
                        dOVal = 0;
                        // Data bytes from index 3 are combined low byte first: retByte 2 with
                        // bytes 0x0F and 0x01 gives 0x010F = 271. The sum is held in Int16, so a
                        // second byte of 0x80 or more makes dOVal negative.
                        for (int i = 0; i < retByte; i++)
                            dOVal += (Int16)(recvData[3 + i] << (i * 8));
                        Protocol.toBinary((UInt32)dOVal, io.module.doCh, bitArr);
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                        retVal = 0;
                    }
                    else
                    {
                        // On failure, the response time and whatever reply bytes arrived are still
                        // stored in p, and dOVal and bitArr stay unchanged.
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                    }
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Builds "#AA" for ASCII with moduleType -1. Protocols 1 and 3 build nothing.
        /// </summary>
        public static void Get_GPS_DataCmd(CIO io, ref CmdDebug p)
        {
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    string cmd = string.Empty;//command string
                    if (io.module.moduleType == -1)
                    {
                        cmd = string.Format("#{0:X2}", io.netAddress);
                    }
                    p.cmd = cmd;
                    break;
                case 1:
                    break;
                case 3:
                    break;
            }
        }

        /// <summary>
        /// Sends and decodes the AI alarm high and low states into HiCh/LoCh and their bit arrays.
        /// The ASCII reply carries both states in one message; on Modbus one or two reads are
        /// needed depending on the ID. The return value follows GetMulti_AI_DOStatus: 0, 0x0C for a
        /// bad ASCII reply, or the IOAPI code.
        /// </summary>
        public static Int16 GetAIAlarmON_HiLo(CIO io, ref CmdDebug p, Int16 chIndex, ref Int16 HiCh, ref Int16 LoCh, Byte[] HiBitArr, Byte[] LoBitArr)
        {
            Int16 retVal = 0;
            Int16 responseTime = 0;
            Int16 response = 0;
            p.cmdType = -1;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    string cmd = string.Empty;//command string
                    string reply = string.Empty;//reply received
                    if (io.module.moduleType == -1)
                    {
                        // chIndex -1 asks for every channel with "@AARAO"; any other value appends
                        // one hex channel digit.
                        if (chIndex == -1)
                            cmd = string.Format("@{0:X2}RAO", io.netAddress);
                        else
                            cmd = string.Format("@{0:X2}RAO{1:X1}", io.netAddress, chIndex);
                    }
                    p.cmd = cmd;
                    // Offline mode substitutes "!010000" without any exchange; it decodes to 0 for
                    // both HiCh and LoCh.
                    if (io.isOffline)
                    {
                        reply = "!010000";
                        retVal = 0;
                    }
                    else
                    {
                        retVal = IOAPI.doDCONCmd(io, p, ref response, p.cmd,
                            ref reply, ref responseTime);
                    }
                    if (retVal == 0)
                    {
                        p.responseTime = responseTime;
                        p.rec = reply;
                        // Characters 3-4 are the high state and 5-6 the low state: "!01030C" gives
                        // HiCh 3 and LoCh 12. Both are expanded over doCh bits.
                        if (reply[0] == '!')
                        {
                            HiCh = Convert.ToInt16(reply.Substring(3, 2), 16);
                            Protocol.toBinary((UInt32)HiCh, io.module.doCh, HiBitArr);
                            LoCh = Convert.ToInt16(reply.Substring(5, 2), 16);
                            Protocol.toBinary((UInt32)LoCh, io.module.doCh, LoBitArr);
                            retVal = 0;
                        }
                        else
                            retVal = 0x0C;
                    }
                    break;
                case 1:
                case 3:
                    Int16 FunCode = 0x01;
                    // Three Modbus layouts. IDs containing "002" or "7026", and tAD4P2C2, read low
                    // from coil 0x0120 and high from 0x0130. IDs containing "2026" read low from
                    // 0x02E0 and high from 0x02C0. Any other ID reads one register at 0x02C0 +
                    // chIndex that holds both bytes. Tests run in that order, so 87026P takes the
                    // first layout.
                    if (io.module.ID.IndexOf("002") >= 0 || io.module.ID.IndexOf("7026") >= 0 || io.module.ID == "tAD4P2C2")
                    {
                        FunCode = 0x01;
                        p.cmd = string.Format("{0:X2} {1:X2} 01 20 00 {2:X2}", io.netAddress, FunCode, io.module.doCh);

                        Byte[] send = Protocol.ModbusStrToByte(p.cmd);
                        Byte[] recvData = new Byte[1024];
                        retVal = IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                        if (retVal == 0)
                        {
                            LoCh = recvData[3];
                            Protocol.toBinary((UInt32)LoCh, io.module.doCh, LoBitArr);
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                            retVal = 0;
                        }
                        else
                        {
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                        }

                        p.cmd = string.Format("{0:X2} {1:X2} 01 30 00 {2:X2}", io.netAddress, FunCode, io.module.doCh);
                        send = Protocol.ModbusStrToByte(p.cmd);
                        recvData = new Byte[1024];
                        // retVal is ORed with the first result, so if the low read failed, HiCh is
                        // not updated even when this read succeeds and the method returns nonzero.
                        // p.cmd and p.rec end up describing this second exchange only.
                        retVal |= IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                        if (retVal == 0)
                        {
                            HiCh = recvData[3];
                            Protocol.toBinary((UInt32)HiCh, io.module.doCh, HiBitArr);
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                            retVal = 0;
                        }
                        else
                        {
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                        }
                    }
                    else if (io.module.ID.IndexOf("2026") >= 0)
                    {
                        FunCode = 0x01;
                        p.cmd = string.Format("{0:X2} {1:X2} 02 E0 00 {2:X2}", io.netAddress, FunCode, io.module.doCh);

                        Byte[] send = Protocol.ModbusStrToByte(p.cmd);
                        Byte[] recvData = new Byte[1024];
                        retVal = IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                        if (retVal == 0)
                        {
                            LoCh = recvData[3];
                            Protocol.toBinary((UInt32)LoCh, io.module.doCh, LoBitArr);
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                            retVal = 0;
                        }
                        else
                        {
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                        }

                        p.cmd = string.Format("{0:X2} {1:X2} 02 C0 00 {2:X2}", io.netAddress, FunCode, io.module.doCh);
                        send = Protocol.ModbusStrToByte(p.cmd);
                        recvData = new Byte[1024];
                        retVal |= IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                        if (retVal == 0)
                        {
                            HiCh = recvData[3];
                            Protocol.toBinary((UInt32)HiCh, io.module.doCh, HiBitArr);
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                            retVal = 0;
                        }
                        else
                        {
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                        }
                    }
                    else
                    {
                        FunCode = 0x03;
                        // The address is written as "02" plus one byte, so chIndex 3 gives "02
                        // C3". The high state comes from recvData[3] and the low from recvData[4],
                        // both expanded over aiCh bits.
                        p.cmd = string.Format("{0:X2} {1:X2} 02 {2:X2} 00 01", io.netAddress, FunCode, 0xC0 + chIndex);

                        Byte[] send = Protocol.ModbusStrToByte(p.cmd);
                        Byte[] recvData = new Byte[1024];
                        retVal = IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                        if (retVal == 0)
                        {
                            HiCh = recvData[3];
                            Protocol.toBinary((UInt32)HiCh, io.module.aiCh, HiBitArr);
                            LoCh = recvData[4];
                            Protocol.toBinary((UInt32)LoCh, io.module.aiCh, LoBitArr);
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                            retVal = 0;
                        }
                        else
                        {
                            p.responseTime = responseTime;
                            p.rec = Protocol.ModbusByteToStr(recvData, response);
                        }
                    }

                    break;
            }

            return retVal;
        }

        public static Int16 GetSimpleAI_AlarmStatus_DIO(CIO io, ref CmdDebug p, ref Int16 AlarmStatus, ref Int16 doVal, ref Int16 diVal)
        {
            Int16 retVal = 0;
            Int16 responseTime = 0;
            Int16 response = 0;
            p.cmdType = -1;
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    string cmd = string.Empty;//command string
                    string reply = string.Empty;//reply received
                    if (io.module.moduleType == -1)
                    {
                        cmd = string.Format("@{0:X2}DI", io.netAddress);
                    }
                    p.cmd = cmd;
                    // Slot-form or offline modules first get a substitute reply. 87002 and
                    // tAD4P2C2 get a fixed one; other IDs get one picked from the stored
                    // "SET_ALARM_STATUS" entry, by 'D' as its third character, or by 'M' or 'L'
                    // anywhere in it. A missing entry gives 0x0F.
                    if (io.slotLocate >= 0 || io.isOffline)
                    {
                        int idx = -1;
                        string value = string.Empty;
                        if (io.module.ID == "87002" || io.module.ID == "tAD4P2C2")
                        {
                            reply = "!0100000";
                            retVal = 0;
                        }
                        else
                        {
                            value = "SET_ALARM_STATUS";
                            string txt = OffLineIO.GetCmd(io.slotLocate, value, ref idx);
                            if (txt == string.Empty || idx < 0)
                                retVal = 0x0f;
                            else
                            {
                                string strTxt = Convert.ToChar(Convert.ToByte(txt.Substring(txt.Length - 3, 2), 16)).ToString();
                                if (txt.Substring(2, 1) == "D")
                                    reply = "!0100000";
                                else if (txt.IndexOf("M") >= 0)
                                    reply = "!0110000";
                                else if (txt.IndexOf("L") >= 0)
                                    reply = "!0120000";
                                retVal = 0;
                            }
                        }
                    }
                    // Online, the real exchange replaces both reply and retVal, so the lookup
                    // above only decides the result in offline mode.
                    if (!io.isOffline)
                    {
                        retVal = IOAPI.doDCONCmd(io, p, ref response, cmd, ref reply, ref responseTime);
                    }
                    if (retVal == 0)
                    {
                        p.responseTime = responseTime;
                        p.rec = reply;
                        if (reply[0] == '!')
                        {
                            // Character 3 is the alarm status as one hex digit, 4-5 the DO byte
                            // and 6-7 the DI byte: "!0110000" gives AlarmStatus 1, doVal 0 and
                            // diVal 0.
                            AlarmStatus = Convert.ToInt16(reply.Substring(3, 1), 16);
                            doVal = Convert.ToInt16(reply.Substring(4, 2), 16);
                            diVal = Convert.ToInt16(reply.Substring(6, 2), 16);
                            // For slot-form modules other than 87002 and tAD4P2C2, the decoded
                            // status is written back to the stored entry as one of three fixed
                            // texts, chosen by AlarmStatus 0, 1 or any other value.
                            if (io.slotLocate >= 0)
                            {
                                int idx = -1;
                                string value = string.Empty;
                                if (io.module.ID == "87002" || io.module.ID == "tAD4P2C2")
                                {
                                }
                                else
                                {
                                    value = "SET_ALARM_STATUS";
                                    string txt = OffLineIO.GetCmd(io.slotLocate, value, ref idx);
                                    if (AlarmStatus == 0)
                                        txt = "40DA21F";
                                    else if (AlarmStatus == 1)
                                        txt = "40EAM21F";
                                    else
                                        txt = "40EAL21F";
                                    string outTxt = OffLineIO.UpdateCmd(io, io.netAddress, io.slotLocate, ref idx, value, txt);
                                }

                                retVal = 0;
                            }
                            retVal = 0;
                        }
                        else
                            retVal = 0x0C;
                    }
                    break;
                case 1:
                case 3:
                    short FunCode1 = ModUtil.readDICoils;
                    // DI starts at coil 0x20 for the listed IDs and at 0 otherwise, and the DO
                    // read below uses the reverse pair. Only the first data byte is kept, so diVal
                    // and doVal cover at most eight channels each.
                    if (io.module.ID == "7002" || io.module.ID =="2002" || io.module.ID.IndexOf("026") >= 0 || io.module.ID == "tAD4P2C2" || io.module.ID=="XV308" || io.module.ID=="XV310")
                        p.cmd = string.Format("{0:X2} {1:X2} 00 20 00 {2:X2}", io.netAddress, FunCode1, io.module.diCh);
                    else
                        p.cmd = string.Format("{0:X2} {1:X2} 00 00 00 {2:X2}", io.netAddress, FunCode1, io.module.diCh);
                    Byte[] send = Protocol.ModbusStrToByte(p.cmd);
                    Byte[] recvData = new Byte[1024];
                    retVal = IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                    if (retVal == 0)
                    {
                        diVal = recvData[3];
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                        retVal = 0;
                    }
                    else
                    {
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                    }

                    short FunCode2 = ModUtil.readDOCoils;
                    if (io.module.ID == "7002" || io.module.ID == "2002" || io.module.ID.IndexOf("026") >= 0 || io.module.ID == "tAD4P2C2" || io.module.ID == "XV308" || io.module.ID == "XV310")
                        p.cmd = string.Format("{0:X2} {1:X2} 00 00 00 {2:X2}", io.netAddress, FunCode2, io.module.doCh);
                    else
                        p.cmd = string.Format("{0:X2} {1:X2} 00 20 00 {2:X2}", io.netAddress, FunCode2, io.module.doCh);
                    send = Protocol.ModbusStrToByte(p.cmd);
                    recvData = new Byte[1024];
                    // Results are ORed, so after any failed read the later reads no longer update
                    // their outputs and the method returns nonzero.
                    retVal |= IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                    if (retVal == 0)
                    {
                        doVal = recvData[3];
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                        retVal = 0;
                    }
                    else
                    {
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                    }

                    short FunCode = 0x01;
                    // Reads two coils at 0x0105. A data byte of 3 maps to AlarmStatus 2, and any
                    // other value is kept as is: 1 gives 1, 2 gives 2.
                    p.cmd = string.Format("{0:X2} {1:X2} 01 05 00 02", io.netAddress, FunCode);
                    send = Protocol.ModbusStrToByte(p.cmd);
                    recvData = new Byte[1024];
                    retVal |= IOAPI.doModbusCmd(io, p, (Int16)send.Length, send, ref response, recvData, ref responseTime);
                    if (retVal == 0)
                    {
                        if (recvData[3] == 3)
                            AlarmStatus = 2;
                        else
                            AlarmStatus = recvData[3];
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                        retVal = 0;
                    }
                    else
                    {
                        p.responseTime = responseTime;
                        p.rec = Protocol.ModbusByteToStr(recvData, response);
                    }
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// ASCII "#AA{ch}", or "#AAS{slot}C{ch}" in slot form. Modbus reads two input registers
        /// with function 0x04 at 2 * channel, so channel 3 starts at register 6.
        /// </summary>
        public static void GetCounter_Freq_CFCmd(CIO io, ref CmdDebug p,Int16 chIndex)
        {
            if (io.useProtocol < 1)
            {
                string cmd = string.Empty;//command string
                if (io.module.moduleType == -1)
                {
                    cmd = "#" + string.Format("{0:X2}", io.netAddress) + string.Format("{0:X1}", chIndex);
                }
                else
                {
                    cmd = "#" + string.Format("{0:X2}S{1:X1}C{2:X1}", io.netAddress, io.slotLocate, chIndex);
                }
                p.cmd = cmd;
            }
            else//***Modbus
            {
                UInt16 StartAddr = (UInt16)(chIndex * 2);
                ModUtil.toModReadRegistersCmd(io, ref p, 0x04, StartAddr, 2);
            }
        }

        /// <summary>
        /// ASCII "$AA6{ch}", or "$AAS{slot}C{ch}6" in slot form. On protocols 1 and 3 one coil is
        /// written true: 0x40 + channel for IDs containing "7088", 0x200 + channel for exactly
        /// "7084", and 0x84 + channel otherwise. 7084B and 87084 are not exactly "7084", so channel
        /// 1 clears coil 0x85 for them.
        /// </summary>
        public static void ClearCounter_CFCmd(CIO io, ref CmdDebug p, Int16 chIndex)
        {
            switch (io.useProtocol)
            {
                case -1:
                case 0:
                    {
                        string cmd = string.Empty;//command string
                        if (io.module.moduleType == -1)
                        {
                            cmd = string.Format("${0:X2}6{1:X1}", io.netAddress, chIndex);
                        }
                        else
                        {
                            cmd = string.Format("${0:X2}S{1:X1}C{2:X1}6", io.netAddress, io.slotLocate, chIndex);
                        }
                        p.cmd = cmd;
                    }
                    break;
                case 1:
                case 3:
                    UInt16 StartAddr = 0;
                    if (io.module.ID.IndexOf("7088") >= 0)
                        StartAddr = (UInt16)(0x40 + (Byte)chIndex);
                    else if (io.module.ID == "7084")
                    {
                        StartAddr = (UInt16)(0x200 + (Byte)chIndex);
                    }
                    else
                    {
                        StartAddr = (UInt16)(0x84 + (Byte)chIndex);
                    }
                    ModUtil.toModWriteSingleCoilCmd(io, ref p, StartAddr, true);
                    break;
            }

        }        
    }
}
