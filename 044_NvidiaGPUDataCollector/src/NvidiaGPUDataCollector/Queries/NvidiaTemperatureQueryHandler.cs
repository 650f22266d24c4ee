using NvidiaGPUDataCollector.Queries.Parsers;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// The temperature thresholds query.
    /// </summary>
    public class NvidiaTemperatureQueryHandler : NvidiaSmiQueryHandlerBase
    {
        public NvidiaTemperatureQueryHandler(INvidiaSmiDataSourceHandler dataSourceHandler, INvidiaSmiQueryParser parser) : base(dataSourceHandler, parser)
        {
        }

        public override NvidiaSmiQueryType QueryType => NvidiaSmiQueryType.Temperature;

        public override string Query => NvidiaSmiQueries.NvidiaSmiQueryTemperature;
    }
}
