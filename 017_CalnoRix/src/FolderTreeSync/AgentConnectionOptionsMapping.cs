/*
 * Copies agent connection options one-to-one into the gRPC connection-options message, with no
 * conversion or validation of the values, and only in this direction.
 */
using ZalriVio.Communication.Grpc.v1;

namespace FolderTreeSync
{
    static class AgentConnectionOptionsMapping
    {
        /// <summary>
        /// Each property keeps its value and only names differ, as SuggestPOD and SuggestPODLimit
        /// become SuggestPod and SuggestPodLimit; an option not listed here is not set on the
        /// message.
        /// </summary>
        public static AgentConnectionOptionsMessage ToAgentConnectionOptionsMessage(this CalnoRix.ZalriVio.AgentsManagement.AgentConnectionOptions options)
        {
            return new AgentConnectionOptionsMessage()
            {
                ActiveMode = options.ActiveMode,
                EntityOnDemand = options.EntityOnDemand,
                ProcessDisabled = options.ProcessDisabled,
                Interval = options.Interval,
                LinuxInterval = options.LinuxInterval,
                Concurrency = options.Concurrency,
                SuggestPod = options.SuggestPOD,
                SuggestPodLimit = options.SuggestPODLimit,
                ConnectionsWarning = options.ConnectionsWarning,
                ConnectionsLimit = options.ConnectionsLimit,
                IsMspMode = options.IsMspMode,
                IsMsaMode = options.IsMsaMode,
                IsMonitorMgmtAllowed = options.IsMonitorMgmtAllowed
            };
        }
    }
}
