/*
 * Provides one shared WCF client for IActionsManageService over a named pipe at
 * Consts.ACTIONS_MANAGE_SERVICE_URI. Instance reads a thread-safe Lazy, so CreateInstance builds
 * the binding and the client once, on first use. Unlike the proxies that use ServiceProxyHelper,
 * this one configures its binding itself.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User
{
    public class ActionsManageServiceProxy :
        ClientBase<IActionsManageService>
    {
        #region Checkpoint

        public static ActionsManageServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }

        #region Initialization

        private ActionsManageServiceProxy(NetNamedPipeBinding netNamedPipeBinding) :
            base(new ServiceEndpoint(
                ContractDescription.GetContract(typeof(IActionsManageService)),
                netNamedPipeBinding,
                new EndpointAddress(Consts.ACTIONS_MANAGE_SERVICE_URI)))
        { }
        #endregion
        private static ActionsManageServiceProxy CreateInstance()
        {
            var binding = new NetNamedPipeBinding();
            // One chained assignment sets all four timeouts to 10 minutes.
            binding.OpenTimeout = binding.CloseTimeout =
                binding.ReceiveTimeout = binding.SendTimeout = TimeSpan.FromMinutes(10);
            // The size and reader quotas are raised to Int32.MaxValue so large replies are not
            // rejected by the default limits. MaxBufferSize stays equal to MaxReceivedMessageSize,
            // as buffered transfer requires.
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            return new ActionsManageServiceProxy(binding);
        }
        #endregion
        private static readonly Lazy<ActionsManageServiceProxy> LazyInstance =
           new Lazy<ActionsManageServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
