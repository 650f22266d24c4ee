/*
 * Ties folder record data to its record, adding nothing beyond the base class.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paFolderRecordData : RecordData
    {
        public paFolderRecordData(paFolderRecord record) : base(record)
        {
        }
    }
}
