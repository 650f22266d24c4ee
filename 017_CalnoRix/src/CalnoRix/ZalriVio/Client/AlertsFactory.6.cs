/*
 * Maps monitored records to the folders, stress filters, alert settings and incident schedules
 * that govern them, and sweeps the continued (long-running) incidents kept in concurrent
 * dictionaries. Each of the three sweep methods re-evaluates every stored incident and removes the
 * ones whose observation has reached the Disposed state. GetRecordFolder is the shared step: both
 * the cached stress lookup and the folder alert settings resolve a record to a folder before
 * reading their caches. Service responses from the incidents dispatcher update the offline and
 * penalty fields here. Static helpers build the stress filter lists and HTML links for property
 * values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    public partial class AlertsFactory : TriggersAlerts
    {
        /// <summary>
        /// Re-checks each stress-level continued incident against the given level.
        /// ConcurrentDictionary.Values returns a snapshot, so removing entries inside the loop does
        /// not break the enumeration.
        /// </summary>
        [IncidentsManager]
        private void InvalidateContinuedIncidents(ConcurrentDictionary<string, ContinuedIncidentsObservation> incidents, eRecordSeverityLevel stressLevel)
        {
            foreach (var untypedIncident in incidents.Values)
            {
                // A direct cast, so any entry of another observation type throws
                // InvalidCastException and ends the sweep for the remaining entries.
                var cIncident = (StressRecordContinuedIncidentsObservation)untypedIncident;
                // The flag is true when the current level ranks below the trigger's configured
                // stress level, e.g. the current level compared to a higher trigger level gives a
                // negative result and so passes true.
                cIncident.InvalidateContinuedIncident(stressLevel.CompareTo((eRecordSeverityLevel)cIncident.Trigger.StressRecordSettings.TriggerStressLevel) < 0, cIncident.StressDuration);

                // Disposed observations are dropped here so later sweeps no longer visit them.
                if (IsDisposed(cIncident))
                {
                    log.Debug($"[{cIncident.ID}] Trigger is Disposed, Removing that incident.");
                    incidents.TryRemove(cIncident.ID, out _);
                }
            }
        }
        
        /// <summary>
        /// Same sweep for advanced triggers, but the condition comes from the trigger itself
        /// re-evaluating the observed record rather than from a stress level.
        /// </summary>
        private void InvalidateAdvancedContinuedIncidents(ConcurrentDictionary<string, ContinuedIncidentsObservation> incidents)
        {
            foreach (var untypedIncident in incidents.Values)
            {
                var cIncident = (StressRecordContinuedAdvancedIncidentsObservation)untypedIncident;
                var shouldInvalidate = cIncident.Trigger.ShouldBeInvoked(cIncident.Record);

                // Passes true when the trigger would no longer fire for the record, the same
                // meaning as the stress-level comparison in the method above.
                cIncident.InvalidateContinuedIncident(!shouldInvalidate, cIncident.StressDuration);

                if (IsDisposed(cIncident))
                {
                    // Null-conditional access keeps the message buildable even if the trigger
                    // reference is missing.
                    log.Debug($"[{cIncident.ID}][{cIncident?.Trigger?.TriggerID}][{cIncident?.Trigger?.TriggerName}] Trigger is Disposed, Removing that incident.");
                    incidents.TryRemove(cIncident.ID, out _);
                }
            }
        }
        /// <summary>
        /// Scheduled variant: unlike the two sweeps above, a wrong observation type is logged and
        /// skipped, and any other exception is caught so the sweep never throws to its caller.
        /// </summary>
        private void InvalidateScheduledContinuedIncidents(ConcurrentDictionary<string, ContinuedIncidentsObservation> incidents)
        {
            scheduleLogger.Debug("InvalidateScheduledContinuedIncidents start");
            try
            {
                // The counts logged before and after the loop show how many incidents this pass
                // removed.
                scheduleLogger.Info($"InvalidateScheduledContinuedIncidents start - number of scheduled triggers' continued incidents = {incidents.Count}");
                foreach (var untypedIncident in incidents.Values)
                {
                    // A safe cast; entries that are not scheduled observations stay in the
                    // dictionary and are reported on every pass.
                    var cIncident = untypedIncident as ContinuedScheduledIncidentObservation;
                    if (cIncident == null)
                    {
                        scheduleLogger.Error("Error in cast continued incidents observation to scheduled continued incident observation");
                        continue;
                    }
                    var shouldInvalidate = cIncident.Trigger.ShouldBeInvoked(cIncident.Record);
                    cIncident.InvalidateContinuedIncident(!shouldInvalidate, cIncident.StressDuration);

                    if (IsDisposed(cIncident))
                    {
                        scheduleLogger.Debug($"[{cIncident.ID}] Trigger is Disposed, Removing the incident.");
                        incidents.TryRemove(cIncident.ID, out _);
                    }
                }
                scheduleLogger.Info($"InvalidateScheduledContinuedIncidents end - number of scheduled triggers' continued incidents after invalidation = {incidents.Count}");
            }
            catch (Exception e)
            {
                // An exception stops the loop, so the incidents not yet visited wait for the next
                // pass.
                scheduleLogger.Error($"Error occurred during scheduled continued incidents invalidation, error = {e}");
            }
            scheduleLogger.Debug("InvalidateScheduledContinuedIncidents end");
        }

        /// <summary>
        /// Builds one creation parameter set per trigger for the given record.
        /// </summary>
        public List<ContinuedIncidentsCreationParams> GetContinuedIncidentsCreationParams(paRecord record, List<IncidentTrigger> triggers)
        {
            // Returns null rather than an empty list when incidents are disabled, so callers must
            // check for null.
            if (DisableIncidents)
            {
                return null;
            }

            var continuedTriggersParams = new List<ContinuedIncidentsCreationParams>();
            foreach (var trigger in triggers)
            {
                // The key is only logged here; the parameters carry the record's global id itself.
                var key = trigger.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(record));
                log.Info($"[{trigger.TriggerID}] GetContinuedIncidentsCreationParams for (key= {key}).");

                // The counters are taken per trigger, so every entry gets its own changes
                // dictionary under the single key "Counters".
                var changes = new Dictionary<string, object> {["Counters"] = GetAdvancedTriggersCounters(record, trigger, null)};

                // The last argument is the record itself when it is an association record and null
                // otherwise.
                continuedTriggersParams.Add(new ContinuedIncidentsCreationParams(trigger, ResolveOwnerRecord(record), changes, delayedTaskExecuter, GetRecordGlobalId(record), record as AssociationRecord));
            }

            return continuedTriggersParams;
        }

        /// <summary>
        /// Shared by all three sweeps to decide removal.
        /// </summary>
        private bool IsDisposed(ContinuedIncidentsObservation observation)
        {
            return observation.State == eIncidentsObservationState.Disposed;
        }

        #region IncidentsManager
        /// <summary>
        /// The overload with a penalty start time records it first and then applies the same flag
        /// updates as the shorter overload.
        /// </summary>
        [IncidentsManager]
        public void OnIncidentsServiceResponse(bool isMonitor, bool isOffline, bool inPanelty, DateTime paneltySince)
        {
            incidentsDispatcherPenaltySince = paneltySince;
            OnIncidentsServiceResponse(isMonitor, isOffline, inPanelty);
        }

        [IncidentsManager]
        public void OnIncidentsServiceResponse(bool isMonitor, bool isOffline, bool inPanelty)
        {
            // These flags hold the latest dispatcher state; each call overwrites the previous one.
            this.inPanelty = inPanelty;
            incidentsOfflineService = isOffline;

            // The UI is notified only when the engine is not running in monitor mode.
            if (!ConsoleEngine.IsMonitor)
                ConsoleEngine.UIManager.MonitorUIManager.OnIncidentsServiceResponse(isMonitor);
        }
        #endregion

        /// <summary>
        /// Returns a copy so callers can enumerate it while schedules are added or removed.
        /// </summary>
        [IncidentsManager]
        public IncidentSchedule[] GetSchedulesArray()
        {
            try
            {
                // If the count changes between sizing the array and copying, CopyTo can throw; the
                // catch then returns an empty array instead of a partial one.
                var schedulesCopy = new IncidentSchedule[incidentSchedules.Count];
                incidentSchedules.Values.CopyTo(schedulesCopy, 0);
                return schedulesCopy;
            }
            catch (Exception e)
            {
                log.Error("Unexpected error occurred during retrieve incidents schedules.", e);
                return new IncidentSchedule[0];
            }
        }

        /// <summary>
        /// Stored schedules are searched first, so a stored entry whose id equals one of the
        /// built-in names takes precedence over the built-in schedule.
        /// </summary>
        [IncidentsManager]
        public bool TryGetSchedule(string id, out IncidentSchedule schedule)
        {
            schedule = null;
            try
            {
                if (incidentSchedules.TryGetValue(id, out schedule))
                    return true;

                // Fallback to the four built-in schedules; the match is exact and case-sensitive,
                // so "weekdays" is not found.
                switch (id)
                {
                    case "All days":
                        schedule = IncidentSchedule.AllDays;
                        return true;
                    case "Weekdays":
                        schedule = IncidentSchedule.Weekdays;
                        return true;
                    case "Weekends":
                        schedule = IncidentSchedule.Weekends;
                        return true;
                    case "Non working hours":
                        schedule = IncidentSchedule.NonWorkingHours;
                        return true;
                }

                return false;
            }
            catch (Exception e)
            {
                log.Error("Unexpected error occurred during retrieve incidents schedules.", e);
                return false;
            }
        }


        /// <summary>
        /// Looks up the cached stress descriptor for one performance counter using the record's
        /// folder, table name, filter and counter name as the key.
        /// </summary>
        internal CachedCounterStressSettings GetCachedCounterStressSettings(PerfCounter spc, out string filterName)
        {
            // The out value is set before the null check, so a counter without a record still
            // reports the null filter and the method returns null.
            filterName = NULL_STRESS_FILTER;
            paRecord record = spc.Record;
            if (null == record)
                return null;

            paTreeContainerEntityRecord folder = GetRecordFolder(record);
            string tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(record.EntityType);
            filterName = GetRecordFilter(record);
            return StressCache.GetCachedCounterStressDescriptor(folder, tableName, filterName, spc.CounterName);
        }

        /// <summary>
        /// Uses the folder's cached settings when the cache has an entry, otherwise the defaults; a
        /// null record also gets the defaults.
        /// </summary>
        internal FolderAlertSettings GetFolderAlertSettings(paRecord record)
        {
            if (null != record)
            {
                paTreeContainerEntityRecord recordFolder = GetRecordFolder(record);
                FolderAlertSettingsCached folderCache = AlertsCache.GetFolderCache(recordFolder);
                if (null != folderCache)
                    return folderCache.AlertSettings;
            }
            return FolderAlertSettings.Default;
        }

        /// <summary>
        /// Some records might be located in a specific view for administrative purposes
        /// this method gets a record that has actual folder and not part of that specific view
        /// </summary>
        public paTreeContainerEntityRecord GetRecordFolder(paRecord record)
        {
            // Each entity type finds its folder through a different owner: a parent, a host, a
            // hypervisor or a connection record. Unlisted types leave the result null and end at
            // the root folder.
            paTreeContainerEntityRecord retRecordFolder = null;
            paHostRecord host = null;
            switch (record.EntityType)
            {
                case eEntityType.Repository:
                case eEntityType.Machine:
                    // A machine may arrive as an association record, in which case its owner
                    // supplies the repository.
                    paRepositoryRecord oRepository = record as paRepositoryRecord ?? (record as AssociationRecord)?.Owner as paRepositoryRecord;
                    if (oRepository != null)
                        retRecordFolder = oRepository.Parent;
                    break;
                case eEntityType.ComputingSystem:
                    {
                        paTreeContainerEntityRecord tcRecord = record as paTreeContainerEntityRecord;
                        if (null != tcRecord)
                            retRecordFolder = tcRecord.Parent;
                    }
                    break;

                case eEntityType.Folder:
                case eEntityType.Site:
                case eEntityType.CloudConnection:
                    {
                        paFolderRecord oFolder = record as paFolderRecord;
                        if (null != oFolder)
                            retRecordFolder = oFolder.parentFolder ?? oFolder;
                    }
                    break;

                case eEntityType.Session:
                    {
                        var oMachineRes = record as paMachineResourceRecord ?? (record as AssociationRecord)?.Owner as paMachineResourceRecord;
                        if (null != oMachineRes && null != oMachineRes.oMachine)
                            retRecordFolder = oMachineRes.oMachine.Parent;
                        break;
                    }
                case eEntityType.Process:
                case eEntityType.Service:
                    var srvMachineRes = record as paMachineResourceRecord;
                    if (null != srvMachineRes && null != srvMachineRes.oMachine)
                        retRecordFolder = srvMachineRes.oMachine.Parent;
                    break;
                case eEntityType.LogonSimulatorLog:
                    var logonMachineRes = record as paMachineResourceRecord;
                    if (null != logonMachineRes && null != logonMachineRes.oMachine)
                        retRecordFolder = logonMachineRes.oMachine.Parent;
                    break;

                case eEntityType.DataCollector:
                    // Data collectors have no parent of their own; the machine with the
                    // collector's id is looked up in the repository tree and its parent is used.
                    var srvLogMachine = ConsoleEngine.GetProvider<IRepositoryTree>().FindRecordByGuid(record.GetDataCollectorId()) as paMachineRecord;
                    if (null != srvLogMachine)
                        retRecordFolder = srvLogMachine.Parent;
                    break;
                case ExtendedEntityType.ComputerNoWc:
                case ExtendedEntityType.ServerNoWc:
                    host = record as paHostRecord;
                    if (null != host && null != host.Parent)
                        retRecordFolder = host.Parent;
                    else
                        retRecordFolder = host.Hypervisor;
                    break;

                case eEntityType.VirtualMachine:
                    var hypVm = record as paVirtualMachineRecord ?? (record as AssociationRecord).Owner as paVirtualMachineRecord;

                    // The host's folder is preferred; the hypervisor is used when there is no host
                    // or the host has no parent.
                    host = hypVm.Host;
                    if (null != host)
                        retRecordFolder = host.Parent;

                    if (null == retRecordFolder)
                        retRecordFolder = hypVm.Hypervisor;
                    break;
                case eEntityType.XdServer:
                    var xd = record as paXDResourceRecord ?? (record as AssociationRecord).Owner as paXDResourceRecord;
                    retRecordFolder = xd.Parent;
                    break;
                case eEntityType.AWSEC2Connection:
                case ExtendedEntityType.GroupDisk:
                case ExtendedEntityType.GroupVolume:
                    var awsRes = record as paAwsComputerResourceRecord ?? (record as AssociationRecord).Owner as paAwsComputerResourceRecord;
                    retRecordFolder = awsRes.Connection;
                    break;
                case eEntityType.AwsWorkspaceConnection:
                    var awsWorkspaceRes = record as paAwsWorkspaceRecord ?? (record as AssociationRecord).Owner as paAwsWorkspaceRecord;
                    retRecordFolder = awsWorkspaceRes.Connection;
                    break;
                case eEntityType.AzureConnection:
                    var azureMachineRes = record as paAzureMachineRecord ?? (record as AssociationRecord)?.Owner as paAzureMachineRecord;
                    retRecordFolder = azureMachineRes?.Connection;
                    break;
                case ExtendedEntityType.AzureDisk:
                    var azureDiskRes = record as paAzureDiskRecord ?? (record as AssociationRecord)?.Owner as paAzureDiskRecord;
                    retRecordFolder = azureDiskRes?.Connection;
                    break;
                case eEntityType.NetScalerItem:
                case eEntityType.CitrixGatewayConnection:
                    retRecordFolder = (record as paNetScalerResourceRecord).Connection;
                    break;
                case eEntityType.LinuxDC:
                    retRecordFolder = record as paLinuxDCConnection;
                    break;
                case eEntityType.CitrixConnectionFailureLog:
                    // These log and incident records fall back to the root folder directly when
                    // they lack a parent folder.
                    retRecordFolder = (record as Records.XenDesktop.ConnectionFailureLogRecord)?.ParentFolder ?? ConsoleEngine.FolderTree.RootFolder; 
                    break;
                case eEntityType.RegistrationFailureLog:
                    retRecordFolder = (record as Records.XenDesktop.RegistrationFailureEventRecord)?.ParentFolder ?? ConsoleEngine.FolderTree.RootFolder;
                    break;
                case eEntityType.RegistrationFailureIncident:
                    retRecordFolder = (record as Records.XenDesktop.RegistrationFailureIncidentRecord)?.ParentFolder ?? ConsoleEngine.FolderTree.RootFolder;
                    break;
                case eEntityType.HorizonUagServer:
                    retRecordFolder = (record as Records.HorizonUag.HorizonUagRecord)?.ParentFolder ?? ConsoleEngine.FolderTree.RootFolder;
                    break;
                case eEntityType.VirtualMachineDisk:
                    var hostDisk = record as paHostResourceRecord;

                    // Disk order: the host's parent, then the host's hypervisor, then the disk's
                    // own hypervisor.
                    if (null != hostDisk && null != hostDisk.Host)
                    {
                        retRecordFolder = hostDisk.Host.Parent;
                        if (null == retRecordFolder)
                            retRecordFolder = hostDisk.Host.Hypervisor;
                    }

                    if (null == retRecordFolder && null != hostDisk)
                        retRecordFolder = hostDisk.Hypervisor;
                    break;
            }
            // Records under the simulators folder are treated as if they were in the root folder,
            // the same as records without a folder.
            if (retRecordFolder == ConsoleEngine.FolderTree.SimulatorsFolder)
                retRecordFolder = ConsoleEngine.FolderTree.RootFolder;
            else if (null == retRecordFolder)
                retRecordFolder = ConsoleEngine.FolderTree.RootFolder;

            return retRecordFolder;
        }

        /// <summary>
        /// Derives the stress filter name for a record; only machines and sessions get a specific
        /// filter, all other types keep the null filter.
        /// </summary>
        public string GetRecordFilter(paRecord record)
        {
            string filter = NULL_STRESS_FILTER;
            if (null == record)
                return filter;

            try
            {
                switch (record.EntityType)
                {
                    case eEntityType.Machine:
                        {
                            paMachineRecord oMachine = record as paMachineRecord;
                            if (null != oMachine)
                            {
                                paMachineRecordData oMachineData = oMachine.GetData();
                                if (null != oMachineData)
                                {
                                    // Server purposes other than the three listed leave the null
                                    // filter in place.
                                    switch (oMachineData.ServerPurpose)
                                    {
                                        case e_ServerPurpose.Workstation:
                                            filter = "Workstation";
                                            break;

                                        case e_ServerPurpose.TerminalServer:
                                            filter = "Terminal Server";
                                            break;

                                        case e_ServerPurpose.Server:
                                            filter = "General Purpose Server";
                                            break;
                                    }
                                }
                            }
                        }
                        break;

                    case eEntityType.Session:
                        paSessionRecord oSession = record as paSessionRecord;
                        if (null != oSession)
                            if (null != oSession.oData)
                                if (oSession.oData.iSessionID == 0)
                                    filter = "Services";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the null filter is returned, so stress evaluation
                // continues with the general settings.
                sxTrace.WriteEvent(TraceEventType.Error, string.Empty, 0, "Error while evaluating record stress. Could not determine the record critiria.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
            return filter;
        }

        #region static methods
        /// <summary>
        /// Built lazily on first use; the keys are table names and the values are the filters the
        /// UI can offer for that table.
        /// </summary>
        private static void EnsureStressFiltersLoaded()
        {
            if (null == entityStressFilters)
            {
                entityStressFilters = new Dictionary<string, List<string>>();
                entityStressFilters["Computers"] = new List<string> { "General Purpose Server", "Terminal Server", "Workstation" };
                entityStressFilters["Sessions"] = new List<string> { "Services", "User Sessions" };
            }
        }

        /// <summary>
        /// Shortcut that always appends the null filter.
        /// </summary>
        public static List<string> GetEntityStressFilters(string tableName)
        {
            return GetEntityStressFilters(tableName, true);
        }

        public static List<string> GetEntityStressFilters(string tableName, bool includeNullFilter)
        {
            EnsureStressFiltersLoaded();
            List<string> oFilters;
            // A copy is returned so callers can change their list without altering the shared
            // static lists.
            if (!entityStressFilters.TryGetValue(tableName, out oFilters))
                oFilters = new List<string>();
            else
                oFilters = new List<string>(oFilters);

            // The null filter is appended last unless already present; e.g. "Sessions" gives
            // Services, User Sessions, then the null filter, and an unknown table gives only the
            // null filter.
            if (includeNullFilter)
            {
                if (!oFilters.Contains(NULL_STRESS_FILTER))
                    oFilters.Add(NULL_STRESS_FILTER);
            }
            return oFilters;
        }
        #endregion

        /// <summary>
        /// Hands out a rolling event log id for follow-up actions.
        /// </summary>
        [IncidentsManager]
        public ushort GetFollowupActionEventLogId()
        {
            // The counter wraps modulo 65535, e.g. 65534 + 1 becomes 0, so the returned id cycles
            // through 1 to 65534 and then 0 and never reaches ushort.MaxValue.
            dispatcherPenaltyCount = (dispatcherPenaltyCount + 1) % ushort.MaxValue;
            return (ushort)dispatcherPenaltyCount;
        }

        /// <summary>
        /// Null or empty values and callers that ask to skip the link get the value back unchanged.
        /// </summary>
        public static string GetMonikerPropertyString(string propVal, bool ignoreMoniker)
        {
            if (string.IsNullOrEmpty(propVal) || ignoreMoniker)
                return propVal;

            // Otherwise the value becomes an HTML anchor whose target and text are both the value
            // itself, so clicking it opens the incident search for that value in a new window.
            return $"<a href=\"zalrivio://incidents/{propVal}\" title=\"Click here to find related incidents in ZalriVio\" target=\"_blank\">{propVal}</a>";
        }
    }
}
