/*
 * Data contract pairing a URL type name with its URL; URLInfoCollection looks entries up by that
 * type.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class URLInfo
    {
        public URLInfo() { }

        [DataMember]
        public string sURLType { get; set; }
        
        [DataMember]
        public string sURL { get; set; }
    }
}
