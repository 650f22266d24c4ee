using System.Collections.Generic;

namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// SshConfiguration class
    /// </summary>
    public class SshConfiguration {
        /// <summary>
        /// Constructor
        /// </summary>
        public SshConfiguration() { }
        #region Properties
        /// <summary>
        /// Gets public keys
        /// </summary>
        public List<SshPublicKey> PublicKeys { get { return _publicKeys; } set { _publicKeys = value; } }
        #endregion
        #region Data
        /// <summary>
        /// PublicKeys stays null until assigned. An empty list and a null list both mean there are
        /// no keys here.
        /// </summary>
        private List<SshPublicKey> _publicKeys;
        #endregion
    }
}
