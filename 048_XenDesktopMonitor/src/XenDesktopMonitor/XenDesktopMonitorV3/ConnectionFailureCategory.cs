namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// The category a connection failure reason belongs to.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class ConnectionFailureCategory
    {
        public int Id { get; set; }

        public int ConnectionFailureEnumValue { get; set; }

        public int Category { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
