namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;
    using System.Collections.Generic;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.Folders;
                
    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>
    /// This class is used only internally by the paServer and will not be passed out to the Console.
    /// </remarks>
    public class paAzureResourceGroup : paFolderRecord, IVolatileFolder
    {
        /// <summary>
        /// The connection is kept apart from Parent, so GetConnectionId still works when Parent is
        /// set to something else.
        /// </summary>
        private paAzureConnection azureConnection;

        /// <summary>Initializes a new instance of the <see cref="paFolderRecord"/> class.</summary>
        /// <param name="param">The param.</param>
        public paAzureResourceGroup(FolderRecordCreationParams param)
            : base(param)
        {
            // Both child sets are created here, so the internal Add and Remove helpers never meet
            // a null set.
            this.AzureComputers = new paRecordSet<paAzureMachineRecord>();
            this.AzureDisks = new paRecordSet<paAzureDiskRecord>();

            // Resource group folders cannot be moved.
            this.IsMovable = false;
        }

        internal void AddAzureComputer(paAzureMachineRecord machine) => this.AzureComputers.Add(machine);

        internal void RemoveAzureComputer(paAzureMachineRecord machine) => this.AzureComputers.Remove(machine);

        internal void AddAzureDisk(paAzureDiskRecord disk) => this.AzureDisks.Add(disk);

        internal void RemoveAzureDisk(paAzureDiskRecord disk) => this.AzureDisks.Remove(disk);

        #region Children Management

        /// <summary>
        /// Associates this <see cref="paAzureResourceGroup"/> with its connection.
        /// </summary>
        /// <param name="connection">Connection record or <c>null</c> if is the root.</param>
        public void AssociateToParent(paAzureConnection connection)
        {
            // A null connection means reuse the stored one, so a null call leaves both fields as
            // they were.
            connection ??= this.azureConnection;

            this.azureConnection = connection;
            // Parent is assigned only when it differs from the connection.
            if (connection == this.Parent)
            {
                return;
            }

            this.Parent = connection;
        }

        #endregion Children Management

        #region Genral Functions

        /// <summary>Gets the connection id.</summary>
        /// <returns>connection identity</returns>
        public override Guid GetConnectionId()
        {
            // Without a stored connection, the base folder id is used.
            return this.azureConnection?.recordGuid ?? base.GetConnectionId();
        }

        #endregion Genral Functions

        #region paRecord implementation

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override eEntityType EntityType => eEntityType.AzureResourceGroup;

        /// <summary>
        /// Gets the folder type.
        /// </summary>
        /// <returns>Folder type</returns>
        protected override eFolderType GetFolderType()
        {
            return eFolderType.AzureResourceGroup;
        }

        /// <summary>Gets the list of all my children. All records in the returned list are considered reachable.</summary>
        /// <returns>List of all my children (reachable records)</returns>
        public paRecordSet<paAzureMachineRecord> AzureComputers { get; private set; }

        public paRecordSet<paAzureDiskRecord> AzureDisks { get; private set; }

        #endregion paRecord implementation

        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsConnected
        {
            get
            {
                // A missing "IsConnected" entry reads as false. A present value must be a boxed
                // bool; a null value throws NullReferenceException when unboxed.
                return this.Properties.TryGetValue("IsConnected", out var record) && (bool)record.Value;
            }
        }

        /// <summary>Gets the list of all my children. All records in the returned list are considered reachable.</summary>
        /// <returns>
        /// List of all my children (reachable records)
        /// </returns>
        public override ICollection<paRecord> GetChildrens()
        {
            // This always returns a new empty list. AzureComputers and AzureDisks are not reported
            // here as reachable children.
            return new List<paRecord>();
        }

        /// <summary>
        /// Gets the Guid of the parent folder.
        /// </summary>
        /// <returns>the Guid of the parent folder or null if the folder is a root</returns>
        public string GetParentGuid()
        {
            // This is null for a root folder with no parent.
            return this.Parent?.ID;
        }

        /// <summary>
        /// Gets the type of the folder as a string
        /// If the kind cannot be manually set in the schema, set it here.
        /// </summary>
        public string GetFolderKind()
        {
            // The kind is fixed here, not taken from the schema.
            return "azureResourceGroup";
        }

        /// <summary>
        /// Gets or sets whether this record is a stub - not for use by the server
        /// </summary>
        public bool IsStubRecord { get; set; }
    }
}
