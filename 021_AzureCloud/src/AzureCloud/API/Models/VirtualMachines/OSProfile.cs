using System.Collections.Generic;

namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// OSProfile class
    /// </summary>
    public class OSProfile {
        /// <summary>
        /// Constructor
        /// </summary>
        public OSProfile() { }
        #region Properties
        /// <summary>
        /// Gets or sets admin password
        /// </summary>
        public string AdminPassword { get { return _adminPassword; } set { _adminPassword = value; } }
        /// <summary>
        /// Gets or sets admin username
        /// </summary>
        public string AdminUsername { get { return _adminUsername; } set { _adminUsername = value; } }
        /// <summary>
        /// Gets or sets allow extension operations
        /// </summary>
        public bool AllowExtensionOperations { get { return _allowExtensionOperations; } set { _allowExtensionOperations = value; } }
        /// <summary>
        /// Gets or sets computer name
        /// </summary>
        public string ComputerName { get { return _computerName; } set { _computerName = value; } }
        /// <summary>
        /// Gets or sets custom data
        /// </summary>
        public string CustomData { get { return _customData; } set { _customData = value; } }
        /// <summary>
        /// Gets or sets Linux configuration
        /// </summary>
        public LinuxConfiguration LinuxConfiguration { get { return _linuxConfiguration; } set { _linuxConfiguration = value; } }
        /// <summary>
        /// Gets or sets require guest provision signal
        /// </summary>
        public bool RequireGuestProvisionSignal { get { return _requireGuestProvisionSignal; } set { _requireGuestProvisionSignal = value; } }
        /// <summary>
        /// Gets or sets secrets
        /// </summary>
        public List<VaultSecretGroup> Secrets { get { return _secrets; } set { _secrets = value; } }
        /// <summary>
        /// Gets or sets Windows configuration
        /// </summary>
        public WindowsConfiguration WindowsConfiguration { get { return _windowsConfiguration; } set { _windowsConfiguration = value; } }
        #endregion
        #region Data
        /// <summary>
        /// The admin password is kept as a plain string in memory. Any code that logs or serialises
        /// this object, for example through log4net or Newtonsoft.Json, will include it unless that
        /// code leaves it out on purpose.
        /// </summary>
        private string _adminPassword;
        private string _adminUsername;
        private bool _allowExtensionOperations;
        private string _computerName;
        /// <summary>
        /// CustomData is stored exactly as assigned. No encoding or decoding happens in this class.
        /// </summary>
        private string _customData;
        /// <summary>
        /// The Linux and Windows configuration fields are independent. Nothing here makes sure only
        /// one of them is set, so readers should check each one for null.
        /// </summary>
        private LinuxConfiguration _linuxConfiguration;
        /// <summary>
        /// Both boolean fields default to false when they are not supplied.
        /// </summary>
        private bool _requireGuestProvisionSignal;
        /// <summary>
        /// Secrets is not created by the constructor and can be null as well as empty.
        /// </summary>
        private List<VaultSecretGroup> _secrets;
        private WindowsConfiguration _windowsConfiguration;
        #endregion
    }
}
