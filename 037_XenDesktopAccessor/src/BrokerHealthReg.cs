/*
 * Holds exclusion lists for health components and hypervisors in two forms: plain string arrays,
 * and hash sets that look names up case-insensitively.
 */
using System;
namespace XenDesktopAccessor
{

    public class BrokerHealthReg
    {
        public string[] ExcludeHealthComponents { get; set; }
        public string[] ExcludeHypervisors { get; set; }
       
    }

    public class BrokerHealthRegDictionaries
    {
        public BrokerHealthRegDictionaries()
        {
            // InvariantCultureIgnoreCase makes "XD Broker Service" and "xd broker service" the
            // same entry, regardless of the machine's culture.
            ExcludeHealthComponents = new System.Collections.Generic.HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            ExcludeHypervisors = new System.Collections.Generic.HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        }
        public System.Collections.Generic.HashSet<string> ExcludeHealthComponents { get; set; }
        public System.Collections.Generic.HashSet<string> ExcludeHypervisors { get; set; }
    }
}
