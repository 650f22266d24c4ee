/*
 * Session commands taking a SessionActions object: disconnect, log off, or log off forcibly, each
 * returning a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface ISessionActionService
    {
        Task<Response> DisconnectSession(SessionActions session);

        Task<Response> LogOffSession(SessionActions session);

        Task<Response> LogOffSessionForcibly(SessionActions session);
    }
}
