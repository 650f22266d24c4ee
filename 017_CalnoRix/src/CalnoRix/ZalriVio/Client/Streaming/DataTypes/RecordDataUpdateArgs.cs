/*
 * Read-only pairing of a record identifier with the timestamped data to apply to it, both fixed at
 * construction. The references cannot change, but the objects they point to can.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class RecordDataUpdateArgs
    {
        private readonly RecordIdentifier     _recordId;
        private readonly TimeStampedRecordData _updateData;

        public RecordDataUpdateArgs(RecordIdentifier recordIdentifier, TimeStampedRecordData updateData)
        {
            _recordId   = recordIdentifier;
            _updateData = updateData;
        }

        public RecordIdentifier RecordId
        {
            get { return _recordId; }
        }

        public TimeStampedRecordData UpdateData
        {
            get { return _updateData; }
        }
    }
}
