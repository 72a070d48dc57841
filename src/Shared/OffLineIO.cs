using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    //the command texts stored in the offline project
    public static class OffLineIO
    {
        class OffLineCmd
        {
            public Int16 netAddress, slot;
            public string name, txt;
        }
        static List<OffLineCmd> cmdList = new List<OffLineCmd>();

        //the text stored for that slot and name with idx its entry, "" and idx -1 when none
        public static string GetCmd(Int16 slot, string name, ref int idx)
        {
            idx = cmdList.FindIndex(c => c.slot == slot && c.name == name);
            return idx < 0 ? string.Empty : cmdList[idx].txt;
        }
        //stores txt in entry idx, or in a new entry for that address, slot and name when idx is below 0
        public static string UpdateCmd(CIO io, Int16 netAddress, Int16 slot, ref int idx, string name, string txt)
        {
            if (idx < 0)
            {
                cmdList.Add(new OffLineCmd { netAddress = netAddress, slot = slot, name = name });
                idx = cmdList.Count - 1;
            }
            cmdList[idx].txt = txt;
            return cmdList[idx].txt;
        }
        public static string SearchOfflineCmd(CIO io, string name)
        {
            int idx = -1;
            return GetCmd(io.slotLocate, name, ref idx);
        }
    }
}
