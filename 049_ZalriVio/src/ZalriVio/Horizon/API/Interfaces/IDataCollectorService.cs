/*
 * Init sets the service up from a configuration and reports success; Collect then receives
 * ViewData.
 */
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IDataCollectorService
    {
        Task Collect(ViewData data);

        bool Init(DataCollectorConfiguration configuration);
    }
}
