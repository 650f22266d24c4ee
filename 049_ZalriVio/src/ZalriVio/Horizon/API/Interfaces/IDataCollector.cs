/*
 * Adds lifecycle and events to IActionProvider: Init, Start and Stop drive the collector, sampled
 * data arrives through DataSampled, and failures arrive through CollectionError.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IDataCollector : IActionProvider
    {
        event ErrorEventHandler CollectionError;

        event Action<SampleEventArgs> DataSampled;

        Task<Response> Init();

        Task<bool> Start();

        Task Stop();

        Task<bool> IsSupported();

        Task<ConnectionInfo> TestConnection();

        Task UpdateConnectionSettings(ConnectionSetting connectionSetting);
    }
}
