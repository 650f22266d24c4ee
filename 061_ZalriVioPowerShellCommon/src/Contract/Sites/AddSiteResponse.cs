/*
 * Answers a site-creation request with the site's id and name under protobuf tags 1 and 2.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Sites
{
    [DataContract][ProtoContract]
    public class AddSiteResponse
    {
        [DataMember][ProtoMember(1)]
        public string SiteId { get; set; }        
                
        [DataMember][ProtoMember(2)]
        public string SiteName { get; set; }
    }
}
