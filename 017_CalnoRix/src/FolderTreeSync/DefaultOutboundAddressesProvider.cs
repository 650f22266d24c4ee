/*
 * Maps a server name to its outbound address by returning the name unchanged.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace FolderTreeSync
{
    internal class DefaultOutboundAddressesProvider : IOutboundAddressesProvider
    {
        public string GetOutboundServerAddress(string serverName)
        {
            return serverName;
        }
    }
}
