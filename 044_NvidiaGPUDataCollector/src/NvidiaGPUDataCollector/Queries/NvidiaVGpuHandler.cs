/*
 * Fills in the framebuffer usage percentage of each vGPU record once vGPU query results are in the
 * shared data source; with no such results, Enrich does nothing and members of other types are
 * left as they are.
 */
using NvidiaGPUDataCollector.Models;
using NvidiaGPUDataCollector.Queries.Parsers;

namespace NvidiaGPUDataCollector.Queries
{
    public class NvidiaVGpuHandler : NvidiaSmiQueryHandlerBase
    {
        private readonly INvidiaSmiDataSourceHandler _dataSourceHandler;

        public NvidiaVGpuHandler(INvidiaSmiDataSourceHandler nvidiaSmiDataSourceHandler, INvidiaSmiQueryParser parser) : base(nvidiaSmiDataSourceHandler, parser)
        {
            _dataSourceHandler = nvidiaSmiDataSourceHandler;
        }

        public override NvidiaSmiQueryType QueryType => NvidiaSmiQueryType.QueryVGpu;
        public override string Query => "nvidia-smi vgpu -q";
        public override void Enrich()
        {
            if (!_dataSourceHandler.DataSource.Data.TryGetValue(NvidiaSmiQueryType.QueryVGpu, out var dataSourceMembers))
                return;

            foreach (var member in dataSourceMembers)
            {
                if (member is VGpuDataModel vgpuModel)
                {
                    // A total of zero or less cannot serve as a divisor, so the percentage is set
                    // to 0 instead.
                    if (vgpuModel.FBTotalMiB > 0)
                        vgpuModel.FBUsagePercent = (vgpuModel.FBUsedMiB / vgpuModel.FBTotalMiB) * 100.0;
                    else
                        vgpuModel.FBUsagePercent = 0;
                }
            }
        }
    }
}
