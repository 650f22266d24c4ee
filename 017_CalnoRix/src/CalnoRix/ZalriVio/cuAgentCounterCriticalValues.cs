using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The machine disk and network counter values from which an agent reports a counter as critical.
    /// </summary>
    public class cuAgentCounterCriticalValues
    {
        [ConfigAttribute]
        public int MachineDiskReadTime { get; set; }

        [ConfigAttribute]
        public int MachineDiskWriteTime { get; set; }

        [ConfigAttribute]
        public int MachineNetRecieved { get; set; }

        [ConfigAttribute]
        public int MachineNetSent { get; set; }

        [ConfigAttribute]
        public int MachineNetTotal { get; set; }
    }
}
