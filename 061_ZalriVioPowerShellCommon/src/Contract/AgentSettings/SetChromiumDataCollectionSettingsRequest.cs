/*
 * Settings message for browser tab data collection, serializable by both DataContract and
 * protobuf-net.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.AgentSettings;

[DataContract]
[ProtoContract]
public class SetChromiumDataCollectionSettingsRequest
{
    /// <summary>
    /// These fields are nullable so a caller can leave a setting out. ProtoMember numbers are the
    /// wire tags and must not be reused or renumbered.
    /// </summary>
    [DataMember]
    [ProtoMember(1)]
    public bool? EnableBrowserTabsCollection { get; set; }

    [DataMember]
    [ProtoMember(2)]
    public uint? ListenerPortNumber { get; set; }

    [DataMember]
    [ProtoMember(3)]
    public string ListenerUrl { get; set; }

    [DataMember]
    [ProtoMember(4)]
    public int? TabDataCollectionPeriodInSeconds { get; set; }

    [DataMember]
    [ProtoMember(5)]
    public string ChromeExtensionId { get; set; }

    [DataMember]
    [ProtoMember(6)]
    public string EdgeExtensionId { get; set; }
}
