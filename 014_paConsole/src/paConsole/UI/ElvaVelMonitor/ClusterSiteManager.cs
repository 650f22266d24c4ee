/*
 * Tracks one cluster site and keeps live counts for it: site monitor nodes reported by the current
 * master against monitor clients configured for the site, and connected data sources and agents
 * against configured ones. RefreshAsync runs the counting on a background thread, and the
 * _isLoading flag makes refresh skip a run that would overlap one in progress. Each result goes
 * through ApplicationRunner.RunOnMainThread to an Accept method, which stores the value in a
 * property and raises the matching changed event.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace paConsole.UI.ElvaVelMonitor
{
    public class ClusterSiteManager
    {
        #region Remote query

        /// <summary>
        /// Asks the monitor's data node service for records of the described resource, passing
        /// offset and page size through unchanged. Returns null when the client is null, when no
        /// response comes back or when the call throws, and callers treat null as no records.
        /// </summary>
        private ZalriVioRecordData[] GetMonitorsNodes( WcfDorveTiaClientManager monitorClient, ResourceDescriptor resource,
            int offset = 0, int pageSize = 0 )
        {
            if( monitorClient == null )
                return null;

            try
            {
                var response = monitorClient.DataNodeService.RemoteQuery( new RemoteQueryRequest
                {
                    ResourceDescriptor = resource, Offset = offset,
                    PageSize = pageSize,
                    Projection = null
                }, false );
                if( response != null )
                    return response.Result;
            }
            catch
            {
                return null;
            }

            return null;
        }

        #endregion

        #region Public Properties

        #region Name

        /// <summary>
        /// Name, Id and Description are set by the constructor or replaced together through
        /// SiteConfig, and Id decides which nodes, monitors and data sources every count matches.
        /// </summary>
        public string Name { get; private set; }

        #endregion

        #region Id

        public string Id { get; private set; }

        #endregion
        
        #region Description

        public string Description { get; private set; }

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// The manager must be non-null before Init or RefreshAsync runs, since every refresh
        /// reaches the engine and monitor lookups through it.
        /// </summary>
        public ClusterSiteManager(BelmeZoManager monitorMgr, string siteId, string siteName, string siteDescription )
        {
            _monitorMgr       = monitorMgr;
            Name        = siteName;
            Id          = siteId;
            Description = siteDescription;
        }

        public ClusterSiteManager(BelmeZoManager monitorMgr, ZalriVio.ConfigurationModels.Models.ClusterSites.ClusterSiteModel siteModel)
            :this(monitorMgr, siteModel.SiteId, siteModel.SiteName, siteModel.SiteDescription)
        {

        }

        /// <summary>
        /// Starts a refresh and returns without waiting, so results arrive later through the
        /// changed events.
        /// </summary>
        public void Init()
        {
            RefreshAsync();
        }

        /// <summary>
        /// Runs refresh on the thread pool, and the task ends once both counting steps have handed
        /// their results to the main-thread runner.
        /// </summary>
        public Task RefreshAsync()
        {
            return Task.Run( refresh);
        }

        #endregion

        #region Public

        #region NameChanged
        /// <summary>
        /// The changed events carry no data, and the string given to the raise helpers is not
        /// passed on, so handlers read the properties on the sender instead.
        /// </summary>
        public event EventHandler<EventArgs> NameChanged;

        private void onNameChanged( string name )
        {
            NameChanged?.Invoke( this, new EventArgs()
            {
            } );
        }
        #endregion

        #region AvailableMonitorsChanged
        public event EventHandler<EventArgs> AvailableMonitorsChanged;

        private void onAvailableMonitorsChanged( string value )
        {
            AvailableMonitorsChanged?.Invoke( this, new EventArgs()
            {
            } );
        }
        #endregion

        #region TotalDataSourcesChanged
        public event EventHandler<EventArgs> TotalDataSourcesChanged;

        private void onTotalDataSourcesChanged()
        {
            TotalDataSourcesChanged?.Invoke( this, EventArgs.Empty);
        }
        #endregion

        #region ConnectedInboundDataSourcesChanged
        public event EventHandler<EventArgs> ConnectedInboundDataSourcesChanged;
        private void onConnectedInboundDataSourcesChanged()
        {
            ConnectedInboundDataSourcesChanged?.Invoke( this, EventArgs.Empty);
        }
        #endregion

        #region ConnectedOutboundDataSourcesChanged
        public event EventHandler<EventArgs> ConnectedOutboundDataSourcesChanged;
        private void onConnectedOutboundDataSourcesChanged()
        {
            ConnectedOutboundDataSourcesChanged?.Invoke( this, EventArgs.Empty);
        }
        #endregion

        #region DescriptionChanged

        public event EventHandler<EventArgs> DescriptionChanged;

        private void onDescriptionChanged( string value )
        {
            DescriptionChanged?.Invoke( this, new EventArgs()
            {
            } );
        }
        #endregion

        #endregion
        
        #region Custom Public properties
        /// <summary>
        /// Holds matching nodes over configured monitors, for example 3 site-tagged nodes and 5
        /// configured monitors give "3/5".
        /// </summary>
        public string AvailableMonitors { get; private set; }

        public int TotalMonitorsInt { get; private set; }

        /// <summary>
        /// Runs on the main thread and sets both properties before the event fires, so handlers see
        /// a matching pair.
        /// </summary>
        private void AcceptNewAvailabeMonitors( int resultsSum, int totalMonitorsInt)
        {
            this.AvailableMonitors = $"{resultsSum}/{totalMonitorsInt}";
            this.TotalMonitorsInt  = totalMonitorsInt;
            onAvailableMonitorsChanged( AvailableMonitors );
        }

        /// <summary>
        /// The inbound text is connected inbound resources over configured data sources minus
        /// outbound-ready computers, and the outbound text is connected agents, capped at the
        /// outbound-ready computer count, over that count.
        /// </summary>
        public string ConnectedInboundDataSources { get; private set; }

        public string ConnectedOutboundDataSources { get; private set; }

        public int TotalDataSourcesInConfigInt { get; private set; }
        #endregion

        #region Custom Public Properties events

        /// <summary>
        /// Each Accept method stores its value before raising its event, and getDataSourcesPerSite
        /// queues all three in the order total, inbound, outbound.
        /// </summary>
        private void AcceptResourcesResult(int totalModelInfo)
        {
            this.TotalDataSourcesInConfigInt       = totalModelInfo;
            this.onTotalDataSourcesChanged();
        }

        private void AcceptInboundResult( int inboundReadyComputersCount, int inboundNotReadyComputersCount)
        {
            this.ConnectedInboundDataSources       = $"{inboundReadyComputersCount}/{inboundNotReadyComputersCount}";
            this.onConnectedInboundDataSourcesChanged();
        }

        private void AcceptOutboundResult( int outboundReadyComputersCount, int outboundNotReadyComputersCount)
        {
            this.ConnectedOutboundDataSources      = $"{outboundReadyComputersCount}/{outboundNotReadyComputersCount}";
            this.onConnectedOutboundDataSourcesChanged();
        }
        #endregion

        #region Private members

        /// <summary>
        /// Calls Equals on ClusterSite itself, so a monitor with a null ClusterSite throws here,
        /// and getResultsPerSite then reports 0/0.
        /// </summary>
        private bool isConnectedMonitor( MonitorClientModel monitor)
        {
            return monitor.ClusterSite.Equals( Id, StringComparison.InvariantCultureIgnoreCase );
        }

        private bool isRelevantDataSource( cuTreeItem dataSource )
        {
            return string.Equals( dataSource.SiteId, Id, StringComparison.OrdinalIgnoreCase );
        }

        private bool isRelevantRemoteComputer( cuComputerTreeItem dataSource )
        {
            return string.Equals( dataSource.SiteId, Id, StringComparison.OrdinalIgnoreCase );
        }

        private bool isOutboundReadyComputer( cuComputerTreeItem dataSource )
        {
            return dataSource.IsOutboundReadyComputer( _monitorMgr.paConsoleEngine.AgentSettingsComponent );
        }
        private void refresh()
        {
            // The barrier and the volatile field make this thread read the latest _isLoading
            // value. A refresh that finds it set returns at once, so a call made during a run is
            // dropped rather than queued.
            Thread.MemoryBarrier();
            if (!_isLoading)
            {

                _isLoading = true;
                try
                {

                    // Each step posts its own results, so listeners can get the monitor update
                    // before the data-source counts are computed.
                    getResultsPerSite();
                    getDataSourcesPerSite();
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }
        private void getResultsPerSite()
        {
            int resultsSum = 0;
            
            int totalMonitorsInt = 0 ;
            try
            {
                // Nodes come only from the current master monitor. With no master, no descriptor
                // or no client manager for its id, the node count stays 0 while the configured
                // total is still computed.
                var master = _monitorMgr.paConsoleEngine.MasterSvc;
                if( master != null )
                {
                    var masterId = master.CurrentMasterDescriptor;
                    if( masterId != null )
                    {
                        if( _monitorMgr.TryGetClientManager( 
                                masterId.MonitorId.ToString(),out var monitor ) )
                        {
                            var monitorNodes = GetMonitorsNodes( monitor,
                                new ResourceDescriptor
                                {
                                    IndexProperty = null,
                                    Key           = null,
                                    QueryType     = RecordsDBQueryType.Records,
                                    ResourceName  = "Nodes", Scheme = "Coordinator"
                                } );
                            if( monitorNodes != null )
                            {
                                foreach( var item in monitorNodes )
                                {
                                    // A node counts only when its SiteId property exists, holds a
                                    // string and matches Id ignoring case, so nodes without a site
                                    // tag are skipped.
                                    if( item.Properties[ "SiteId" ] != null &&
                                        item.Properties[ "SiteId" ].Value is string siteId &&
                                        siteId.Equals( Id, StringComparison.InvariantCultureIgnoreCase ) )
                                    {
                                        resultsSum++;
                                    }
                                }
                            }
                        }
                    }
                }
                totalMonitorsInt = _monitorMgr.paConsoleEngine.MonitorClientsComponent.Model.Count( isConnectedMonitor );
            }
            catch {
                // Any exception, from the master query or from the configuration count, reports
                // 0/0 rather than a partial result, and finally still posts it.
                totalMonitorsInt = resultsSum = 0;
            }
            finally
            {

                ApplicationRunner.RunOnMainThread( new Action<int, int>( AcceptNewAvailabeMonitors ), new object[] { resultsSum, totalMonitorsInt } );
            }
        }

        

        private void getDataSourcesPerSite()
        {
            int connectedInboundResourcesSum = 0;
            int connectedOutboundAgentsSum   = 0;
            int totalDataSourcesInConfig     = 0;
            int totalComputresByType         = 0;
            int totalComputesInt             = 0;
            
            try
            {
                // Adds up the live counters of every monitor the manager lists for this site. When
                // the lookup fails, both sums stay 0 and the configuration counts still run.
                if( _monitorMgr.TryGetMonitorsBySiteId( Id, out var monitors ) )
                    foreach( var monitor in monitors )
                    {
                        connectedInboundResourcesSum += monitor.ConnectedInboundResources;
                        connectedOutboundAgentsSum   += monitor.ConnectedOutboundAgents;
                    }

                var folderTreeContainer = _monitorMgr.paConsoleEngine.PublicConfiguration.PublicConfig.FolderTree;
                totalDataSourcesInConfig = folderTreeContainer.Computers.Values.Concat<cuTreeItem>(
                    folderTreeContainer.Hypervisors.Values ).Concat( folderTreeContainer.XDSites.Values )
                                                               .Concat( folderTreeContainer.NetScalerConnections.Values )
                                                               .Concat( folderTreeContainer.AwsConnections.Values )
                                                               .Concat( folderTreeContainer.AzureConnections.Values ).Count( isRelevantDataSource );
                totalComputresByType = folderTreeContainer.Computers.Values.Where( isRelevantRemoteComputer ).Count( isOutboundReadyComputer );
                // Example: 12 site data sources, 5 of them outbound-ready computers, give 7 as the
                // inbound total, and 4 connected inbound resources then show as "4/7".
                totalComputesInt = totalDataSourcesInConfig - totalComputresByType;
            }
            catch (Exception )
            {
                connectedInboundResourcesSum = 0;
                connectedOutboundAgentsSum = 0;
                totalDataSourcesInConfig = 0;
                totalComputesInt = 0;
                totalComputresByType = 0;
            }
            finally
            {
                ApplicationRunner.RunOnMainThread( new Action<int>( AcceptResourcesResult ), new object[] { totalDataSourcesInConfig } );
                ApplicationRunner.RunOnMainThread( new Action<int, int>( AcceptInboundResult ), new object[] { connectedInboundResourcesSum, totalComputesInt } );
                // The agent sum is capped at the outbound-ready count, so 7 connected agents
                // against 5 ready computers show as "5/5".
                ApplicationRunner.RunOnMainThread( new Action<int, int>( AcceptOutboundResult ), new object[] { Math.Min(connectedOutboundAgentsSum, totalComputresByType),  totalComputresByType } );
            }
        }

        #endregion

        /// <summary>
        /// Write-only, it replaces Name, Id and Description without raising NameChanged or
        /// DescriptionChanged, and the next refresh counts for the new Id.
        /// </summary>
        public ZalriVio.ConfigurationModels.Models.ClusterSites.ClusterSiteModel SiteConfig
        {
            set
            {
                this.Name = value.SiteName;
                this.Id = value.SiteId;
                this.Description = value.SiteDescription;
            }
        }

        private volatile bool _isLoading;
        private readonly BelmeZoManager _monitorMgr;
    }
}
