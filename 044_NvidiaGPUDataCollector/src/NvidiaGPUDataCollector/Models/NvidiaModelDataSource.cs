/*
 * Groups collected records by query type, with each NvidiaSmiQueryType key mapping to that query's
 * parsed records.
 */
using System.Collections.Generic;
using NvidiaGPUDataCollector.Queries;

namespace NvidiaGPUDataCollector.Models
{
    public class NvidiaModelDataSource : IDataSource
    {
        private readonly Dictionary<NvidiaSmiQueryType, List<IDataSourceMember>> _data = new Dictionary<NvidiaSmiQueryType, List<IDataSourceMember>>();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers fill it in place.
        /// </summary>
        public Dictionary<NvidiaSmiQueryType, List<IDataSourceMember>> Data => _data;
    }
}
