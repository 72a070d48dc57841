/*
 * Fills io.module's six channel counts from the matching section of the INI beside the assembly,
 * reading the file line by line and setting a flag at each section header to say whether its keys
 * belong to moduleID.
 */
using System;
using System.IO;

namespace LANNOTRA
{
    public static class Document
    {
        //the module INI that ships beside the assembly
        static readonly string moduleINI = Path.Combine(Path.GetDirectoryName(typeof(Document).Assembly.Location), "Module.ini");

        //reads section [moduleID] of the module INI into io.module's channel counts, a key that is absent is 0
        public static void LoadModuleINI(string moduleID, ref CIO io)
        {
            CModule m = io.module;
            // Zeroing first means a module whose section or keys are missing ends with zeros, not
            // with counts from an earlier load.
            m.aiCh = m.aoCh = m.diCh = m.doCh = m.cfCh = m.pwmCh = 0;
            bool inSection = false;
            foreach (string text in File.ReadAllLines(moduleINI))
            {
                string line = text.Trim();
                if (line.StartsWith("["))
                    inSection = line == "[" + moduleID + "]";
                else if (inSection && line.IndexOf('=') > 0)
                {
                    string[] kv = line.Split('=');
                    // "AI = 8" gives 8; a value that is not a decimal number throws, and a key
                    // repeated in the section keeps its last value.
                    Int16 n = Convert.ToInt16(kv[1].Trim());
                    switch (kv[0].Trim())
                    {
                        case "AI": m.aiCh = n; break;
                        case "AO": m.aoCh = n; break;
                        case "DI": m.diCh = n; break;
                        case "DO": m.doCh = n; break;
                        case "CF": m.cfCh = n; break;
                        case "PWM": m.pwmCh = n; break;
                    }
                }
            }
        }
    }
}
