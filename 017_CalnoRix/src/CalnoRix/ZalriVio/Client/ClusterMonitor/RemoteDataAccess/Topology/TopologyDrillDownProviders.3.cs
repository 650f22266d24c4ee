/*
 * Fans a session drilldown out across cluster partitions and merges what comes back, and builds
 * entity lists for VM and VDA records. DrillDownSessions turns each record of an association into
 * a per-partition task through DrilldownParamsFactory and CreateDrilldownTask. It adds one more
 * task that asks for the hierarchy of the session's computer, waits up to
 * DefaultTimeoutMilliseconds, and keeps data only from tasks that ran to completion, ordering it
 * with GroupEntitiesByCategory. HTTP failures and unfinished tasks set a partial-data error code,
 * and drilldown events are reported on entry and on completion. GetVirtualMachineEntities and
 * GetVdiEntities work locally on the source record, adding entities through AddEntity with fields
 * chosen by DrillDownSchemas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FolderTreeSync;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.ClusterMonitor.Shared.RemoteDataAccess.Topology;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        /// <summary>
        /// Runs every partition query in parallel and returns the merged entities. Partial failures
        /// set ErroCode instead of throwing; a source that is not an AssociationRecord yields an
        /// empty result.
        /// </summary>
        private Datastructures.DrilldownResult DrillDownSessions(DrilldownParams filter)
        {
            var result = new Datastructures.DrilldownResult();
            var paramsStr = $"Enter to {GetCallerName()} with params= {filter}";
            _log.Debug(paramsStr);
            // Entry event uses error code -1 and DrillDownEventNames.None; the completion events
            // at the end use Active for partial data or Done for success.
            ReportDrilldownEvent("TopologyDrillDown_DrillDownSessions_Called", filter, monitorCluster.LocalNode.ID, null, paramsStr, -1, DrillDownEventNames.None);

            // The stopwatch spans the whole call. The timeElapsed snapshot below is taken before
            // waiting, so it covers only task setup, while the completion events read the full
            // elapsed time.
            var stopper = new System.Diagnostics.Stopwatch();
            stopper.Start();
            var sourceAssocRecord = filter.SourceRecord as AssociationRecord;
            if (sourceAssocRecord == null)
            {
                _log.Info($"Assoc. record is not found in Local node = {monitorCluster.LocalNode.ID}.");
                // Returns before any task is started, so the result keeps its default error code
                // and no Dataset.
                return result;
            }
            // Lazy sequence: DrilldownParamsFactory runs for each record only when ForEach
            // enumerates it, giving the params and the cluster node to query.
            IEnumerable<(DrilldownParams, ClusterNode)> associationRecords = sourceAssocRecord.GetAllRecords().Select(record => DrilldownParamsFactory(record, filter));
            var partitionCallbackTasks = new List<Task<TopologyResponse>>();
            // Each Task.Run starts at once, so partitions are queried concurrently while the
            // method goes on to build the computer query.
            var tasksCallbackList = associationRecords.ForEach(record =>
            {
                var (filterParam, localAssociationNode) = record;
                _log.Debug($"Adding partition nodeId= {localAssociationNode.ID} entityType= {filterParam.cuEntityType} Index= {sourceAssocRecord.OwnerOrder} \n Params= {filterParam}");
                var provider = partitionsContainer.GetPartition(localAssociationNode);
                partitionCallbackTasks.Add(Task.Run(() => CreateDrilldownTask(provider, filterParam, localAssociationNode)));
            });

            // The computer query runs against the local node unless the XD-session case below
            // resolves the node that owns the machine.
            var sourceRecord = monitorCluster.LocalNode;
            // Extra ComputerView query for the allmachines entity type with OnlyParentHierarchy
            // set; the switch fills its KeyValue from the association owner.
            var outsideComputerSessionParams = new DrilldownParams() { OnlyParentHierarchy = true, Table = "ComputerView", cuEntityType = CUEntityTypes.cuEntityTypes.allmachines };
            // OwnerOrder decides how the machine is found: 0 reads it from a paSessionRecord, 1
            // from a paXDSessionRecord. For any other value KeyValue stays unset, but the query is
            // still sent to the local node.
            switch (sourceAssocRecord.OwnerOrder)
            {
                case 0:
                    // If the owner is not a paSessionRecord or has no oMachine, KeyValue becomes
                    // null and the query is still issued.
                    string machineId = (sourceAssocRecord.Owner as paSessionRecord)?.oMachine?.ID;
                    outsideComputerSessionParams.KeyValue = machineId;
                    break;
                case 1:
                    {
                        var xdSession = sourceAssocRecord.Owner as paXDSessionRecord;
                        if (xdSession != null)
                        {
                            //Find the node to look for a machine that match the current XD session in case of internal call from XA/XD Assoc --> XA/XD session drilldown
                            string xdMachineId = xdSession.GetPropertyData<string>("xdMachineId");
                            // Yields the cluster node holding the machine and the resolved machine
                            // id through the out parameter. When no node is found, the local node
                            // and an unset KeyValue are kept.
                            var machineNodes = FindClusterNodeByAssociation("ComputerView", xdMachineId, out var resolvedMachineId);
                            if (machineNodes != null)
                            {
                                sourceRecord = machineNodes;
                                outsideComputerSessionParams.KeyValue = resolvedMachineId;
                            }
                        }
                    }
                    break;
            }
            // sourceRecord is only ever replaced by a non-null node, so this is false only when
            // LocalNode itself is null.
            if (sourceRecord != null)
            {
                _log.Debug($"{GetCallerName()} Added partition nodeId= {sourceRecord.ID} entityType= {outsideComputerSessionParams.cuEntityType} Index= {sourceAssocRecord.OwnerOrder} \n Params= {outsideComputerSessionParams}");
                var provider = partitionsContainer.GetPartition(sourceRecord);
                partitionCallbackTasks.Add(Task.Run(() => CreateDrilldownTask(provider, outsideComputerSessionParams, sourceRecord)));
            }
            long timeElapsed = stopper.ElapsedMilliseconds;
            var partitionsRecords = new List<Datastructures.EntityRecordData>();

            try
            {
                var partitionCallbackTasksArr = partitionCallbackTasks.ToArray();
                // With a timeout, WaitAll returns false without cancelling anything; tasks still
                // running are dropped later because their status is not RanToCompletion. If all
                // finish and any faulted or was cancelled, it throws AggregateException instead.
                bool isSuccessBeforeTimeout = Task.WaitAll(partitionCallbackTasksArr, DefaultTimeoutMilliseconds);
                // Both outcomes are logged at Warn level.
                _log.Warn(isSuccessBeforeTimeout ? $"All patitions returned result before {DefaultTimeoutMilliseconds}ms." :
                    $"Waiting for all partitions tasks has timed out after {DefaultTimeoutMilliseconds}ms. timeElapsed={timeElapsed}ms"
                    );
            }
            catch (AggregateException agExc)
            {
                // Only WebExceptions carrying an HttpWebResponse add an entry; any other failure
                // adds nothing here but still counts as incomplete in the status check below.
                var errorsSet = new HashSet<DrilldownErrorInfo>();
                agExc.InnerExceptions.ForEach(e =>
                {
                    var webExc = e as System.Net.WebException;
                    if (webExc != null)
                    {
                        var httpWebResponse = webExc.Response as HttpWebResponse;
                        if (httpWebResponse != null)
                        {
                            errorsSet.Add(new DrilldownErrorInfo(httpWebResponse.StatusCode, httpWebResponse.StatusDescription));
                        }
                    }
                });
                if (errorsSet?.Count > 0)
                {
                    //Aggregated from all execution, in case of less than 100% success rate.
                    result.ErroCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownAssocPartialData);
                    result.AggregatedErrors = errorsSet.ToArray();
                }
            }

            // Lazy query: each Count() and the ForEach below re-read the task statuses at the
            // moment they run.
            var completedTasks = partitionCallbackTasks.Where(t => t.Status == TaskStatus.RanToCompletion);

            // Example: three association tasks plus the computer task make 4. If one timed out, 3
            // < 4 sets the partial-data code even when no HTTP error was captured.
            if (completedTasks.Count() < partitionCallbackTasks.Count)
            {
                result.ErroCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownAssocPartialData);
                paramsStr = $"Not all tasks have been completed successfully, some data might be missing ({completedTasks.Count()} completed out of {partitionCallbackTasks.Count}).";
                _log.Warn(paramsStr);
            }

            if (completedTasks != null)
            {
                // Reading Result does not block because these tasks have finished. A task that
                // returned null or a null Dataset contributes nothing.
                var collectedTasks = completedTasks.ForEach(t =>
                {
                    if (t.Result?.Dataset != null)
                    {
                        partitionsRecords.AddRange(t.Result.Dataset);
                    }
                });
                var partitionsResultSet = GroupEntitiesByCategory(partitionsRecords);
                var resultStr = partitionsResultSet.Select(r => r.Entity.Table);
                _log.Debug($"{GetCallerName()} Total # of returned topology entities= {resultStr.Count()}. Details= {string.Join("\n", resultStr)}");
                result.Dataset = partitionsResultSet;
            }
            // A nonzero code from either the HTTP-error path or the incomplete-task check reports
            // partial data; otherwise success is reported with code -1.
            if (result.ErroCode != 0)
            {
                var errors = string.Empty;
                if (result.AggregatedErrors?.Length > 0)
                {
                    errors = string.Join("\n", result.AggregatedErrors.Select(e => e.ToString()));
                }
                paramsStr = $"Not all tasks have been completed successfully ({completedTasks.Count()} completed out of {partitionCallbackTasks.Count}). Errors= {errors}";
                ReportDrilldownEvent("TopologyDrillDown_DrillDownSessions_TasksCompleted_PartialData", filter, monitorCluster.LocalNode.ID, new[] { Tuple.Create<string, object>("returnedItems", result.Dataset.Count()), Tuple.Create<string, object>("timeElapsed(ms)", stopper.ElapsedMilliseconds) }, paramsStr, result.ErroCode, DrillDownEventNames.Active);
            }
            else
            {
                paramsStr = $"All tasks {partitionCallbackTasks.Count} have been completed successfully.";
                ReportDrilldownEvent("TopologyDrillDown_DrillDownSessions_TasksCompleted_Success", filter, monitorCluster.LocalNode.ID, new[] { Tuple.Create<string, object>("returnedItems", result.Dataset.Count()), Tuple.Create<string, object>("timeElapsed(ms)", stopper.ElapsedMilliseconds) }, paramsStr, -1, DrillDownEventNames.Done);
            }
            return result;
        }

        /// <summary>
        /// Returns the same records, reordered so that those sharing a (Category, RelationType) key
        /// sit together, with groups in order of first appearance. Example: [A(c1,single),
        /// B(c2,single), C(c1,single)] becomes [A, C, B].
        /// </summary>
        private IEnumerable<Datastructures.EntityRecordData> GroupEntitiesByCategory(IEnumerable<Datastructures.EntityRecordData> partitionTopologyResults)
        {
            return partitionTopologyResults
                .Select(entityData => Tuple.Create(entityData.Category, entityData))
                .GroupBy(entityData => new SourceRelation<eDrillDownObjectCategory, eRelationType>(entityData.Item1, entityData.Item2.RelationType))
                .SelectMany(
                entityGroup => entityGroup.Select(
                categorizedEntity =>
                {
                    var masterRecordTopology = categorizedEntity.Item2;
                    return masterRecordTopology;
                }));
        }

        /// <summary>
        /// Retrieves the data for depenedent tables of a VM record;
        /// Returns the computer view fields, the VM hierarchy and, for non-agent VM records, the disks entry.
        /// </summary>
        /// <param name="dataWarehouse"></param>
        /// <param name="paramsFilter"></param>
        /// <returns></returns>
        private IEnumerable<Datastructures.EntityRecordData> GetVirtualMachineEntities(IRecordsDB dataWarehouse, DrilldownParams paramsFilter)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {paramsFilter}");

            var result = new List<Datastructures.EntityRecordData>();
            
            // Any source that is not a paVirtualMachineRecord yields an empty list.
            var vmRecord = paramsFilter.SourceRecord as paVirtualMachineRecord;
            if (vmRecord == null)
                return result;

            // Without a ComputerView schema, the VM's own entity is left out, but the hierarchy
            // and disks are still gathered.
            if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out var computerViewFields))
            {
                var computerViewFieldsData = vmRecord.SelectSpecificFields(computerViewFields);
                AddEntity(result, CUEntityTypes.cuEntityTypes.vms, eRelationType.single, computerViewFieldsData, null);
            }

            // Hierarchy entities come from GetVirtualMachineHierarchy with only the VM as source
            // record; a null return is tolerated.
            IEnumerable<Datastructures.EntityRecordData> hypProviderSchema = GetVirtualMachineHierarchy(new DrilldownParams() { SourceRecord = vmRecord });
            if (hypProviderSchema != null)
            {
                result.AddRange(hypProviderSchema);
            }

            // The disks entry is skipped when the source is also a paMachineRecord.
            if (!(paramsFilter.SourceRecord is paMachineRecord))
            {
                // Looks up vDisks rows whose VMConfigurationUUID equals this VM's VMUUID.
                var disksParamsFilter = new RecordQuery()
                {
                    Table = "vDisks",
                    Predicate = ClusterDataProvider.CreateFilter("VMConfigurationUUID", vmRecord.VMUUID)
                };

                var diskRecords = QueryRecords(dataWarehouse, disksParamsFilter);
                // Only the existence of disks matters: a single summary record keyed by VMUUID and
                // named DisksKey is added, not the disk rows themselves.
                if (diskRecords != null && (diskRecords.Any()))
                {
                    AddEntity(result, CUEntityTypes.cuEntityTypes.disks, eRelationType.single, CreateRecordData(new List<Tuple<string, object>>() { Tuple.Create<string, object>(ObjectGuidKey, vmRecord.VMUUID), Tuple.Create<string, object>(NameKey, DisksKey) }), null);
                }
            }


            // The log line reads the MembersPreview column from every entity's m_data.
            var resultStr = result.Select(r => $"nodeId= {r.UnderlyingTopologyProvider?.ID}" + r.Entity.Table + ":: preview= " + r.m_data[ClusterTableBrowser.ClusterTableBrowserControlColumns.MembersPreview]);
            _log.Debug($"{GetCallerName()} compelted. Resulted in {result.Count} records. \nDetails= {string.Join("\n", resultStr)}");
            return result;
        }

        private IEnumerable<Datastructures.EntityRecordData> GetVdiEntities(DrilldownParams paramsFilter)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {paramsFilter}");
            var result = new List<Datastructures.EntityRecordData>();

            // Sources that are not paXDVDARecord give an empty list.
            var paRecord = paramsFilter.SourceRecord as paXDVDARecord;
            if (paRecord == null)
                return result;

            // Only paXDResourceRecord sources produce entities; other VDA records return the empty
            // list.
            if (paRecord is paXDResourceRecord agent)
            {
                //In case of Horizon resource type, Pool/Desktop are in Folder  recrod hierarchy.
                bool hzFoldertable = DrillDownSchemas.Schemas.TryGetValue("Folders", out var folderSchemaMembers);
                var isHorizon = false;
                // Without a connection the record is treated as non-Horizon and takes the
                // vdas/xdSessions branch.
                if (agent.Connection != null)
                {
                    isHorizon = agent.Connection.IsHorizon;
                }
                // The TryGetValue result is ignored; computerSchemaMembers is passed to
                // SelectSpecificFields whatever it returned.
                DrillDownSchemas.Schemas.TryGetValue("ComputerView", out var computerSchemaMembers);
                var computerFieldsData = paRecord.SelectSpecificFields(computerSchemaMembers);
                var managedComputerIdVal = Convert.ToString(paRecord.GetNativePropertyData("ManagedComputerID"));
                if (managedComputerIdVal != null)
                {
                    // Overrides ObjectGuidKey so the VDA entity is keyed by its ManagedComputerID.
                    computerFieldsData.AddOrUpdateProperty(ObjectGuidKey, managedComputerIdVal);
                }

                // Horizon and non-Horizon agents use different entity types, and their session
                // entity is aggregated from hzUserSessions or xduserSessions respectively.
                if (isHorizon)
                {
                    AddEntity(result, CUEntityTypes.cuEntityTypes.hzVdas, eRelationType.single, computerFieldsData, null);
                    AddEntity(result, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.aggregated, paRecord.SelectSpecificField("hzUserSessions", ValueKey), null);
                }
                else
                {
                    AddEntity(result, CUEntityTypes.cuEntityTypes.vdas, eRelationType.single, computerFieldsData, null);
                    AddEntity(result, CUEntityTypes.cuEntityTypes.xdSessions, eRelationType.aggregated, paRecord.SelectSpecificField("xduserSessions", ValueKey), null);
                }

                // Appends the entities returned by DrillDownXdResource for the same agent when it
                // returns a non-null list.
                var cloudApiSchemaResult = DrillDownXdResource(new DrilldownParams() { SourceRecord = agent });
                if (cloudApiSchemaResult != null)
                {
                    result.AddRange(cloudApiSchemaResult);
                }
            }
            // Logs each entity's provider node id, table and MembersPreview before returning.
            var resultStr = result.Select(r => $"nodeId= {r.UnderlyingTopologyProvider.ID}" + r.Entity.Table + ":: preview=" + r.m_data[ClusterTableBrowser.ClusterTableBrowserControlColumns.MembersPreview]);
            _log.Debug($"{GetCallerName()} compelted. Resulted in {result.Count} records. \nDetails= {string.Join("\n", resultStr)}");
            return result;
        }
    }
}
