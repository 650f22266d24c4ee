namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// SshPublicKey class
    /// </summary>
    public class SshPublicKey {
        /// <summary>
        /// Constructor
        /// </summary>
        public SshPublicKey() { }
        /// <summary>
        /// Gets or sets key data
        /// </summary>
        public string KeyData { get { return _keyData; } set { _keyData = value; } }
        /// <summary>
        /// Gets or sets path
        /// </summary>
        public string Path { get { return _path; } set { _path = value; } }
        #region Data
        /// <summary>
        /// KeyData and Path are stored as assigned. Neither the key format nor the path is checked
        /// here.
        /// </summary>
        private string _keyData;
        private string _path;
        #endregion
    }
}
