using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NvidiaGPUDataCollector;
using NvidiaGPUDataCollector.Models;
using NvidiaGPUDataCollector.Queries;
using NvidiaGPUTester.ConnectionProvider;
using SshHost;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The SSH stand-in's sessions time out when the thread pool is busy with other tests: these run alone.
    [CollectionDefinition("SSH hosts", DisableParallelization = true)]
    public class SshHostsCollection { }

    // The GPU collector against the SSH stand-in: the host answers each nvidia-smi query from the
    // outputs a test gives it.
    [Collection("SSH hosts")]
    public class NvidiaGpuDataCollectorApiTests
    {
        private const string Bus = "00000000:3B:00.0";

        private static Dictionary<string, string> HostOutputs(string gpuCsv) => new Dictionary<string, string>
        {
            [NvidiaSmiQueries.NvidiaSmiQueryGpu] = gpuCsv,
            [NvidiaSmiQueries.NvidiaSmiQueryVGpu] = "GPU " + Bus + "\n    vGPU ID : 3251634213\n        VM Name : vm-01\n        vGPU Name : GRID T4-4Q\n" +
                "        FB Memory Usage\n            Total : 4096 MiB\n            Used : 1024 MiB\n            Free : 3072 MiB\n",
            [NvidiaSmiQueries.NvidiaSmiQuerySchedulerPolicy] = "GPU " + Bus + "\n    Active vGPUs : 1\n    Scheduler Policy : Best Effort\n",
            [NvidiaSmiQueries.NvidiaSmiQueryTemperature] = "GPU " + Bus + "\n    Temperature\n        GPU Shutdown Temp : 95 C\n        GPU Slowdown Temp : 92 C\n",
        };

        private const string GpuCsv = "index, name, uuid, driver_version, temperature.gpu, utilization.gpu [%], utilization.memory [%], memory.total [MiB], memory.free [MiB], memory.used [MiB], power.draw [W], power.limit [W], clocks.gr, clocks.sm, clocks.mem, clocks.video, pstate, pci.bus_id, timestamp\n" +
            "0, Tesla T4, GPU-1, 535.104.05, 41, 37 %, 12 %, 15360 MiB, 11264 MiB, 4096 MiB, 27.50 W, 70.00 W, 585 MHz, 585 MHz, 5000 MHz, 540 MHz, P0, " + Bus + ", 2024/01/01 00:00:00.000\n";

        private static NvidiaGpuDataCollectorApi Api(SshServer host, string password = "secret") =>
            new NvidiaGpuDataCollectorApi(new ConnectionSettings { Host = "127.0.0.1", Port = host.Port, Username = "admin", Password = password });

        [Fact]
        public async Task CollectionBuildsGpuRecordsJoinedAcrossQueries()
        {
            using (var host = new SshServer("admin", "secret", HostOutputs(GpuCsv)).Start())
            {
                var response = await Api(host).CollectData();

                Assert.True(response.IsSuccess, response.ErrorMessage);
                var gpu = (GpuDataModel)response.Data.Data[NvidiaSmiQueryType.QueryGpu].Single();
                Assert.Equal(("Tesla T4", 15360UL, 37d, "Best Effort", 1), (gpu.name, gpu.memory_total.Value, gpu.utilization_gpu.Value, gpu.scheduler_policy, gpu.active_vgpus));
                var vgpu = (VGpuDataModel)response.Data.Data[NvidiaSmiQueryType.QueryVGpu].Single();
                Assert.Equal(("GRID T4-4Q", 25d, "Best Effort"), (vgpu.name, vgpu.FBUsagePercent.Value, vgpu.scheduler_policy));
                var temperature = (TemperatureDataModel)response.Data.Data[NvidiaSmiQueryType.Temperature].Single();
                Assert.Equal(95d, temperature.gpu_shutdown_temperature_celsius);
            }
        }

        [Fact]
        public async Task ConnectionCheckPassesWithTheRightPasswordOnly()
        {
            using (var host = new SshServer("admin", "secret", HostOutputs(GpuCsv)).Start())
            {
                Assert.True(await Api(host).ValidateConnection());
                Assert.False(await Api(host, "wrong").ValidateConnection());
            }
        }

        [Fact]
        public async Task RefusedLoginFailsTheCollection()
        {
            using (var host = new SshServer("admin", "secret", HostOutputs(GpuCsv)).Start())
            {
                var response = await Api(host, "wrong").CollectData();

                Assert.False(response.IsSuccess);
                Assert.StartsWith("Authentication failed", response.ErrorMessage);
            }
        }

        [Fact]
        public async Task EmptyAnswersGiveNoRecords()
        {
            var outputs = HostOutputs(GpuCsv).ToDictionary(o => o.Key, o => "");
            using (var host = new SshServer("admin", "secret", outputs).Start())
            {
                var response = await Api(host).CollectData();

                Assert.True(response.IsSuccess, response.ErrorMessage);
                Assert.All(response.Data.Data.Values, records => Assert.Empty(records));
            }
        }

        [Fact]
        public async Task MalformedGpuRowFailsTheCollection()
        {
            using (var host = new SshServer("admin", "secret", HostOutputs("index, name\nfirst, Tesla T4\n")).Start())
            {
                var response = await Api(host).CollectData();

                Assert.False(response.IsSuccess);
                Assert.StartsWith("Error fetching data", response.ErrorMessage);
            }
        }
    }
}
