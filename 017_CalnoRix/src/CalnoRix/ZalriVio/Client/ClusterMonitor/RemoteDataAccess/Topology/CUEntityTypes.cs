/*
 * Defines the numbered set of entity types the cluster monitor works with, from clusters and
 * machines through sessions, disks, GPUs and gateways. The enum is marked for both DataContract
 * and protobuf-net serialization, and EntityToCategoryMappers converts its values to and from
 * drill-down categories.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    /// <summary>
    /// The enum is nested inside this class, so other code writes it as
    /// CUEntityTypes.cuEntityTypes.
    /// </summary>
    public class CUEntityTypes
    {
        /// <summary>
        /// Every member carries EnumMember and ProtoEnum with an explicit number. protobuf-net
        /// writes the number and DataContract writes the member name, so renumbering or renaming a
        /// member changes the serialized form.
        /// </summary>
        [DataContract, ProtoContract]
        public enum cuEntityTypes
        {
            [EnumMember, ProtoEnum]
            unknown = 0,
            [EnumMember, ProtoEnum]
            clusters = 1,
            [EnumMember, ProtoEnum]
            datacenters = 2,
            [EnumMember, ProtoEnum]
            machines = 3,
            /// <summary>
            /// Aggregate value: GetCuEntity returns it for the machines, connectionServers, brokers
            /// and cloudConnectors categories, and allsessions plays the same part for sessions.
            /// Neither has a key in the forward map.
            /// </summary>
            [EnumMember, ProtoEnum]
            allmachines = 4,
            [EnumMember, ProtoEnum]
            vms = 5,
            [EnumMember, ProtoEnum]
            vdas = 6,
            [EnumMember, ProtoEnum]
            awsInstances = 7,
            [EnumMember, ProtoEnum]
            hzVdas = 8,
            [EnumMember, ProtoEnum]
            allsessions = 9,
            [EnumMember, ProtoEnum]
            userSessions = 10,
            [EnumMember, ProtoEnum]
            xdSessions = 11,
            [EnumMember, ProtoEnum]
            hzSessions = 12,
            [EnumMember, ProtoEnum]
            datastores = 13,
            [EnumMember, ProtoEnum]
            processes = 14,
            [EnumMember, ProtoEnum]
            vdisks = 15,
            [EnumMember, ProtoEnum]
            brokers = 16,
            [EnumMember, ProtoEnum]
            hosts = 17,
            [EnumMember, ProtoEnum]
            xdSites = 18,
            [EnumMember, ProtoEnum]
            deliveryGroups = 19,
            [EnumMember, ProtoEnum]
            farms = 20,
            [EnumMember, ProtoEnum]
            desktopPools = 21,
            [EnumMember, ProtoEnum]
            pubApps = 22,
            [EnumMember, ProtoEnum]
            registeredDesktops = 23,
            [EnumMember, ProtoEnum]
            horizonSites = 24,
            [EnumMember, ProtoEnum]
            cloudConnectors = 25,
            [EnumMember, ProtoEnum]
            hdxSessions = 26,
            [EnumMember, ProtoEnum]
            connectionServers = 27,
            [EnumMember, ProtoEnum]
            azConnection = 28,
            [EnumMember, ProtoEnum]
            azResourceGroup = 29,
            [EnumMember, ProtoEnum]
            azMachines = 30,
            [EnumMember, ProtoEnum]
            netScalers = 31,
            [EnumMember, ProtoEnum]
            loadBalancers = 32,
            [EnumMember, ProtoEnum]
            gateways = 33,
            [EnumMember, ProtoEnum]
            appPools = 34,
            [EnumMember, ProtoEnum]
            avdWorkspaces = 35,
            [EnumMember, ProtoEnum]
            avdApplicationGroups = 36,
            [EnumMember, ProtoEnum]
            avdHostPools = 37,
            [EnumMember, ProtoEnum]
            avdRemoteApps = 38,
            [EnumMember, ProtoEnum]
            avdMachines = 39,
            [EnumMember, ProtoEnum]
            avdUserSessions = 40,
            [EnumMember, ProtoEnum]
            logicalDisks = 41,
            [EnumMember, ProtoEnum]
            fsLogixDisks = 42,
            [EnumMember, ProtoEnum]
            gpus = 43,
            [EnumMember, ProtoEnum]
            vgpus = 44,
            [EnumMember, ProtoEnum]
            uag = 45,
            /// <summary>
            /// Highest value. A new member needs entries in the maps of EntityToCategoryMappers
            /// before GetCategory or GetCuEntity can resolve it.
            /// </summary>
            [EnumMember, ProtoEnum]
            uagNics = 46
        }
    }
}
