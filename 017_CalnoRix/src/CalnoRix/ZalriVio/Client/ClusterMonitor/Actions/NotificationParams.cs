using System.Runtime.Serialization;
using System.Web;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    [System.Runtime.Serialization.DataContract]
    [ProtoBuf.ProtoContract]
	public class UriNotificationParams : NotificationParams
	{
		public UriNotificationParams()
			: base()
		{
			NotificationType = NotificationDispatcherTypes.Default;
		}

		#if geniedebug
		[System.Runtime.Serialization.DataMember]
		[ProtoBuf.ProtoMember(3)]
		#endif
		public string NotificationUri { get; set; }

		#if geniedebug
		[ProtoBuf.ProtoMember(4)]
		[System.Runtime.Serialization.DataMember]
		#endif
		public string SiteId { get; set; }

		public override string ToString()
		{
			return "Url=" + NotificationUri;
		}

		[System.Runtime.Serialization.OnDeserialized]
		private void OnDeserializedMethod(StreamingContext context)
		{
			NotificationType = NotificationDispatcherTypes.Default;
		}
	}
    
#if geniedebug
    [ProtoBuf.ProtoContract, System.Runtime.Serialization.DataContract]
#endif
    public class ClusterNotificationParams : NotificationParams
    {
        public ClusterNotificationParams()
            : base()
        {
            NotificationType = NotificationDispatcherTypes.PowerShell;
        }

#if geniedebug
        [ProtoBuf.ProtoMember(3), System.Runtime.Serialization.DataMember]
#endif

        public string NodeID { get; set; }

        public override string ToString()
        {
            return "NodeId=" + NodeID;
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            NotificationType = NotificationDispatcherTypes.PowerShell;
        }
    }
}
