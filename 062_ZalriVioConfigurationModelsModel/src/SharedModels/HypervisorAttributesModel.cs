/*
 * Immutable set of four integer limits, for hosts, total host sockets, total VMs and managed VMs,
 * fixed by the constructor and read back through get-only properties.
 */
namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public class HypervisorAttributesModel
    {
        /// <summary>
        /// Values are stored as given with no range checks, so zero or negative limits pass through
        /// unchanged.
        /// </summary>
        public HypervisorAttributesModel(
            int maxHostCount,
            int maxTotalHostSockets,
            int maxTotalVMCount,
            int maxManagedVMCount)
        {
            _maxHostCount = maxHostCount;
            _maxTotalHostSockets = maxTotalHostSockets;
            _maxTotalVMCount = maxTotalVMCount;
            _maxManagedVMCount = maxManagedVMCount;
        }

        public int MaxHostCount => _maxHostCount;
        public int MaxTotalHostSockets => _maxTotalHostSockets;
        public int MaxTotalVMCount => _maxTotalVMCount;
        public int MaxManagedVMCount => _maxManagedVMCount;

        private readonly int _maxHostCount;
        private readonly int _maxTotalHostSockets;
        private readonly int _maxTotalVMCount;
        private readonly int _maxManagedVMCount;
    }
}
