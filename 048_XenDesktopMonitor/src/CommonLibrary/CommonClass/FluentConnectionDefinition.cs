using System;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// One connection to a session with the machine and user it reached; Key is set by whoever builds
    /// it.
    /// </summary>
    public class FluentConnectionDefinition : IKeyedDef
    {

        public string Key { get; set; }

        public long Id { get; set; }

        public Guid SessionKey { get; set; }

        public string UserUpn { get; set; }

        public string UserName { get; set; }

        public string ClientName { get; set; }

        public string ClientAddress { get; set; }

        public string ClientVersion { get; set; }

        public string ClientPlatform { get; set; }

        public Guid? MachineId { get; set; }

        public string MachineName { get; set; }

        public string MachineDnsName { get; set; }

        public Guid? DesktopGroupId { get; set; }

        public bool? MachineIsInMaintenanceMode { get; set; }

        public string ConnectedViaHostName { get; set; }

        public string ConnectedViaIPAddress { get; set; }

        public string LaunchedViaHostName { get; set; }

        public string LaunchedViaIPAddress { get; set; }

        public bool IsReconnect { get; set; }

        public bool? IsSecureIca { get; set; }

        public string Protocol { get; set; }

        public DateTimeOffset? LogOnStartDate { get; set; }

        public DateTimeOffset? LogOnEndDate { get; set; }

        public long? BrokeringDuration { get; set; }

        public DateTimeOffset? BrokeringDate { get; set; }

        public long? DisconnectCode { get; set; }

        public DateTimeOffset? DisconnectDate { get; set; }

        public DateTimeOffset? VMStartStartDate { get; set; }

        public DateTimeOffset? VMPoweredOnDate { get; set; }

        public DateTimeOffset? VMStartEndDate { get; set; }

        public DateTimeOffset? ClientSessionValidateDate { get; set; }

        public DateTimeOffset? ServerSessionValidateDate { get; set; }

        public DateTimeOffset? EstablishmentDate { get; set; }

        public DateTimeOffset? HdxStartDate { get; set; }

        public DateTimeOffset? HdxEndDate { get; set; }

        public int? AuthenticationDuration { get; set; }

        public DateTimeOffset? GpoStartDate { get; set; }

        public DateTimeOffset? GpoEndDate { get; set; }

        public DateTimeOffset? LogOnScriptsStartDate { get; set; }

        public DateTimeOffset? LogOnScriptsEndDate { get; set; }

        public DateTimeOffset? ProfileLoadStartDate { get; set; }

        public DateTimeOffset? ProfileLoadEndDate { get; set; }

        public DateTimeOffset? InteractiveStartDate { get; set; }

        public DateTimeOffset? InteractiveEndDate { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public DateTimeOffset? SessionStartDate { get; set; }

        public DateTimeOffset? SessionFailureDate { get; set; }

        public DateTimeOffset? ConnectionFailureDate { get; set; }

        public int? ConnectionFailureEnumValue { get; set; }

        public string FetchKey()
        {
            return Key;
        }
    }
}
