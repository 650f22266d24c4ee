namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// PowerStatus class
    /// </summary>
    public class PowerStatus {
        /// <summary>
        /// Constructor
        /// </summary>
        public PowerStatus() { }
        #region Properties
        /// <summary>
        /// Gets or sets power state
        /// </summary>
        public PowerState PowerState { get { return _powerState; } set { _powerState = value; } }
        #endregion
        #region Data
        /// <summary>
        /// Because PowerState is a value type, an unset status reads as that type's default value.
        /// You cannot tell it apart from a state that was actually reported.
        /// </summary>
        private PowerState _powerState;
        #endregion
    }
}
