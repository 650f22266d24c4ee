using CalnoRix.ZalriVio.Communication.Outbound;
using ZalriVio.Communication.Grpc.v1;

namespace FolderTreeSync
{
    /// <summary>
    /// Maps endpoints both ways. Only ServerAddress is carried, so a round trip keeps the address
    /// and nothing else.
    /// </summary>
    internal static class MonitorEndpointExtensions
    {
        public static MonitorEndpointDto
        ToGrpcEndpoint(
        this MonitorEndpointData endpoint)
        {
            return new MonitorEndpointDto
            {
                ServerAddress = endpoint.ServerAddress
            };
        }
        public static MonitorEndpointData
        ToDomainEndpoint(
        this MonitorEndpointDto endpoint)
        {
            return new MonitorEndpointData(
                endpoint.ServerAddress
            );
        }
    }
}
