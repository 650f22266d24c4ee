/*
 * Empty base class for action outputs that implements IActionOutputResult and is marked for both
 * protobuf-net and data contract serialization.
 */
using ProtoBuf;
using CalnoRix.ZalriVio.Instructions;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Each KnownType lets the data contract serializer read or write that subclass where this base
    /// type is declared.
    /// </summary>
    [ProtoContract]
    [KnownType(typeof(RDPShadowDataActionOutputResult))]
    [KnownType(typeof(SuperMessageActionOutputResult))]
    [KnownType(typeof(SnapshotActionOutputResult))]
    [KnownType(typeof(SbaActionOutputResult))]
    [KnownType(typeof(ChatActionOutputResult))]
    [KnownType(typeof(ICAShadowDataActionOutputResult))]
    [KnownType(typeof(RemoteAssistanceActionOutputResult))]
    [DataContract]
    public class ActionOutputResult : IActionOutputResult { }
}
