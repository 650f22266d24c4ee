/*
 * Builds the entity lists a topology drill-down returns for one source record, walking up from
 * Azure machines, XenDesktop/Horizon resources or sessions to the parent entities each belongs to.
 * Each per-type method casts parameters.SourceRecord, returns an empty list when the cast fails,
 * and otherwise appends entities through AddEntity with fields picked by a DrillDownSchemas
 * schema. DrillDownMachines takes an association record instead, sends one sub-request per member
 * to the cluster node that owns that member, and merges whatever those nodes return within
 * DefaultTimeoutMilliseconds. FindClusterNodeByAssociation does the member-to-node routing for
 * that fan-out.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Associations;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        #region Private Methods

        #region Source implementations

        /// <summary>
        /// Returns at most two entities for an Azure machine: its parent resource group, then that
        /// group's connection. A machine whose Parent is not a paAzureResourceGroup yields an empty
        /// list.
        /// </summary>
        private IEnumerable<EntityRecordData> DrillDownAzureMachine(DrilldownParams parameters)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {parameters}");

            List<EntityRecordData> records = new List<EntityRecordData>();

            // A source record of any other type gives an empty result instead of an exception, so
            // a caller may route records here without checking their type first.
            var machineRecord = parameters.SourceRecord as paAzureMachineRecord;
            if (machineRecord == null)
            {
                return records;
            }

            var RG = machineRecord.Parent as paAzureResourceGroup;
            if (RG != null)
                AddAzureResourceGroupEntities(RG, records);

            var msgs = records.Select(x => x.ToPrintableString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {records.Count} records. \nDetails= {string.Join("\n",msgs)}");
            return records;
        }

        /// <summary>
        /// Appends the resource group entity before its connection, so callers get entities in
        /// child-to-parent order. Both use the "Folders" schema, and the connection is skipped when
        /// the group's Parent is not a paAzureConnection.
        /// </summary>
        private void AddAzureResourceGroupEntities(paAzureResourceGroup resourceGroup,List<EntityRecordData> records)
        {
            // The TryGetValue result is not checked, so propertyNames is whatever the lookup
            // leaves when "Folders" is absent.
            DrillDownSchemas.Schemas.TryGetValue("Folders", out var propertyNames);
            AddEntity(records, CUEntityTypes.cuEntityTypes.azResourceGroup, eRelationType.single, resourceGroup.SelectSpecificFields(propertyNames), null);
            var resourceConnection = resourceGroup.Parent as paAzureConnection;
            if (resourceConnection != null)
            {
                AddEntity(records, CUEntityTypes.cuEntityTypes.azConnection, eRelationType.single, resourceConnection.SelectSpecificFields(propertyNames), null);
            }
        }


        /// <summary>
        /// Returns a new empty list for every broker record; no parent entities are looked up for
        /// brokers.
        /// </summary>
        private IEnumerable<EntityRecordData> DrillDownXdBroker(paXDBrokerRecord record)
        {
            return new List<EntityRecordData>();
        }

        /// <summary>
        /// Adds the site entity first, then the entities for the resource's parent folder, chosen
        /// by whether the connection is Horizon and by the folder type.
        /// </summary>
        private IEnumerable<EntityRecordData> DrillDownXdResource(DrilldownParams parameters)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {parameters}");

            List<EntityRecordData> records = new List<EntityRecordData>();
            var desktopRecord = parameters.SourceRecord as paXDResourceRecord;
            if (desktopRecord == null)
            {
                return records;
            }

            if (desktopRecord != null)
            {
                IEnumerable<string> propertyNames;
                var lGotProps = DrillDownSchemas.Schemas.TryGetValue("Folders", out propertyNames);

                // Stays false when the resource has no Connection, so the folder below is then
                // handled by the non-Horizon branch.
                var isHorizon = false;

                if (desktopRecord.Connection != null)
                {
                    var connection = desktopRecord.Connection;
                    if (connection != null)
                    {
                        var passData = connection.SelectSpecificFields(propertyNames);
                        isHorizon = desktopRecord.Connection.IsHorizon;
                        // The site entity type follows the connection: horizonSites for a Horizon
                        // connection, xdSites otherwise.
                        AddEntity(records, isHorizon ? CUEntityTypes.cuEntityTypes.horizonSites : CUEntityTypes.cuEntityTypes.xdSites, eRelationType.single, passData, null);
                    }

                }

                // Without a parent folder only the site entity, if any, is returned.
                if (desktopRecord.Parent == null)
                {
                    return records;
                }

                // Horizon folders map to pools and farms; XenDesktop folders only to delivery
                // groups. A folder of any other type adds nothing.
                if (isHorizon)
                {
                    if (desktopRecord.Parent.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.DesktopPool)
                    {
                        AddEntity(records, CUEntityTypes.cuEntityTypes.desktopPools, eRelationType.single, desktopRecord.Parent.SelectSpecificFields(propertyNames), null);
                    }
                    else if (desktopRecord.Parent.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.MonitoredFarms)
                    {
                        // A MonitoredFarms folder is reported as a desktop pool, and its own
                        // parent as the farm. Example: a Horizon resource under a MonitoredFarms
                        // folder whose parent is set returns three records: site, pool, farm.
                        AddEntity(records, CUEntityTypes.cuEntityTypes.desktopPools, eRelationType.single, desktopRecord.Parent.SelectSpecificFields(propertyNames), null);

                        var farmFolder = desktopRecord.Parent.Parent;
                        if (farmFolder != null)
                        {
                            AddEntity(records, CUEntityTypes.cuEntityTypes.farms, eRelationType.single, farmFolder.SelectSpecificFields(propertyNames), null);
                        }
                    }
                }
                else
                {
                    // Only a Catalog folder is reported on the XenDesktop side, as a
                    // deliveryGroups entity.
                    if (desktopRecord.Parent.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.Catalog)
                    {
                        AddEntity(records, CUEntityTypes.cuEntityTypes.deliveryGroups, eRelationType.single, desktopRecord.Parent.SelectSpecificFields(propertyNames), null);
                    }
                }
            }


            var msgs = records.Select(x => x.ToPrintableString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {records.Count} records. \nDetails= {string.Join("\n", msgs)}");

            return records;
        }

        /// <summary>
        /// Returns the session itself and the VDA machine hosting it, as a pair of Horizon or
        /// XenDesktop entities. If no VDA under the session's parent matches, the list stays empty.
        /// </summary>
        private IEnumerable<EntityRecordData> DrillDownXdSession(IRecordsDB recordsDB, DrilldownParams parameters)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {parameters}");

            List<EntityRecordData> records = new List<EntityRecordData>();

            var sessionRecord = parameters.SourceRecord as paXDSessionRecord;
            if (sessionRecord == null)
            {
                return records;
            }

            // The session is read through its paXDResourceRecord view so that Connection.IsHorizon
            // can pick the entity types below.
            paXDResourceRecord vdaRecord = sessionRecord;
            if (vdaRecord != null)
            {
                var machineId = sessionRecord.GetPropertyData<string>("xdMachineId");
                // The hosting VDA is the first one whose MachinePoolID equals the session's
                // xdMachineId; when several share that value, only the first one found is used.
                var vda = sessionRecord.Parent.VDAs.Values.FirstOrDefault(x => x.GetPropertyData<string>("MachinePoolID") == machineId);
                if (vda != null)
                {
                    IEnumerable<string> computerPropertyNames;
                    var fetchPropsResult = DrillDownSchemas.Schemas.TryGetValue("ComputerView", out computerPropertyNames);

                    IEnumerable<string> sessionPropertyNames;
                    fetchPropsResult = DrillDownSchemas.Schemas.TryGetValue("SessionsView", out sessionPropertyNames);
                    // Session fields come from the "SessionsView" schema and VDA fields from
                    // "ComputerView", so each entity carries the columns of its own view.
                    var tmp = sessionRecord.SelectSpecificFields(sessionPropertyNames);

                    var vdaData = vda.SelectSpecificFields(computerPropertyNames);

                    // The VDA entity gets ManagedComputerID stored under ObjectGuidKey, which puts
                    // the machine's identifier into the returned data.
                    var machineGuid = Convert.ToString(vda["ManagedComputerID"]);

                    if (machineGuid != null)
                    {
                        vdaData.AddOrUpdateProperty(ObjectGuidKey, machineGuid);
                    }
                
                    // The session entity is always added before its VDA, with hz types for Horizon
                    // connections and xd/vdas types otherwise.
                    if (vdaRecord.Connection.IsHorizon) 
                    {
                        AddEntity(records, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.single, tmp, null);
                        AddEntity(records, CUEntityTypes.cuEntityTypes.hzVdas, eRelationType.single, vdaData, null);
                    }
                    else 
                    {
                        AddEntity(records, CUEntityTypes.cuEntityTypes.xdSessions, eRelationType.single, tmp, null);
                        AddEntity(records, CUEntityTypes.cuEntityTypes.vdas, eRelationType.single, vdaData, null);
                    }

                }

            }
            var msgs = records.Select(x => x.ToPrintableString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {records.Count} records. \nDetails= {string.Join("\n", msgs)}");
            return records;
        }

        #endregion



        /// <summary>
        /// Finds the cluster node that holds the association record for one member, asking the
        /// owner's association node and passing the local node ID. Returns null when the owner
        /// reports No_assoc_record; otherwise sets ownerNodeAssocRecordId to the owner's record ID.
        /// </summary>
        private ClusterNode FindClusterNodeByAssociation(string assocOwnerId, string requestedAssocMemberId, out string ownerNodeAssocRecordId)
        {
            ownerNodeAssocRecordId = null;

            IAssociationObserver assocObserver;
            recordsDb.AssociationManager.TryGetObserver(assocOwnerId, out assocObserver);

            var ownerConnectionInfo = (assocObserver as IAssociationNode)
                .GetMemberOwner(new AssociationIdInfo(requestedAssocMemberId, (int)AssociationIdInfo.AssociationIdInfoFlags.None, monitorCluster.LocalNode.ID));
            // This flag means the cache has an entry for the connection and association name, but
            // the member has no association record there, so there is no node to route to.
            if (ownerConnectionInfo.Flags == (int)AssociationIdInfo.AssociationIdInfoFlags.No_assoc_record)
            {
                //There is cache for this connection+assocName, but this connection is not found in the left group.
                _log.Debug("Found AssocOwner does not contain assoc. record.");
                return null;
            }

            // The out value is only set when a node is returned; on the null path it keeps the
            // null assigned on entry.
            ownerNodeAssocRecordId = ownerConnectionInfo.Id;
            return monitorCluster.GetNode(ownerConnectionInfo.NodeId);
        }


        /// <summary>
        /// Fans the drill-down out across the cluster: one remote GetTopologiesData call per
        /// association member, run in parallel and awaited up to DefaultTimeoutMilliseconds.
        /// Results that completed are merged and grouped by category, and any missing, timed-out or
        /// failed call marks the response as partial data.
        /// </summary>
        private DrilldownResult DrillDownMachines(DrilldownParams parameters) 
        {
            DrilldownResult response = new DrilldownResult();
  

            _log.Debug($"Enter to {GetCallerName()} with params= {parameters}");

            var retError = string.Empty;

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Only association records can be fanned out. Any other source is logged and reported
            // with code -1 and an empty response is returned.
            var record = parameters.SourceRecord as AssociationRecord;
            if (record == null)
            {
                retError = $"Assoc. record is not found in Local node = {monitorCluster.LocalNode.ID}.";
                _log.Info(retError);

                ReportDrilldownEvent("TopologyDrillDown_DrillDownMachines_Called", parameters, monitorCluster.LocalNode.ID, null, retError, -1, DrillDownEventNames.None);

                return response;
            }

                    //Dataflow for processing
                    var assocTargetRecords = record.GetAllRecords().Select(childRecordInfo =>
                    (DrilldownParams: new DrilldownParams
                    {
                        CPA = parameters.CPA,
                        HypervisorManagementSDK = parameters.HypervisorManagementSDK,
                        HypervisorWorkloadSDK = parameters.HypervisorWorkloadSDK,
                        SessionId = parameters.SessionId,
                        UserName = parameters.UserName,
                        AssociationName = parameters.AssociationName,
                        SourceRecord = childRecordInfo.Member.GetRecord(),
                        RootRecordId = parameters.RootRecordId,

                        InstructionSettings = parameters.InstructionSettings,
                        LocalNodeType = parameters.LocalNodeType,
                        CUEntityType = parameters.CUEntityType,
                        OriginalRowId = parameters.OriginalRowId,
                        CUDataTable = parameters.CUDataTable,
                        MonitorGroup = parameters.MonitorGroup,
                        ProviderId = parameters.ProviderId,
                        GroupUsed = parameters.GroupUsed,
                        TopologyType = parameters.TopologyType,
                        RootAssociateType = parameters.RootAssociateType,
                        OldvSxExecutionGrouping = parameters.OldvSxExecutionGrouping,
                        ClientVersion = parameters.ClientVersion,
                        m_content1 = parameters.m_content1,
                        Assoc = parameters.Assoc
                    },
                    ClusterNode: FindClusterNodeByAssociation((parameters.SourceRecord as AssociationRecord).PropertyBagId, childRecordInfo.Member.ID, out var connRecId)
                    ));

            //Check existence of cached data and distribute the tasks to multiple cluster
            var clustersTasks = new List<Task<TopologyResponse>>();
            // The Select above is deferred, so the sub-requests and FindClusterNodeByAssociation
            // lookups are built only while this loop walks them. Each sub-request copies every
            // parameter except SourceRecord, which becomes the member's own record.
            var allCompleted = assocTargetRecords.ForEach(x => {
                // Members with no owning node are skipped without a task, so they count neither as
                // completed nor as missing. Example: 4 members, one unresolved, gives 3 tasks.
                if (x.ClusterNode == null)
                {
                    return;
                }

                var subReq = x.DrilldownParams;
                // Each remote call runs on its own pool thread through the partition provider, so
                // slow nodes do not hold up the others.
                clustersTasks.Add(Task.Run(() =>
                clientProvider.PartitionProvider.InvokeOnClusterNode(x.ClusterNode,
                cli => cli.GetTopologiesData(new TopologyRequest()
                {
                    Drilldown = subReq
                }))));
            });

            try
            {
                // Wait returns false on timeout without throwing and leaves the tasks running. It
                // throws AggregateException only when every task finished within the window and at
                // least one failed.
                var allPartitionsCompleted = Task.WhenAll(clustersTasks).Wait(DefaultTimeoutMilliseconds);
                _log.Warn(allPartitionsCompleted ? $"All patitions returned result before {DefaultTimeoutMilliseconds}ms." : $"Waiting for all partitions tasks has timed out after {DefaultTimeoutMilliseconds}ms.");
            }
            catch (AggregateException AEx)
            {
                // Only DrilldownDatasetRawProcessingErrorException failures are kept, as error
                // infos, and the HashSet drops entries that compare equal. Other exception types
                // are dropped here but still show up as tasks that did not run to completion.
                var errorSet = new HashSet<DrilldownErrorInfo>();
                var aggregatedErrors = AEx.InnerExceptions.ForEach(ex => {
                    var aEx = ex as DrilldownDatasetRawProcessingErrorException;
                    if (aEx == null)
                    {
                        return;
                    }
                    errorSet.Add(aEx.ToErrorInfo());

                });

                if(errorSet?.Count > 0)
                {
                    response.ErroCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownAssocPartialData);
                    response.AggregatedErrors = errorSet.ToArray();
                }
            }

            // The query is deferred, so every Count, Any and ForEach on it reads the task statuses
            // again at that moment. Example: 3 tasks with 2 finished gives 2 < 3 and the
            // partial-data code.
            var tasksCompleted = clustersTasks.Where(x => x.Status == TaskStatus.RanToCompletion);
            if (tasksCompleted.Count() < clustersTasks.Count())
            {
                response.ErroCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownAssocPartialData);
                retError = $"Not all tasks have been completed, some data might be missing.";
                _log.Warn(retError);
            }
      
                if (tasksCompleted != null)
                {
                    if (tasksCompleted.Any())
                    {
                        //Filter to CompletedSuccessfully
                        var dataset = new List<EntityRecordData>();

                        // Datasets from every completed node are flattened into one list before
                        // grouping, so entities of the same category from different nodes end up
                        // together.
                        var result = tasksCompleted.ForEach(c =>
                        {
                            c.Result.Dataset.ForEach(x => dataset.Add(x));
                        });

                        //Combine result and append it to the response
                        var tmp = GroupEntitiesByCategory(dataset);
                        var msgs = tmp.Select(x => x.ToPrintableString());

                    _log.Debug($"{GetCallerName()} Total # of returned topology entities= {tmp.Count()}. Details= {string.Join("\n", msgs)}");
                    response.Dataset = tmp;
                    }
                }

            // A non-zero code comes from either the collected errors or the incomplete-task count.
            // Either one reports a PartialData event in the Active state, along with the item
            // count and elapsed milliseconds.
            if (response.ErroCode != 0) // At least one of the tasks is not complete successfully
            {
                var concatErrors = string.Empty;
                if (response.AggregatedErrors?.Length > 0)
                {
                    concatErrors = string.Join("\n", response.AggregatedErrors.Select(x => x.ToString()));
                }


                retError = $"Not all tasks have been completed successfully ({tasksCompleted.Count()} completed out of {clustersTasks.Count}). Errors= {concatErrors}";
                // The message gives completed versus started tasks, e.g. "2 completed out of 3",
                // followed by the joined error infos.
                ReportDrilldownEvent("TopologyDrillDown_DrillDownMachines_TasksCompleted_PartialData", parameters, monitorCluster.LocalNode.ID, new Tuple<string, Object>[] { Tuple.Create<string, Object>("returnedItems", response.Dataset.Count()), Tuple.Create<string, Object>("timeElapsed(ms)", stopwatch.ElapsedMilliseconds) }, retError, response.ErroCode, DrillDownEventNames.Active); 

            }
            else
            {
                retError = $"All tasks {clustersTasks.Count} have been completed successfully.";
                // Success is reported with code -1 and the Done state, using the same item-count
                // and elapsed-time fields as the partial case.
                ReportDrilldownEvent("TopologyDrillDown_DrillDownMachines_TasksCompleted_Success", parameters, monitorCluster.LocalNode.ID, new Tuple<string, Object>[] { Tuple.Create<string, Object>("returnedItems", response.Dataset.Count()), Tuple.Create<string, Object>("timeElapsed(ms)", stopwatch.ElapsedMilliseconds) }, retError, -1, DrillDownEventNames.Done);
            }

            return response;
        }
        #endregion
    }
}
