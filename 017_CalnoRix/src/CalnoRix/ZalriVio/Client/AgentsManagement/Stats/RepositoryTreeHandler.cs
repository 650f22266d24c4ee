/*
 * Serves repository tree requests over a service contract by passing the caller and the node types
 * to skip to the shared tree, turning the type array into a set first.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.Records;
using paClient.Code;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// A single handler instance takes concurrent calls without a synchronization context, so the
    /// tree it wraps is used from many threads.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RepositoryTreeHandler : IRepositoryTreeHandler
    {
        private readonly IRepositoryTree m_tree;
        public RepositoryTreeHandler(IRepositoryTree tree)
        {
            m_tree = tree;
        }

        public Dictionary<string, TreeItemInfo> GetTree(PrincipleContext user, ZalriVio.eEntityType[] nodeTypesToSkip)
        {
            return m_tree.GetTreeByUser(user, ZalriVio.EntityTypeSet.For(nodeTypesToSkip));
        }
    }
}
