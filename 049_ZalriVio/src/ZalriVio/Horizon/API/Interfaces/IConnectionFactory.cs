/*
 * Builds a connection for a given server name and accepts new credentials asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IConnectionFactory
    {
        IConnection CreateConnection(string server);

        Task<bool> UpdateCredentials(ConnectionCredentials credentials);
    }
}
