/*
 * Copies an RDS monitor record's Id and Status into a new RdsMonitorDataInfo. A null record is
 * logged as a warning and yields null, so callers must expect a null result.
 */
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    internal class RdsMonitorDataConverter : IConverter<RdsMonitorDataInfo, RDSMonitorData>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.RdsMonitorDataConverter");

        public RdsMonitorDataInfo Convert(RDSMonitorData rdsServer)
        {
            if (rdsServer == null)
            {
                m_log.Warn("RDSMonitorData is null, cannot convert to RdsMonitorDataInfo object.");
                return null;
            }


            return new RdsMonitorDataInfo { Id = rdsServer.Id, Status = rdsServer.Status };
        }
    }
}
