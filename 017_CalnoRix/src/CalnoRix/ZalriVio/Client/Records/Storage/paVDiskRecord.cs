namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;

    /// <summary>
    /// Represents a '<see cref="paHostResourceRecord" />' which is a vSphere VDisk
    /// </summary>
    /// <seealso cref="paHostResourceRecord" />
    public class paVDiskRecord : paHostResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paVDiskRecord"/> class from DB</summary>
        /// <param name="p">The DB record creation parameters</param>
        public paVDiskRecord(HypervisorResourceCreationParam p)
            : base(p)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.VDisk;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: "Datastore: DS1 on VM: VM1 on vDisk: VM1.vmdk on Hypervisor: HV1".
                // Hypervisor must be non-null.
                return string.Format(
                    "Datastore: {0} on VM: {1} on vDisk: {2} on Hypervisor: {3}",
                    Convert.ToString(this.GetPropertyValue("DatastoreName")),
                    Convert.ToString(this.GetPropertyValue("VMName")),
                    Convert.ToString(this.GetPropertyValue("vDiskFileName")),
                    this.Hypervisor.sName);
            }
        }

        /// <summary>
        /// Gets the name column.
        /// </summary>
        /// <value>The name column.</value>
        public override string NameColumn
        {
            get
            {
                // The name column is the VM name, while ObjectName is the vDisk file name, so the
                // two differ for the same record.
                return this.Properties["VMName"].Value.ToString();
            }
        }

        /// <summary>
        /// Gets the object name.
        /// </summary>
        /// <value>The object name.</value>
        public override string ObjectName
        {
            get
            {
                try
                {
                    // A missing vDiskFileName entry or a null value gives an empty name rather
                    // than an exception.
                    return this.Properties["vDiskFileName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the s folder path.
        /// </summary>
        /// <value>
        /// The s folder path.
        /// </value>
        public override string sFolderPath
        {
            set
            {
                // The suffix is added on each read and never stored. Writing back a value read
                // from the getter stores it with the suffix, and the next read appends it again.
                base.sFolderPath = value;
            }

            get
            {
                // The flag key here is "IsVsanVdiskRelated", not the datastore key. VSAN_SUFFIX is
                // added only when isVsanRealted returns true for it.
                var vsanSuffix = this.isVsanRealted("IsVsanVdiskRelated") ? paHostResourceRecord.VSAN_SUFFIX : string.Empty;
                return base.sFolderPath + vsanSuffix;
            }
        }
    }
}
