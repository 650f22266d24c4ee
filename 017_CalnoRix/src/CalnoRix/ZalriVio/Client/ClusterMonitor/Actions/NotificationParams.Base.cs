using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Where and how an action's results are announced: the dispatcher kind that handles them and
    /// the operation they belong to. The subclasses say where the notice goes (a URL or a node).
    /// </summary>
    [DataContract]
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(10, typeof(UriNotificationParams))]
    [KnownType(typeof(UriNotificationParams))]
    public class NotificationParams
    {
        [DataMember]
        [ProtoBuf.ProtoMember(1)]
        public NotificationDispatcherTypes NotificationType { get; set; }

        [DataMember]
        [ProtoBuf.ProtoMember(2)]
        public string OperationId { get; set; }
    }
}
