using System.Collections.Generic;
using NvidiaGPUDataCollector.Models;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// Keeps the records of one collection run; each query's latest records replace its earlier
    /// ones.
    /// </summary>
    public class NvidiaSmiDataSourceHandler : INvidiaSmiDataSourceHandler
    {
        public NvidiaModelDataSource DataSource { get; } = new NvidiaModelDataSource();

        public void Update(List<IDataSourceMember> dataSource, NvidiaSmiQueryType type)
        {
            DataSource.Data[type] = dataSource ?? new List<IDataSourceMember>();
        }
    }
}
