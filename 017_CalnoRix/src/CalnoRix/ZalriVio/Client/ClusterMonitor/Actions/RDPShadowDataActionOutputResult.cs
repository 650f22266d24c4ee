namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    using System.Runtime.Serialization;
    using ProtoBuf;

    /// <summary>
    /// Carries no contract attributes of its own and relies on the ICAShadowDataActionOutputResult
    /// base.
    /// </summary>
    public class RDPShadowDataActionOutputResult : ICAShadowDataActionOutputResult
    {
        /// <summary>
        /// True if the single app is selected but not allowed
        /// </summary>
        [ProtoMember(5)]
        [DataMember]
        public bool singleAppModeError
        {
            get;
            set;
        }



        /// <summary>
        /// True if the the channel remoteControl=1 is blocked
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public bool allowListError
        {
            get;
            set;
        }

        /// <summary>
        /// True if the connection made to the shadowed session is through ICA
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public bool isFromICA
        {
            get;
            set;
        }

        /// <summary>
        /// Kept with the boolean flags above so the reason for a failure can be read along with
        /// them.
        /// </summary>
        [ProtoMember(8)]
        [DataMember]
        public string shadowError
        {
            get;
            set;
        }
    }
}
