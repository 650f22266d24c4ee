using System.ServiceModel;
using CalnoRix.ZalriVio.MasterService;

namespace Master.WS.Proxy
{
    /// <summary>
    /// MasterServiceClient is a client proxy class that enables client runtime to
    /// call all operations in the contract.
    /// </summary>
    public class MasterServiceClient : ClientBase<IMasterService>, IMasterService
    {
        /// <summary>
        /// Constructor for the MasterServiceClient proxy.
        /// </summary>
        /// <param name="epConfig">The name of the endpoint configuration</param>
        public MasterServiceClient(string epConfig) : base(epConfig)
        {
        }


        #region IMasterService Members

        public CalnoRix.ZalriVio.MasterService.Contracts.CheckMasterStatusResponse CheckMasterStatus(CalnoRix.ZalriVio.MasterService.Contracts.CheckMasterStatusRequest request)
        {
            // Each call goes through the shared channel, and communication and fault exceptions
            // pass straight to the caller.
            return Channel.CheckMasterStatus(request);
        }

        public CalnoRix.ZalriVio.MasterService.Contracts.CheckMasterStatusResponse GetMasterStatus(CalnoRix.ZalriVio.MasterService.Contracts.CheckMasterStatusRequest request)
        {
            return Channel.GetMasterStatus(request);
        }

        /// <summary>
        /// The contract does not mark this one-way, so the call still waits for the service's reply
        /// and surfaces its faults.
        /// </summary>
        public void NotifierCheckout(CalnoRix.ZalriVio.MasterService.Contracts.CheckMasterStatusRequest request)
        {
            Channel.NotifierCheckout(request);
        }

        #endregion
    }
}
