/*
 * Carries the results of site-level permission checks. A cache response lists request and response
 * pairs, where each request holds a user context and each response holds visible and invisible
 * site names and an error string. Every type carries both DataContract and protobuf attributes, so
 * it can go through either serializer.
 */
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    [DataContract]
    [ProtoContract]
    public class SiteLevelPermissionCacheResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public System.Collections.Generic.List<SiteLevelPermissionData> Cache { get; set; }
    }


    [DataContract]
    [ProtoContract]
    public class SiteLevelPermissionData
    {
        /// <summary>
        /// The ProtoMember numbers identify fields on the wire. Changing them breaks reading data
        /// written with the old numbers.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public SiteLevelPermissionRequest Request { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public SiteLevelPermissionResponse Response { get; set; }

    }


    [DataContract]
    [ProtoContract]
    public class SiteLevelPermissionResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string[] VisibleSites { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string[] InvisibleSites { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Error { get; set; }
    }


    [DataContract]
    [ProtoContract]
    public class SiteLevelPermissionRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public PrincipleContext User { get; set; }
    }

}
