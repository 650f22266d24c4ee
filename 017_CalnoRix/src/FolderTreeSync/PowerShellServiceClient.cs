/*
 * Wraps a WCF ClientBase channel to an IPowershellService contract, built from a given endpoint,
 * and probes liveness by calling IsAlive over that channel.
 */
using ZalriVio.PowerShell.Common;
using System.ServiceModel;

namespace FolderTreeSync
{
    internal class PowerShellServiceClient<T> : ClientBase<T> 
        where T : class, ZalriVio.PowerShell.Common.Interfaces.IPowershellService
    {
        public PowerShellServiceClient(System.ServiceModel.Description.ServiceEndpoint endpoint) : base(endpoint)
        {
        }

        public bool IsChannelAlive()
        {
            return Channel.IsAlive();
        }
    }
}
