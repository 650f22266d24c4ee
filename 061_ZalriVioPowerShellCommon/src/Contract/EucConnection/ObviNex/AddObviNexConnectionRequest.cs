/*
 * Request to add a connection of the ObviNex kind, carrying customer, site, credentials, proxy
 * settings and collector names under protobuf tags 1 to 5; renumbering a tag changes the wire
 * format.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;

[DataContract]
[ProtoContract]
public class AddObviNexConnectionRequest
{
    [DataMember]
    [ProtoMember(1)]
    public string CustomerId { get; set; }

    [DataMember]
    [ProtoMember(2)]
    public string SiteName { get; set; }

    [DataMember]
    [ProtoMember(3)]
    public string Credentials { get; set; }

    [DataMember]
    [ProtoMember(4)]
    public ProxySettings Proxy { get; set; }

    [DataMember]
    [ProtoMember(5)]
    public List<string> DataCollectorNames { get; set; }
}
