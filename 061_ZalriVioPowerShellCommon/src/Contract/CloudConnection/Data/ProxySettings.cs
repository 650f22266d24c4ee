/*
 * Holds proxy configuration that cloud and ObviNex connection requests embed. Each property name
 * is serialized unchanged as the data-contract member name.
 */
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.PowerShell.Common.Contract.CloudConnection.Data
{
    [DataContract]
    public class ProxySettings
    {
        [DataMember]
        public ProxyType ProxyType { get; set; }

        [DataMember]
        public string ProxyAddress { get; set; }

        [DataMember]
        public int ProxyPort { get; set; }

        /// <summary>
        /// The data-contract serializer still writes AuthenticationScheme and Credential when this
        /// flag is false.
        /// </summary>
        [DataMember]
        public bool RequiresAuthentication { get; set; }

        [DataMember]
        public AuthenticationScheme AuthenticationScheme { get; set; }

        [DataMember]
        public string Credential { get; set; }
    }
}
