using ClusterGateway.Format;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    /// <summary>
    /// Gives the cluster gateway the fields and key of the records the nodes return, and tags a
    /// record with the partition or node it came from.
    /// </summary>
    public class RecordWriter : IRecordWriter<ZalriVioRecordData>
    {
        /// <summary>
        /// The field's value; null when the record has no such field.
        /// </summary>
        public object GetField(ZalriVioRecordData record, string fieldName)
        {
            return record.GetProperty(fieldName);
        }

        public string GetKey(ZalriVioRecordData record)
        {
            return record.RecordId;
        }

        public void InjectDataSourceProperty(ZalriVioRecordData record, string propertyName, string value)
        {
            record.AddOrUpdateProperty(propertyName, value);
        }
    }
}
