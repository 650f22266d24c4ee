/*
 * Holds one process-wide WCF client for IQueryMonitorService over a named pipe at
 * Consts.QUERY_MONITOR_SERVICE_URI. Instance defers creation to a Lazy that calls CreateInstance,
 * which sets the same timeouts and size limits as the configuration service proxy.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ZalriVio.PowerShell.Common;

namespace ZalriVio.PowerShell.User
{
    public class QueryMonitorServiceProxy : ClientBase<IQueryMonitorService>
    {
        public static QueryMonitorServiceProxy Instance => LazyInstance.Value;

        /// <summary>
        /// ExecutionAndPublication lets only one thread run CreateInstance, and any others wait and
        /// receive the same proxy. If CreateInstance throws, the exception is cached and rethrown
        /// on each later access.
        /// </summary>
        private static readonly Lazy<QueryMonitorServiceProxy> LazyInstance = new Lazy<QueryMonitorServiceProxy>(CreateInstance, LazyThreadSafetyMode.ExecutionAndPublication);

        private QueryMonitorServiceProxy(NetNamedPipeBinding netNamedPipeBinding) :
            base(new ServiceEndpoint(
                ContractDescription.GetContract(typeof(IQueryMonitorService)),
                netNamedPipeBinding,
                new EndpointAddress(Consts.QUERY_MONITOR_SERVICE_URI)))
        {
        }

        private static QueryMonitorServiceProxy CreateInstance()
        {
            // WCF binding

            var binding = new NetNamedPipeBinding();
            var timeout = TimeSpan.FromMinutes(10);
            binding.OpenTimeout =
                binding.CloseTimeout =
                    binding.ReceiveTimeout =
                        binding.SendTimeout = timeout;
            binding.MaxReceivedMessageSize = int.MaxValue;
            // Every size limit is int.MaxValue, so the buffer size stays equal to the received
            // message size, as buffered transfer requires.
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            return new QueryMonitorServiceProxy(binding);
        }
    }
}
