using System;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using log4net;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.AutoRemediation;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using System.Linq;
using System.Timers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    /// <summary>
    /// Responsible to manage the AutoRemediation 
    /// </summary>
    public class AutoRemediationBehavior : ClusterBehavior
    {        
        /// <summary>
        /// Seconds; used whenever the registry key or value is missing or cannot be read.
        /// </summary>
        private const int DEFAULT_INTERVAL = 60;
        /// <summary>
        /// Read under HKEY_USERS, the per-account hive of the NetworkService identity.
        /// </summary>
        private const string REGISTRY_PATH = "S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc\\AutoRemediation";
        private const string INTERVAL = "Interval Time (In Seconds)";            

        private readonly IClusterController _cluster;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly AutoRemediationManager _autoRemediationManager;

        private  int _intervalTime;

        private readonly Timer _timer;


        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AutoRemediationBehavior");

        /// <summary>
        /// Initiate a new  
        /// </summary>
        /// <param name="cluster"></param>
        /// <param name="monitorClientsComponent"></param>
        /// <param name="proxySettingsComponent"></param>
        /// <param name="adConnectionsComponent"></param>
        /// <param name="sharedCredentialsComponent"></param>
        public AutoRemediationBehavior(IClusterController cluster, IMonitorClientsComponent monitorClientsComponent, IProxySettingsComponent proxySettingsComponent,
                                IAdConnectionsComponent adConnectionsComponent, ISharedCredentialsComponent sharedCredentialsComponent)
        {
            _cluster = cluster;
            _monitorClientsComponent = monitorClientsComponent;  
            _autoRemediationManager = new AutoRemediationManager(proxySettingsComponent, adConnectionsComponent, sharedCredentialsComponent);
            _timer = new Timer();
        }

        /// <summary>
        /// Override: setting the conditions for starting this behavior instance. 
        /// </summary>        
        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            // Only the active coordinator runs auto remediation, so the checks are not repeated on
            // every node.
            return eNodePosition.ActiveCoordinator;
        }

        /// <summary>
        /// Override: reads the interval settings and prepares the timer
        /// </summary>
        protected override void OnStart()
        {
            GetAutoRemediationSettingsFromRegistry();

            // AutoReset is off and each run restarts the timer itself, so runs never overlap even
            // when one takes longer than the interval.
            _timer.AutoReset = false;
            // The registry value is in seconds; the timer needs milliseconds, e.g. 60 gives 60000.
            // A zero or negative value makes the timer throw here.
            _timer.Interval = _intervalTime * 1000;
            // OnStart subscribes the handler each time it runs, so it must run once per instance
            // or the handler fires more than once.
            _timer.Elapsed += _timer_Elapsed;
        }
 
        /// <summary>
        /// Getting auto remediation settings from registry HKEY_USERS hive.
        /// In case the registry is not exist, the default setting will be used.
        /// </summary>
        private void GetAutoRemediationSettingsFromRegistry()
        {
            try
            {
                using (RegistryKey registryKey = Registry.Users.OpenSubKey(REGISTRY_PATH))
                {
                    if (registryKey != null)
                    {
                        // The default applies only when the value is missing; a value that will
                        // not convert throws and is replaced by the default in the catch.
                        var intervalVal = registryKey.GetValue(INTERVAL, DEFAULT_INTERVAL);
                        _intervalTime = Convert.ToInt32(intervalVal);
                    }
                    else
                    {
                        _intervalTime = DEFAULT_INTERVAL;
                    }
                }
            }
            catch (Exception)
            {
                _intervalTime = DEFAULT_INTERVAL;
            }
        }
        

        /// <summary>
        /// Override: starts the timer
        /// </summary>
        protected override void OnEnterCluster()
        {
            _timer.Start();
        }

        /// <summary>
        /// The interval emelet function handler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RunAutoRemediation();
        }

        /// <summary>
        /// Run Auto Remediation  
        /// </summary>
        private void RunAutoRemediation()
        {
            _timer.Stop();

            var monitorClients = _monitorClientsComponent.Model;
            // With no configured monitor clients the pass is skipped, but the timer is still
            // rearmed.
            if (monitorClients == null || !monitorClients.Any())
            {
                _timer.Start();
                return;
            }

            var nodesCollection = new WcfDorveTiaClientCollection();

            // A failure on one client is logged and skipped, so the other clients are still
            // checked.
            foreach (MonitorClientModel client in monitorClients)
            {
                try
                {
                    //[SCOM-1971]
                    // The alert should be related to a specific Monitor server. 
                    // Thus, we won't add the monitors local node entry to the selected monitors list, and so, won't generate Auto Remediation alerts for the local monitor server.

                    if (client.ClientId.Equals(_cluster.Cluster.LocalNode.ID))
                    {
                        continue;
                    }

                    var createdManager = new WcfDorveTiaClientManager(client);

                        //[SCOM-2788]
                        // Only if the Monitor Client instance state is not Stopped - since auto remediation is only for running monitor services...
                        if (createdManager.State == eMonitorStatus.Stopped)
                        {
                        continue;
                        }

                    nodesCollection.Add(createdManager.ClientId, createdManager);                        
                }                
                catch (Exception ex)
                {
                    log.Error("Failed to add " + client.DomainFQDN + ":" + client.ServrFQDN + " to AutoRemediation collection."  ,ex);
                }
            }

            // Runs even when every client was skipped, with an empty collection.
            _autoRemediationManager.CheckIfAutoRemediationIsNeeded(nodesCollection);
            _timer.Start();
        }

        /// <summary>
        /// Override: stops the timer when the node exits the cluster
        /// </summary>
        protected override void OnExitCluster()
        {
            // OnEnterCluster restarts the timer, so the behavior can leave and rejoin the cluster.
            _timer.Stop();
        }
        
        /// <summary>
        /// Override: stops and disposes the timer
        /// </summary>
        protected override void OnStop()
        {
            _timer.Stop();
            // After disposal the timer cannot be restarted, so OnStop must come last.
            _timer.Dispose();
        }


    }
}
