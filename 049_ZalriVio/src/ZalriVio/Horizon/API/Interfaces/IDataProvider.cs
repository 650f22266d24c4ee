/*
 * A disposable action provider that also starts and stops, tests its connection, returns ViewData
 * for a given configuration, and returns typed Record arrays.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IDataProvider : IActionProvider, IDisposable
    {
        Task<bool> Start();

        Task<ViewData> GetData(DataCollectorConfiguration configuration);

        Task<Response> Init();

        Task Stop();

        Task<ConnectionInfo> TestConnection();

        Task<T[]> GetRecords<T>() where T : Record;

        Task UpdateConnectionSettings(ConnectionSetting connectionSetting);
    }
}
