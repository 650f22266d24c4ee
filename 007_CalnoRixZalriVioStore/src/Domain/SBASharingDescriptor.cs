/*
 * Plain serializable record of sharing details: author, tags, credits, notes, a contact email with
 * a flag for exposing it, and a download count. Every property is marked both as a data member and
 * as a configuration attribute.
 */
using System.Runtime.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [DataContract]
    public class SBASharingDescriptor
    {
        [ DataMember , ConfigAttribute ]
        public string Author { get; set; }
        [ DataMember, ConfigAttribute ]
        public string Tags { get; set; }
        [ DataMember, ConfigAttribute ]
        public string Credits { get; set; }
        [ DataMember, ConfigAttribute ]
        public bool AllowExposeEmail { get; set; }
        [ DataMember, ConfigAttribute ]
        public string ContactEmail { get; set; }
        [ DataMember, ConfigAttribute ]
        public string Notes { get; set; }
        [ DataMember, ConfigAttribute ]
        public int DownloadCount { get; set; }
    }
}
