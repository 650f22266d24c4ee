namespace AzureCloud.API.Models.ResourceGroups
{
    /// <summary>
    /// Shares its name with the network interface Properties class in another namespace, so files
    /// importing both namespaces need a qualified name.
    /// </summary>
    public class Properties
    {
        /// <summary>
        /// Original value.
        /// </summary>
        private string _provisioningState;

        /// <summary>
        /// Initializes a new instance of the <see cref="Properties"/> class.
        /// </summary>
        public Properties()
        {
        }

        /// <summary>
        /// Gets the provisioning state.
        /// </summary>
        /// <value>
        /// The provisioning state.
        /// </value>
        public string ProvisioningState
        {
            get
            {
                // Kept as a raw string, so any state the service returns is accepted without
                // validation.
                return this._provisioningState;
            }

            set
            {
                this._provisioningState = value;
            }
        }
    }
}
