using NvidiaGPUDataCollector.Models;
using System.Collections.Generic;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// Receives parsed members from query handlers and merges them into the shared data source,
    /// keyed by query type.
    /// </summary>
    public interface INvidiaSmiDataSourceHandler
    {
        /// <summary>
        /// DataSource responsible for storing the data gathered.
        /// </summary>
        NvidiaModelDataSource DataSource { get; }

        /// <summary>
        /// Update the data stored in the data source according to the query type.
        /// </summary>
        void Update(List<IDataSourceMember> dataSource, NvidiaSmiQueryType type);
    }
}
