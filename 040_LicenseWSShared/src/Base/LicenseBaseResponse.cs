using System.Runtime.Serialization;

namespace License.WS.Shared.Base
{
    /// <summary>
    /// Base of the licence service's responses: a failed call carries its error in oException
    /// instead of a fault.
    /// </summary>
    [DataContract]
    public class LicenseBaseResponse
    {
        [DataMember]
        public LicenseErrorParameters oException { get; set; }
    }
}
