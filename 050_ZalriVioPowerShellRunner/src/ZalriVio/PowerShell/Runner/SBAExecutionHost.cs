using System;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The host that serves ISBARunnerService to a runner at net.pipe://localhost/{url}.
    /// </summary>
    public class SBAExecutionHost
    {
        /// <summary>
        /// The binding both ends of one action's pipe use: a script may run long and send back a
        /// large output.
        /// </summary>
        public static NetNamedPipeBinding CreatePipeBinding(string url)
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
            binding.OpenTimeout = binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.SendTimeout = binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }
    }
}
