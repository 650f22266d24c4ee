using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
    public class BrowserURLSettings
    {
        public bool EnableMonitoring { get; set; }

        public int Threshold { get; set; }

        public List<BrowserURLRule> URLRules { get; set; }
    }
}
