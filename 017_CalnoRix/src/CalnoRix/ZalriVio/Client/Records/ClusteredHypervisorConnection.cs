namespace CalnoRix.ZalriVio.Client.Records
{
    using System;
    using log4net;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.Folders;
    
    /// <summary>A paClient.Common hypervisor owner.</summary>
    public class HypervisorOwner : paOwnerMachineID
    {
        /// <summary>
        /// The connection is kept rather than its id, so every read of Guid asks it again.
        /// </summary>
        private paHypervisorConnection _hypervisor;

        /// <param name="hyper">The hypervisor connection.</param>
        public HypervisorOwner(paHypervisorConnection hyper)
        {
            _hypervisor = hyper;
        }

        public override bool Multiple { get { return false; } }
        public override Guid Guid
        {
            get
            {
                // Any exception from the connection, including a null connection, reads as
                // Guid.Empty, so reading this property never throws.
                try { return _hypervisor.GetDataCollectorId(); }
                catch { return Guid.Empty; }
            }
            // Assignments are ignored. The value is always taken from the connection at read time,
            // so it follows the connection's current collector.
            set { }
        }
    }

    ///<summary>A clustered hypervisor connection.</summary>
    public class ClusteredHypervisorConnection : paHypervisorConnection, IVolatileFolder
    {
        bool _isStubRecord = false;
       
        #region IVolatileFolder Implementation

        /// <summary>Initializes a new instance of the CalnoRix.ZalriVio.Client.Records.ClusteredHypervisorConnection class.</summary>
        public ClusteredHypervisorConnection(FolderRecordCreationParams p) : base(p)
        {
            // This is set after the base constructor runs, so it overrides whatever the base
            // chose.
            IsMovable = false;
        }

        /// <summary>Queries if the current record is volatile (if so, it will not be serialized into the permanent folder
        /// structure).</summary>
        public override bool IsVolatile { get { return true; } }
        /// <summary>Queries if the unique id of the current parent record.</summary>
        /// <returns>Returns the unique identifier of the parent.</returns>
        public string GetParentGuid() { return Parent?.ID; }
        /// <summary>Query if the current record is not serialized this contains the kind of the folder.</summary>
        /// <returns>Returns the XML type of the folder.</returns>
        public string GetFolderKind() { return "hyperVHost"; }

        public bool IsStubRecord
        {
            get => _isStubRecord;
            set => _isStubRecord = value;
        }

        #endregion
    }
}
