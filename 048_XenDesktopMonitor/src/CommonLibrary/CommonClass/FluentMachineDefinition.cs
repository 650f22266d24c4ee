using System;
using System.Collections.Generic;
using CommonLibrary;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A machine of the delivery site as the monitor reports it, keyed by its id. The published
    /// application counts are filled in after the machine is built.
    /// </summary>
    public class FluentMachineDefinition : IKeyedDef
    {
        public string Key => Id;

        public string Id { get; set; }

        public string Sid { get; set; }

        public string HostedMachineId { get; set; }

        public string Name { get; set; }

        public int MachineRole { get; set; }

        public string DnsName { get; set; }

        public string IPAddress { get; set; }

        public string HostedMachineName { get; set; }

        public string HostedServerName { get; set; }

        public DateTime? LastDeregisteredDate { get; set; }

        public bool? IsInMaintenanceMode { get; set; }

        public bool? IsPendingUpdate { get; set; }

        public string AgentVersion { get; set; }

        public int CurrentRegistrationState { get; set; }

        public DateTime? RegistrationStateChangeDate { get; set; }

        public int LastDeregisteredCode { get; set; }

        public int CurrentPowerState { get; set; }

        public int CurrentSessionCount { get; set; }

        public string ControllerDnsName { get; set; }

        public int FaultState { get; set; }

        public DateTime? FailureDate { get; set; }

        public int WindowsConnectionSetting { get; set; }

        public string OSType { get; set; }

        public int FunctionalLevel { get; set; }

        public int CurrentLoadIndexEffectiveLoadIndex { get; set; }

        public string CatalogName { get; set; }

        public string DesktopGroupName { get; set; }

        public string DesktopGroupID { get; set; }

        public bool? IsAssigned { get; set; }

        public string AssociatedUserFullNames { get; set; }

        public string AssociatedUserNames { get; set; }

        public bool IsPreparing { get; set; }

        public int CatalogAllocationType { get; set; }

        public int CatalogProvisioningType { get; set; }

        public int DesktopGroupDeliveryType { get; set; }

        public bool? CatalogIsMachinePhysical { get; set; }

        public int CatalogPersistentUserChanges { get; set; }

        public int CatalogSessionSupport { get; set; }

        public int DesktopGroupDesktopKind { get; set; }

        public bool? DesktopGroupIsRemotePC { get; set; }

        public ConnectionStatistics ConnectionStatistics { get; set; }

        public int PublishedApplicationsCount { get; set; }

        public List<string> NamesOfPublishedApplicationCount { get; set; }

        public int PublishedApplicationsInUse { get; set; }

        public int PublishedApplicationsInstancesInUse { get; set; }

        public List<string> NamesOfPublishedApplicationInUse { get; set; }

        public int PublishedApplicationInstancesCount { get; set; }

        public int PublishedDesktopInstancesCount { get; set; }

        public string FetchKey()
        {
            return Key;
        }

        /// <summary>
        /// Sets the values one by one and hands out the record on Build.
        /// </summary>
        public class FluentMachineBuilder
        {
            private readonly FluentMachineDefinition _definition = new FluentMachineDefinition();

            public FluentMachineBuilder WithId(string value)
            {
                _definition.Id = value;
                return this;
            }

            public FluentMachineBuilder WithSid(string value)
            {
                _definition.Sid = value;
                return this;
            }

            public FluentMachineBuilder WithHostedMachineId(string value)
            {
                _definition.HostedMachineId = value;
                return this;
            }

            public FluentMachineBuilder WithName(string value)
            {
                _definition.Name = value;
                return this;
            }

            public FluentMachineBuilder WithMachineRole(int value)
            {
                _definition.MachineRole = value;
                return this;
            }

            public FluentMachineBuilder WithDnsName(string value)
            {
                _definition.DnsName = value;
                return this;
            }

            public FluentMachineBuilder WithIPAddress(string value)
            {
                _definition.IPAddress = value;
                return this;
            }

            public FluentMachineBuilder WithHostedMachineName(string value)
            {
                _definition.HostedMachineName = value;
                return this;
            }

            public FluentMachineBuilder WithHostedServerName(string value)
            {
                _definition.HostedServerName = value;
                return this;
            }

            public FluentMachineBuilder WithLastDeregisteredDate(DateTime? value)
            {
                _definition.LastDeregisteredDate = value;
                return this;
            }

            public FluentMachineBuilder WithIsInMaintenanceMode(bool? value)
            {
                _definition.IsInMaintenanceMode = value;
                return this;
            }

            public FluentMachineBuilder WithIsPendingUpdate(bool? value)
            {
                _definition.IsPendingUpdate = value;
                return this;
            }

            public FluentMachineBuilder WithAgentVersion(string value)
            {
                _definition.AgentVersion = value;
                return this;
            }

            public FluentMachineBuilder WithCurrentRegistrationState(int value)
            {
                _definition.CurrentRegistrationState = value;
                return this;
            }

            public FluentMachineBuilder WithRegistrationStateChangeDate(DateTime? value)
            {
                _definition.RegistrationStateChangeDate = value;
                return this;
            }

            public FluentMachineBuilder WithLastDeregisteredCode(int value)
            {
                _definition.LastDeregisteredCode = value;
                return this;
            }

            public FluentMachineBuilder WithCurrentPowerState(int value)
            {
                _definition.CurrentPowerState = value;
                return this;
            }

            public FluentMachineBuilder WithCurrentSessionCount(int value)
            {
                _definition.CurrentSessionCount = value;
                return this;
            }

            public FluentMachineBuilder WithControllerDnsName(string value)
            {
                _definition.ControllerDnsName = value;
                return this;
            }

            public FluentMachineBuilder WithFaultState(int value)
            {
                _definition.FaultState = value;
                return this;
            }

            public FluentMachineBuilder WithFailureDate(DateTime? value)
            {
                _definition.FailureDate = value;
                return this;
            }

            public FluentMachineBuilder WithWindowsConnectionSetting(int value)
            {
                _definition.WindowsConnectionSetting = value;
                return this;
            }

            public FluentMachineBuilder WithOSType(string value)
            {
                _definition.OSType = value;
                return this;
            }

            public FluentMachineBuilder WithFunctionalLevel(int value)
            {
                _definition.FunctionalLevel = value;
                return this;
            }

            public FluentMachineBuilder WithCurrentLoadIndexEffectiveLoadIndex(int value)
            {
                _definition.CurrentLoadIndexEffectiveLoadIndex = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogName(string value)
            {
                _definition.CatalogName = value;
                return this;
            }

            public FluentMachineBuilder WithDesktopGroupName(string value)
            {
                _definition.DesktopGroupName = value;
                return this;
            }

            public FluentMachineBuilder WithDesktopGroupID(string value)
            {
                _definition.DesktopGroupID = value;
                return this;
            }

            public FluentMachineBuilder WithIsAssigned(bool? value)
            {
                _definition.IsAssigned = value;
                return this;
            }

            public FluentMachineBuilder WithAssociatedUserFullNames(string value)
            {
                _definition.AssociatedUserFullNames = value;
                return this;
            }

            public FluentMachineBuilder WithAssociatedUserNames(string value)
            {
                _definition.AssociatedUserNames = value;
                return this;
            }

            public FluentMachineBuilder WithIsPreparing(bool value)
            {
                _definition.IsPreparing = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogAllocationType(int value)
            {
                _definition.CatalogAllocationType = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogProvisioningType(int value)
            {
                _definition.CatalogProvisioningType = value;
                return this;
            }

            public FluentMachineBuilder WithDesktopGroupDeliveryType(int value)
            {
                _definition.DesktopGroupDeliveryType = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogIsMachinePhysical(bool? value)
            {
                _definition.CatalogIsMachinePhysical = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogPersistentUserChanges(int value)
            {
                _definition.CatalogPersistentUserChanges = value;
                return this;
            }

            public FluentMachineBuilder WithCatalogSessionSupport(int value)
            {
                _definition.CatalogSessionSupport = value;
                return this;
            }

            public FluentMachineBuilder WithDesktopGroupDesktopKind(int value)
            {
                _definition.DesktopGroupDesktopKind = value;
                return this;
            }

            public FluentMachineBuilder WithDesktopGroupIsRemotePC(bool? value)
            {
                _definition.DesktopGroupIsRemotePC = value;
                return this;
            }

            public FluentMachineBuilder WithConnectionStatistics(ConnectionStatistics value)
            {
                _definition.ConnectionStatistics = value;
                return this;
            }

            public FluentMachineDefinition Build()
            {
                return _definition;
            }
        }
    }
}
