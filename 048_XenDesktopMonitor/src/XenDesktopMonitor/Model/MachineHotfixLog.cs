using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for MachineHotfixLogs in the schema.
    /// </summary>
    public class MachineHotfixLog
    {
        /// <summary>
        /// Create a new MachineHotfixLog object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="changeType">Initial value of the ChangeType property.</param>
        /// <param name="currentState">Initial value of the CurrentState property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static MachineHotfixLog CreateMachineHotfixLog(long ID, int changeType, bool currentState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Required fields only; MachineId and HotfixId stay null until set.
            MachineHotfixLog machineHotfixLog = new MachineHotfixLog();
            machineHotfixLog.Id = ID;
            machineHotfixLog.ChangeType = changeType;
            // CurrentState is a plain bool, so a row cannot express an unknown state.
            machineHotfixLog.CurrentState = currentState;
            machineHotfixLog.CreatedDate = createdDate;
            machineHotfixLog.ModifiedDate = modifiedDate;
            return machineHotfixLog;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId { get; set; }
        /// <summary>
        /// There are no comments for Property HotfixId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> HotfixId { get; set; }
        /// <summary>
        /// There are no comments for Property ChangeType in the schema.
        /// </summary>
        public int ChangeType { get; set; }
        /// <summary>
        /// There are no comments for Property CurrentState in the schema.
        /// </summary>
        public bool CurrentState { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Machine and Hotfix are null unless the query expands them.
        /// </summary>
        public Machine Machine { get; set; }
        public Hotfix Hotfix { get; set; }
    }
}
