namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using CalnoRix.ZalriVio.Client.Records.BaseClasses;
    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Represents an Azure Disk record
    /// </summary>
    public class paAzureDiskRecord : paAzureBaseRecord
    {
        public paAzureDiskRecord(AzureResourceCreationParam param)
            : base(param)
        {
            // Azure disks use the "vDisks" entity name rather than a name of their own.
            this.EntityName = "vDisks";
        }

        public paAzureResourceGroup Parent { get; private set; }

        /// <summary>
        /// Associates <see cref="paAzureDiskRecord"/> with its parent.
        /// </summary>
        /// <param name="parentPath">The parent path.</param>
        /// <param name="parent">Azure Resource Group.</param>
        public void AssociateToParent(string parentPath, paAzureResourceGroup parent)
        {
            // The folder path is updated on every call, even when the early return below skips the
            // parent change.
            this.sFolderPath = parentPath;
            // A null parent means keep the current one, so the call only refreshes the folder
            // path.
            parent ??= this.Parent;
            // Nothing is re-added to the same group; with both parents null, the call stops here
            // too.
            if (parent == this.Parent)
            {
                return;
            }

            // The disk joins the group's AzureDisks set before Parent is recorded.
            parent.AddAzureDisk(this);
            this.Parent = parent;
        }

        /// <summary>
        /// Gets or sets the folder path.
        /// </summary>
        /// <value>
        /// The folder path.
        /// </value>
        public override string sFolderPath
        {
            get => base.sFolderPath;
            set => base.sFolderPath = value;
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity => this.Properties["vDiskFileName"].Value + " in " + this.Properties["AZVDResourceGroupName"].Value;

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType => eEntityType.AzureDisk;

        /// <summary>
        /// Gets the name column.
        /// </summary>
        /// <value>The name column.</value>
        public override string NameColumn
        {
            get
            {
                // This is null when the sName entry or its value is missing; ObjectName returns
                // the same value.
                return this.Properties["sName"]?.Value?.ToString();
            }
        }

        /// <summary>
        /// Gets the object name.
        /// </summary>
        /// <value>The object name.</value>
        public override string ObjectName => this.NameColumn;

        /// <summary>
        /// Gets the partitioning object for this record.
        /// </summary>
        public override IPartitionAbleRecord PartitionAbleRecord => this.Connection;
    }
}
