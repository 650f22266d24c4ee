/*
 * Builds drill-down topology data for monitored entities from the local records database. The
 * constructor stores the cluster, database, UPN filter and repository tree, and also creates a
 * partitions container and resolves the independent-sites helper. DescribeTopology2 is the entry
 * point. It rejects unknown entity types and, when the caller gave no record, loads the source
 * record from the local database by table and key. In independent-site mode it skips extension
 * connections that belong to other sites, then stores the record in the parameters and dispatches
 * on the entity type to a builder that returns a list of related EntityRecordData. Progress and
 * faults are reported as telemetry events through ReportDrilldownEvent.
 */
using static CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.CUEntityTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies;
using CalnoRix.ZalriVio.Client.Utils;
using log4net;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.VMware.Horizon;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.VMware;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Hyper;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Citrix;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Azure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.AWS;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryHelpers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts;
using CalnoRix.ZalriVio.Client.Server;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MasterService;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Utils;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Nutanix;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions.Astrizk;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    /// <summary>
    /// This class implements all functionality needed  for querying DB and provide 
    /// the design related structure 
    /// </summary>
    public partial class TopologyDrillDownProviders
    {
        #region Private members
        /// <summary>
        /// Field key used to read a record's value. The process-count entity built for user
        /// sessions reads its TotalProcesses field through this key.
        /// </summary>
        const string ValueKey = "value";
        const string ObjectGuidKey = "ObjectGuid";
        const string NameKey = "Name";
        const string DisksKey = "Disks";
        const string KeysFieldName = "Keys";

        const int ZeroIndex = 0;
        const int OneIndex = 1;
        /// <summary>
        /// 3 * 60 * 1000 = 180,000 milliseconds, which is three minutes.
        /// </summary>
        const int DefaultTimeoutMilliseconds = 3 * 60 * 1000;
        const string UnspecifiedText = "Unspecified";

        /// <summary>
        /// User filter supplied at construction, which restricts queries to deployment policies. It
        /// is stored as is and is not checked for null here.
        /// </summary>
        private RecordsFilters UpnFilter;
        protected readonly ILog _log;
        private IRecordsDB recordsDb;
        private IRepositoryTree RepositoryTree;
        private MonitorCluster monitorCluster;

        private PersistentPartitionsContainer<ITopologyService> partitionsContainer;
        private readonly IIndependentSitesHelper independentSitesHelper;
        /// <summary>
        /// Copied from DrilldownParams.IncludeNodeId on every DescribeTopology2 call. Because it is
        /// an instance field, its value is whatever the most recent call set.
        /// </summary>
        private bool hasLocalNode;
        #endregion

        #region Public members
        /// <summary>
        /// FUllyQualifed name of this type
        /// </summary>
        private string callerTypeName = MethodBase.GetCurrentMethod().DeclaringType.ToString();

        /// <summary>
        /// Maps table names to drill-down entity types, with 13 entries. It uses the default
        /// case-sensitive string comparer, so "vms" would not find the "VMs" entry. Several table
        /// names can map to related session types, for example XD_Sessions to xdSessions and
        /// HDXSessions to hdxSessions.
        /// </summary>
        private Dictionary<string, cuEntityTypes> entityTypeByName = new Dictionary<string, cuEntityTypes>()
        {
            { "XD_VDA", cuEntityTypes.vdas },
            { "XD_Brokers", cuEntityTypes.brokers },
            { "VMs", cuEntityTypes.vms },
            { "AwsComputer", cuEntityTypes.awsInstances },
            { "XD_Sessions", cuEntityTypes.xdSessions },
            { "HDXSessions", cuEntityTypes.hdxSessions },
            { "Computers", cuEntityTypes.machines },
            { "Sessions", cuEntityTypes.userSessions },
            { "AzureComputer", cuEntityTypes.azMachines },
            { "CloudConnector", cuEntityTypes.cloudConnectors },
            { "AvdUserSessions", cuEntityTypes.avdUserSessions },
            { "GPUs", cuEntityTypes.gpus },
            { "vGPUs", cuEntityTypes.vgpus }
        };

        /// <summary>
        /// Constructs instance of TopologyDrillDownProviders class
        /// </summary>
        /// <param name="cluster">Cluster on which to work upon</param>
        /// <param name="db">db instance to search entities</param>
        /// <param name="upnFilter">user instance filters for restricting query to deployment policies</param>
        /// <param name="repositoryTree">repository tree of the entities</param>
        public TopologyDrillDownProviders(MonitorCluster cluster, IRecordsDB db, RecordsFilters upnFilter, IRepositoryTree repositoryTree)
        {
            UpnFilter = upnFilter;
            recordsDb = db;
            RepositoryTree = repositoryTree;
            monitorCluster = cluster;
            // The logger is named after the declaring type, so log output groups under
            // TopologyDrillDownProviders rather than under a derived type.
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            // Partitions container for the "TopologyService" service name, bound to the same
            // cluster that the rest of the class uses for its local node ID.
            partitionsContainer = new PersistentPartitionsContainer<ITopologyService>(cluster, "TopologyService");
            // The helper is resolved once, here, from the service directory. DescribeTopology2
            // later reads its IsIndependentSiteMode and CurrentSiteId for every request.
            independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
        }

        /// <summary>
        /// Maximumtime to wait for complete data, 
        /// it is the timeout for all parialt partitions read operation
        /// for an attempt, it will be divided by number of attempts left
        /// </summary>
        protected TimeSpan _timeoutForCompleteData
        {
            get
            {
                // Backed by completeDataTimeout, which stays TimeSpan.Zero until a setter assigns
                // it.
                return completeDataTimeout;
            }
            set
            {
                completeDataTimeout = value;
            }
        }

        /// <summary>
        /// Acceptable lectures miss in percentage
        /// </summary>
        protected int _acceptibleDataLossPercentage
        {
            get
            {
                // Backed by dataLossPercentage, which starts at 0, so by default no missing data
                // is tolerated.
                return dataLossPercentage;
            }
            set
            {
                dataLossPercentage = value;
            }
        }

        /// <summary>
        /// Zero until _timeoutForCompleteData is set.
        /// </summary>
        private TimeSpan completeDataTimeout = TimeSpan.Zero;
        private int dataLossPercentage = 0;

        #endregion

        #region Private methods
        /// <summary>
        /// Reports API performance log
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="dParams"></param>
        /// <param name="nodeId"></param>
        /// <param name="others"></param>
        /// <param name="eventMessage"></param>
        /// <param name="errCode"></param>
        /// <param name="reportType"></param>
        private void ReportDrilldownEvent(
            string eventId,
            DrilldownParams dParams,
            string nodeId = "N/A",
            IEnumerable<Tuple<string, object>> others = null,
            string eventMessage = null,
            int errCode = -1,
            DrillDownEventNames reportType = DrillDownEventNames.None)
        {
            // Every event carries these four base properties. When the caller passes no node ID,
            // the default nodeId is "N/A".
            var otherProperties = new List<Tuple<string, object>>()
                                  {
                                      new Tuple<string, object>("requestId", dParams.requestId),
                                      new Tuple<string, object>("objectType", dParams.cuEntityType.ToString()),
                                      new Tuple<string, object>("objectGuid", dParams.KeyValue),
                                      new Tuple<string, object>("nodeId", nodeId),
                                  };
            //append if other params are given
            if (others != null)
            {
                // Extra properties are appended after the base ones. A null or empty sequence adds
                // nothing.
                if (others.Any()) otherProperties.AddRange(others);
            }

            // None, Pending and Done are sent as ordinary events under an "eventMessage" property.
            // Active is sent as an error under "errMessage" and "errCode", where errCode defaults
            // to -1. Any other value reaches the default branch and reports nothing.
            switch (reportType)
            {
                case DrillDownEventNames.None:
                case DrillDownEventNames.Pending:
                case DrillDownEventNames.Done:
                    // The message may be null. It is still added as a property with a null value.
                    otherProperties.Add(new Tuple<string, object>("eventMessage", eventMessage));
                    QueryAPIPerformanceLogger.ReportEvent(eventId, callerTypeName, null, otherProperties.ToArray());
                    break;
                case DrillDownEventNames.Active:
                    otherProperties.Add(new Tuple<string, object>("errMessage", eventMessage));
                    otherProperties.Add(new Tuple<string, object>("errCode", errCode));
                    // This is the only path in the method that calls ReportError rather than
                    // ReportEvent.
                    QueryAPIPerformanceLogger.ReportError(eventId, callerTypeName, null, otherProperties.ToArray());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Describe topology function entry point, that used to redirect to providers for each datastructure  
        /// </summary>
        /// <param name="dParams">Parameters to retrieve specific Datastructure </param>
        /// <returns>DrilldownResult in case of "fault" result the status code indicates failure</returns>
        internal DrilldownResult DescribeTopology2(DrilldownParams dParams)
        {
            // The result starts empty. Most cases below fill only Dataset, while the allsessions
            // and allmachines cases replace the whole object.
            DrilldownResult drilldownResult = new DrilldownResult();
            _log.Debug($"DescribeTopology invoked for {dParams}");
            Stopwatch stp = new Stopwatch();
            stp.Start();
            ReportDrilldownEvent("TopologyDrillDown_DescribeTopology_Called",
                                 dParams,
                                 reportType: DrillDownEventNames.None);
            // Stored on the instance before any validation, so even a request that fails
            // afterwards leaves hasLocalNode changed.
            hasLocalNode = dParams.IncludeNodeId;
            // This check sits outside the try block, so its DrilldownException reaches the caller
            // as is instead of being rewrapped by the catch below.
            if (dParams.cuEntityType == cuEntityTypes.unknown)
            {
                throw new DrilldownException("Provided entity type " + dParams.Table + " is not valid.", Convert.ToInt32(SolveMonitorErrorCode.DrilldownNotFoundObject));
            }
            // The message stays empty unless one of the fault branches sets it. An exception
            // thrown by a builder is therefore logged in the catch with an empty message.
            var _errmsg = string.Empty;
            try
            {
                // When the caller already supplied SourceRecord, both the database lookup and the
                // independent-site check are skipped.
                if (dParams.SourceRecord == null)
                {
                    // A null or empty key returns null, not an empty DrilldownResult, so callers
                    // must check for null. The fault is reported with the Pending type, so it goes
                    // out as an event, not an error.
                    if (string.IsNullOrEmpty(dParams.KeyValue))
                    {
                        _errmsg = $"The provided objectGuid = {dParams.KeyValue} is null or invalid.";
                        ReportDrilldownEvent("TopologyDrillDown_DescribeTopology_Faulted",
                                             dParams,
                                             monitorCluster.LocalNode.ID,
                                             eventMessage: _errmsg,
                                             reportType: DrillDownEventNames.Pending);
                        _log.Warn(_errmsg);
                        return null;
                    }
                    //get from local db
                    CalnoRix.ZalriVio.Client.Records.paRecord rec = recordsDb.GetRecord(dParams.Table, dParams.KeyValue);
                    // A missing record is handled like an invalid key: it is reported as a Pending
                    // event, logged as a warning, and null is returned.
                    if (rec == null)
                    {
                        _errmsg = "The objectGuid [" + dParams.KeyValue + "] was not found in [" + dParams.Table + "] in local node " + monitorCluster.LocalNode.ID + ".";
                        ReportDrilldownEvent("TopologyDrillDown_DescribeTopology_Faulted",
                                             dParams,
                                             monitorCluster.LocalNode.ID,
                                             eventMessage: _errmsg,
                                             reportType: DrillDownEventNames.Pending);
                        _log.Warn(_errmsg);
                        return null;
                    }
                    // Only extension connection records are filtered here. Any other record type
                    // passes through regardless of site.
                    if (independentSitesHelper.IsIndependentSiteMode)
                    {
                        if (rec is IExtensionConnectionRecord connectionRecord)
                        {
                            // The comparison ignores case and uses the null-conditional chain. A
                            // missing connection, configuration or site ID yields null, which
                            // matches only when CurrentSiteId is also null. For example, "SiteA"
                            // and "sitea" match, but "SiteA" and "SiteB" do not, and that request
                            // returns null.
                            if (!string.Equals(connectionRecord.Connection?.TreeItemConfiguration?.SiteId, independentSitesHelper.CurrentSiteId, StringComparison.OrdinalIgnoreCase))
                            {
                                _log.Debug($"Skipping Topology Drilldown for extension connection from other site");
                                return null;
                            }
                        }
                    }
                    // The fetched record is written back into the caller's parameters, so the
                    // builders below, and any later use of the same dParams, read it from
                    // SourceRecord.
                    dParams.SourceRecord = rec;
                }
                switch (dParams.cuEntityType)
                {
                    case cuEntityTypes.datacenters:
                        drilldownResult.Dataset = BuildRootRecords(dParams);
                        break;
                    case cuEntityTypes.clusters:
                        drilldownResult.Dataset = BuildRepositoryRecords(recordsDb, dParams);
                        break;
                    case cuEntityTypes.hosts:
                        drilldownResult.Dataset = BuildHostRecords(recordsDb, dParams);   
                        break;
                    case cuEntityTypes.datastores:
                        //simple case, we are retrieving storage related info only:
                        drilldownResult.Dataset = BuildDatastoreRecords(recordsDb, dParams);
                        break;
                    case cuEntityTypes.vdas:
                    case cuEntityTypes.hzVdas:
                        // With OnlyParentHierarchy set, only the parent chain of the VDA is built.
                        // Otherwise the full VDI entity set is built.
                        drilldownResult.Dataset = dParams.OnlyParentHierarchy ?  DrillDownXdResource(dParams) : GetVdiEntities(dParams);
                        break;
                    case cuEntityTypes.vms:
                        //most interesting case - we'll try and cope with inconsistencies in the DB and other issues.
                        //get entire physical hierarchy for specified VM:
                        drilldownResult.Dataset = dParams.OnlyParentHierarchy ? GetVirtualMachineHierarchy(dParams) : GetVirtualMachineEntities(recordsDb, dParams);
                        break;
                    case cuEntityTypes.machines:
                        // In parent-hierarchy mode no builder runs for plain machines, so Dataset
                        // stays unset and the result is returned empty.
                        if (!dParams.OnlyParentHierarchy)
                        {
                            drilldownResult.Dataset = GetMachineDrilldown(recordsDb, dParams);
                        }
                        break;
                    case cuEntityTypes.azMachines:
                        drilldownResult.Dataset = dParams.OnlyParentHierarchy ? DrillDownAzureMachine(dParams) : GetAzureMachineDrilldown(recordsDb, dParams);
                        break;
                    case cuEntityTypes.brokers:
                    case cuEntityTypes.connectionServers:
                        drilldownResult.Dataset = GetXenDesktopBrokerDrilldown(recordsDb, dParams);
                        break;
                    case cuEntityTypes.cloudConnectors:
                        drilldownResult.Dataset = GetCloudConnectorDrilldown(recordsDb, dParams);
                        break;
                    case cuEntityTypes.deliveryGroups:
                    case cuEntityTypes.farms:
                    case cuEntityTypes.desktopPools:
                        drilldownResult.Dataset = GetFolderEntities(dParams);
                        break;
                    case cuEntityTypes.xdSites:
                    case cuEntityTypes.horizonSites:
                        drilldownResult.Dataset = GetSiteConnectionEntities(dParams);
                        break;
                    case cuEntityTypes.appPools:
                        drilldownResult.Dataset = GetHorizonApplicationEntities(dParams);
                        break;
                    case cuEntityTypes.pubApps:
                        drilldownResult.Dataset = GetXenDesktopApplicationEntities(dParams);
                        break;
                    case cuEntityTypes.awsInstances:
                        drilldownResult.Dataset = GetAwsComputerDrilldown(recordsDb, dParams);
                        break;
                    case cuEntityTypes.allsessions:
                        // Session and machine aggregation build a whole DrilldownResult, which
                        // replaces the one created at the start of the method.
                        drilldownResult = DrillDownSessions(dParams);
                        break;
                    case cuEntityTypes.allmachines:
                        drilldownResult = DrillDownMachines(dParams);
                        break;
                    case cuEntityTypes.xdSessions:
                    case cuEntityTypes.hzSessions:
                        drilldownResult.Dataset = DrillDownXdSession(recordsDb, dParams);
                        break;
                    case cuEntityTypes.avdUserSessions:
                        drilldownResult.Dataset = BuildAvdUserSessionRecords(recordsDb, dParams);
                        break;
                    case cuEntityTypes.userSessions:
                        drilldownResult.Dataset = GetSessionEntities(recordsDb, dParams);
                        break;
                    case cuEntityTypes.azConnection:
                        drilldownResult.Dataset = GetAzureOverviewEntities(dParams);
                        break;
                    case cuEntityTypes.azResourceGroup:
                        drilldownResult.Dataset = GetAzureEntities(dParams);
                        break;
                    case cuEntityTypes.netScalers:
                        drilldownResult.Dataset = GetNetScalerDrilldownData(dParams);
                        break;
                    case cuEntityTypes.loadBalancers:
                        drilldownResult.Dataset = GetLoadBalancerDrilldownData(dParams);
                        break;
                    case cuEntityTypes.gateways:
                        drilldownResult.Dataset = GetGatewayDrilldownData(dParams);
                        break;
                    case cuEntityTypes.avdWorkspaces:
                        drilldownResult.Dataset = GetAvdWorkspaceDrilldownData(recordsDb, dParams);
                        break;
                    case cuEntityTypes.avdHostPools:
                        drilldownResult.Dataset = GetAvdHostPoolDrilldownData(recordsDb,dParams);
                        break;
                    case cuEntityTypes.avdApplicationGroups:
                        drilldownResult.Dataset = GetAvdApplicationGroupDrilldownData(recordsDb, dParams);
                        break;
                    case cuEntityTypes.avdRemoteApps:
                        drilldownResult.Dataset = BuildAvdRemoteAppRecords(recordsDb, dParams);
                        break;
                    case cuEntityTypes.gpus:
                        drilldownResult.Dataset = GetGpuEntities(recordsDb, dParams);
                        break;
                    case cuEntityTypes.vgpus:
                        drilldownResult.Dataset = GetVgpuEntities(recordsDb, dParams);
                        break;
                    case cuEntityTypes.uag:
                        drilldownResult.Dataset = GetHorizonUagEntities(recordsDb, dParams);
                        break;
                    default:
                        // An unsupported type does not throw. The method logs a warning and
                        // returns a result with no Dataset.
                        _log.Warn($"No DescribeTopology callback for unsupported entity {dParams.cuEntityType}.");
                        break;
                }

                // Elapsed time is logged only on success. The fault paths that return null and the
                // exception path skip this line.
                _log.Info($"DescribeTopology completed after {stp.ElapsedMilliseconds} ms {dParams.cuEntityType}");
            }
            catch (Exception ex)
            {
                _log.Error(_errmsg, ex);
                // Any exception, including a DrilldownException raised by a builder, is rewrapped
                // with error code 0 and the local node ID. The new message is taken only from the
                // inner exception, so an exception with no inner one produces an empty message.
                throw new DrilldownException((ex?.InnerException?.Message ?? string.Empty), 0)
                {
                    NodeId = monitorCluster.LocalNode.ID
                };
            }
            return drilldownResult;
        }

        /// <summary>
        /// Retrieves data related to selected user session
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dParams"></param>
        /// <returns></returns>
        private IEnumerable<EntityRecordData> GetSessionEntities(IRecordsDB db, DrilldownParams dParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {dParams}");
            List<EntityRecordData> entities = new List<EntityRecordData>();
            // Any source record that is not a session yields an empty list rather than an error.
            paSessionRecord session = dParams.SourceRecord as paSessionRecord;
            if (session == null) return entities;
            IEnumerable<string> fields = null;
            // The "SessionsView" schema gives the list of fields to copy. When that schema is not
            // registered, the session entity is simply left out.
            if (DrillDownSchemas.Schemas.TryGetValue("SessionsView", out fields))
            {
                ZalriVioRecordData sessionData = session.SelectSpecificFields(fields, null, false);
                AddEntity(entities, cuEntityTypes.userSessions, eRelationType.single, sessionData, null);
            }
            // The process count is added as an aggregated entity holding only the TotalProcesses
            // field, read through ValueKey. It is added only when the session has data and that
            // data has a record.
            if (session.oData?.Record != null)
            {
                AddEntity(entities, cuEntityTypes.processes, eRelationType.aggregated, session.oData.Record.SelectSpecificField("TotalProcesses", ValueKey, null), null);
            }
            // The session's machine is added last, using the "ComputerView" field list, so the
            // entity order is session, processes, then machine.
            if (session.oMachine != null)
            {
                if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out fields))
                {
                    ZalriVioRecordData machineData = session.oMachine.SelectSpecificFields(fields, null, false);
                    AddEntity(entities, cuEntityTypes.machines, eRelationType.single, machineData, null);
                }
                // The completion log is written inside the machine branch, so it is skipped for
                // sessions that have no machine.
                IEnumerable<string> guids = entities.Select(p => p.Identifier);
                _log.Debug($"{GetCallerName()} compelted. Resulted in {entities.Count} records. \nDetails= {string.Join("\n", guids)}");
            }
            return entities;
        }

        /// <summary>
        /// Retrieves data about selected entity
        /// </summary>
        /// <param name="dParams"></param>
        /// <returns></returns>
        private IEnumerable<EntityRecordData> GetVirtualMachineHierarchy(DrilldownParams dParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {dParams}");
            List<EntityRecordData> entities = new List<EntityRecordData>();
            // A source record that is not a virtual machine yields an empty list.
            paVirtualMachineRecord rec = dParams.SourceRecord as paVirtualMachineRecord;
            if (rec == null) return entities;
            // A VM without a host produces an empty hierarchy, because both the host entity and
            // its parents depend on it.
            paHostRecord host = rec.Host;
            if (host != null)
            {
                IEnumerable<string> hhFields;
                // The host entity is added only when a "Hosts" schema exists. Its parent
                // containers are still added even when that schema is missing.
                if (DrillDownSchemas.Schemas.TryGetValue("Hosts", out hhFields))
                {
                    paRecord localRecord = host;
                    ZalriVioRecordData zieldaten = localRecord.SelectSpecificFields(hhFields, null, false);
                    AddEntity(entities, cuEntityTypes.hosts, eRelationType.single, zieldaten, null);
                }

                //now lets try and get the parent hypervisor of this host:
                if (host.Parent != null)
                {
                    // The parent is used only when it is a hyper container. A parent of any other
                    // type is ignored and contributes nothing.
                    paHyperContainter hParent = host.Parent as paHyperContainter; //vcenter / disconnected host / other virtual hub type.
                    if (hParent != null)
                    {
                        // Container entities are appended to the same list after the host, so the
                        // result reads from the host outward.
                        AddHyperContainerEntities(hParent, entities);
                    }
                }
            }
            // The identifiers are joined one per line for the debug log, which makes the returned
            // entity order visible when troubleshooting.
            IEnumerable<string> guids = entities.Select(p => p.Identifier);
            _log.Debug($"{GetCallerName()} compelted. Resulted in {entities.Count} records. \nDetails= {string.Join("\n", guids)}");
            return entities;
        }
        #endregion
    }
}
