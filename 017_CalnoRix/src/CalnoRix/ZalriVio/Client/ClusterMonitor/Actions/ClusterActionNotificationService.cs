/*
 * A WCF service that receives action results and hands each one to the notification provider's
 * StopTracking, which releases anyone waiting on that action.
 */
using System;
using System.Linq;
using System.ServiceModel;
using log4net;
using CalnoRix.ZalriVio.Nodes.Common.Messages;
using CalnoRix.TypeExtensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// One shared instance with Multiple concurrency means calls can run at the same time on this
    /// object, so the provider must handle concurrent StopTracking calls.
    /// </summary>
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Multiple,
        InstanceContextMode = InstanceContextMode.Single,
        AddressFilterMode = AddressFilterMode.Any,
        UseSynchronizationContext = false)]
    public class ClusterActionNotificationService : IClusterActionNotificationService
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(ClusterActionNotificationService));

        private readonly IClusterNotificationProvider _notificationProvider;

        public ClusterActionNotificationService(IClusterNotificationProvider notificationProvider)
        {
            _notificationProvider = notificationProvider;
        }

        public void ReceiveActionResult(ActionRequestEntry actionRequestEntry)
        {
            try
            {
                _notificationProvider.StopTracking(actionRequestEntry);
            }
            catch (Exception ex)
            {
                // The error is logged, then rethrown so the failure reaches the caller instead of
                // being swallowed.
                log.Error(ex.Message ?? "");
                throw;
            }
        }
    }

}
