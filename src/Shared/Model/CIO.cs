using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    //one I/O module as the program holds it
    public class CIO
    {
        public Int16 useProtocol;//-1,0:DCON, 1:Modbus RTU, 3:Modbus ASCII
        public Int16 netAddress;
        public CModule module = new CModule();
        public Int16 slotLocate = -1;//-1:not in a slot of the offline project
        public bool isOffline;
        public bool isRemote;
        public List<CmdDebug> serviceList = new List<CmdDebug>();
        //where the module is reached: the serial-to-Ethernet gateway's host and TCP port
        public string host = string.Empty;
        public Int32 port;
    }
    //the module type of a CIO, channel counts from the module INI
    public class CModule
    {
        public string ID = string.Empty;
        public Int16 aiCh, aoCh, diCh, doCh, cfCh, pwmCh;
        public Int16 moduleType;//-1:remote I/O module
        public Int16 specialVer;
    }
}
