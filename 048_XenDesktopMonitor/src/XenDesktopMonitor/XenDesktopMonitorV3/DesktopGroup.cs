namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A delivery group.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class DesktopGroup
    {
        public System.Guid Id { get; set; }

        public string Name { get; set; }

        public System.Nullable<bool> IsRemotePC { get; set; }

        public int DesktopKind { get; set; }

        public int LifecycleState { get; set; }

        public int SessionSupport { get; set; }

        public int DeliveryType { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
