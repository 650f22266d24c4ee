using System;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Holds when the cluster coordinator started. The value is the default DateTime until it is
    /// set.
    /// </summary>
    public class ClusterSignature
    {
        private DateTime coordinatoStarted;

        public ClusterSignature()
        {

        }
        /// <summary>
        /// The time at which the coordinater started.
        /// Should be initialized from cluster coordinator skim results.
        /// </summary>
        public DateTime CoordinatorStarted { get => coordinatoStarted; set => coordinatoStarted = value; }
    }
}
