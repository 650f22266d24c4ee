/*
 * Serves keys data over WCF by passing each keysId to the login-via-monitor manager's cache
 * lookup, logging and rethrowing any failure.
 */
using System;
using System.Linq;
using System.ServiceModel;
using CalnoRix.Services;
using ZalriVio.WebSocket;
using ZalriVio.WebSocket.Server;
using log4net;
using System.Reflection;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// One shared instance handles all calls in parallel and outside the synchronization context,
    /// so GetKeysData must allow concurrent callers.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class GetKeysService : IGetKeysService
    {
        static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public KeysData GetKeysData(string keysId)
        {
            try
            {
                return ServiceDirector.GetService<ILoginViaMonitorManager>().GetCachedKeysData(keysId);
            }
            catch (Exception e)
            {
                Logger.Error("Error while GetKeysData", e);
                // The rethrow keeps the original stack trace for the WCF caller.
                throw;
            }
        }
    }
}
