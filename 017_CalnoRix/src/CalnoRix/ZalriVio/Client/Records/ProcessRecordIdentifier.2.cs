using CalnoRix.ZalriVio.Stats;
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ProcessRecordIdentifier : LazyRecordIdentifierWithOnPrem<paProcessRecord>
    {
        public ProcessRecordIdentifier(paProcessRecord record):
            base(record)
        {
        }

        /// <summary>
        /// The identifier is the machine ID, "P", the PID and then the UTC start time as 14 digits.
        /// There is no separator, so the PID and the timestamp are split only by the fixed width of
        /// the timestamp.
        /// </summary>
        override protected string GenerateIdOnline(paProcessRecord process)
        {
            var AgentGUID = process.oMachine.ID;
            var processId = process.oData.iPID.ToString();
            var startTime = process.oData.GetPropertyValue<DateTime>(ProcessRecord.ProcessConstants.STARTTIME);
            string id = string.Format("{0}P{1}{2:yyyyMMddHHmmss}", AgentGUID, processId, startTime.ToUniversalTime());
            return id;
        }


        /// <summary>
        /// The on-premise server expects the object name, the PID and the Unix start time joined by
        /// hyphens. The start time is converted to UTC first so the number does not depend on the
        /// local time zone.
        /// </summary>
        override protected string GenerateIdOnPrem(paProcessRecord process)
        {
            var startTimeUtc = process.oData.GetPropertyValue<DateTime>(ProcessRecord.ProcessConstants.STARTTIME).ToUniversalTime();
            long startTimeUtcUnit = startTimeUtc.ToUnixTime();

            //Avoid duplicates of the same process when sampling the same timespan in a scenario whereas
            //the first sample was done after a timeout
            //This ID format is used by the on-premise version of the server
            return string.Format("{0}-{1}-{2}",
                process.oMachine.ObjectName,
                process.oData.iPID,
                startTimeUtcUnit);
        }
    }
}
