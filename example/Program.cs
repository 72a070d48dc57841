using System;
using System.Collections.Generic;
using LANNOTRA;

namespace Example
{
    //lists a module's commands with the command string each builds, then reads the module's status with its reader
    //dotnet run --project example -- <host> <port> <moduleID> <address> <useProtocol>
    class Program
    {
        static int Main(string[] args)
        {
            CIO io = new CIO();
            io.host = args[0];
            io.port = Convert.ToInt32(args[1]);
            io.module.ID = args[2];
            io.netAddress = Convert.ToInt16(args[3], 16);
            io.useProtocol = Convert.ToInt16(args[4]);
            List<string> cmdList = new List<string>();
            if (!CmdParser.LoadSupportCmdName(io, cmdList))
            {
                Console.WriteLine("Module {0} is not supported", args[2]);
                return 1;
            }
            foreach (string name in cmdList)
            {
                CmdDebug c = new CmdDebug(name);
                CmdParser.GetCmdByName(io, ref c);
                Console.WriteLine("{0,-26}{1}", name, c.cmd);
            }
            CmdDebug p = new CmdDebug("Status");
            Int16 ret;
            if (io.module.aiCh == 1)//the single-channel AI modules: alarm status, DO and DI
            {
                Int16 alarmStatus = 0, doVal = 0, diVal = 0;
                ret = CmdParser.GetSimpleAI_AlarmStatus_DIO(io, ref p, ref alarmStatus, ref doVal, ref diVal);
                Console.WriteLine("Status read {0}: alarm status {1}, DO {2:X2}, DI {3:X2}", ret == 0 ? "OK" : "failed (" + ret + ")", alarmStatus, doVal, diVal);
            }
            else//the others: DO and its bits
            {
                Int16 dOVal = 0;
                Byte[] bits = new Byte[io.module.doCh];
                ret = CmdParser.GetMulti_AI_DOStatus(io, ref p, ref dOVal, bits);
                Console.WriteLine("DO read {0}: DO {1:X2}, bits {2}", ret == 0 ? "OK" : "failed (" + ret + ")", dOVal, string.Join("", bits));
            }
            Console.WriteLine("Sent {0}, received {1} in {2} ms", p.cmd, p.rec, p.responseTime);
            return ret;
        }
    }
}
