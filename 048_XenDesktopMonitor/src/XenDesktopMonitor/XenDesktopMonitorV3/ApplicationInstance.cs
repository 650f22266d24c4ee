namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// One launch of an application in a session.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class ApplicationInstance
    {
        public long Id { get; set; }

        public System.Guid ApplicationId { get; set; }

        public System.Guid SessionKey { get; set; }

        public System.Nullable<System.DateTime> StartDate { get; set; }

        public System.Nullable<System.DateTime> EndDate { get; set; }

        public System.Nullable<System.DateTime> CreatedDate { get; set; }

        public System.Nullable<System.DateTime> ModifiedDate { get; set; }

        public Application Application { get; set; }

        public Session Session { get; set; }
    }
}
