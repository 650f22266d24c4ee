/*
 * Returns the sites found by a site query, in a form that both DataContract and protobuf
 * serializers accept.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Sites.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Sites
{
    [DataContract]
    [ProtoContract]
    public class GetSitesResponse
    {
        /// <summary>
        /// Protobuf field number 1 identifies this member on the wire.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public ICollection<Site> Sites { get; set; }
    }
}
