namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// One connection to a session, with the times of each step of the logon.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class Connection
    {
        public long Id { get; set; }

        public string ClientName { get; set; }

        public string ClientAddress { get; set; }

        public string ClientVersion { get; set; }

        public string ConnectedViaHostName { get; set; }

        public string ConnectedViaIPAddress { get; set; }

        public string LaunchedViaHostName { get; set; }

        public string LaunchedViaIPAddress { get; set; }

        public bool IsReconnect { get; set; }

        public System.Nullable<bool> IsSecureIca { get; set; }

        public string Protocol { get; set; }

        public System.Nullable<System.DateTime> LogOnStartDate { get; set; }

        public System.Nullable<System.DateTime> LogOnEndDate { get; set; }

        public System.Nullable<long> BrokeringDuration { get; set; }

        public System.Nullable<System.DateTime> BrokeringDate { get; set; }

        public System.Nullable<long> DisconnectCode { get; set; }

        public System.Nullable<System.DateTime> DisconnectDate { get; set; }

        public System.Nullable<System.DateTime> VMStartStartDate { get; set; }

        public System.Nullable<System.DateTime> VMStartEndDate { get; set; }

        public System.Nullable<System.DateTime> ClientSessionValidateDate { get; set; }

        public System.Nullable<System.DateTime> ServerSessionValidateDate { get; set; }

        public System.Nullable<System.DateTime> EstablishmentDate { get; set; }

        public System.Nullable<System.DateTime> HdxStartDate { get; set; }

        public System.Nullable<System.DateTime> HdxEndDate { get; set; }

        public System.Nullable<int> AuthenticationDuration { get; set; }

        public System.Nullable<System.DateTime> GpoStartDate { get; set; }

        public System.Nullable<System.DateTime> GpoEndDate { get; set; }

        public System.Nullable<System.DateTime> LogOnScriptsStartDate { get; set; }

        public System.Nullable<System.DateTime> LogOnScriptsEndDate { get; set; }

        public System.Nullable<System.DateTime> ProfileLoadStartDate { get; set; }

        public System.Nullable<System.DateTime> ProfileLoadEndDate { get; set; }

        public System.Nullable<System.DateTime> InteractiveStartDate { get; set; }

        public System.Nullable<System.DateTime> InteractiveEndDate { get; set; }

        public System.Guid SessionKey { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
