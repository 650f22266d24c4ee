/*
 * Answers monitor status queries by reading records from the repository tree. GetDataSourceStatus
 * resolves one record by GUID and copies its name, state, error and last state change into a
 * reply. GetDataSourcesState walks the list returned by GetDataSources and counts the sources that
 * are up. Both methods recognise the same six record types: paMachineRecord,
 * paHypervisorConnection, paXDSiteConnection, paAwsConnection, paAzureConnection and
 * paNetScalerConnection. MonitorStatusComponent creates the service with a tree and cluster and
 * registers it on the local node.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using global::ZalriVio.ClusterMonitor.Shared.DataStructure;
    using log4net;
    using Records;
    using Records.AWS;
    using Records.Azure;
    using Records.NetScaler;
    using Records.XenDesktop;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class MonitorStatusService : IMonitorStatusService
    {
        private readonly IRepositoryTree _tree;
        private readonly MonitorCluster _cluster;
        /// <summary>
        /// Logger named after the service; GetDataSourcesState writes its failures here instead of
        /// passing them to the caller.
        /// </summary>
        private ILog _logger = LogManager.GetLogger(nameof(MonitorStatusService));

        /// <summary>
        /// Constructor used by MonitorStatusComponent; the tree is what both query methods read
        /// from.
        /// </summary>
        public MonitorStatusService(IRepositoryTree tree, MonitorCluster cluster)
        {
            this._tree = tree;
            this._cluster = cluster;
        }

        public MonitorStatusService()
        {
        }
        
        /// <summary>
        /// Looks the GUID up in the tree and fills the status from whichever of the six record
        /// types matches, tested in the order below. A record of any other type yields the
        /// constructor's empty status, with all strings null and DateTimeSince at the DateTime
        /// default.
        /// </summary>
        public DataSourceStatusInfoResponse GetDataSourceStatus(GetDataSourceStatusRequest request)
        {
            var dataSource = _tree.FindRecordByGuid(request.DataSourceGuid);
            // An unknown GUID is reported in Error only; Name, State and Since stay null, so
            // callers must check Error before reading the other fields.
            if (dataSource == null)
            {
                return new DataSourceStatusInfoResponse
                {
                    Status = new DataSourceStatusInfo
                    {
                        Error = "Item was not found"
                    }
                };
            }

            DataSourceStatusInfoResponse response = new DataSourceStatusInfoResponse();
            // Machines keep their state in eState and their error in sLastError, while the
            // connection types below use State and ConnectionError.
            if (dataSource is paMachineRecord)
            {
                paMachineRecord machine = dataSource as paMachineRecord;
                // Since is the DateTime's default ToString text, which follows the server's
                // current culture. DateTimeSince holds the same instant converted to UTC, so it
                // can be compared across machines.
                response.Status = new DataSourceStatusInfo
                {
                    Name = machine.sName,
                    State = machine.eState.ToString(),
                    Error = machine.sLastError,
                    Since = machine.LastTimeStateChnged.ToString(),
                    DateTimeSince = machine.LastTimeStateChnged.ToUniversalTime()
                };
            }
            else if (dataSource is paHypervisorConnection)
            {
                paHypervisorConnection hyper = dataSource as paHypervisorConnection;
                response.Status = new DataSourceStatusInfo
                {
                    Name = hyper.sName,
                    State = hyper.State.ToString(),
                    Error = hyper.ConnectionError,
                    Since = hyper.LastTimeStateChnged.ToString(),
                    DateTimeSince = hyper.LastTimeStateChnged.ToUniversalTime()
                };
            }
            else if (dataSource is paXDSiteConnection)
            {
                paXDSiteConnection xdSite = dataSource as paXDSiteConnection;
                response.Status = new DataSourceStatusInfo
                {
                    Name = xdSite.sName,
                    State = xdSite.State.ToString(),
                    Error = xdSite.ConnectionError,
                    Since = xdSite.LastTimeStateChnged.ToString(),
                    DateTimeSince = xdSite.LastTimeStateChnged.ToUniversalTime()
                };
            }
            else if (dataSource is paAwsConnection)
            {
                paAwsConnection xdSite = dataSource as paAwsConnection;
                response.Status = new DataSourceStatusInfo
                {
                    Name = xdSite.sName,
                    State = xdSite.State.ToString(),
                    Error = xdSite.ConnectionError,
                    Since = xdSite.LastTimeStateChnged.ToString(),
                    DateTimeSince = xdSite.LastTimeStateChnged.ToUniversalTime()
                };
            }
            else if (dataSource is paAzureConnection)
            {
                paAzureConnection connection = dataSource as paAzureConnection;
                response.Status = new DataSourceStatusInfo
                {
                    Name = connection.sName,
                    State = connection.State.ToString(),
                    Error = connection.ConnectionError,
                    Since = connection.LastTimeStateChnged.ToString(),
                    DateTimeSince = connection.LastTimeStateChnged.ToUniversalTime()
                };
            }
            else if (dataSource is paNetScalerConnection)
            {
                paNetScalerConnection connection = dataSource as paNetScalerConnection;
                response.Status = new DataSourceStatusInfo
                {
                    Name = connection.sName,
                    State = connection.State.ToString(),
                    Error = connection.ConnectionError,
                    Since = connection.LastTimeStateChnged.ToString(),
                    DateTimeSince = connection.LastTimeStateChnged.ToUniversalTime()
                };
            }
            
            return response;
        }

        /// <summary>
        /// Counts all data sources and those that are up. Total includes records of any type, but
        /// Connected grows only for the six matched types: a machine counts when eState is Ready,
        /// and a connection counts when State is Connected. Example: a Ready machine, a
        /// disconnected hypervisor and a connected Azure connection give Total 3 and Connected 2.
        /// </summary>
        public DataSourcesStateInfoResponse GetDataSourcesState(GetDataSourcesStateRequest request)
        {
            DataSourcesStateInfoResponse response = new DataSourcesStateInfoResponse();
            // Both counts start at zero, so a null list or an early exception still returns a
            // well-formed reply.
            response.Connected = response.Total = 0;
            try
            {
                var dataSources = GetDataSources();
                if (dataSources != null)
                {
                    // Total is set before the loop. An exception part way through therefore
                    // returns the full Total with only the Connected count reached so far.
                    response.Total = dataSources.Count;
                    foreach (var source in dataSources)
                    {
                        // Unmatched types fall through the switch and are counted in Total only.
                        switch (source)
                        {
                            case paMachineRecord _:
                                if ((source as paMachineRecord).eState == eClientState.Ready)
                                {
                                    response.Connected += 1;
                                }

                                break;
                            case paHypervisorConnection _:
                                if ((source as paHypervisorConnection).State ==
                                    Client.InformationSources.ExtensionConnectionState.Connected)
                                {
                                    response.Connected += 1;
                                }

                                break;
                            case paXDSiteConnection _:
                                if ((source as paXDSiteConnection).State ==
                                    Client.InformationSources.ExtensionConnectionState.Connected)
                                {
                                    response.Connected += 1;
                                }

                                break;
                            case paAwsConnection _:
                                if ((source as paAwsConnection).State ==
                                    Client.InformationSources.ExtensionConnectionState.Connected)
                                {
                                    response.Connected += 1;
                                }

                                break;
                            case paAzureConnection _:
                                if ((source as paAzureConnection).State ==
                                    Client.InformationSources.ExtensionConnectionState.Connected)
                                {
                                    response.Connected += 1;
                                }
                                break;
                            case paNetScalerConnection _:
                                if ((source as paNetScalerConnection).State ==
                                    Client.InformationSources.ExtensionConnectionState.Connected)
                                {
                                    response.Connected += 1;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The error is logged and swallowed, so the caller cannot tell a failure from an
                // empty or partly counted result.
                _logger.Error("Failed to retriev status ", exp);
            }

            return response;
        }
    }
}
