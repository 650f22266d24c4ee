/*
 * Models one monitored machine: its names and addresses, integer registration, power, lifecycle
 * and fault codes with their change dates, and foreign keys beside the linked objects. It also
 * holds many lists of per-machine history rows and a few aggregate counts. Snapshot code compares
 * two instances with Equals, selects which machines qualify with SatisfySnapshotCriteria, keys
 * them by GetKey and dates them by LastUpdateDate. IsAvailable and IsNeverRegistered classify the
 * current state from the same fields.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class Machine: IEquatable<Machine>, WelteRel.API.ISnapshotEntity<string>
    {
        public Machine()
        {
        }
        /// <summary>
        /// Sets every non-nullable state code, the preparing flag and both dates. All strings,
        /// nullable values, linked objects and lists stay null, and the aggregate counts stay 0.
        /// </summary>
        public static Machine CreateMachine(Guid ID, int lifecycleState, int currentRegistrationState, int lastDeregisteredCode, int currentPowerState, int currentSessionCount, int functionalLevel, int windowsConnectionSetting, bool isPreparing, int faultState, int machineRole, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            Machine machine = new Machine();
            machine.Id = ID;
            machine.LifecycleState = lifecycleState;
            machine.CurrentRegistrationState = currentRegistrationState;
            machine.LastDeregisteredCode = lastDeregisteredCode;
            machine.CurrentPowerState = currentPowerState;
            machine.CurrentSessionCount = currentSessionCount;
            machine.FunctionalLevel = functionalLevel;
            machine.WindowsConnectionSetting = windowsConnectionSetting;
            machine.IsPreparing = isPreparing;
            machine.FaultState = faultState;
            machine.MachineRole = machineRole;
            machine.CreatedDate = createdDate;
            machine.ModifiedDate = modifiedDate;
            return machine;
        }
        public Guid Id { get; set; }
        public string Sid { get; set; }
        public string Name { get; set; }
        public string DnsName { get; set; }
        public int LifecycleState { get; set; }
        public string IPAddress { get; set; }
        public string HostedMachineId { get; set; }
        public string HostingServerName { get; set; }
        public string HostedMachineName { get; set; }
        public Nullable<bool> IsAssigned { get; set; }
        public Nullable<bool> IsInMaintenanceMode { get; set; }
        public Nullable<bool> IsPendingUpdate { get; set; }
        public string AgentVersion { get; set; }
        public string AssociatedUserFullNames { get; set; }
        public string AssociatedUserNames { get; set; }
        public string AssociatedUserUPNs { get; set; }
        public int CurrentRegistrationState { get; set; }
        public Nullable<DateTimeOffset> RegistrationStateChangeDate { get; set; }
        public int LastDeregisteredCode { get; set; }
        public Nullable<DateTimeOffset> LastDeregisteredDate { get; set; }
        public int CurrentPowerState { get; set; }
        public int CurrentSessionCount { get; set; }
        public string ControllerDnsName { get; set; }
        public Nullable<DateTimeOffset> PoweredOnDate { get; set; }
        public Nullable<DateTimeOffset> PowerStateChangeDate { get; set; }
        public int FunctionalLevel { get; set; }
        public Nullable<DateTimeOffset> FailureDate { get; set; }
        public int WindowsConnectionSetting { get; set; }
        public bool IsPreparing { get; set; }
        public int FaultState { get; set; }
        public string OSType { get; set; }
        /// <summary>
        /// These nullable ids are set independently of the linked objects further down. An id can
        /// therefore be present while its object is null, or the reverse.
        /// </summary>
        public Nullable<long> CurrentLoadIndexId { get; set; }
        public Nullable<Guid> CatalogId { get; set; }
        public Nullable<Guid> DesktopGroupId { get; set; }
        public Nullable<Guid> HypervisorId { get; set; }
        public string Hash { get; set; }
        public int MachineRole { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset ModifiedDate { get; set; }
    
        public LoadIndex CurrentLoadIndex { get; set; }
        public Catalog Catalog { get; set; }
        public DesktopGroup DesktopGroup { get; set; }
        public Hypervisor Hypervisor { get; set; }
        public List<Session> Sessions { get; set; }
        public List<LoadIndex> LoadIndex { get; set; }
        public List<ResourceUtilization> ResourceUtilization { get; set; }
        public List<ProcessInfo> ProcessInfo { get; set; }
        public List<ProcessUtilization> ProcessUtilization { get; set; }
        public List<ProcessUtilizationMinuteSummary> ProcessUtilizationMinuteSummary { get; set; }
        public List<ProcessUtilizationHourSummary> ProcessUtilizationHourSummary { get; set; }
        public List<ProcessUtilizationDaySummary> ProcessUtilizationDaySummary { get; set; }
        public List<MachineFailureLog> MachineFailures { get; set; }
        public List<MachineMetric> MachineMetric { get; set; }
        public List<MachineMetricDaySummary> MachineMetricSummary { get; set; }
        public List<MachineHotfixLog> MachineHotfixLogs { get; set; }
        public List<ApplicationFault> ApplicationFaults { get; set; }
        public List<ApplicationError> ApplicationErrors { get; set; }
        /// <summary>
        /// These three come from another model namespace and are left out of Equals. DeliveryGroup
        /// also decides which branch IsAvailable takes.
        /// </summary>
        public ObviNex.API.Model.DeliveryGroup DeliveryGroup { get; set; }
        public ObviNex.API.Model.CatalogDescriptor CatalogDescriptor { get; set; }
        public ObviNex.API.Model.ConnectionStatistics ConnectionStatistics { get; set; }

        /// <summary>
        /// The factory does not fill these aggregates, and Equals leaves them out, so machines that
        /// differ only here still compare equal. The counts default to 0, and NamesOfAppsInUse and
        /// AvgLogonDuration default to null.
        /// </summary>
        public int AppInstanceCount { get; set; }
        public int PubAppInstanceCount { get; set; }
        public int PubDesktopInstanceCount { get; set; }
        public int ApplicationCount { get; set; }
        public List<string> NamesOfAppsInUse { get; set; }
        public double? AvgLogonDuration { get; set; }

        #region Logic Check
        /// <summary>
        /// Compares every scalar and id property with ==, so strings must match exactly and two
        /// null nullable values count as equal. For the load index, catalog and hypervisor it
        /// compares only their Id, through null-conditional access. Two null objects therefore
        /// match, but a null object on one side and a set object on the other do not. DesktopGroup
        /// is compared only through DesktopGroupId, and no list is compared. The argument must not
        /// be null, because its members are read without a check.
        /// </summary>
        public bool Equals(Machine machine)
        {
            return Id == machine.Id &&
                Sid == machine.Sid &&
                Name == machine.Name &&
                DnsName == machine.DnsName &&
                LifecycleState == machine.LifecycleState &&
                IPAddress == machine.IPAddress &&
                HostedMachineId == machine.HostedMachineId &&
                HostingServerName == machine.HostingServerName &&
                HostedMachineName == machine.HostedMachineName &&
                IsAssigned == machine.IsAssigned &&
                IsInMaintenanceMode == machine.IsInMaintenanceMode &&
                IsPendingUpdate == machine.IsPendingUpdate &&
                AgentVersion == machine.AgentVersion &&
                AssociatedUserFullNames == machine.AssociatedUserFullNames &&
                AssociatedUserNames == machine.AssociatedUserNames &&
                AssociatedUserUPNs == machine.AssociatedUserUPNs &&
                CurrentRegistrationState == machine.CurrentRegistrationState &&
                RegistrationStateChangeDate == machine.RegistrationStateChangeDate &&
                LastDeregisteredCode == machine.LastDeregisteredCode &&
                LastDeregisteredDate == machine.LastDeregisteredDate &&
                CurrentPowerState == machine.CurrentPowerState &&
                CurrentSessionCount == machine.CurrentSessionCount &&
                ControllerDnsName == machine.ControllerDnsName &&
                PoweredOnDate == machine.PoweredOnDate &&
                PowerStateChangeDate == machine.PowerStateChangeDate &&
                FunctionalLevel == machine.FunctionalLevel &&
                FailureDate == machine.FailureDate &&
                WindowsConnectionSetting == machine.WindowsConnectionSetting &&
                IsPreparing == machine.IsPreparing &&
                FaultState == machine.FaultState &&
                OSType == machine.OSType &&
                CurrentLoadIndexId == machine.CurrentLoadIndexId &&
                CatalogId == machine.CatalogId &&
                DesktopGroupId == machine.DesktopGroupId &&
                HypervisorId == machine.HypervisorId &&
                Hash == machine.Hash &&
                MachineRole == machine.MachineRole &&
                CreatedDate == machine.CreatedDate &&
                ModifiedDate == machine.ModifiedDate &&
                CurrentLoadIndex?.Id == machine.CurrentLoadIndex?.Id &&
                Catalog?.Id == machine.Catalog?.Id &&
                Hypervisor?.Id == machine.Hypervisor?.Id;



        }

        /// <summary>
        /// Worked examples: registration state 1, not in maintenance, a multi-session group,
        /// connection setting 1 and load 9999 give true; the same machine at load 10000 gives
        /// false. In the other branch, a session count of 0 gives true and 1 gives false.
        /// </summary>
        public bool IsAvailable()
        {
            // A null maintenance flag is not equal to true, so an unknown maintenance state does
            // not block the machine.
            if (CurrentRegistrationState != 1 || IsInMaintenanceMode == true)
                return false;

            // If DeliveryGroup is null, the call yields null rather than true, so the machine
            // falls into the session-count branch.
            if (DeliveryGroup?.IsMultiSession() == true)
            {
                // Any connection setting above 1 blocks the machine; values of 0 and 1 both pass.
                bool isSaturated = WindowsConnectionSetting > 1;
                // With no current load index the comparison is against null and yields false, so a
                // missing reading never blocks the machine.
                bool isRedline = CurrentLoadIndex?.EffectiveLoadIndex == 10000;
                if (isRedline || isSaturated)
                    return false;
                else
                    return true;
            }
            else
            {
                // Any existing session makes the machine unavailable in this branch.
                return CurrentSessionCount < 1;
            }
        }

        /// <summary>
        /// Returns false for registration state 1. For any other state it returns true only when no
        /// registration change date was ever recorded.
        /// </summary>
        public bool IsNeverRegistered()
        {
            if (CurrentRegistrationState == 1)
                return false;
            else
                return (RegistrationStateChangeDate == null);
        }

        /// <summary>
        /// Holds only for lifecycle state 0 and machine role 0, with a non-empty Name and DnsName
        /// and a set CatalogId. An empty string fails the same way as null.
        /// </summary>
        public bool SatisfySnapshotCriteria
        {
            get
            {
                return this.LifecycleState == 0 &&
                       this.MachineRole == 0 &&
                       !String.IsNullOrEmpty(this.Name) &&
                       !String.IsNullOrEmpty(this.DnsName) &&
                       this.CatalogId != null;
            }
        }

        /// <summary>
        /// Collects the machine's created, modified, registration-change and power-change dates,
        /// the load index creation date and the newest session date, then returns the latest. Max
        /// skips null entries, so a missing date, load index or Sessions list is ignored. Because
        /// CreatedDate is never null, the result has a value. DateTimeOffset values compare by
        /// their UTC instant, so differing offsets do not skew the choice.
        /// </summary>
        public DateTimeOffset? LastUpdateDate
        {
            get
            {
                List<DateTimeOffset?> lastUpdateDates = new List<DateTimeOffset?>()
                {
                    CreatedDate,
                    ModifiedDate,
                    RegistrationStateChangeDate,
                    PowerStateChangeDate,
                    CurrentLoadIndex?.CreatedDate,
                    Sessions?.Select(x => x.LastUpdateDate).Max()
                };

                // For example, if ModifiedDate is the latest value and every other entry is
                // earlier or null, ModifiedDate is returned.
                return lastUpdateDates.Max();
            }
        }
        #endregion


        /// <summary>
        /// Returns the Guid in its default hyphenated form, so two instances with the same Id give
        /// the same key whatever their other fields hold.
        /// </summary>
        public String GetKey()
        {
            return this.Id.ToString();
        }
    }
}
