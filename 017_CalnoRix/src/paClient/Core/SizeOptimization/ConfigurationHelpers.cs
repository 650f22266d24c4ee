/*
 * Decides whether stored configuration objects differ from incoming model objects, with one check
 * per settings area that returns true when something changed. Each check first settles nulls (both
 * null means unchanged, one null means changed), then compares scalar fields and hands keyed child
 * collections to HaveSameItems. Callers turn a model list into a dictionary keyed like the
 * configuration collection, and HaveSameItems requires equal key sets before running a per-pair
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace paClient.Core.SizeOptimization
{
    internal static class ConfigurationHelpers
    {
        /// <summary>
        /// Models are keyed by ObjectGuid, so the collection's keys must equal those strings, and
        /// each pair must also agree on DisplayName, Priority and Flags (cast to
        /// HypervisorConnectViaOptions before comparing with OptionsFlags). A null models list
        /// counts as empty; two models sharing an ObjectGuid make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public static bool AreDataCollectorsDifferent(KeyedConfigurationCollection<HypervisorConnectViaSettings> settings, IReadOnlyCollection<DataCollectorSettingsModel> models)
        {
            return !ConfigurationHelpers.HaveSameItems<HypervisorConnectViaSettings, DataCollectorSettingsModel>(settings, (models != null ? models.ToDictionary((DataCollectorSettingsModel model) => model.ObjectGuid, (DataCollectorSettingsModel model) => model) : null), (HypervisorConnectViaSettings setting, DataCollectorSettingsModel model) => model.DisplayName == setting.DisplayName && (HypervisorConnectViaOptions)model.Flags == setting.OptionsFlags && model.Priority == setting.Priority);
        }

        /// <summary>
        /// The always-true predicate means the two sides match as soon as their key sets are equal,
        /// whatever the items contain.
        /// </summary>
        public static bool HaveSameItems<TItem, TModel>(KeyedConfigurationCollection<TItem> items, IReadOnlyDictionary<string, TModel> models) where TItem : IKeyedItem
        {
            return ConfigurationHelpers.HaveSameItems<TItem, TModel>(items, models, (TItem item, TModel model) => true);
        }

        /// <summary>
        /// Returns true only when both sides hold exactly the same keys and isMatch accepts every
        /// pair; a null collection or dictionary counts as empty, so null and empty compare equal.
        /// Example: keys {a, b} against models {a, b, c} fail the set check because c is left over,
        /// and isMatch is never called.
        /// </summary>
        public static bool HaveSameItems<TItem, TModel>(KeyedConfigurationCollection<TItem> items, IReadOnlyDictionary<string, TModel> models, Func<TItem, TModel, bool> isMatch) where TItem : IKeyedItem
        {
            KeyedConfigurationCollection<TItem> keyedConfigurationCollection = items ?? new KeyedConfigurationCollection<TItem>();
            IReadOnlyDictionary<string, TModel> dictionary = models ?? new Dictionary<string, TModel>();
            IEnumerable<string> keys = ((SynchronizedDictionary<string, TItem>)keyedConfigurationCollection)?.Keys;
            List<string> list = (keys ?? Enumerable.Empty<string>()).ToList<string>();
            IEnumerable<string> enumerable;
            if (dictionary == null)
            {
                enumerable = null;
            }
            else
            {
                enumerable = dictionary.Select((KeyValuePair<string, TModel> pair) => pair.Key);
            }
            List<string> list2 = (enumerable ?? Enumerable.Empty<string>()).ToList<string>();
            // Running Except in both directions makes this a set-equality test using default
            // string equality, so keys that differ only in case count as different.
            if (list.Except(list2).Any<string>() || list2.Except(list).Any<string>())
            {
                return false;
            }
            // The key sets are equal by this point, so each dictionary lookup finds its key; the
            // loop stops at the first pair that isMatch rejects.
            foreach (KeyValuePair<string, TItem> keyValuePair in (SynchronizedDictionary<string, TItem>)keyedConfigurationCollection)
            {
                if (!isMatch(keyValuePair.Value, dictionary[keyValuePair.Key]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Once neither side is null, a difference in any of the ten compared fields reports a
        /// change; ProxyType and AuthenticationScheme are cast to int to match the element's
        /// integer fields.
        /// </summary>
        public static bool HasProxySettingsChanged(ProxySettingsConfigElement element, ProxySettingsModel model)
        {
            if (element == null && null == (object)model)
            {
                return false;
            }
            if (element == null || null == (object)model)
            {
                return true;
            }
            return model.Key != element.Key || model.ResourceId != element.ResourceId || (int)model.ProxyType != element.ProxyType || model.ProxyAddress != element.ProxyAddress || model.ProxyPort != element.ProxyPort || model.RequiresAuthentication != element.RequiresAuthentication || (int)model.AuthenticationScheme != element.AuthenticationScheme || model.CredentialsKey != element.CredentialsKey || model.UserName != element.UserName || model.Domain != element.Domain;
        }

        /// <summary>
        /// Uses the same null rules and the same field comparison as HasProxySettingsChanged, so
        /// both give the same answer for the same pair.
        /// </summary>
        public static bool AreProxySettingsDifferent(ProxySettingsConfigElement element, ProxySettingsModel model)
        {
            if (element == null && null == (object)model)
            {
                return false;
            }
            if (element == null || null == (object)model)
            {
                return true;
            }
            return model.Key != element.Key || model.ResourceId != element.ResourceId || (int)model.ProxyType != element.ProxyType || model.ProxyAddress != element.ProxyAddress || model.ProxyPort != element.ProxyPort || model.RequiresAuthentication != element.RequiresAuthentication || (int)model.AuthenticationScheme != element.AuthenticationScheme || model.CredentialsKey != element.CredentialsKey || model.UserName != element.UserName || model.Domain != element.Domain;
        }

        /// <summary>
        /// Scalar fields must match exactly, including LastSyncDateTime, where two nulls are equal
        /// and one null is not. The DNS, site and folder mapping strings are compared ignoring case
        /// with invariant culture, so "A" and "a" count as equal. Only when all of these agree does
        /// the exclusion comparison decide the result.
        /// </summary>
        public static bool AreFolderSyncSettingsDifferent(FolderSyncSettings settings, FolderSyncSettingsModel model)
        {
            if (null == (object)model && null == settings)
            {
                return false;
            }
            if (null == (object)model || null == settings)
            {
                return true;
            }
            if (model.Enabled == settings.Enabled && model.JobInterval == settings.JobInterval && model.IncludeExistingComputers == settings.IncludeExistingComputers)
            {
                DateTime? lastSyncDateTime = model.LastSyncDateTime;
                DateTime? lastSyncDateTime2 = settings.LastSyncDateTime;
                if (lastSyncDateTime == lastSyncDateTime2 && model.DeleteWhenNotAvailableMoreThan == settings.DeleteWhenNotAvailableMoreThan && string.Equals(model.DnsMappings, settings.DnsMappings, StringComparison.InvariantCultureIgnoreCase) && string.Equals(model.SiteMappings, settings.SiteMappings, StringComparison.InvariantCultureIgnoreCase) && string.Equals(model.FolderMappings, settings.FolderMappings, StringComparison.InvariantCultureIgnoreCase))
                {
                    return ConfigurationHelpers.AreFolderSyncExclusionsDifferent(settings.Exclusions, model.Exclusions);
                }
            }
            return true;
        }

        /// <summary>
        /// FilterSubject is compared as int, each of the three filters follows the same null rules,
        /// and any single difference, including IncludeUnassignedMachines, reports a change.
        /// </summary>
        public static bool AreObviNexRulesDifferent(ObviNexCollectionRulesSettings settings, ObviNexCollectionRulesSettingsModel model)
        {
            if (null == (object)model && null == settings)
            {
                return false;
            }
            if (null == (object)model || null == settings)
            {
                return true;
            }
            return (int)model.FilterSubject != (int)settings.FilterSubject || ConfigurationHelpers.AreObviNexFiltersDifferent(settings.InclusionFilter, model.InclusionFilter) || ConfigurationHelpers.AreObviNexFiltersDifferent(settings.ExclusionFilter, model.ExclusionFilter) || ConfigurationHelpers.AreObviNexFiltersDifferent(settings.CloudConnectorsInclusionFilter, model.CloudConnectorsInclusionFilter) || settings.IncludeUnassignedMachines != model.IncludeUnassignedMachines;
        }

        /// <summary>
        /// Filters differ when exactly one side is null, or when FilterType (compared as int) or
        /// the Filter text differs.
        /// </summary>
        private static bool AreObviNexFiltersDifferent(ObviNexCollectionFilter filter, ObviNexCollectionFilterModel model)
        {
            if (null == (object)model && null == filter)
            {
                return false;
            }
            if (null == (object)model || null == filter)
            {
                return true;
            }
            return (int)model.FilterType != (int)filter.FilterType || model.Filter != filter.Filter;
        }

        /// <summary>
        /// Models are keyed by FolderPath and the predicate compares FolderPath again, so once the
        /// key sets are equal a pair fails only when the stored exclusion's FolderPath differs from
        /// its collection key. Duplicate paths among the models make ToDictionary throw.
        /// </summary>
        private static bool AreFolderSyncExclusionsDifferent(KeyedConfigurationCollection<FolderSyncExclusion> exclusions, IReadOnlyCollection<FolderSyncExclusionModel> models)
        {
            return !ConfigurationHelpers.HaveSameItems<FolderSyncExclusion, FolderSyncExclusionModel>(exclusions, (models != null ? models.ToDictionary((FolderSyncExclusionModel model) => model.FolderPath, (FolderSyncExclusionModel model) => model) : null), (FolderSyncExclusion exclusion, FolderSyncExclusionModel model) => model.FolderPath == exclusion.FolderPath);
        }

        /// <summary>
        /// SelectedAllRegions must match, and WildcardFilter is compared ignoring case, where two
        /// nulls count as equal.
        /// </summary>
        public static bool AreAzureCollectingRulesDifferent(AzureCollectingRulesSettings settings, AzureCollectingRulesSettingsModel model)
        {
            if (null == (object)model && null == settings)
            {
                return false;
            }
            if (null == (object)model || null == settings)
            {
                return true;
            }
            return ConfigurationHelpers.AreAzureRegionsDifferent(settings.Regions, model.Regions) || settings.SelectedAllRegions != model.SelectedAllRegions || !string.Equals(settings.WildcardFilter, model.WildcardFilter, StringComparison.InvariantCultureIgnoreCase) || ConfigurationHelpers.AreAzureResourceGroupsDifferent(settings.IncludedResourceGroups, model.IncludedResourceGroups) || ConfigurationHelpers.AreAzureResourceGroupsDifferent(settings.ExcludedResourceGroups, model.ExcludedResourceGroups);
        }

        /// <summary>
        /// Regions are keyed by Name, so the stored collection's keys must equal the model names.
        /// </summary>
        private static bool AreAzureRegionsDifferent(KeyedConfigurationCollection<AzureCollectingRulesRegion> regions, IReadOnlyCollection<AzureCollectingRulesRegionModel> models)
        {
            return !ConfigurationHelpers.HaveSameItems<AzureCollectingRulesRegion, AzureCollectingRulesRegionModel>(regions, (models != null ? models.ToDictionary((AzureCollectingRulesRegionModel model) => model.Name, (AzureCollectingRulesRegionModel model) => model) : null), (AzureCollectingRulesRegion region, AzureCollectingRulesRegionModel model) => model.Name == region.Name);
        }

        /// <summary>
        /// Serves both the included and the excluded groups; entries are keyed and matched by
        /// FolderPath.
        /// </summary>
        private static bool AreAzureResourceGroupsDifferent(KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> resourceGroups, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> models)
        {
            return !ConfigurationHelpers.HaveSameItems<AzureCollectingRulesExcludedResourceGroupPath, AzureCollectingRulesExcludedResourceGroupPathModel>(resourceGroups, (models != null ? models.ToDictionary((AzureCollectingRulesExcludedResourceGroupPathModel model) => model.FolderPath, (AzureCollectingRulesExcludedResourceGroupPathModel model) => model) : null), (AzureCollectingRulesExcludedResourceGroupPath resourceGroup, AzureCollectingRulesExcludedResourceGroupPathModel model) => model.FolderPath == resourceGroup.FolderPath);
        }
    }
}
