/*
 * Asks to create a site with a name, a description and a global flag. IsGlobal is a plain bool
 * here, so it defaults to false.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Sites
{
    [DataContract][ProtoContract]
    public class AddSiteRequest
    {
        [DataMember][ProtoMember(1)]
        public string SiteName { get; set; }        
                
        [DataMember][ProtoMember(2)]
        public string Description { get; set; }

        [DataMember][ProtoMember(3)]
        public bool IsGlobal { get; set; }        
    }
}
