using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// WCF contract of a node's "ActionArgumentService": resolves an action argument from a record
    /// that this monitor holds.
    /// </summary>
    [ServiceContract]
    public interface IActionArgumentService
    {
        [OperationContract]
        ArgumentResolverArgs GetActionArgument(ArgumentResolverArgs args);
    }
}
