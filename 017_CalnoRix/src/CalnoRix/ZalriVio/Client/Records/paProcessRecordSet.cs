using System.Collections.Generic;
using System.Xml.Serialization;


namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessRecordSet : paMachineResourceRecordSet<paProcessRecord>
    {
        public paProcessRecordSet()
            : base()
        { }

        /// <summary>
        /// Returns a snapshot list, so callers can iterate without holding the lock; an empty list
        /// means no process in that session.
        /// </summary>
        public List<paProcessRecord> GetSessionProcesses(int sessionId)
        {
            List<paProcessRecord> ret = new List<paProcessRecord>();
            // Values is a copy taken under the record set's lock, so the scan never sees it
            // mid-update.
            foreach (paProcessRecord record in Values)
            {
                if (record.oData.iSessionID == sessionId)
                {
                    ret.Add(record);
                }
            }
            return ret;
        }
    }
}
