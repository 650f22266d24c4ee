using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using System;




namespace AppLoadTimeTracer
{
    /// <summary>
    /// For Loaded and Timeout events p is a millisecond value; in the core test it points to a
    /// string.
    /// </summary>
    public delegate void TracerEventDelegate(int ProcessID, int EventType, UIntPtr p);
    public delegate void TracerErrorDelegate(int ErrorCode, string Error);
}

namespace AppLoadTimeTracer
{
    /// <summary>
    /// What the tracer traces with: whether tracing is on, the rules, and this machine's own settings.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class LoadTimeFullConfig
    {
        [System.Runtime.Serialization.DataMember]
        public bool Enabled { get; set; }

        [System.Runtime.Serialization.DataMember]
        public LocalLoadTimeConfig LocalConfig { get; set; }

        /// <summary>
        /// The load-time rules to trace by, and the browser URL settings.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<AppLoadTimeRule> AllRules { get; set; }

        [System.Runtime.Serialization.DataMember]
        public BrowserURLSettings BrowserURLSettings { get; set; }
    }
}
