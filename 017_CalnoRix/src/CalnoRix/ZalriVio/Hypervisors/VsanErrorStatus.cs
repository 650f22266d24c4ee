using System;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// An agent's report of a vSAN error on a cluster of one of its hypervisor connections.
    /// </summary>
    [Serializable]
    public class VsanErrorStatus
    {
        public VMConnectionSettings ConnectionSettings { get; set; }

        public string ClusterName { get; set; }

        public string ErrorMessage { get; set; }
    }
}
