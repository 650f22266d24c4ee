using log4net;
using System.Reflection;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    /// <summary>
    /// Utility class for action forwarding across a group of monitors.
    /// This class contains static methods for convenience.
    /// </summary>
    public class ActionForwarder
    {
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolves the cluster controller if not resolved yet.
        /// </summary>
        public ActionForwarder()
        {
            // The controller is a static cache shared by all instances. It is filled lazily and
            // without synchronization, so concurrent callers may each resolve it, which is
            // harmless.
            if (m_ClusterController == null)
                m_ClusterController = ServiceDirector.TryGetService<IClusterController>();
        }

        /// <summary>
        /// Gets the local machine monitor ID.
        /// </summary>
        /// <returns></returns>
        public static string GetLocalMonitorID()
        {
            if (m_ClusterController == null)
                m_ClusterController = ServiceDirector.TryGetService<IClusterController>();
            // If TryGetService found no controller, this dereference throws
            // NullReferenceException.
            return m_ClusterController.Cluster.LocalNode.ID;
        }

        //Add this so ClusterMonitor.dll does not have dependency on Automation.dll
        static IClusterController m_ClusterController;
        /// <summary>
        /// Forwards an action invocation to a remote monitor
        /// </summary>
        /// <param name="monitorAddr">monitor address</param>
        /// <param name="args">action args</param>
        /// <param name="action">action instance</param>
        public static void ForwardAction(string monitorAddr, ActionArgs args, paAction action = null)
        {
            try
            {
                if (m_ClusterController == null)
                    m_ClusterController = ServiceDirector.TryGetService<IClusterController>();

                // A missing node or controller throws here and is only logged at Debug level.
                // Forwarding is therefore fire-and-forget, and failures are silent to the caller.
                IClient<IActionService> svcClient = m_ClusterController.Cluster.Nodes.GetNode(monitorAddr).GetOrCreateClient<IActionService>("ActionService", true);
                if (svcClient != null && svcClient.Proxy != null)
                {
                    IActionService svc = svcClient.Proxy;
                    if (svc != null)
                        if (action != null)
                            svc.AcceptRemoteActionsEx(args, action);
                        else
                            svc.AcceptRemoteActions(args);
                }
            }
            catch (System.Exception ex)
            {
                logger.Debug(ex);
            }
        }

        /// <summary>
        /// Forwards an action argumnent resolving operation to a remote monitor
        /// </summary>
        /// <param name="monitorAddr">monitor address</param>
        /// <param name="args">argument resolver args</param>
        /// <returns></returns>
        public static ArgumentResolverArgs ForwardActionArgument(string monitorAddr, ArgumentResolverArgs args)
        {
            // Unlike ForwardAction, this method has no try/catch, so resolution and remote call
            // failures reach the caller.
            if (m_ClusterController == null)
                m_ClusterController = ServiceDirector.TryGetService<IClusterController>();

            IClient<IActionArgumentService> svcClient = m_ClusterController.Cluster.Nodes.GetNode(monitorAddr).GetOrCreateClient<IActionArgumentService>("ActionArgumentService", true);
            if (svcClient != null && svcClient.Proxy != null)
            {
                IActionArgumentService svc = svcClient.Proxy;
                if (svc != null)
                {
                    args = svc.GetActionArgument(args);
                    return args;
                }
            }

            // Null means no usable proxy was available, which is distinct from a remote result.
            return null;
        }
    }
}
