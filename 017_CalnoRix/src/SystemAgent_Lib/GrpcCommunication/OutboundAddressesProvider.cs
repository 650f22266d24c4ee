/*
 * Returns the given server name unchanged as its outbound address, with no lookup or rewriting.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace SystemAgent_Lib.GrpcCommunication
{
    internal class OutboundAddressesProvider : IOutboundAddressesProvider
    {
        public string GetOutboundServerAddress(string serverName)
        {
            return serverName;
        }
    }
}
