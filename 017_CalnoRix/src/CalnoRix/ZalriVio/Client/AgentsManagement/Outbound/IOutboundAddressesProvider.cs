/*
 * Contract mapping a server name to its outbound server address string.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public interface IOutboundAddressesProvider
    {
        string GetOutboundServerAddress(string serverName);
    }
}
