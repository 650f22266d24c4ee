using NvidiaGPUDataCollector.Queries;
using System.Collections.Generic;

namespace NvidiaGPUDataCollector.Models
{
    /// <summary>
    /// Interface for data sources.
    /// </summary>
    public interface IDataSource
    {
        /// <summary>
        /// Data stored by the source.
        /// </summary>
        Dictionary<NvidiaSmiQueryType, List<IDataSourceMember>> Data { get; }
    }
}
