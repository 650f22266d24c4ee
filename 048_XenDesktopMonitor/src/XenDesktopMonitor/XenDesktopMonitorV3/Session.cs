namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A session with its current connection, user and machine, filled only when expanded.
    /// </summary>
    /// <KeyProperties>
    /// SessionKey
    /// </KeyProperties>
    [DataServiceKeyAttribute("SessionKey")]
    public class Session
    {
        public System.Guid SessionKey { get; set; }

        public System.Nullable<System.DateTime> StartDate { get; set; }

        public System.Nullable<int> LogOnDuration { get; set; }

        public System.Nullable<System.DateTime> EndDate { get; set; }

        public System.Nullable<System.DateTime> FailureDate { get; set; }

        public int ConnectionState { get; set; }

        public System.Nullable<System.DateTime> ConnectionStateChangeDate { get; set; }

        public int LifecycleState { get; set; }

        public System.Nullable<long> CurrentConnectionId { get; set; }

        public System.Nullable<long> UserId { get; set; }

        public System.Nullable<System.Guid> MachineId { get; set; }

        public int SessionType { get; set; }

        public bool IsAnonymous { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }

        public Connection CurrentConnection { get; set; }

        public ConnectionFailureCategory Failure { get; set; }

        public User User { get; set; }

        public Machine Machine { get; set; }
    }
}
