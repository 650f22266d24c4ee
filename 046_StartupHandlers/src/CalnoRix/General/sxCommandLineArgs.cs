using System;
using System.Collections.Generic;

namespace CalnoRix.General
{
    /// <summary>
    /// Command-line switches by name, without case: "/Name:value" (also "-Name:value") gives
    /// value, a bare "/Name" or "-Name" gives an empty string, and a name not given gives null.
    /// Arguments that are not switches (the program path, a URL) are skipped.
    /// </summary>
    public class sxCommandLineArgs
    {
        private readonly Dictionary<string, string> m_Switches = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public sxCommandLineArgs(string[] args)
        {
            if (args == null)
                return;

            foreach (string arg in args)
            {
                if (string.IsNullOrEmpty(arg) || arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                    continue;

                string body = arg.Substring(1);
                string value = string.Empty;
                int colon = body.IndexOf(':');
                if (colon >= 0)
                {
                    value = body.Substring(colon + 1).Trim('"');
                    body = body.Substring(0, colon);
                }
                if (body.Length == 0)
                    continue;

                // A switch given twice keeps its last value.
                m_Switches[body] = value;
            }
        }

        public string this[string name]
        {
            get
            {
                string value;
                return m_Switches.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}
