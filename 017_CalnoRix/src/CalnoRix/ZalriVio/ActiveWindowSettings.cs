using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
    public class ActiveWindowSettings
    {
        public bool EnableMonitoring { get; set; }

        public List<ActiveWindowRule> TitleRules { get; set; }
    }
}
