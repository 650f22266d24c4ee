/*
 * Defines a request contract carrying first name, last name, mobile number and mail for a user,
 * and a response contract for the same operation.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class UpdateUserDetailsRequest : BaseRequest {
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MobileNumber { get; set; }

        [DataMember]
        public string Mail { get; set; }
    }

    /// <summary>
    /// Adds no members of its own beyond the base response.
    /// </summary>
    [DataContract]
    public class UpdateUserDetailsResponse : BaseResponse {}
}
