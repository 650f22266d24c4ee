using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for MachineFailureLogs in the schema.
    /// </summary>
    public class MachineFailureLog
    {
        /// <summary>
        /// Create a new MachineFailureLog object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="failureStartDate">Initial value of the FailureStartDate property.</param>
        /// <param name="faultState">Initial value of the FaultState property.</param>
        /// <param name="lastDeregisteredCode">Initial value of the LastDeregisteredCode property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static MachineFailureLog CreateMachineFailureLog(long ID, global::System.DateTimeOffset failureStartDate, int faultState, int lastDeregisteredCode, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // The factory fills every required column; MachineId and FailureEndDate stay null.
            MachineFailureLog machineFailureLog = new MachineFailureLog();
            machineFailureLog.Id = ID;
            // A failure with no FailureEndDate has not been closed, so its duration is measured
            // from FailureStartDate to the current time.
            machineFailureLog.FailureStartDate = failureStartDate;
            machineFailureLog.FaultState = faultState;
            // LastDeregisteredCode and FaultState are stored as raw ints and are not mapped to
            // names here.
            machineFailureLog.LastDeregisteredCode = lastDeregisteredCode;
            machineFailureLog.CreatedDate = createdDate;
            machineFailureLog.ModifiedDate = modifiedDate;
            return machineFailureLog;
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
        /// There are no comments for Property FailureStartDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset FailureStartDate { get; set; }
        /// <summary>
        /// There are no comments for Property FailureEndDate in the schema.
        /// </summary>
        public global::System.Nullable<global::System.DateTimeOffset> FailureEndDate { get; set; }
        /// <summary>
        /// There are no comments for Property FaultState in the schema.
        /// </summary>
        public int FaultState { get; set; }
        /// <summary>
        /// There are no comments for Property LastDeregisteredCode in the schema.
        /// </summary>
        public int LastDeregisteredCode { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Machine is null unless expanded by the query.
        /// </summary>
        public Machine Machine { get; set; }
    }
}
