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
            // Locks the same dictionary that other members of the record set use, so the scan
            // never sees it mid-update.
            lock (_dict)
            {
                foreach (paProcessRecord record in _dict.Values)
                {
                    if (record.oData.iSessionID == sessionId)
                    {
                        ret.Add(record);
                    }
                }
            }
            return ret;
        }
    }
}
