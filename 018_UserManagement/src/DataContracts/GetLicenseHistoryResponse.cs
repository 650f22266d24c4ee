/*
 * Reply listing the license purchase history entries for an environment.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetLicenseHistoryResponse : BaseResponse
    {
        /// <summary>
        /// The constructor starts the list empty, but DataContractSerializer skips constructors, so
        /// a deserialized reply that lacks the element has a null list.
        /// </summary>
        public GetLicenseHistoryResponse() : base() { EnvLicensesHistory = new List<PurchaseInformation>(); }
        [DataMember]
        public List<PurchaseInformation> EnvLicensesHistory { get; set; }

    }
}
