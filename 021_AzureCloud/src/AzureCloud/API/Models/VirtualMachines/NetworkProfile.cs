using System.Collections.Generic;

namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// NetworkProfile class
    /// </summary>
    public class NetworkProfile {
        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkProfile() { }
        #region Properties
        /// <summary>
        /// Gets or sets network interfaces
        /// </summary>
        public List<NetworkInterfaceReference> NetworkInterfaces { get { return _networkInterfaces; } set { _networkInterfaces = value; } }
        #endregion
        #region Data
        /// <summary>
        /// The list is not created by the constructor and stays null until assigned. Code that
        /// enumerates the interfaces must handle both a null list and an empty list.
        /// </summary>
        private List<NetworkInterfaceReference> _networkInterfaces;
        #endregion
    }
}
