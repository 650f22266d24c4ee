using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigurationService
{
    /// <summary>
    /// The repository tree of the partitions assigned to this node: it takes the node's assignment
    /// changes and drops them all when the node stops monitoring.
    /// </summary>
    public interface IPartitionedRepositoryTreeADapter
    {
        void ApplyAssignmentChanges(List<AssignmentChangeEvent> changes);

        Task ClearAllAssignments();
    }
}
