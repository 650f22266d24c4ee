using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// Temporary storage credentials handed out with an upload ticket: the key pair, the session
    /// token and when they expire (UTC). The service sends the three strings encrypted.
    /// </summary>
    [DataContract]
    public class UploaderCredentials
    {
        [DataMember]
        public string AccessKeyId { get; set; }

        [DataMember]
        public string SecretAccessKey { get; set; }

        [DataMember]
        public string SessionToken { get; set; }

        [DataMember]
        public DateTime Expiration { get; set; }
    }
}
