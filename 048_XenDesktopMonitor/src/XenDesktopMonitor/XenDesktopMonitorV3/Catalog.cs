namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;

    /// <summary>
    /// A machine catalog.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [DataServiceKeyAttribute("Id")]
    public class Catalog
    {
        public System.Guid Id { get; set; }

        public string Name { get; set; }

        public int LifecycleState { get; set; }

        public int ProvisioningType { get; set; }

        public int PersistentUserChanges { get; set; }

        public System.Nullable<bool> IsMachinePhysical { get; set; }

        public int AllocationType { get; set; }

        public int SessionSupport { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
