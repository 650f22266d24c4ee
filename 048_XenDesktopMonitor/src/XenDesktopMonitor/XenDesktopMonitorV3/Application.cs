namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A published application with the delivery groups it is published on.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class Application
    {
        public System.Guid Id { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public int ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public string AdminFolder { get; set; }

        public int LifecycleState { get; set; }

        public string Path { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }

        public System.Collections.ObjectModel.Collection<DesktopGroup> DesktopGroups { get; set; }
    }
}
