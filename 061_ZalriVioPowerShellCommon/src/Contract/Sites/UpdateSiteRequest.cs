/*
 * Updates the site identified by SiteId. Unlike in AddSiteRequest, IsGlobal is nullable here, so a
 * caller can send a change without stating the global flag.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Sites
{
    [DataContract][ProtoContract]
    public class UpdateSiteRequest
    {
        [DataMember][ProtoMember(1)]
        public string SiteId { get; set; }
        
        [DataMember][ProtoMember(2)]
        public string SiteName { get; set; }     
                
        [DataMember][ProtoMember(3)]
        public string Description { get; set; }

        [DataMember][ProtoMember(4)]
        public bool? IsGlobal { get; set; }        
    }
}
