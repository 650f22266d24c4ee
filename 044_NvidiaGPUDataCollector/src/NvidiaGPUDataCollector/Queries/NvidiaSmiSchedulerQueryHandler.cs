/*
 * Merges vGPU scheduler data into GPU and vGPU records that were already collected. Enrich needs
 * scheduler policy results and GPU results in the shared data source, and it returns without
 * changes if either is missing; vGPU results are optional. GPU records are indexed by bus id and
 * vGPU records are grouped by bus id, both ignoring case. Each policy entry writes its active vGPU
 * count and policy onto the matching GPU, then writes its policy and that GPU's index onto every
 * vGPU on the same bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NvidiaGPUDataCollector.Models;
using NvidiaGPUDataCollector.Queries.Parsers;

namespace NvidiaGPUDataCollector.Queries
{
    public class NvidiaSmiSchedulerQueryHandler : NvidiaSmiQueryHandlerBase
    {
        private readonly INvidiaSmiDataSourceHandler _dataSourceHandler;

        public NvidiaSmiSchedulerQueryHandler(INvidiaSmiDataSourceHandler dataSourceHandler, INvidiaSmiQueryParser parser) : base(dataSourceHandler, parser)
        {
            _dataSourceHandler = dataSourceHandler;
        }

        public override NvidiaSmiQueryType QueryType => NvidiaSmiQueryType.SchedulerPolicy;

        public override string Query => "nvidia-smi vgpu -ss";

        public override void Enrich()
        {
            if (!_dataSourceHandler.DataSource.Data.TryGetValue(NvidiaSmiQueryType.SchedulerPolicy, out var schedulerPolicyData))
                return;

            if (!_dataSourceHandler.DataSource.Data.TryGetValue(NvidiaSmiQueryType.QueryGpu, out var gpuData))
                return;

            _dataSourceHandler.DataSource.Data.TryGetValue(NvidiaSmiQueryType.QueryVGpu, out var vgpuData);

            // Every GPU entry is cast directly, so a member of another type throws, and two
            // entries whose bus ids differ only in letter case make ToDictionary throw.
            var gpuLookup = gpuData.Select(m => (GpuDataModel)m).ToDictionary(g => g.bus_id, g => g, StringComparer.OrdinalIgnoreCase);
            // With no vGPU results the lookup is an empty dictionary, so policy entries still
            // update the GPU records.
            var vgpuLookup = vgpuData?.Select(m => (VGpuDataModel)m).GroupBy(v => v.bus_id, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase) ?? new Dictionary<string, List<VGpuDataModel>>(StringComparer.OrdinalIgnoreCase);

            foreach (var member in schedulerPolicyData)
            {
                if (member is SchedulerPolicyDataModel policyModel)
                {
                    if (gpuLookup.TryGetValue(policyModel.gpu_bus_id, out var gpuModel))
                    {
                        gpuModel.active_vgpus = policyModel.active_vgpus;
                        gpuModel.scheduler_policy = policyModel.scheduler_policy;

                        if (vgpuLookup.TryGetValue(policyModel.gpu_bus_id, out var vgpusForThisGpu))
                        {
                            foreach (var vgpuModel in vgpusForThisGpu)
                            {
                                vgpuModel.scheduler_policy = policyModel.scheduler_policy;
                                vgpuModel.gpu_index = gpuModel.index;
                            }
                        }
                    }
                }
            }
        }
    }
}
