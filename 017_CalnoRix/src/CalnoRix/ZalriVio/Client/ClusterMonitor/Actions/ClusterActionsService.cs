using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The node's actions service: starts the actions and passes the messages that other nodes
    /// send it to this node's action provider.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ClusterActionsService : IClusterActionsService
    {
        private readonly IClusterActionProvider _actionProvider;

        public ClusterActionsService(IClusterActionProvider actionProvider)
        {
            _actionProvider = actionProvider;
        }

        public ExecuteActionResponse[] StartActions(ExecuteActionRequest[] requests)
        {
            return _actionProvider.StartActions(requests);
        }

        public ExecuteActionResponse[] SendMessages(CreateMessageRequest requests)
        {
            return _actionProvider.SendMessages(requests);
        }
    }
}
