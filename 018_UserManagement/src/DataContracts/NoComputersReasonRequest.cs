/*
 * Request contract carrying the reasons chosen for a user with no computers. It names the user by
 * DRID, email and name, and adds free reason text, an order string and a closed-control string to
 * the members of BaseRequest.
 */
using cuAttributes;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using License.WS.Shared.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class NoComputersReasonRequest : BaseRequest
    {
        #region CTOR
        public NoComputersReasonRequest() : base()
        {
            // Data contract deserializers do not run constructors, so a received request can still
            // hold a null Reasons list.
            Reasons = new List<ReasonsForNoComputers>();
        }
        #endregion

        #region DataMembers

        [DataMember]
        public string DRID { get; set; }

        [DataMember]
        public string UserEmail { get; set; }

        [DataMember]
        [LDAPQueryText]
        public string UserName { get; set; }

        [DataMember]
        public List<ReasonsForNoComputers> Reasons { get; set; }

        [DataMember]
        public string MyOwnReasonText { get; set; }

        [DataMember]
        public string ReasonsOrder { get; set; }

        [DataMember]
        public string ClosedControl { get; set; }

        #endregion
    }
}
