using ZalriVio.Communication.Grpc.v1;

namespace CalnoRix.ZalriVio.Communication.Outbound.Grpc
{
    public static class MonitorEndpointMappings
    {
        public static MonitorEndpointDto ToGrpcMonitorEndpointDto(this MonitorEndpointData endpoint)
        {
            return new MonitorEndpointDto { ServerAddress = endpoint.ServerAddress.ToGrpcString() };
        }

        public static MonitorEndpointData ToSmartMonitorEndpointData(this MonitorEndpointDto endpoint)
        {
            return new MonitorEndpointData(endpoint.ServerAddress.FromGrpcString());
        }
    }
}
