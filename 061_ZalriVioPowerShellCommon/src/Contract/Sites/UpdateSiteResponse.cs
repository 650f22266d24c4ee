using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Sites
{
    /// <summary>
    /// Reply to a site update. Both fields are optional and may be null.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateSiteResponse
    {
        /// <summary>
        ///     The id of the updated site.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public string SiteId { get; set; }

        /// <summary>
        ///     The name of the updated site.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(2)]
        public string SiteName { get; set; }
    }
}
