/*
 * WCF contract returning tree items in a dictionary keyed by string for a user. It also takes an
 * array of entity types marked as node types to skip.
 */
using System.Collections.Generic;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    [ServiceContract]
    public interface IRepositoryTreeHandler
    {
        [OperationContract]
        Dictionary<string, TreeItemInfo> GetTree(PrincipleContext user, eEntityType[] nodeTypesToSkip);
    }
}
