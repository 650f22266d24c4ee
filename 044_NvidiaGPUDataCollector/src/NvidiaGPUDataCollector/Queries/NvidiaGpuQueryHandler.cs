using NvidiaGPUDataCollector.Queries.Parsers;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// The per-GPU CSV query.
    /// </summary>
    public class NvidiaGpuQueryHandler : NvidiaSmiQueryHandlerBase
    {
        public NvidiaGpuQueryHandler(INvidiaSmiDataSourceHandler dataSourceHandler, INvidiaSmiQueryParser parser) : base(dataSourceHandler, parser)
        {
        }

        public override NvidiaSmiQueryType QueryType => NvidiaSmiQueryType.QueryGpu;

        public override string Query => NvidiaSmiQueries.NvidiaSmiQueryGpu;
    }
}
