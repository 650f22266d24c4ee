/*
 * Records one failure period for a machine: when it began, an optional end, the fault state and
 * last deregistration code captured with it, and timestamps. The owning machine is held both by id
 * and by reference.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class MachineFailureLog
    {
        public MachineFailureLog()
        {
        }
        /// <summary>
        /// The end date and MachineId are not parameters, so a new log starts with both of them,
        /// and Machine, set to null.
        /// </summary>
        public static MachineFailureLog CreateMachineFailureLog(long ID, System.DateTimeOffset failureStartDate, int faultState, int lastDeregisteredCode, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            MachineFailureLog machineFailureLog = new MachineFailureLog();
            machineFailureLog.Id = ID;
            machineFailureLog.FailureStartDate = failureStartDate;
            machineFailureLog.FaultState = faultState;
            machineFailureLog.LastDeregisteredCode = lastDeregisteredCode;
            machineFailureLog.CreatedDate = createdDate;
            machineFailureLog.ModifiedDate = modifiedDate;
            return machineFailureLog;
        }
        public long Id { get; set; }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset FailureStartDate { get; set; }
        /// <summary>
        /// Stays null until an end time is assigned.
        /// </summary>
        public Nullable<System.DateTimeOffset> FailureEndDate { get; set; }
        public int FaultState { get; set; }
        public int LastDeregisteredCode { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public Machine Machine { get; set; }
    }
}
