namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A failed attempt to connect to a session.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class ConnectionFailureLog
    {
        public long Id { get; set; }

        public System.Guid SessionKey { get; set; }

        public System.DateTime FailureDate { get; set; }

        public System.Nullable<long> UserId { get; set; }

        public System.Nullable<System.Guid> MachineId { get; set; }

        public int ConnectionFailureEnumValue { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
