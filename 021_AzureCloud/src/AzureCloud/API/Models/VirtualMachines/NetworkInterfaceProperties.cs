namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// NetworkInterfaceProperties class
    /// </summary>
    public class NetworkInterfaceProperties {
        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkInterfaceProperties() { }
        #region Properties
        /// <summary>
        /// Gets or sets network primary
        /// </summary>
        public bool Primary { get { return _primary; } set { _primary = value; } }
        #endregion
        #region Data
        /// <summary>
        /// Primary defaults to false, so an interface whose flag was never filled reads as not
        /// primary.
        /// </summary>
        private bool _primary;
        #endregion
    }
}
