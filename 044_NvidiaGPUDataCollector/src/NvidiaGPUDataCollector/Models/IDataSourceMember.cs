namespace NvidiaGPUDataCollector.Models
{
    /// <summary>
    /// One parsed record of an nvidia-smi query, stored in a data source under its query type.
    /// </summary>
    public interface IDataSourceMember
    {
    }
}
