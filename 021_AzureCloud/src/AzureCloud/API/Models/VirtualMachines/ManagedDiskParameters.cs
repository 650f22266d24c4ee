using AzureCloud.API.Models.Costs;
using AzureCloud.API.Utils;

namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// ManagedDiskParameters class
    /// </summary>
    public class ManagedDiskParameters {
        /// <summary>
        /// Constructor
        /// </summary>
        public ManagedDiskParameters() { }
        #region Properties
        /// <summary>
        /// Gets Disk Encryption Set
        /// </summary>
        public AzureDataStructures.StringSubResource DiskEncryptionSet { get { return _diskEncryptionSet; } set { _diskEncryptionSet = value; } }
        /// <summary>
        /// Gets ID of the managed disk
        /// </summary>
        public string Id { get { return _id; } set { _id = AzureStringUtils.NormalizeAzureString(value); } }
        /// <summary>
        /// Gets Storage account type
        /// </summary>
        public string StorageAccountType { get { return _storageAccountType; } set { _storageAccountType = value; } }
        /// <summary>
        /// Gets cost data
        /// </summary>
        public CostRecord CostData { get { return _costData; } set { _costData = value; } }
        /// <summary>
        /// Gets cost data from last month
        /// </summary>
        public CostRecord CostDataLastMonth { get { return _costDataLastMonth; } set { _costDataLastMonth = value; } }
        /// <summary>
        /// Gets ManagedByCurrentMachine
        /// </summary>
        public bool ManagedByCurrentMachine { get { return _managedByCurrentMachine; } set { _managedByCurrentMachine = value; } }
        #endregion
        #region Data
        /// <summary>
        /// The setter for Id passes every value through AzureStringUtils.NormalizeAzureString, so
        /// the stored Id can differ from what was assigned. Code that compares Ids should compare
        /// against the getter value, not the raw input string.
        /// </summary>
        private string _id;
        private AzureDataStructures.StringSubResource _diskEncryptionSet;
        private string _storageAccountType;
        /// <summary>
        /// Both cost records stay null until cost data is loaded. Readers must handle a disk that
        /// has no current or last-month cost.
        /// </summary>
        private CostRecord _costData;
        private CostRecord _costDataLastMonth;
        /// <summary>
        /// This flag defaults to false and is only changed when a caller assigns it. Nothing in
        /// this class works it out from the disk Id.
        /// </summary>
        private bool _managedByCurrentMachine;
        #endregion
    }
}
