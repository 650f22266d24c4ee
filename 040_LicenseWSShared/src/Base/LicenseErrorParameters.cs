using System.Runtime.Serialization;

namespace License.WS.Shared.Base
{
    /// <summary>
    /// The error of a failed licence call, in the form it crosses the wire.
    /// </summary>
    [DataContract]
    public class LicenseErrorParameters
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public LicenseErrors ErrorCode { get; set; }
    }
}
