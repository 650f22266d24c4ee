using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI
{
    /// <summary>
    /// One row of a paSelectedRowCollection: the record it was selected for, its entity type and
    /// the table it was selected in. The collection indexes rows by RecordId, the record's
    /// ObjectId, and by sTable.
    /// </summary>
    public class paSelectedRow
    {
        private readonly eEntityType _eType;
        private readonly paRecord _cachedRecord;
        private readonly int _recordId;
        private string _sTable;

        public paSelectedRow(eEntityType eType, paRecord record)
        {
            _eType = eType;
            _cachedRecord = record;
            if (record != null)
            {
                _recordId = record.ObjectId;
            }
        }

        public eEntityType eType
        {
            get { return _eType; }
        }

        /// <summary>
        /// Rows without a cached record are skipped wherever records are taken from the selection.
        /// </summary>
        public paRecord CachedRecord
        {
            get { return _cachedRecord; }
        }

        /// <summary>
        /// The ObjectId of the selected record.
        /// </summary>
        public int RecordId
        {
            get { return _recordId; }
        }

        public string sTable
        {
            get { return _sTable; }
            set { _sTable = value; }
        }
    }
}
