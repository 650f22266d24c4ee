namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Represents a '<see cref="paHypervisorResourceRecord" />' which is a vSphere/KVM Datastore
    /// </summary>
    /// <seealso cref="paHypervisorResourceRecord" />
    public class paDatastoreRecord : paHypervisorResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paDatastoreRecord"/> class from DB</summary>
        /// <param name="param">The DB record creation parameters</param>
        public paDatastoreRecord(HypervisorResourceCreationParam param)
            : base(param)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.Datastore;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: "Datastore: DS1 on Hypervisor: HV1.". Hypervisor must be non-null.
                return "Datastore: " + System.Convert.ToString(this.GetPropertyValue("DatastoreName")) + " on Hypervisor: " + this.Hypervisor.sName + ".";
            }
        }

        /// <summary>Gets the s folder path.</summary>
        /// <value>The s folder path.</value>
        public override string sFolderPath
        {
            get
            {
                // A datastore always sits at its hypervisor's path. The getter ignores any folder
                // path stored on the record itself.
                return this.Hypervisor.Path;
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
                // This throws if the DatastoreName entry or its value is missing.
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
                // A missing DatastoreName entry or a null value gives an empty name instead of an
                // exception.
                try
                {
                    return this.Properties["DatastoreName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
