/*
 * Holds one process-wide WCF client for IConfigurationService over a named pipe. Instance builds
 * the binding and proxy under a lock on first use and returns the same object on every later call.
 * The private constructor points the endpoint at Consts.CONFIGURATION_SERVICE_URI.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User
{
    public class ConfigurationServiceProxy : ClientBase<IConfigurationService> 
    {
        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees a fully constructed
        /// proxy once another thread has published it.
        /// </summary>
        private static volatile ConfigurationServiceProxy _instance;

        public static ConfigurationServiceProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the proxy while this one was waiting.
                        if (_instance == null)
                        {
                            var binding = new NetNamedPipeBinding();
                            var timeout = TimeSpan.FromMinutes(10);
                            binding.OpenTimeout =
                             binding.CloseTimeout =
                              binding.ReceiveTimeout =
                               binding.SendTimeout = timeout;
                            binding.MaxReceivedMessageSize = int.MaxValue;
                            // Kept equal to MaxReceivedMessageSize, which WCF requires for
                            // buffered transfer.
                            binding.MaxBufferSize = int.MaxValue;
                            binding.MaxBufferPoolSize = int.MaxValue;
                            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

                            _instance = new ConfigurationServiceProxy(binding);
                        }
                    }
                }


                return _instance;
            }
        }

        /// <summary>
        /// Initialized along with the type's other static fields, so it exists before Instance
        /// first locks on it.
        /// </summary>
        private static object syncRoot = new Object();

        private ConfigurationServiceProxy(NetNamedPipeBinding netNamedPipeBinding) :
             base(new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(IConfigurationService)),
                 netNamedPipeBinding,
                 new EndpointAddress(Consts.CONFIGURATION_SERVICE_URI)))
        {
        }
    }
}
