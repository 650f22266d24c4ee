using System;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A connection failure with the session, connection, user and machine it concerns, keyed by the
    /// failure's id, which never changes.
    /// </summary>
    public class FluentConnectionFailureLogDefinition : IKeyedDef
    {
        public string ImmutableKey => Id.ToString();

        public long Id { get; set; }

        public Guid SessionKey { get; set; }

        public DateTimeOffset FailureDate { get; set; }

        public long? UserId { get; set; }

        public string MachineId { get; set; }

        public int ConnectionFailureEnumValue { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public DateTimeOffset? SessionStartDate { get; set; }

        public DateTimeOffset? SessionEndDate { get; set; }

        public long? SessionFailureId { get; set; }

        public int? SessionConnectionState { get; set; }

        public int? SessionLifecycleState { get; set; }

        public long? SessionCurrentConnectionId { get; set; }

        public long? SessionPublishedDesktopId { get; set; }

        public string ConnectionClientName { get; set; }

        public string ConnectionClientAddress { get; set; }

        public string ConnectionClientVersion { get; set; }

        public string ConnectionClientPlatform { get; set; }

        public string ConnectionConnectedViaHostName { get; set; }

        public string ConnectionConnectedViaIPAddress { get; set; }

        public bool? ConnectionIsReconnect { get; set; }

        public string ConnectionLaunchedViaIPAddress { get; set; }

        public string ConnectionLaunchedViaHostName { get; set; }

        public string ConnectionProtocol { get; set; }

        public bool? ConnectionIsSecureIca { get; set; }

        public DateTimeOffset? ConnectionBrokeringDate { get; set; }

        public long? ConnectionBrokeringDuration { get; set; }

        public DateTimeOffset? ConnectionVMStartStartDate { get; set; }

        public DateTimeOffset? ConnectionVMStartEndDate { get; set; }

        public DateTimeOffset? ConnectionLogOnStartDate { get; set; }

        public DateTimeOffset? ConnectionServerSessionValidateDate { get; set; }

        public DateTimeOffset? ConnectionClientSessionValidateDate { get; set; }

        public DateTimeOffset? ConnectionEstablishmentDate { get; set; }

        public DateTimeOffset? ConnectionProfileLoadStartDate { get; set; }

        public DateTimeOffset? ConnectionProfileLoadEndDate { get; set; }

        public DateTimeOffset? ConnectionGpoStartDate { get; set; }

        public DateTimeOffset? ConnectionGpoEndDate { get; set; }

        public DateTimeOffset? ConnectionLogOnScriptsStartDate { get; set; }

        public DateTimeOffset? ConnectionLogOnScriptsEndDate { get; set; }

        public DateTimeOffset? ConnectionHdxStartDate { get; set; }

        public DateTimeOffset? ConnectionHdxEndDate { get; set; }

        public string UserUpn { get; set; }

        public string UserName { get; set; }

        public string UserFullName { get; set; }

        public string UserDomain { get; set; }

        public string UserSid { get; set; }

        public string MachineIPAddress { get; set; }

        public string MachineName { get; set; }

        public string MachineDnsName { get; set; }

        public int? MachineCurrentRegistrationState { get; set; }

        public bool? MachineIsInMaintenanceMode { get; set; }

        public string SessionDeliveryGroupId { get; set; }

        public string MachineHostingServerName { get; set; }

        public string MachineHostedMachineName { get; set; }

        public int? MachineCurrentPowerState { get; set; }

        public int? MachineFaultState { get; set; }

        public string MachineAgentVersion { get; set; }

        public int? MachineLifecycleState { get; set; }

        public DateTimeOffset? MachineFailureDate { get; set; }

        public string MachineOSType { get; set; }

        public int? MachineCurrentSessionCount { get; set; }

        public string MachineControllerDnsName { get; set; }

        public string FetchKey()
        {
            return ImmutableKey;
        }
    }
}
