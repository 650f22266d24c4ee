namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;

    /// <summary>
    /// Represents a '<see cref="paHostResourceRecord" />' which is a vSphere Datastore
    /// </summary>
    /// <seealso cref="paHostResourceRecord" />
    public class paDSHARecord : paHostResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paDSHARecord"/> class from DB</summary>
        /// <param name="p">The DB record creation parameters</param>
        public paDSHARecord(HypervisorResourceCreationParam p)
            : base(p)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return eEntityType.DSHA;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: "Datastore: DS1 on Host: ESX1 on Hypervisor: HV1". Hypervisor must be
                // non-null.
                return string.Format(
                    "Datastore: {0} on Host: {1} on Hypervisor: {2}",
                    Convert.ToString(this.GetPropertyValue("DatastoreName")),
                    Convert.ToString(this.GetPropertyValue("HostName")),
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
                // The name column is only the datastore name, without the host.
                return this.Properties["DatastoreName"].Value.ToString();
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
                    // Example: "DS1 on ESX1". If either property fails, the whole name is empty
                    // rather than partial.
                    return this.Properties["DatastoreName"].Value.ToString() + " on " + this.Properties["HostName"].Value.ToString();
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
                // VSAN_SUFFIX is appended only when isVsanRealted returns true for "vSANEnalbed".
                // vSAN datastores therefore get a different path from the same base folder.
                var vsanSuffix = this.isVsanRealted("vSANEnalbed") ? paHostResourceRecord.VSAN_SUFFIX : string.Empty;
                return base.sFolderPath + vsanSuffix;
            }
        }
    }
}
