/*
 * A subclass of paFolderTree that adds no members and passes the given adapter straight to the
 * base constructor.
 */
using CalnoRix.ZalriVio.Client.Records;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigurationService
{
    public class PartialRepositoryTree : paFolderTree
    {
        public PartialRepositoryTree(IRepositoryTreeAdapter adapter) : base(adapter)
        {
        }
    }
}
