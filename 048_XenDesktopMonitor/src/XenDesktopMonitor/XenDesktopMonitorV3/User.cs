namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A user of the site.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class User
    {
        public long Id { get; set; }

        public string Sid { get; set; }

        public string Upn { get; set; }

        public string UserName { get; set; }

        public string FullName { get; set; }

        public string Domain { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
