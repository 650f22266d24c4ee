/*
 * Reduces a virtual center monitor record to a NamedValue that carries only its Name and drops
 * every other field. A null record is logged as a warning and yields null.
 */
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    internal class VirtualCenterConverter : IConverter<NamedValue, VirtualCenterMonitorInfo>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.VirtualCenterConverter");

        public NamedValue Convert(VirtualCenterMonitorInfo info)
        {
            if (info == null)
            {
                m_log.Warn("VirtualCenterMonitorInfoV3 is null, cannot convert to VirtualCenterInfo object.");
                return null;
            }

            return new NamedValue {Name = info.Name};
        }
    }
}
