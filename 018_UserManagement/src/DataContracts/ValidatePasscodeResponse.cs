/*
 * Data contract response that reports a validity flag together with error text and a token held as
 * raw bytes.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class ValidatePasscodeResponse : BaseResponse {
        [DataMember]
        public bool IsValid { get; set; }

        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public byte[] Token { get; set; }
    }
}
