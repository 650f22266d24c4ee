/*
 * Describes the removal of one record, identified by table name and record ID, as a database
 * update whose type is always Removal. Both identifiers are fixed at construction, while two
 * flags, false by default, can be set afterward by callers.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace paClient.Core.Records
{
    class MemoryUsageWarningRecordRemoval : DBUpdate
    {
        private string m_TableName;
        private string m_RecordID;
        private bool m_IsConnectivityEvent;
        private bool m_IsAssociationRecord;

        public MemoryUsageWarningRecordRemoval(string tableName, string recordID)
        {
            this.m_TableName = tableName;
            // The setter is private, so the ID cannot change after construction.
            this.RecordID = recordID;
        }

        public string RecordID
        {
            get { return this.m_RecordID; }
            private set { this.m_RecordID = value; }
        }

        public override string TableName
        {
            get { return this.m_TableName; }
        }

        public bool IsConnectivityEvent
        {
            get { return this.m_IsConnectivityEvent; }
            set { this.m_IsConnectivityEvent = value; }
        }

        public override DBUpdateType UpdateType
        {
            get { return DBUpdateType.Removal; }
        }

        /// <summary>
        /// Nothing here checks this against IsConnectivityEvent, so both flags may be true at once.
        /// </summary>
        public bool IsAssociationRecord
        {
            get { return this.m_IsAssociationRecord; }
            set { this.m_IsAssociationRecord = value; }
        }
    }
}
