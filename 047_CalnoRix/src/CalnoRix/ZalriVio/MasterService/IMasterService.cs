/*
 * WCF service contract whose three operations all take CheckMasterStatusRequest; two return a
 * status reply.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.MasterService.Contracts;

namespace CalnoRix.ZalriVio.MasterService
{
    [ServiceContract]
    public interface IMasterService
    {
        [OperationContract]
        CheckMasterStatusResponse CheckMasterStatus(CheckMasterStatusRequest request);

        [OperationContract]
        CheckMasterStatusResponse GetMasterStatus(CheckMasterStatusRequest request);

        /// <summary>
        /// Not marked IsOneWay, so callers still wait for the reply.
        /// </summary>
        [OperationContract]
        void NotifierCheckout(CheckMasterStatusRequest request);
    }
}
