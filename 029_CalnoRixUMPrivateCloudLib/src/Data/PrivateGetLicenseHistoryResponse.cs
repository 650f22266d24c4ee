/*
 * Response contract that adds a list of PurchaseInformation entries to PrivateBaseResponse's
 * members.
 */
using License.WS.Shared.DataContracts;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetLicenseHistoryResponse : PrivateBaseResponse
    {
        private List<PurchaseInformation> _EnvLicensesHistory;

        /// <summary>
        /// Starts the list empty. DataContractSerializer skips constructors when deserializing, so
        /// a received message that lacks the member leaves the list null.
        /// </summary>
        public PrivateGetLicenseHistoryResponse() : base()
        {
            EnvLicensesHistory = new List<PurchaseInformation>();
        }

        [DataMember]
        public List<PurchaseInformation> EnvLicensesHistory
        {
            get { return _EnvLicensesHistory; }
            set { _EnvLicensesHistory = value; }
        }
    }
}
