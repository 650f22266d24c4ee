/*
 * Request type shared by all three master-service operations; adds nothing to the base.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
       public class CheckMasterStatusRequest : BaseMasterServiceRequest
    {
        #region Ctor
        public CheckMasterStatusRequest()
        {}
        #endregion  
    }
}
