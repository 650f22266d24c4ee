/*
 * Data contract asking for the URL registered under one type name.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class URLInfoRequest
    {
        public URLInfoRequest() { }

        [DataMember]
        public string sURLType { get; set; }
    }
}
