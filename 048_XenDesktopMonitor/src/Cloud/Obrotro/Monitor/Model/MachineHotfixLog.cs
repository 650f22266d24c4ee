/*
 * Links a machine to a hotfix, with an integer change type, a boolean current state and
 * timestamps. It holds both the foreign-key ids and the linked objects.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class MachineHotfixLog
    {
        public MachineHotfixLog()
        {
        }
        /// <summary>
        /// MachineId, HotfixId, Machine and Hotfix are not set here and start as null, so the
        /// caller attaches both sides separately.
        /// </summary>
        public static MachineHotfixLog CreateMachineHotfixLog(long ID, int changeType, bool currentState, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            MachineHotfixLog machineHotfixLog = new MachineHotfixLog();
            machineHotfixLog.Id = ID;
            machineHotfixLog.ChangeType = changeType;
            machineHotfixLog.CurrentState = currentState;
            machineHotfixLog.CreatedDate = createdDate;
            machineHotfixLog.ModifiedDate = modifiedDate;
            return machineHotfixLog;
        }
        public long Id { get; set; }
        public Nullable<Guid> MachineId { get; set; }
        public Nullable<System.Guid> HotfixId { get; set; }
        public int ChangeType { get; set; }
        public bool CurrentState { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public Machine Machine { get; set; }
        public Hotfix Hotfix { get; set; }
    }
}
