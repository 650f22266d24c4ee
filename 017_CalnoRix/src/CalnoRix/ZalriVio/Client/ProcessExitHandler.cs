/*
 * Holds one process that is waiting for removal, identified by machine, PID and record id,
 * together with the time it becomes due.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    public class ProcessExitHandler
    {
        public System.Guid oMachineGuid { get; set; }
        public int iPID { get; set; }
        public System.DateTime dtToRemove { get; set; }
        public int RecordId { get; private set; }

        public ProcessExitHandler(paProcessRecord oRecord, System.Guid machine)
        {
            oMachineGuid = machine;
            iPID = oRecord.oData.iPID;
            RecordId = oRecord.ObjectId;

            // The handler becomes due five seconds after it is constructed, measured by the local
            // clock.
            dtToRemove = System.DateTime.Now.AddSeconds(5);
        }
    }
}
