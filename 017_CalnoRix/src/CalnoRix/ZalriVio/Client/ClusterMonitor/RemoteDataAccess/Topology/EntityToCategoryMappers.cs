/*
 * Translates between cuEntityTypes values and drill-down object categories in both directions,
 * using three static dictionaries that are filled once at type initialization and only read
 * afterwards. GetCategory looks a type up in the forward map, which folds several types into one
 * category. GetCuEntity first tries an override keyed by category and technology together, then
 * the plain category map, and falls back to unknown. Because both directions are many-to-one, a
 * type sent through GetCategory and then GetCuEntity does not in general come back as itself.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    /// <summary>
    /// Holds no instance state, and all of its members are static.
    /// </summary>
    public class EntityToCategoryMappers
    {
        /// <summary>
        /// Forward map, from type to category. Variants of one kind share a category: machines,
        /// vdas, vms, hzVdas, awsInstances, azMachines and avdMachines all give machines.
        /// userSessions, hzSessions, xdSessions and avdUserSessions give sessions, and vdisks,
        /// logicalDisks and fsLogixDisks give disks. xdSites, horizonSites and avdWorkspaces give
        /// eucSites. The types unknown, allmachines and allsessions have no key, so GetCategory
        /// returns unclassified for them. A duplicate key here throws when the class is first used.
        /// </summary>
        private static Dictionary<CUEntityTypes.cuEntityTypes, eDrillDownObjectCategory> _cuEntityTypeToCategoryMapper = new
            Dictionary<CUEntityTypes.cuEntityTypes, eDrillDownObjectCategory>
        {
            {CUEntityTypes.cuEntityTypes.machines, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.vdas, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.vms, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.hzVdas, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.brokers, eDrillDownObjectCategory.brokers},
            {CUEntityTypes.cuEntityTypes.awsInstances, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.azMachines, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.connectionServers, eDrillDownObjectCategory.connectionServers},
            {CUEntityTypes.cuEntityTypes.cloudConnectors, eDrillDownObjectCategory.cloudConnectors},
            {CUEntityTypes.cuEntityTypes.userSessions, eDrillDownObjectCategory.sessions},
            {CUEntityTypes.cuEntityTypes.hzSessions, eDrillDownObjectCategory.sessions},
            {CUEntityTypes.cuEntityTypes.xdSessions, eDrillDownObjectCategory.sessions},
            {CUEntityTypes.cuEntityTypes.datacenters, eDrillDownObjectCategory.dataCenters},
            {CUEntityTypes.cuEntityTypes.clusters, eDrillDownObjectCategory.clusters},
            {CUEntityTypes.cuEntityTypes.datastores, eDrillDownObjectCategory.dataStores},
            {CUEntityTypes.cuEntityTypes.hosts, eDrillDownObjectCategory.hosts},
            {CUEntityTypes.cuEntityTypes.vdisks, eDrillDownObjectCategory.disks},
            {CUEntityTypes.cuEntityTypes.xdSites, eDrillDownObjectCategory.eucSites},
            {CUEntityTypes.cuEntityTypes.horizonSites, eDrillDownObjectCategory.eucSites},
            {CUEntityTypes.cuEntityTypes.deliveryGroups, eDrillDownObjectCategory.deliveryGroups},
            {CUEntityTypes.cuEntityTypes.desktopPools, eDrillDownObjectCategory.desktopPools},
            {CUEntityTypes.cuEntityTypes.farms, eDrillDownObjectCategory.farms},
            {CUEntityTypes.cuEntityTypes.pubApps, eDrillDownObjectCategory.publishedApps},
            {CUEntityTypes.cuEntityTypes.processes, eDrillDownObjectCategory.processes},
            {CUEntityTypes.cuEntityTypes.registeredDesktops, eDrillDownObjectCategory.registeredDesktops},
            {CUEntityTypes.cuEntityTypes.azConnection, eDrillDownObjectCategory.azSubscriptions},
            {CUEntityTypes.cuEntityTypes.azResourceGroup, eDrillDownObjectCategory.azResourceGroups},
            {CUEntityTypes.cuEntityTypes.netScalers, eDrillDownObjectCategory.netScalers},
            {CUEntityTypes.cuEntityTypes.loadBalancers, eDrillDownObjectCategory.loadBalancers},
            {CUEntityTypes.cuEntityTypes.gateways, eDrillDownObjectCategory.gateways},
            {CUEntityTypes.cuEntityTypes.appPools, eDrillDownObjectCategory.applicationPools},
            {CUEntityTypes.cuEntityTypes.avdWorkspaces, eDrillDownObjectCategory.eucSites},
            {CUEntityTypes.cuEntityTypes.avdApplicationGroups, eDrillDownObjectCategory.avdApplicationGroups},
            {CUEntityTypes.cuEntityTypes.avdHostPools, eDrillDownObjectCategory.avdHostPools},
            {CUEntityTypes.cuEntityTypes.avdRemoteApps, eDrillDownObjectCategory.avdRemoteApps},
            {CUEntityTypes.cuEntityTypes.avdMachines, eDrillDownObjectCategory.machines},
            {CUEntityTypes.cuEntityTypes.avdUserSessions, eDrillDownObjectCategory.sessions},
            {CUEntityTypes.cuEntityTypes.hdxSessions, eDrillDownObjectCategory.hdxSessions},
            {CUEntityTypes.cuEntityTypes.logicalDisks, eDrillDownObjectCategory.disks},
            {CUEntityTypes.cuEntityTypes.fsLogixDisks, eDrillDownObjectCategory.disks},
            {CUEntityTypes.cuEntityTypes.gpus, eDrillDownObjectCategory.gpus},
            {CUEntityTypes.cuEntityTypes.vgpus, eDrillDownObjectCategory.vgpus},
            {CUEntityTypes.cuEntityTypes.uag, eDrillDownObjectCategory.UnifiedAccessGateway},
            {CUEntityTypes.cuEntityTypes.uagNics, eDrillDownObjectCategory.uagNics},

        };

        /// <summary>
        /// Reverse map, from a category to the type used for it. Several categories land on an
        /// aggregate type: machines, connectionServers, brokers and cloudConnectors give
        /// allmachines, and sessions gives allsessions. For example, GetCategory(brokers) is
        /// brokers, but GetCuEntity(brokers, ...) is allmachines. Categories with no key here, such
        /// as processes, registeredDesktops and disks, resolve to unknown unless the technology map
        /// below matches them.
        /// </summary>
        private static Dictionary<eDrillDownObjectCategory, CUEntityTypes.cuEntityTypes> _categoryToCuEntityTypeMapper = new
            Dictionary<eDrillDownObjectCategory, CUEntityTypes.cuEntityTypes>
        {
            {eDrillDownObjectCategory.machines, CUEntityTypes.cuEntityTypes.allmachines },
            {eDrillDownObjectCategory.sessions, CUEntityTypes.cuEntityTypes.allsessions },
            {eDrillDownObjectCategory.dataCenters, CUEntityTypes.cuEntityTypes.datacenters },
            {eDrillDownObjectCategory.clusters, CUEntityTypes.cuEntityTypes.clusters },
            {eDrillDownObjectCategory.dataStores, CUEntityTypes.cuEntityTypes.datastores },
            {eDrillDownObjectCategory.hosts, CUEntityTypes.cuEntityTypes.hosts},
            {eDrillDownObjectCategory.virtualDisks, CUEntityTypes.cuEntityTypes.vdisks },
            {eDrillDownObjectCategory.eucSites, CUEntityTypes.cuEntityTypes.xdSites },
            {eDrillDownObjectCategory.deliveryGroups, CUEntityTypes.cuEntityTypes.deliveryGroups },
            {eDrillDownObjectCategory.desktopPools, CUEntityTypes.cuEntityTypes.desktopPools },
            {eDrillDownObjectCategory.farms, CUEntityTypes.cuEntityTypes.farms },
            {eDrillDownObjectCategory.publishedApps, CUEntityTypes.cuEntityTypes.pubApps },
            {eDrillDownObjectCategory.applicationPools, CUEntityTypes.cuEntityTypes.appPools },
            {eDrillDownObjectCategory.connectionServers, CUEntityTypes.cuEntityTypes.allmachines },
            {eDrillDownObjectCategory.azVirtualDisks,    CUEntityTypes.cuEntityTypes.vdisks},
            {eDrillDownObjectCategory.azSubscriptions,   CUEntityTypes.cuEntityTypes.azConnection},
            {eDrillDownObjectCategory.azResourceGroups,  CUEntityTypes.cuEntityTypes.azResourceGroup},
            {eDrillDownObjectCategory.netScalers,  CUEntityTypes.cuEntityTypes.netScalers },
            {eDrillDownObjectCategory.loadBalancers,  CUEntityTypes.cuEntityTypes.loadBalancers },
            {eDrillDownObjectCategory.gateways,  CUEntityTypes.cuEntityTypes.gateways },
            {eDrillDownObjectCategory.brokers,  CUEntityTypes.cuEntityTypes.allmachines },
            {eDrillDownObjectCategory.cloudConnectors,  CUEntityTypes.cuEntityTypes.allmachines },
            {eDrillDownObjectCategory.avdApplicationGroups,  CUEntityTypes.cuEntityTypes.avdApplicationGroups },
            {eDrillDownObjectCategory.avdHostPools,  CUEntityTypes.cuEntityTypes.avdHostPools },
            {eDrillDownObjectCategory.avdRemoteApps,  CUEntityTypes.cuEntityTypes.avdRemoteApps },            
            {eDrillDownObjectCategory.hdxSessions,  CUEntityTypes.cuEntityTypes.hdxSessions },            
            {eDrillDownObjectCategory.gpus,  CUEntityTypes.cuEntityTypes.gpus },
            {eDrillDownObjectCategory.vgpus,  CUEntityTypes.cuEntityTypes.vgpus },
            {eDrillDownObjectCategory.UnifiedAccessGateway,  CUEntityTypes.cuEntityTypes.uag },
            {eDrillDownObjectCategory.uagNics,  CUEntityTypes.cuEntityTypes.uagNics }

        };

        /// <summary>
        /// Overrides for categories whose type depends on the platform. The key is a value tuple,
        /// so a lookup matches only when both category and technology are equal. It holds one
        /// entry: eucSites on Avd gives avdWorkspaces, while eucSites on any other technology falls
        /// through to xdSites.
        /// </summary>
        private static Dictionary<(eDrillDownObjectCategory, DrillDownTechnology), CUEntityTypes.cuEntityTypes> _categoryToCuEntityTypeByTechnologyMapper = new
            Dictionary<(eDrillDownObjectCategory, DrillDownTechnology), CUEntityTypes.cuEntityTypes>
        {
            {(eDrillDownObjectCategory.eucSites, DrillDownTechnology.Avd), CUEntityTypes.cuEntityTypes.avdWorkspaces }
        };

        /// <summary>
        /// Example: (eucSites, Avd) matches the override and returns avdWorkspaces. (hosts, Avd)
        /// misses the override and returns hosts from the plain map. A category in neither map
        /// returns unknown rather than throwing.
        /// </summary>
        public static CUEntityTypes.cuEntityTypes GetCuEntity(eDrillDownObjectCategory arcType, DrillDownTechnology platform)
        {
            // The override must be checked first, since eucSites also has a plain entry that would
            // otherwise win.
            if (_categoryToCuEntityTypeByTechnologyMapper.TryGetValue((arcType, platform), out var value))
            {
                return value;
            }

            // On a miss, TryGetValue writes the default, 0, which is also unknown. The conditional
            // makes that fallback explicit.
            return _categoryToCuEntityTypeMapper.TryGetValue(arcType, out value) ? value : CUEntityTypes.cuEntityTypes.unknown;
        }

        public static eDrillDownObjectCategory GetCategory(CUEntityTypes.cuEntityTypes type)
        {
            // Unlike GetCuEntity, this ignores technology, because there is no per-platform
            // override in this direction.
            return _cuEntityTypeToCategoryMapper.TryGetValue(type, out var value) ? value : eDrillDownObjectCategory.unclassified;
        }

    }
}
