using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    public enum RegType { Discrete, Coil, Input, Holding }
    public enum UseDataType { Boolean, UInt16, UInt32 }

    //one command of the real-time command editor / simulator
    public class CmdDebug
    {
        public string cmdName;
        public string cmd = string.Empty;//command string sent
        public string rec = string.Empty;//reply received
        public Int16 responseTime, cmdType, dataSize, registerCount;
        public bool useSharedMemory;
        public RegType registerType;
        public UseDataType dataType;
        public List<MemoryReg> memRegList;
        public CmdDebug(string cmdName)
        {
            this.cmdName = cmdName;
        }
    }
    //one simulator register
    public class MemoryReg
    {
        public string regName;
        public RegType regType;
        public Int16 RegCount;
        public MemoryReg(string name)
        {
            regName = name;
        }
    }
    //the read command of a simulator service
    public class ServiceCmd
    {
        public string readCmd;
        public Int16 readRegCount, readRegDataSize, readRegType;
    }
}
