/*
 * Lists, for each schema name, the set of field names that belongs to it, held in one static
 * dictionary built at type initialization. Schemas range from folders, datastores, sessions and
 * computers to gateways, AVD objects, GPUs and UAGs.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    /// <summary>
    /// Only the static Schemas field is defined here, and the class holds no instance state.
    /// </summary>
    public class DrillDownSchemas
    {
        /// <summary>
        /// Both the key lookup and the sets use the default case-sensitive string comparison, so
        /// "GPUs" and "gpus" would be different keys. Each of the seventeen sets contains
        /// ObjectGuid. A key not listed here is absent: an indexer lookup throws
        /// KeyNotFoundException, while TryGetValue returns false. A duplicate key in this
        /// initializer throws when the class is first used.
        /// </summary>
        internal static Dictionary<string, IEnumerable<string>> Schemas =
            new Dictionary<string, IEnumerable<string>>()
            {
                {
                    "Folders", new HashSet<string>()
                    {
                        "ObjectGuid", "Name", "Path", "EntityType", "xdSiteName", "hzPoolId", "xdFolderType", "FolderType",
                        "ConnectorCount", "SeverityLevel", "AssociationMask", "ContainerType",
                    }
                },

                {"Datastores", new HashSet<string>(){"ObjectGuid", "DatastoreName"} },

                {"XD_Applications",  new HashSet<string>(){"ObjectGuid", "Name", "EucPlatform", "XDPublishedAppGuid", "XDPubAppsDeliveryGroups" } },

                {"SessionsView",  new HashSet<string>()
                {
                    "ObjectGuid", "parentId", "AssociationMask", "ComputerId", "iSessionID", "xdMachineId", "xdSiteName", "AvdSessionHostGuid",
                    "EucPlatform", "sUserAccount", "sSessionName"
                }
                },

                {"ComputerView",  new HashSet<string>()
                {
                    "ObjectGuid", "AssociationMask", "objectId", "IsTerminalServer", "sName", "EucPlatform", "VMUUID", "VDAID", "FQDN", "AvdSessionHostGuid",
                    "FsLogixState"
                }
                },
                {"Hosts", new HashSet<string>() { "ObjectGuid", "Name" }},
                {"NetScalers", new HashSet<string>() {"ObjectGuid", "NetScalerName", "EntityType", "NetScalerFolderPath" }},
                {"LoadBalancers", new HashSet<string>() { "ObjectGuid", "LoadBalancerName", "EntityType", "NetScalerFolderPath" }},
                {"Gateways", new HashSet<string>() { "ObjectGuid", "GatewayName", "EntityType", "NetScalerFolderPath" }},
                {"Unspecified", new HashSet<string>() { "ObjectGuid", "Name" }},
                {"AvdWorkspaces", new HashSet<string>() { "ObjectGuid", "AvdWorkspaceGuid", "Name" }},
                {"AvdHostPools", new HashSet<string>() { "ObjectGuid", "AvdHostPoolGuid", "Name" }},
                {"AvdApplicationGroups", new HashSet<string>() { "ObjectGuid", "Name" }},
                {"AvdRemoteApps", new HashSet<string>() { "ObjectGuid", "Name", "EucPlatform" }},
                {"GPUs", new HashSet<string>() { "ObjectGuid", "GpuName" }},
                {"vGPUs", new HashSet<string>() { "ObjectGuid", "VgpuName" }},
                {"UAGs", new HashSet<string>() { "ObjectGuid", "Name" }},
            };
    }
}
