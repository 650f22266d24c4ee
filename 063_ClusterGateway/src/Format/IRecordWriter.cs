namespace ClusterGateway.Format;

/// <summary>
/// Reads and tags the fields of a record of the type the partitions return.
/// </summary>
public interface IRecordWriter<TRecord>
{
    object GetField(TRecord record, string fieldName);

    string GetKey(TRecord record);

    void InjectDataSourceProperty(TRecord record, string propertyName, string value);
}
