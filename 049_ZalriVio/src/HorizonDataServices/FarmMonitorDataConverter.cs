/*
 * Copies a farm monitor record's Id and Status into a new FarmMonitorDataInfo. A null record is
 * logged as a warning and yields null, so callers must expect a null result.
 */
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    internal class FarmMonitorDataConverter : IConverter<FarmMonitorDataInfo, FarmMonitorData>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.FarmMonitorDataConverter");

        public FarmMonitorDataInfo Convert(FarmMonitorData farm)
        {
            if (farm == null)
            {
                m_log.Warn("FarmMonitorData is null, cannot convert to FarmMonitorData object.");
                return null;
            }
            
            return new FarmMonitorDataInfo { Id = farm.Id, Status = farm.Status };
        }
    }
}
