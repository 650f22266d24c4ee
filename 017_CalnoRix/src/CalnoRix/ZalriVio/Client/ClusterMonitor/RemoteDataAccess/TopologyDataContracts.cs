/*
 * Defines the relation types and drill-down object categories sent over the wire, each marked for
 * both WCF DataContract and protobuf serialization.
 */
using System.Runtime.Serialization;

using ProtoBuf;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// No member has an explicit value, so members are numbered from 0 in order: single 0,
    /// aggregated 1, hierarchy 2. Protobuf sends these numbers, so inserting or reordering members
    /// changes what peers decode.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public enum eRelationType
    {
        /// <summary>
        /// single is 0, which is also default(eRelationType), so an unset value reads as single.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        single,

        [EnumMember]
        [ProtoEnum]
        aggregated,

        [EnumMember]
        [ProtoEnum]
        hierarchy
    }

    /// <summary>
    /// Values follow declaration order, from dataCenters at 0 to uagNics at 34. Adding members only
    /// at the end keeps the existing numbers stable for protobuf peers.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public enum eDrillDownObjectCategory
    {
        /// <summary>
        /// dataCenters is 0, so an unset category reads as dataCenters.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        dataCenters,

        [EnumMember]
        [ProtoEnum]
        clusters,

        [EnumMember]
        [ProtoEnum]
        hosts,
        [EnumMember]
        [ProtoEnum]
        sessions,
        [EnumMember]
        [ProtoEnum]
        machines,

        [EnumMember]
        [ProtoEnum]
        dataStores,

        [EnumMember]
        [ProtoEnum]
        processes,
        [EnumMember]
        [ProtoEnum]
        virtualDisks,

        [EnumMember]
        [ProtoEnum]
        unclassified,

        [EnumMember]
        [ProtoEnum]
        eucSites,
        [EnumMember]
        [ProtoEnum]
        deliveryGroups,
        [EnumMember]
        [ProtoEnum]
        desktopPools,
        [EnumMember]
        [ProtoEnum]
        farms,
        [EnumMember]
        [ProtoEnum]
        publishedApps,

        [EnumMember]
        [ProtoEnum]
        brokers,

        [EnumMember]
        [ProtoEnum]
        registeredDesktops,
        [EnumMember]
        [ProtoEnum]
        azSubscriptions,
        [EnumMember]
        [ProtoEnum]
        azResourceGroups,
        [EnumMember]
        [ProtoEnum]
        azVirtualDisks,
        [EnumMember]
        [ProtoEnum]
        netScalers,
        [EnumMember]
        [ProtoEnum]
        loadBalancers,
        [EnumMember]
        [ProtoEnum]
        gateways,
        [EnumMember]
        [ProtoEnum]
        connectionServers,
        [EnumMember]
        [ProtoEnum]
        applicationPools,
        [EnumMember]
        [ProtoEnum]
        cloudConnectors,
        [EnumMember]
        [ProtoEnum]
        avdWorkspaces,
        [EnumMember]
        [ProtoEnum]
        avdApplicationGroups,
        [EnumMember]
        [ProtoEnum]
        avdHostPools,
        [EnumMember]
        [ProtoEnum]
        avdRemoteApps,

        [EnumMember]
        [ProtoEnum]
        hdxSessions,
        [EnumMember]
        [ProtoEnum]
        disks,
        [EnumMember]
        [ProtoEnum]
        gpus,
        [EnumMember]
        [ProtoEnum]
        vgpus,
        /// <summary>
        /// DataContract writes EnumMember names as text, so this PascalCase name goes on the wire
        /// exactly as spelled, and changing its case changes the wire value.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        UnifiedAccessGateway,
        [EnumMember]
        [ProtoEnum]
        uagNics,
    }
}
