/*
 * Given a server Version, reports support, initializes, and hands out collector, record and action
 * services.
 */
using System;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IServicesProvider
    {
        bool IsSupported(Version version);

        bool Init(Version version);

        IDataCollectorService[] GetDataCollectorServices();

        IRecordService<T> GetRecordService<T>();

        T GetActionService<T>();
    }
}
