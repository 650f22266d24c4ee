using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using NvidiaGPUDataCollector.Models;
using NvidiaGPUDataCollector.Queries;
using NvidiaGPUDataCollector.Queries.Parsers;
using NvidiaGPUTester.ConnectionProvider;

namespace NvidiaGPUDataCollector
{
    /// <summary>
    /// Reads the GPUs of one host over SSH: connects, runs each nvidia-smi query, parses its
    /// output into the data source, lets the handlers join the queries' records, and disconnects.
    /// </summary>
    public class NvidiaGpuDataCollectorApi
    {
        private readonly ConnectionSettings _settings;

        public NvidiaGpuDataCollectorApi(ConnectionSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// True when the host accepts the SSH login.
        /// </summary>
        public async Task<bool> ValidateConnection()
        {
            var provider = new SSHConnectionProvider(_settings.Host, _settings.Port, _settings.Username, _settings.Password);
            var connected = await provider.Connect();
            if (connected.IsSuccess)
                await provider.Disconnect();
            return connected.IsSuccess;
        }

        public async Task<NvidiaGpuDataCollectorResponse> CollectData()
        {
            var response = new NvidiaGpuDataCollectorResponse { Timestamp = DateTime.UtcNow };
            var stopwatch = Stopwatch.StartNew();
            var dataSourceHandler = new NvidiaSmiDataSourceHandler();
            // The scheduler handler joins the GPU and vGPU records, so those queries run first.
            var handlers = new List<INvidiaSmiQueryHandler>
            {
                new NvidiaGpuQueryHandler(dataSourceHandler, new NvidiaGpuParser()),
                new NvidiaVGpuHandler(dataSourceHandler, new NvidiaVGpuParser()),
                new NvidiaSmiSchedulerQueryHandler(dataSourceHandler, new NvidiaSmiSchedulerParser()),
                new NvidiaTemperatureQueryHandler(dataSourceHandler, new NvidiaSmiQueryExtensionParser())
            };

            var provider = new SSHConnectionProvider(_settings.Host, _settings.Port, _settings.Username, _settings.Password);
            var connected = await provider.Connect();
            if (!connected.IsSuccess)
            {
                response.ErrorMessage = connected.ErrorMessage;
                response.Duration = stopwatch.Elapsed;
                return response;
            }

            try
            {
                foreach (var handler in handlers)
                {
                    var executed = await provider.ExecuteCommand(handler);
                    if (!executed.IsSuccess)
                    {
                        response.ErrorMessage = executed.ErrorMessage;
                        return response;
                    }
                }

                foreach (var handler in handlers)
                    handler.Enrich();

                response.Data = dataSourceHandler.DataSource;
                response.IsSuccess = true;
                return response;
            }
            finally
            {
                await provider.Disconnect();
                response.Duration = stopwatch.Elapsed;
            }
        }
    }
}
