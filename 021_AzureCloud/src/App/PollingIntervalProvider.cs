/*
 * Maps each Azure and AVD source item type to how often it should be polled. The constructor
 * builds one RegistryIntervalSetting per group and registers every source item type against one of
 * them. Each setting names a registry path, a value name, a position in that value's
 * comma-separated list, a default and an allowed range. On the first request for a type,
 * GetPollingInterval reads that registry entry as seconds. It falls back to the default when the
 * read fails, the entry is missing or unparsable, or the range rejects it, and caches the result
 * so later calls skip the registry.
 */
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.GeoRegions;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.Metrics;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.SessionHosts;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Tenant;
using AzureCloud.API.Models.Usages;
using AzureCloud.API.Models.UserSessions;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Models.VirtualMachineScaleSets;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;
using AzureCloud.API.Models.Workspaces;
using AzureCloud.API.Settings;
using AzureCloud.API.Utils;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    internal sealed class PollingIntervalProvider : IPollingIntervalProvider
    {
        /// <summary>
        /// Registration table filled only in the constructor and read afterwards; its keys are the
        /// set of types GetPollingIntervals reports, and asking for an unregistered type makes
        /// ResolvePollingIntervalForType throw from the dictionary indexer.
        /// </summary>
        private readonly Dictionary<Type, RegistryIntervalSetting> _pollingConfig = new Dictionary<Type, RegistryIntervalSetting>();

        /// <summary>
        /// Per-type cache of resolved intervals, so each type's registry value is read once for the
        /// life of this instance and later registry edits are not picked up.
        /// </summary>
        private readonly ConcurrentDictionary<Type, TimeSpan> _resolvedPollingIntervals = new ConcurrentDictionary<Type, TimeSpan>();

        /// <summary>
        /// Shared bounds of ten seconds to one hour given to every registry-backed setting; as a
        /// field initializer it is set before the constructor body calls the builders that pass it
        /// along.
        /// </summary>
        private readonly Range<TimeSpan> _timeSpanRangeForRegistryPollingIntervals = new Range<TimeSpan>(
            start: TimeSpan.FromSeconds(10),
            end: TimeSpan.FromHours(1));

        public PollingIntervalProvider()
        {
            // Indices 0 to 2 pick the GroupA, GroupB and GroupC positions of the chosen value and
            // the matching AzurePollingIntervalDefaults entries; indices 3 and 4 always read
            // DataCollectionInterval(sec), so they only take effect when that value holds at least
            // four or five comma-separated entries.
            var groupA = GetPollingIntervalConfig(index: 0);
            var groupB = GetPollingIntervalConfig(index: 1);
            var groupC = GetPollingIntervalConfig(index: 2);
            var groupAConfigFromRegistry = GetPollingIntervalConfigFromRegistry(index: 3);
            var groupBConfigFromRegistry = GetPollingIntervalConfigFromRegistry(index: 4);
            var fixedIntervals = GetPollingIntervalConfig(index: 0, fixedInterval: true);
            // AVD settings read positions 0 to 5 of a separate AVD key with their own defaults;
            // ApplicationGroupsSourceItem and DesktopsSourceItem share position 1.
            var avdWorkspacesConfig = GetAvdHostPoolsPollingIntervalConfig(index: 0);
            var avdApplicationGroupsConfig = GetAvdHostPoolsPollingIntervalConfig(index: 1);
            var avdHostPoolsConfig = GetAvdHostPoolsPollingIntervalConfig(index: 2);
            var avdSessionHostsConfig = GetAvdHostPoolsPollingIntervalConfig(index: 3);
            var avdUserSessionsConfig = GetAvdHostPoolsPollingIntervalConfig(index: 4);
            var avdApplicationsConfig = GetAvdHostPoolsPollingIntervalConfig(index: 5);
            // Each type may be registered once, since a second Register call for the same type
            // throws, so adding a type here needs exactly one line.
            Register<MetricsSourceItem>(groupA);
            Register<ResourceGroupsSourceItem>(groupB);
            Register<SubscriptionsSourceItem>(groupB);
            Register<VirtualMachinesAndDisksSourceItem>(groupB);
            Register<VirtualMachineScaleSetsSourceItem>(groupB);
            Register<VirtualMachineScaleSetsVMsSourceItem>(groupB);
            Register<HealthSourceItem>(groupB);
            Register<TenantSourceItem>(groupC);
            Register<UsagesSourceItem>(groupC);
            Register<GeoRegionsSourceItem>(groupC);
            Register<BudgetSourceItem>(groupC);
            Register<CostSourceItem>(groupAConfigFromRegistry);
            Register<ForecastCostSourceItem>(groupAConfigFromRegistry);
            Register<LastBillingMonthCostSourceItem>(groupAConfigFromRegistry);
            Register<RegionCostSourceItem>(groupAConfigFromRegistry);
            Register<AnnualCostSourceItem>(groupAConfigFromRegistry);
            Register<SkuDetailsSourceItem>(groupBConfigFromRegistry);
            Register<WorkspacesSourceItem>(avdWorkspacesConfig);
            Register<ApplicationGroupsSourceItem>(avdApplicationGroupsConfig);
            Register<DesktopsSourceItem>(avdApplicationGroupsConfig);
            Register<HostPoolsSourceItem>(avdHostPoolsConfig);
            Register<SessionHostsSourceItem>(avdSessionHostsConfig);
            Register<UserSessionsSourceItem>(avdUserSessionsConfig);
            Register<ApplicationsSourceItem>(avdApplicationsConfig);
            Register<ReportRequest>(groupBConfigFromRegistry);
            Register<NetworkInterfacesSourceItem>(fixedIntervals);
            Register<LocationsSourceItem>(groupC);
        }
        /// <summary>
        /// Evaluated lazily: each enumeration walks the registrations and resolves every type
        /// through the cache, so the first enumeration triggers the registry reads.
        /// </summary>
        public IEnumerable<(Type AzureSourceItemType, TimeSpan PollingInterval)> GetPollingIntervals() =>
            _pollingConfig.Select(c => (AzureSourceItemType: c.Key, PollingInterval: GetPollingInterval(c.Key)));

        public TimeSpan GetPollingInterval(Type azureSourceItemType)
        {
            // GetOrAdd may run the factory more than once when threads race on the same uncached
            // type, so the registry can be read and the line logged twice, but only one value is
            // stored.
            return _resolvedPollingIntervals.GetOrAdd(azureSourceItemType, type =>
            {
                var resolvedPollingInterval = ResolvePollingIntervalForType(azureSourceItemType);
                Log.Info($"Pooling interval for the {azureSourceItemType} is {resolvedPollingInterval}");
                return resolvedPollingInterval;
            });
        }
        private void Register<T>(RegistryIntervalSetting config) where T : IAzureSourceItem
        {
            var sourceItemType = typeof(T);
            if (_pollingConfig.ContainsKey(sourceItemType))
            {
                throw new InvalidOperationException($"Config for the type {sourceItemType} already exist");
            }

            _pollingConfig[sourceItemType] = config;
        }
        private TimeSpan ResolvePollingIntervalForType(Type sourceItemType)
        {
            var azureSourceItemConfig = _pollingConfig[sourceItemType];

            var defaultInterval = azureSourceItemConfig.DefaultInterval;

            // Settings without a registry location, or marked Hardcoded, skip the registry and
            // return their default without the range check.
            if (string.IsNullOrEmpty(azureSourceItemConfig.RegistryPath) ||
                string.IsNullOrEmpty(azureSourceItemConfig.RegistryKey) ||
                azureSourceItemConfig.Hardcoded)
            {
                return defaultInterval;
            }

            try
            {
                // A missing value yields the empty default, which splits into no entries and
                // leaves the default in place.
                var csv = RegistryReader.Instance.ReadRegistryValue<string>(azureSourceItemConfig.RegistryPath,
                    azureSourceItemConfig.RegistryKey,
                    "");

                // Example: value "60,300,3600" at index 1 gives entries 60, 300 and 3600, so "300"
                // becomes five minutes. Empty entries are dropped, so in "60,,300" the 300 moves
                // to index 1.
                var values = csv.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length > azureSourceItemConfig.IndexInRegistryValue)
                {
                    // A non-numeric entry keeps the default, and a parsed number is always taken
                    // as seconds.
                    if (int.TryParse(values[azureSourceItemConfig.IndexInRegistryValue], out var interval))
                    {
                        defaultInterval = TimeSpan.FromSeconds(interval);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any registry or parsing exception is logged as a warning and the default is
                // kept, so the failure does not propagate from here.
                Log.Warn(
                    $"Failed to load pooling interval for the {sourceItemType} from the " +
                    $"registry",
                    ex);
            }

            // A null IntervalRange accepts any value. When the range rejects a value, for instance
            // 7200 seconds, which lies past the one-hour end, the method returns DefaultInterval
            // rather than clamping.
            var inRange = azureSourceItemConfig.IntervalRange?.IsInRange(defaultInterval) ?? true;
            if (!inRange)
            {
                // fallback To default:
                return azureSourceItemConfig.DefaultInterval;
            }
            return defaultInterval;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(PollingIntervalProvider));
        private RegistryIntervalSetting GetPollingIntervalConfig(
            int index,
            string registryKey = null,
            bool fixedInterval = false)
        {
            if (fixedInterval)
            {
                //there is no registry for the fixed intervals
                return new RegistryIntervalSetting(SettingsAccessor.AzureFixedPollingIntervals[index]);
            }

            // When the value named DataCollectionInterval(sec) exists, it wins over the
            // three-group value name. Otherwise the three-group name is used even if it is absent
            // too, and the later read then yields defaults. This registry check runs on every call
            // that has no explicit key.
            var key = registryKey ?? ExistInRegistryOrDefault("Software\\CalnoRix\\ZalriVio\\Agent\\Azure Data Collection",
                "DataCollectionInterval(GroupA_sec,GroupB_sec,GroupC_sec)",
                "DataCollectionInterval(sec)");

            return new RegistryIntervalSetting(
                "Software\\CalnoRix\\ZalriVio\\Agent\\Azure Data Collection",
                key,
                index,
                SettingsAccessor.AzurePollingIntervalDefaults[index],
                _timeSpanRangeForRegistryPollingIntervals,
                false);
        }
        private RegistryIntervalSetting GetPollingIntervalConfigFromRegistry(int index)
        {
            return GetPollingIntervalConfig(index, registryKey: "DataCollectionInterval(sec)");
        }

        /// <summary>
        /// Returns second when that value exists under path, otherwise first, without checking
        /// whether first exists.
        /// </summary>
        private string ExistInRegistryOrDefault(string path, string first, string second)
        {
            return RegistryReader.Instance.ValueExists(path, second) ? second : first;
        }

        /// <summary>
        /// Every AVD setting uses the same value name and range, differing only by list position
        /// and AvdPollingIntervalDefaults entry.
        /// </summary>
        private RegistryIntervalSetting GetAvdHostPoolsPollingIntervalConfig(int index)
        {
            return new RegistryIntervalSetting(
                "Software\\CalnoRix\\ZalriVio\\Agent\\AVD Data Collection",
                "DataCollectionInterval(sec)",
                index,
                SettingsAccessor.AvdPollingIntervalDefaults[index],
                _timeSpanRangeForRegistryPollingIntervals,
                false);
        }
    }
}
