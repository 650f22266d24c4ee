namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// NetworkInterfaceReference class
    /// </summary>
    public class NetworkInterfaceReference {
        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkInterfaceReference() { }
        #region Properties
        /// <summary>
        /// Gets or sets network interface ID
        /// </summary>
        public string Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// Gets or sets network interface properties
        /// </summary>
        public NetworkInterfaceProperties Properties { get { return _properties; } set { _properties = value; } }
        #endregion
        #region Data
        /// <summary>
        /// Properties can stay null, so callers need a null check before reading Properties.Primary
        /// on a reference.
        /// </summary>
        private string _id;
        private NetworkInterfaceProperties _properties;
        #endregion
    }
}
