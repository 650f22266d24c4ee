/*
 * Data contract carrying a file's raw bytes, Exist and Valid flags, and user and organization
 * names (OrgniazationName).
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class OfflineFileInfo
    {
        [DataMember]
        public byte[] FileContent { get; set; }

        [DataMember]
        public bool Exist { get; set; }

        [DataMember]
        public bool Valid { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string OrgniazationName { get; set; }
    }
}
