/*
 * Browser tab data collection settings as returned, with the request's nullable fields made
 * non-nullable and a modification sequence number added.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.AgentSettings;

[DataContract]
[ProtoContract]
public class SetChromiumDataCollectionSettingsResponse
{
    [DataMember]
    [ProtoMember(1)]
    public bool EnableBrowserTabsCollection { get; set; }

    [DataMember]
    [ProtoMember(2)]
    public uint ListenerPortNumber { get; set; }

    [DataMember]
    [ProtoMember(3)]
    public string ListenerUrl { get; set; }

    [DataMember]
    [ProtoMember(4)]
    public int TabDataCollectionPeriodInSeconds { get; set; }

    [DataMember]
    [ProtoMember(5)]
    public string ChromeExtensionId { get; set; }

    [DataMember]
    [ProtoMember(6)]
    public string EdgeExtensionId { get; set; }

    /// <summary>
    /// Tag 7 has no counterpart in the request; tags 1 to 6 match the request's fields.
    /// </summary>
    [DataMember]
    [ProtoMember(7)]
    public long ModifiedDateSqn { get; set;}
}
