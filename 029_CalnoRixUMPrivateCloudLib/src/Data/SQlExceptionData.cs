using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    /// <summary>
    /// Fault the private-cloud user-management service returns when its database call fails.
    /// </summary>
    [DataContract]
    public class SQlExceptionData
    {
        [DataMember]
        public string Message { get; set; }
    }
}
