/*
 * Models one machine known to the monitor. It holds registration, power, session, maintenance and
 * load data, links to its catalog, group and hypervisor, and lists of metrics, process data,
 * failures, hotfixes and application faults gathered for it. Beyond plain data it answers several
 * questions: whether a user could log on now (IsAvailable), whether it has never registered,
 * whether it qualifies for a snapshot, and when it last changed. IsAvailable depends on
 * DeliveryGroup and CurrentLoadIndex being attached, and LastUpdateDate depends on
 * CurrentLoadIndex and Sessions, so those links must be loaded first for accurate results. Equals
 * compares stored fields, and it compares linked objects by Id only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XenDesktopMonitor.Internal;
using XenDesktopMonitor.Internal.Commands;
using XenDesktopMonitor.Internal.WmiModel;
using RestApiModel = XenDesktopMonitor.Internal.RestApi.Model;

namespace XenDesktopMonitor.Model
{
    public class Machine : IEquatable<Machine>
    {
        public Machine()
        {
        }

        /// <summary>
        /// Sets every non-nullable scalar field; strings, nullable values, links and all lists are
        /// left null, and the count fields stay 0.
        /// </summary>
        public static Machine CreateMachine(Guid ID, int lifecycleState, int currentRegistrationState, int lastDeregisteredCode, int currentPowerState, int currentSessionCount, int functionalLevel, int windowsConnectionSetting, Boolean isPreparing, int faultState, int machineRole, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            Machine machine = new Machine()
            {
                Id = ID,
                LifecycleState = lifecycleState,
                CurrentRegistrationState = currentRegistrationState,
                LastDeregisteredCode = lastDeregisteredCode,
                CurrentPowerState = currentPowerState,
                CurrentSessionCount = currentSessionCount,
                FunctionalLevel = functionalLevel,
                WindowsConnectionSetting = windowsConnectionSetting,
                IsPreparing = isPreparing,
                FaultState = faultState,
                MachineRole = machineRole,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate,
            };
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

        /// <summary>
        /// 1.NewConnectionsAllowed = 1,
        /// 2.NewConnectionsPreventedUnlessMachineDrained = 2,
        /// 3.NewConnectionsProhibited = 3
        /// </summary>
        public int WindowsConnectionSetting { get; set; }

        public Boolean IsPreparing { get; set; }

        public int FaultState { get; set; }

        public string OSType { get; set; }

        /// <summary>
        /// Equals compares both this key and CurrentLoadIndex.Id, so two machines differ when
        /// either one differs.
        /// </summary>
        public Nullable<long> CurrentLoadIndexId { get; set; }

        public Nullable<Guid> CatalogId { get; set; }

        public Nullable<Guid> DesktopGroupId { get; set; }

        public Nullable<Guid> HypervisorId { get; set; }

        /// <summary>
        /// Included in Equals like any other stored field; nothing in this class computes it.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// 0.vda
        /// 1.dcs
        /// 2.ddc
        /// </summary>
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
        /// Read by IsAvailable to choose between the multi-session and single-session rules; when
        /// it is null the single-session rule applies.
        /// </summary>
        public RestApiModel.DeliveryGroup DeliveryGroup { get; set; }

        public RestApiModel.CatalogDescriptor CatalogDescriptor { get; set; }



        /// <summary>
        /// These counts, NamesOfAppsInUse and AvgLogonDuration are not part of Equals, so changing
        /// them never makes two machines unequal.
        /// </summary>
        public int AppInstanceCount { get; set; }

        public int PubAppInstanceCount { get; set; }

        public int PubDesktopInstanceCount { get; set; }

        public int ApplicationCount { get; set; }

        public List<string> NamesOfAppsInUse { get; set; }

        public double? AvgLogonDuration { get; set; }



        /// <summary>
        /// Compares every stored scalar field, and compares the linked CurrentLoadIndex, Catalog
        /// and Hypervisor only by Id, where two null links count as equal. DesktopGroup,
        /// DeliveryGroup, CatalogDescriptor and all lists are not compared, so a change in sessions
        /// or metrics alone leaves two machines equal. The argument must not be null, because its
        /// members are read without a check.
        /// </summary>
        public bool Equals(Machine machine)
        {
            return
                Id == machine.Id
                && Sid == machine.Sid
                && Name == machine.Name
                && DnsName == machine.DnsName
                && LifecycleState == machine.LifecycleState
                && IPAddress == machine.IPAddress
                && HostedMachineId == machine.HostedMachineId
                && HostingServerName == machine.HostingServerName
                && HostedMachineName == machine.HostedMachineName
                && IsAssigned == machine.IsAssigned
                && IsInMaintenanceMode == machine.IsInMaintenanceMode
                && IsPendingUpdate == machine.IsPendingUpdate
                && AgentVersion == machine.AgentVersion
                && AssociatedUserFullNames == machine.AssociatedUserFullNames
                && AssociatedUserNames == machine.AssociatedUserNames
                && AssociatedUserUPNs == machine.AssociatedUserUPNs
                && CurrentRegistrationState == machine.CurrentRegistrationState
                && RegistrationStateChangeDate == machine.RegistrationStateChangeDate
                && LastDeregisteredCode == machine.LastDeregisteredCode
                && LastDeregisteredDate == machine.LastDeregisteredDate
                && CurrentPowerState == machine.CurrentPowerState
                && CurrentSessionCount == machine.CurrentSessionCount
                && ControllerDnsName == machine.ControllerDnsName
                && PoweredOnDate == machine.PoweredOnDate
                && PowerStateChangeDate == machine.PowerStateChangeDate
                && FunctionalLevel == machine.FunctionalLevel
                && FailureDate == machine.FailureDate
                && WindowsConnectionSetting == machine.WindowsConnectionSetting
                && IsPreparing == machine.IsPreparing
                && FaultState == machine.FaultState
                && OSType == machine.OSType
                && CurrentLoadIndexId == machine.CurrentLoadIndexId
                && CatalogId == machine.CatalogId
                && DesktopGroupId == machine.DesktopGroupId
                && HypervisorId == machine.HypervisorId
                && Hash == machine.Hash
                && MachineRole == machine.MachineRole
                && CreatedDate == machine.CreatedDate
                && ModifiedDate == machine.ModifiedDate
                && CurrentLoadIndex?.Id == machine.CurrentLoadIndex?.Id
                && Catalog?.Id == machine.Catalog?.Id
                && Hypervisor?.Id == machine.Hypervisor?.Id
                ;
        }

        /// <summary>
        /// Determine if space was available to have a user login.
        /// </summary>
        public bool IsAvailable()
        {
            // A registration state other than 1, or a maintenance flag that is explicitly true,
            // rules the machine out at once; a null maintenance flag does not.
            if (this.CurrentRegistrationState != 1
                || this.IsInMaintenanceMode == true)
            {
                return false;
            }
            else
            {
                // A missing DeliveryGroup counts as not multi-session because the null result
                // falls back to false.
                if (DeliveryGroup?.IsMultiSession() ?? false)
                {
                    // Values 2 and 3 from the WindowsConnectionSetting summary both set this flag.
                    var vmMax = WindowsConnectionSetting > 1;
                    // A null CurrentLoadIndex makes this comparison false, so a multi-session
                    // machine with no load sample is reported as available. Example: registration
                    // state 1, not in maintenance, setting 1 and load 9000 gives true, while load
                    // 10000 gives false.
                    if (CurrentLoadIndex?.EffectiveLoadIndex == 10000
                        || vmMax == true)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    // A single-session machine is available only when it has no current session: a
                    // count of 0 gives true, and 1 or more gives false.
                    return CurrentSessionCount < 1;
                }
            }
        }

        /// <summary>
        /// Never registered VM in the Machine Catalog
        /// </summary>
        public bool IsNeverRegistered()
        {
            // Registration state 1 returns false without looking at the change date.
            if (CurrentRegistrationState == 1)
            {
                return false;
            }

            // In any other state this is true only when no registration change was ever recorded,
            // so an unregistered machine that has a change date returns false.
            return null == RegistrationStateChangeDate;
        }

        public bool SatisfySnapshotCriteria
        {
            get
            {
                // All five checks must pass: lifecycle state 0, role 0 (the first value in the
                // MachineRole summary), a non-empty Name and DnsName, and a CatalogId. An empty
                // string fails the same way null does.
                return
                        LifecycleState == 0
                        && MachineRole == 0
                        && !String.IsNullOrEmpty(Name)
                        && !String.IsNullOrEmpty(DnsName)
                        && CatalogId != null;

            }
        }

        /// <summary>
        /// Get the most recent date of changes
        /// </summary>
        public DateTimeOffset? LastUpdateDate
        {
            get
            {

                // Takes the latest of the machine's own dates, its current load sample's creation
                // date and the latest LastUpdateDate among its sessions. Max skips nulls, so a
                // missing link or an empty Sessions list adds nothing. Example: modified 08:00,
                // power change 08:45 and a session last updated at 09:10 gives 09:10. Because
                // CreatedDate is never null, the result always has a value.
                return new DateTimeOffset?[] {
                     CreatedDate,
                     ModifiedDate,
                     RegistrationStateChangeDate,
                     PowerStateChangeDate,
                     CurrentLoadIndex?.CreatedDate,
                     Sessions?.Select(x => x.LastUpdateDate).Max(),
                }.Max();

            }
        }

        /// <summary>
        /// Returns Id in the default hyphenated Guid format.
        /// </summary>
        public string GetKey()
        {
            return Id.ToString();
        }



    }
}
