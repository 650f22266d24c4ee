/*
 * Wraps a gateway monitoring contract read-only, exposing it and the address from its details;
 * Address is null when the contract or its Details is null.
 */
using ZalriVio.Horizon.API.Uag.Contracts;

namespace ZalriVio.Horizon.API.Uag
{
    public class MonitorGatewayData
    {
        private readonly MonitorGatewayInfo _monitorGatewayInfo;

        public MonitorGatewayData(MonitorGatewayInfo monitorGatewayInfo)
        {
            _monitorGatewayInfo = monitorGatewayInfo;
        }

        public MonitorGatewayInfo MonitorGatewayInfo => _monitorGatewayInfo;

        public string Address =>  MonitorGatewayInfo?.Details?.Address;
    }
}
