namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A machine of the site; Catalog, DesktopGroup, CurrentLoadIndex and Hypervisor are filled
    /// only when expanded.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class Machine
    {
        public System.Guid Id { get; set; }

        public string Sid { get; set; }

        public string Name { get; set; }

        public string DnsName { get; set; }

        public int LifecycleState { get; set; }

        public string IPAddress { get; set; }

        public string HostedMachineId { get; set; }

        public string HostingServerName { get; set; }

        public string HostedMachineName { get; set; }

        public System.Nullable<bool> IsAssigned { get; set; }

        public System.Nullable<bool> IsInMaintenanceMode { get; set; }

        public System.Nullable<bool> IsPendingUpdate { get; set; }

        public string AgentVersion { get; set; }

        public string AssociatedUserFullNames { get; set; }

        public string AssociatedUserNames { get; set; }

        public int CurrentRegistrationState { get; set; }

        public System.Nullable<System.DateTime> RegistrationStateChangeDate { get; set; }

        public int LastDeregisteredCode { get; set; }

        public System.Nullable<System.DateTime> LastDeregisteredDate { get; set; }

        public int CurrentPowerState { get; set; }

        public int CurrentSessionCount { get; set; }

        public string ControllerDnsName { get; set; }

        public int FunctionalLevel { get; set; }

        public System.Nullable<System.DateTime> FailureDate { get; set; }

        public int WindowsConnectionSetting { get; set; }

        public bool IsPreparing { get; set; }

        public int FaultState { get; set; }

        public string OSType { get; set; }

        public System.Nullable<System.Guid> CatalogId { get; set; }

        public System.Nullable<System.Guid> DesktopGroupId { get; set; }

        public System.Nullable<System.Guid> HypervisorId { get; set; }

        public int MachineRole { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }

        public LoadIndex CurrentLoadIndex { get; set; }

        public Catalog Catalog { get; set; }

        public DesktopGroup DesktopGroup { get; set; }

        public Hypervisor Hypervisor { get; set; }
    }
}
