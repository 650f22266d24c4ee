namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// MaintenanceRedeployStatus class
    /// </summary>
    public class MaintenanceRedeployStatus {
        #region Data
        /// <summary>
        /// The maintenance window and pre-maintenance window times are kept as strings, not parsed
        /// dates, so any comparison or sorting has to parse them first. All fields start at their
        /// defaults: false for the flag and null for every string until a caller fills them.
        /// </summary>
        private bool _isCustomerInitiatedMaintenanceAllowed;
        /// <summary>
        /// The message and result code describe only the last maintenance operation. Each new
        /// result overwrites them, so no history is kept here.
        /// </summary>
        private string _lastOperationMessage;
        private string _lastOperationResultCode;
        private string _maintenanceWindowEndTime;
        private string _maintenanceWindowStartTime;
        private string _preMaintenanceWindowEndTime;
        private string _preMaintenanceWindowStartTime;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets is customer initiated maintenance allowed
        /// </summary>
        public bool IsCustomerInitiatedMaintenanceAllowed { get { return _isCustomerInitiatedMaintenanceAllowed; } set { _isCustomerInitiatedMaintenanceAllowed = value; } }
        /// <summary>
        /// Gets or sets last operation message
        /// </summary>
        public string LastOperationMessage { get { return _lastOperationMessage; } set { _lastOperationMessage = value; } }
        /// <summary>
        /// Gets or sets last operation result code
        /// </summary>
        public string LastOperationResultCode { get { return _lastOperationResultCode; } set { _lastOperationResultCode = value; } }
        /// <summary>
        /// Gets or sets maintenance window end time
        /// </summary>
        public string MaintenanceWindowEndTime { get { return _maintenanceWindowEndTime; } set { _maintenanceWindowEndTime = value; } }
        /// <summary>
        /// Gets or sets maintenance window start time
        /// </summary>
        public string MaintenanceWindowStartTime { get { return _maintenanceWindowStartTime; } set { _maintenanceWindowStartTime = value; } }
        /// <summary>
        /// Gets or sets pre maintenance window end time
        /// </summary>
        public string PreMaintenanceWindowEndTime { get { return _preMaintenanceWindowEndTime; } set { _preMaintenanceWindowEndTime = value; } }
        /// <summary>
        /// Gets or sets pre maintenance window start time
        /// </summary>
        public string PreMaintenanceWindowStartTime { get { return _preMaintenanceWindowStartTime; } set { _preMaintenanceWindowStartTime = value; } }
        #endregion
    }
}
