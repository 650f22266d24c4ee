/*
 * Matches incident triggers against monitored records and raises incidents for the triggers that
 * fire. The query methods look up an index in triggersCollection by incident type and table name,
 * then keep enabled triggers whose scope covers the record, either directly or through the folder
 * or host that contains it. Record events flow through AlertOnProcessOrSessionTrigger,
 * ExamineTriggersForRecord, ExamineTriggers and TryExamineTriggers, which asks each trigger
 * ShouldBeInvoked and then creates and dispatches incidents. Session logons whose user account is
 * not yet known wait in pendingIncidentKeys until a DelayedSessionIncident callback re-examines
 * them. The matching and evaluation methods return no triggers while DisableIncidents is set.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using log4net;
using CalnoRix.Collections;
using PRINENOR.Package;

namespace CalnoRix.ZalriVio.Client
{
    
    public partial class AlertsFactory: CalnoRix.ZalriVio.Client.Incidents.TriggersAlerts
    {
        /// <summary>
        /// Returns the enabled triggers without advanced settings whose stress threshold the
        /// record's severity meets or exceeds, and whose scope covers the record or its tree
        /// container. For example, severity 3 against a trigger level of 2 passes (3 &gt;= 2),
        /// while a trigger level of 4 is excluded. An empty list means either no match or incidents
        /// disabled.
        /// </summary>
        [IncidentsManager]
        public List<IncidentTrigger> QueryMatchingRecordStressTriggers(paRecord record, eRecordSeverityLevel severityLevel)
        {
            try
            {
                // The incident family and the schema table name together form the index key. Both
                // are computed before the DisableIncidents check, so an unmapped entity type still
                // logs its warning when incidents are off.
                var incidentsType = RecordToIncidentStressType(record.EntityType);
                var tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(record.EntityType);


                if (DisableIncidents)
                    return new List<IncidentTrigger>();

                var result = new List<IncidentTrigger>();

                // try to get Incident Triggers as Incidents Stress triggers
                if (triggersCollection.TryGetIncidentByIndex(incidentsType, tableName, out SynchronizedDictionary<string, IncidentTrigger> incidents))
                {
                    foreach (IncidentTrigger trigger in incidents.Values)
                    {
                        if (trigger.Enabled)
                        {
                            // Triggers that carry AdvancedTriggerSettings are not judged by
                            // severity here and never appear in this result.
                            if (trigger.ConfigElement.AdvancedTriggerSettings == null)
                            {
                                // The trigger's stored level is cast to the severity enum, so the
                                // comparison is between the underlying numeric values.
                                bool severityLevelAlert = (severityLevel >= (eRecordSeverityLevel)trigger.StressRecordSettings.TriggerStressLevel);
                                var inScope = trigger.IsInScope(record);
                                var isInScopeWhenMovedBetweenFolders = IsRecordInTriggerScope(record, trigger);
                                if (severityLevelAlert && (inScope || isInScopeWhenMovedBetweenFolders))
                                {
                                    result.Add(trigger);
                                }
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception with the original as its inner
                // exception. This includes a null record, which fails on the first dereference.
                // Callers therefore must not catch by the original exception type.
                throw new Exception("Unexpected error occurred during examine incident trigger.", ex);
            }
        }

        /// <summary>
        /// Uses the same stress index key as QueryMatchingRecordStressTriggers but applies no
        /// severity test and no advanced-settings filter. Every enabled trigger in scope is
        /// returned.
        /// </summary>
        [IncidentsManager]
        public List<IncidentTrigger> QueryMatchingRecordStressAdvancedTriggers(paRecord record)
        {
            try
            {
                var incidentsType = RecordToIncidentStressType(record.EntityType);

                return QueryMatchingTriggers(record, incidentsType);
            }
            catch (Exception ex)
            {
                throw new Exception("QueryMatchingRecordStressAdvancedTriggers: Unexpected error occurred during examine incident trigger.", ex);
            }
        }

        /// <summary>
        /// The incident type is fixed, but the table half of the index key still comes from the
        /// record's entity type.
        /// </summary>
        [IncidentsManager]
        public List<IncidentTrigger> QueryMatchingComputerDownTriggers(paRecord record)
        {
            try
            {
                return QueryMatchingTriggers(record, eIncidentType.ComputerDown);
            }
            catch (Exception ex)
            {
                throw new Exception("QueryMatchingComputerDownTriggers: Unexpected error occurred during examine incident trigger.", ex);
            }
        }

        /// <summary>
        /// Same lookup as the computer-down query, under the SessionStateChanged incident type.
        /// </summary>
        [IncidentsManager]
        public List<IncidentTrigger> QueryMatchingSessionStateChangedTriggers(paRecord record)
        {
            try
            {
                return QueryMatchingTriggers(record, eIncidentType.SessionStateChanged);
            }
            catch (Exception ex)
            {
                throw new Exception("QueryMatchingSessionStateChangedTriggers: Unexpected error occurred during examine incident trigger.", ex);
            }
        }

        /// <summary>
        /// Maps an entity type to the stress incident family used as the first half of the trigger
        /// index key. For example, LogicalDisk maps to ResourceStress and Process to ProcessStress.
        /// Machine has no case of its own, so it falls to the default and yields StressBased with a
        /// warning.
        /// </summary>
        [IncidentsManager]
        public static eIncidentType RecordToIncidentStressType(eEntityType entityType)
        {
            var stressIncidentType = eIncidentType.StressBased;

            switch (entityType)
            {
                case eEntityType.Cpu:
                case eEntityType.Disk:
                case eEntityType.Folder:
                case eEntityType.NetworkInterface:
                case eEntityType.LogicalDisk:
                case eEntityType.PhysicalDisk:
                case eEntityType.WindowsService:
                case eEntityType.Gpu:
                case eEntityType.GpuDevice:
                case eEntityType.CloudDisk:
                case eEntityType.CloudNetworkInterface:
                case eEntityType.StorageVolume:
                    stressIncidentType = eIncidentType.ResourceStress;
                    break;
                // These types produce the same value as the default, but without logging a
                // warning.
                case eEntityType.VirtualMachine:
                case eEntityType.Hosts:
                case eEntityType.CloudMachine:
                    stressIncidentType = eIncidentType.StressBased;
                    break;
                case eEntityType.Session:
                case eEntityType.RemoteSession:
                    stressIncidentType = eIncidentType.ProcessOrSession;
                    break;
                case eEntityType.Process:
                    stressIncidentType = eIncidentType.ProcessStress;
                    break;
                case eEntityType.Datastore:
                    stressIncidentType = eIncidentType.DatastoreStress;
                    break;
                case eEntityType.Hypervisor:
                case eEntityType.HypervisorCluster:
                    stressIncidentType = eIncidentType.HypervisorStress;
                    break;
                case eEntityType.Account:
                case eEntityType.Group:
                    stressIncidentType = eIncidentType.AccountStress;
                    break;
                case eEntityType.VirtualDisk:
                    stressIncidentType = eIncidentType.VirtualDiskStress;
                    break;
                case eEntityType.StoragePath:
                    stressIncidentType = eIncidentType.StoragePathStress;
                    break;
                case eEntityType.DeliveryGroup:
                    stressIncidentType = eIncidentType.DeliveryGroupStress;
                    break;
                case eEntityType.Site:
                    stressIncidentType = eIncidentType.SiteStress;
                    break;
                case eEntityType.LoadBalancer:
                    stressIncidentType = eIncidentType.LoadBalancerStress;
                    break;
                case eEntityType.AzureResource:
                    stressIncidentType = eIncidentType.AzureStress;
                    break;
                case eEntityType.AwsResource:
                    stressIncidentType = eIncidentType.AwsStress;
                    break;
                case eEntityType.HorizonPod:
                    stressIncidentType = eIncidentType.HorizonStress;
                    break;
                case eEntityType.NetScalerAppliance:
                    stressIncidentType = eIncidentType.NetScalerStress;
                    break;
                case eEntityType.LinuxMachine:
                    stressIncidentType = eIncidentType.Linux;
                    break;
                case eEntityType.IisSite:
                    stressIncidentType = eIncidentType.Iis;
                    break;
                case eEntityType.SqlServer:
                    stressIncidentType = eIncidentType.MicrosoftSql;
                    break;
                case eEntityType.KubernetesNode:
                    stressIncidentType = eIncidentType.KubernetesNodeStress;
                    break;
                case eEntityType.KubernetesPod:
                    stressIncidentType = eIncidentType.KubernetesPodStress;
                    break;
                case eEntityType.HostNetworkInterface:
                    stressIncidentType = eIncidentType.HypervisorNetInterface;
                    break;
                case eEntityType.HostDiskController:
                    stressIncidentType = eIncidentType.HypervisorDisk;
                    break;
                case eEntityType.NetworkDevice:
                    stressIncidentType = eIncidentType.NetworkDevicesAlert;
                    break;
                case eEntityType.KubernetesWorkload:
                    stressIncidentType = eIncidentType.KubernetesWorkloadStress;
                    break;
                case eEntityType.MonitoredDatabase:
                    stressIncidentType = eIncidentType.SqlServerMonitorAlert;
                    break;
                case eEntityType.WebApplication:
                    stressIncidentType = eIncidentType.WebApplicationStress;
                    break;
                case eEntityType.SyntheticMonitor:
                    stressIncidentType = eIncidentType.SyntheticMonitorStress;
                    break;
                case eEntityType.CustomMetric:
                    stressIncidentType = eIncidentType.CustomMetricStress;
                    break;
                // Unmapped types keep the initial StressBased value and are therefore queried
                // under the StressBased index. The warning is logged on every call, not once per
                // type.
                default:
                    log.Warn($"Entity type '{entityType}' doesn't have a mapping to an appropriate incident type. Use {stressIncidentType} as an incident type instead.");
                    break;
            }

            return stressIncidentType;
        }

        /// <summary>
        /// Shared matcher for the non-severity queries: enabled plus in scope, either directly or
        /// via the resolved container. Returns an empty list when disabled or when the index has no
        /// entry for the key.
        /// </summary>
        private List<IncidentTrigger> QueryMatchingTriggers(paRecord record, eIncidentType type)
        {            
            if (DisableIncidents)
                return new List<IncidentTrigger>();

            var result = new List<IncidentTrigger>();

            if (triggersCollection.TryGetIncidentByIndex(type, ZalriVioSchema.EntityTypeToAssociatedTableName(record.EntityType), out SynchronizedDictionary<string, IncidentTrigger> incidents))
            {
                foreach (IncidentTrigger trigger in incidents.Values)
                {
                    if (trigger.Enabled)
                    {
                        // The direct scope test runs first. The container fallback lets a trigger
                        // scoped to a folder or host match records that belong beneath it.
                        if (trigger.IsInScope(record) || IsRecordInTriggerScope(record, trigger)) 
                        {
                            result.Add(trigger);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tests scope against the record's resolved container instead of the record itself.
        /// Because the resolver ends at the root folder, a trigger whose scope includes the root
        /// matches any record whose container cannot be resolved.
        /// </summary>
        [IncidentsManager]
        private bool IsRecordInTriggerScope(paRecord record, IncidentTrigger trigger)
        {
            var rootRecord = ResolveTreeContainer(record);
            return trigger.IsInScope(rootRecord);
        }

        /// <summary>
        /// Walks from a record to the tree node that holds it. A machine or host, or an association
        /// whose owner is one, yields the repository record's Parent. A folder yields itself. A
        /// session or process yields its machine's Parent. A host network interface or disk
        /// controller yields the host's Parent, falling back to the hypervisor. Any other type, or
        /// a null anywhere along the chain, yields the root folder.
        /// </summary>
        private paTreeContainerEntityRecord ResolveTreeContainer(paRecord record)
        {
            paTreeContainerEntityRecord result = null;

            switch (record.EntityType)
            {
                case eEntityType.Machine:
                case eEntityType.Hosts:
                    // Association records are unwrapped to their Owner so that resource links
                    // resolve to the same container as the machine itself.
                    var repositoryRecord = (record as paRepositoryRecord) ?? (record as AssociationRecord)?.Owner as paRepositoryRecord;
                    result = repositoryRecord?.Parent;
                    break;

                case eEntityType.Folder:
                    result = record as paFolderRecord;
                    break;

                case eEntityType.Session:
                case eEntityType.Process:
                    var machineRecord = (record as paMachineResourceRecord) ?? ((record as AssociationRecord)?.Owner as paMachineResourceRecord);
                    result = machineRecord?.oMachine?.Parent;
                    break;

                case eEntityType.HostNetworkInterface:
                case eEntityType.HostDiskController:
                    var hostResourceRecord = (record as paHostResourceRecord);
                    if (hostResourceRecord?.Host != null)
                    {
                        result = hostResourceRecord.Host.Parent;
                    }
                    // The hypervisor is used when the host is missing or the host has no Parent.
                    if (result == null && hostResourceRecord != null)
                    {
                        result = hostResourceRecord.Hypervisor;
                    }
                    break;
            }

            // Falls back to the root folder, so the method's result is never null as long as the
            // root folder is set.
            return result ?? ConsoleEngine.FolderTree.RootFolder;
        }

        /// <summary>
        /// Case-insensitive prefix test that is true when the first record's path begins with the
        /// second's. For example, "Root/Sales/East" against "root/sales" lowercases both and
        /// returns true.
        /// </summary>
        private static bool IsPathWithin(paTreeContainerEntityRecord rootOrFolderRecord, paTreeContainerEntityRecord currentEntityInScope)
        {
            var currentEntityInScopePath = currentEntityInScope.Path.ToLower();
            var recordTriggerPath = rootOrFolderRecord.Path.ToLower();
            return recordTriggerPath.StartsWith(currentEntityInScopePath);
        }

        /// <summary>
        /// Evaluates a single trigger against a record. Unlike the query methods, any exception is
        /// logged with the record's name and type and then swallowed, returning false, so a faulty
        /// trigger simply does not fire.
        /// </summary>
        [IncidentsManager]
        public bool ExamineTriggersFilterAndSchedule(IncidentTrigger trigger, paRecord record)
        {
            try
            {
                if (DisableIncidents)
                    return false;

                if (trigger.ShouldBeInvoked(record))
                {

                    log.Info($"ExamineTriggersFilterAndSchedule  ShouldBeInvoked  ==>  {record.ObjectName}  {record.EntityType}");
                    
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {

                log.Error($" ExamineTriggersFilterAndSchedule  WILL NOT BE  INVOKED  ==>  {record.ObjectName}  {record.EntityType}. Exception ==> {e.Message}");

                return false;
            }
        }



        /// <summary>
        /// Output contract: returns true with a non-empty list, or false with a null list. The
        /// false case covers incidents disabled, no index entry, nothing firing, and any exception.
        /// ValidateDisableIncidentsFromRegistry is called before DisableIncidents is read.
        /// </summary>
        [IncidentsManager]
        private bool TryExamineTriggers(eIncidentType type, paRecord record, out List<IncidentTrigger> triggers)
        {
            try
            {
                ValidateDisableIncidentsFromRegistry();

                if (DisableIncidents)
                {
                    triggers = null;
                    return false;
                }

                bool result = false;

                triggers = new List<IncidentTrigger>();

                // The index is keyed here by record.EntityName, not by the schema table name that
                // the query methods use.
                if (triggersCollection.TryGetIncidentByIndex(type, record.EntityName, out SynchronizedDictionary<string, IncidentTrigger> incidents))
                {
                    foreach (var trigger in incidents.Values)
                    {
                        // Suppressed triggers are skipped before ShouldBeInvoked is called, so
                        // they are never evaluated for this record.
                        if (IsComputerDownSuppressed(trigger, record))
                        {
                            continue;
                        }
                        if (trigger.ShouldBeInvoked(record))
                        {
                            log.Info($"ExamineTriggersInternal  ShouldBeInvoked  ==>  {record.ObjectName}  {record.EntityType}");
                            triggers.Add(trigger);
                            result = true;
                        }
                    }
                }

                // The empty list is replaced with null so that callers can rely on the list being
                // non-null exactly when the result is true.
                if (!result)
                {
                    triggers = null;
                }

                return result;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during examine incident trigger.\r\n{0}", ex.Message);

                triggers = null;
                return false;
            }
        }

        /// <summary>
        /// Suppresses a ComputerDown trigger for a Linux machine unless the trigger's reason flags
        /// include WarnOnRestart. For example, a reason with WarnOnRestart set gives IsFlagSet
        /// true, so the method returns false and the trigger is examined. Non-Linux records and
        /// other trigger types are never suppressed.
        /// </summary>
        private bool IsComputerDownSuppressed(IncidentTrigger trigger, paRecord record)
        {
            if ((trigger.TriggerType == eIncidentType.ComputerDown) && (record is paMachineRecord machineRecord ) && machineRecord.IsLinuxMachine )
            {
               return !ComputerDownFlagsHelper.IsFlagSet((eComputerDownFlags)trigger.ConfigElement.ComputerDownProperties.Reason, eComputerDownFlags.WarnOnRestart);
            }

            return false;
        }

        /// <summary>
        /// Routes record events to trigger examination. On Add, a session goes to UserAlert
        /// (possibly delayed), a process to ProcessStarted, and a process group straight to
        /// ApplicationLaunched, synchronously and without the delay path. On Remove, a session goes
        /// to UserLogoff and a process to ProcessEnded. All other combinations are ignored.
        /// </summary>
        [IncidentsManager]
        public void AlertOnProcessOrSessionTrigger(paRecord record, RecordEventType eventType)
        {
            if (record == null)
                return;

            switch (eventType)
            {
                case RecordEventType.Add:
                    switch (record.EntityType)
                    {
                        case eEntityType.Session:
                            ExamineTriggersForRecord(record, eIncidentType.UserAlert);
                            return;
                        case eEntityType.Process:
                            ExamineTriggersForRecord(record, eIncidentType.ProcessStarted);
                            return;
                        case eEntityType.ProcessGroup:
                            ExamineTriggers(record, eIncidentType.ApplicationLaunched, false);
                            return;
                        default:
                            return;
                    }

                case RecordEventType.Remove:
                    switch (record.EntityType)
                    {

                        case eEntityType.Session:
                            ExamineTriggersForRecord(record, eIncidentType.UserLogoff);
                            return;
                        case eEntityType.Process:
                            ExamineTriggersForRecord(record, eIncidentType.ProcessEnded);
                            return;
                    }
                    break;
            }
        }


        /// <summary>
        /// Static entry point for the delayed-session callback. It forwards to the Current
        /// instance, so that instance must be set before any delayed incident fires.
        /// </summary>
        [IncidentsManager]
        private static void HandleDelayedSessionReexamine(DelayedSessionIncident sender)
        {
            Current.OnDelayedSessionIncidentReexamine(sender);
        }

        [IncidentsManager]
        private void OnDelayedSessionIncidentReexamine(DelayedSessionIncident sender)
        {
            log.Debug($"[{sender.Record.Identity}] Enter OnDelayedSessionIncidentReexamine");

            // Removing the key under the lock acts as a claim. Only the caller that finds and
            // removes it goes on, so concurrent callbacks for the same delayed incident examine
            // triggers at most once.
            lock (pendingIncidentKeys)
            {
                if (!pendingIncidentKeys.Contains(sender))
                {
                    return; //If it's not in the set then the reexamination of this object was canceled
                }
                else
                {
                    pendingIncidentKeys.Remove(sender);
                }
            }

            sender.Unsubscribe();
            log.Debug($"OnDelayedSessionIncidentReexamine RecordId {sender.Record.RecordId}");
            // The cast assumes the delayed record is a session. Setting ExamineTriggerForUserLogon
            // before examining prevents a later callback for the same session from raising the
            // logon alert again.
            var recordAsSession = sender.Record as paSessionRecord;
            if (!recordAsSession.ExamineTriggerForUserLogon)
            {
                log.Debug($"HandleStateChangedMeansUserLogon Invoking ExamineTriggers for {recordAsSession.RecordId}");
                recordAsSession.ExamineTriggerForUserLogon = true;
                // Runs with isAsync true, so incident dispatch happens on the thread pool rather
                // than on the callback's thread.
                ExamineTriggers(sender.Record, eIncidentType.UserAlert, true);
            }
        }

        /// <summary>
        /// For a UserAlert on a session whose user account is missing, examination is deferred. A
        /// DelayedSessionIncident is built and parked in pendingIncidentKeys, and the method
        /// returns. If the record is already disposed, or the account is present by the time the
        /// incident is built, the incident is unsubscribed and the triggers are examined
        /// immediately.
        /// </summary>
        [IncidentsManager]
        private void ExamineTriggersForRecord(paRecord record, eIncidentType type)
        {
            if (type == eIncidentType.UserAlert && DelayedSessionIncident.IsUserAccountMissing(record))
            {
                // The incident is built and added while holding the same lock the re-examine
                // callback takes. This means the callback cannot check pendingIncidentKeys until
                // the Add has finished.
                lock (pendingIncidentKeys)
                {
                    var delayedIncident = new DelayedSessionIncident(record);

                    if (!record.IsDisposed)
                    {
                        if (!delayedIncident.HasUserAccount())
                        {
                            pendingIncidentKeys.Add(delayedIncident);
                            return;
                        }
                    }
                    delayedIncident.Unsubscribe();
                }
            }

            ExamineTriggers(record, type);
        }

        /// <summary>
        /// For each firing trigger: creates an incident, dispatches IncidentStarted, and records
        /// the incident in the report manager's delta dictionary when a manager exists. A null
        /// record is logged and ignored.
        /// </summary>
        [IncidentsManager]
        private void ExamineTriggers(paRecord record, eIncidentType type, bool isAsync = false)
        {
            log.Debug($"[{record?.Identity}] Enter ExamineTriggers, isAsync = {isAsync}");

            if (record == null)
                return;

            if (TryExamineTriggers(type, record, out List<IncidentTrigger> triggers))
            {
                log.Debug($"[{record.Identity}] ExamineTriggersInternal = true");

                foreach (var trigger in triggers)
                {
                    var incident = CreateIncident(record, trigger);

                    // With isAsync, dispatch is queued on a task, so the delta-dictionary update
                    // below can run before the handlers do. Each iteration captures its own
                    // incident.
                    if (isAsync)
                        Task.Run(() => { DispatchIncidentStarted(new IncidentsEventArgs(incident)); });
                    else
                    {
                        DispatchIncidentStarted(new IncidentsEventArgs(incident));
                    }

                    _incidentsEventReportManager?.UpdateIncidentsDeltaDictionary(incident);
                }
            }
        }

      
    
        /// <summary>
        /// Converts a possibly null ElapsedTime to its Elapsed value, with null treated as zero
        /// seconds. The result is returned boxed as object.
        /// </summary>
        [IncidentsManager]
        private object GetElapsedTime(ElapsedTime elapse)
        {
            if (elapse == null)
                return global::System.TimeSpan.FromSeconds(0);

            return elapse.Elapsed;
        }

        /// <summary>
        /// Exposes the registered triggers as a list taken from triggersCollection.
        /// </summary>
        [IncidentsManager]
        public List<IncidentTrigger> GetIncidentTriggerList()
        {
            return triggersCollection.ToList();
        }
    }    
}
