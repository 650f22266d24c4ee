/*
 * An IConnection that also holds a changeable set of servers: callers add or remove servers,
 * replace settings, then call ServerUpdateFinished.
 */
using ZalriVio.Horizon.API.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IConnectionPool : IConnection, IDisposable
    {
        Task<bool> RemoveServer(string server);

        Task<bool> AddServer(string server, CancellationToken token);

        Task UpdateConnectionSettings(ConnectionSetting connectionSetting, CancellationToken token);

        void ServerUpdateFinished();
    }
}
