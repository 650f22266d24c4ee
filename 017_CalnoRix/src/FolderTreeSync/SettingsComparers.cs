/*
 * Compares legacy configuration objects with their modern model counterparts and reports whether
 * they differ. Keyed collections go through the generic AreKeyedCollectionsEqual, which first
 * requires both sides to hold the same key set and then applies a per-item comparison lambda. The
 * settings comparers and the private helpers with "Different" in their names return true when the
 * two sides differ and false when they match: two nulls count as a match and a single null counts
 * as a difference. AreKeyedCollectionsEqual is the one comparer that returns true on a match, so
 * every caller negates it. Nested pieces such as filters, exclusions, regions and resource groups
 * are checked by the helpers and folded into the parent result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace FolderTreeSync
{
    /// <summary>
    /// Stateless helpers; nothing is stored between calls, so the methods can be called in any
    /// order.
    /// </summary>
    internal static class SettingsComparers
    {
        /// <summary>
        /// Returns true when the hypervisor connections differ. The modern list is keyed by
        /// ObjectGuid, and each legacy item must match its modern item on DisplayName, on Flags
        /// cast to HypervisorConnectViaOptions, and on Priority. Two modern items with the same
        /// ObjectGuid make ToDictionary throw before any comparison runs.
        /// </summary>
        public static bool AreHypervisorConnectionsEqual(
            KeyedConfigurationCollection<HypervisorConnectViaSettings> legacyCollection,
            IReadOnlyCollection<DataCollectorSettingsModel> modernCollection
        )
        {
            return !AreKeyedCollectionsEqual(
                legacyCollection,
                modernCollection?.ToDictionary(
                    featureSettings => featureSettings.ObjectGuid,
                    featureSettings => featureSettings
                ),
                (legacyModel, modernModel) => modernModel.DisplayName == legacyModel.DisplayName
                        && (HypervisorConnectViaOptions)modernModel.Flags == legacyModel.OptionsFlags
                        && modernModel.Priority == legacyModel.Priority
            );
        }

        /// <summary>
        /// Compares keys only, because the lambda accepts every pair. Keys {a,b} against {b,a} give
        /// true, while {a} against {a,c} gives false, whatever the item values are.
        /// </summary>
        public static bool AreKeyedCollectionsEqual<TLegacyModel, TModel>(
            KeyedConfigurationCollection<TLegacyModel> legacyCollection,
            IReadOnlyDictionary<string, TModel> modernCollection
        ) where TLegacyModel : IKeyedItem
        {
            return AreKeyedCollectionsEqual(
                legacyCollection,
                modernCollection,
                (legacyModel, modernModel) => true
            );
        }

        /// <summary>
        /// Returns true only when both sides have the same key set and comparisonFunction accepts
        /// every legacy item paired with the modern item stored under the same key.
        /// </summary>
        public static bool AreKeyedCollectionsEqual<TLegacyModel, TModel>(
            KeyedConfigurationCollection<TLegacyModel> legacyCollection,
            IReadOnlyDictionary<string, TModel> modernCollection,
            Func<TLegacyModel, TModel, bool> comparisonFunction
        ) where TLegacyModel : IKeyedItem
        {
            // A null collection on either side is replaced by an empty one, so null compared with
            // an empty collection counts as equal.
            legacyCollection = legacyCollection ?? new KeyedConfigurationCollection<TLegacyModel>();
            modernCollection = modernCollection ?? new Dictionary<string, TModel>();

            var legacyCollectionKeys = (legacyCollection?.Keys ?? Enumerable.Empty<string>()).ToList();
            var modernCollectionKeys = (modernCollection?.Select(x => x.Key) ?? Enumerable.Empty<string>()).ToList();

            // Key sets are compared in both directions with default string equality, so case
            // matters and order is ignored. Legacy {a,b} against modern {a,c} leaves b on the
            // first side, and the method returns false here.
            if (legacyCollectionKeys.Except(modernCollectionKeys).Any() ||
                modernCollectionKeys.Except(legacyCollectionKeys).Any())
            {
                return false;
            }

            // This loop is reached only when the key sets match, so the indexer below finds every
            // legacy key in the modern dictionary.
            foreach (var legacyPair in legacyCollection)
            {
                // Stops at the first pair that the comparison rejects; later pairs are not
                // examined.
                if (!comparisonFunction(legacyPair.Value, modernCollection[legacyPair.Key]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the proxy settings differ. Both null gives false and exactly one null
        /// gives true. Otherwise ten fields are compared, and ProxyType and AuthenticationScheme
        /// are cast to int before they are compared with the legacy values.
        /// </summary>
        public static bool AreProxySettingsEqual(
            ProxySettingsConfigElement legacyCollection,
            ProxySettingsModel modernCollection
        )
        {
            if (legacyCollection == null)
            {
                if (modernCollection == null)
                {
                    return false;
                }
            }

            // Once the both-null case has returned, any remaining null means one side is missing,
            // and that counts as a difference.
            if (legacyCollection == null || modernCollection == null) return true;

            // The string fields use ==, so case matters here, unlike the mapping strings in the
            // folder sync comparison.
            return !(modernCollection.Key == legacyCollection.Key
                && modernCollection.ResourceId == legacyCollection.ResourceId
                && (int)modernCollection.ProxyType == legacyCollection.ProxyType
                && modernCollection.ProxyAddress == legacyCollection.ProxyAddress
                && modernCollection.ProxyPort == legacyCollection.ProxyPort
                && modernCollection.RequiresAuthentication == legacyCollection.RequiresAuthentication
                && (int)modernCollection.AuthenticationScheme == legacyCollection.AuthenticationScheme
                && modernCollection.CredentialsKey == legacyCollection.CredentialsKey
                && modernCollection.UserName == legacyCollection.UserName
                && modernCollection.Domain == legacyCollection.Domain);
        }

        /// <summary>
        /// Applies the same null rules and the same ten-field comparison as AreProxySettingsEqual,
        /// and returns true when the settings differ.
        /// </summary>
        public static bool AreProxySettingsEquivalent(
            ProxySettingsConfigElement legacyCollection,
            ProxySettingsModel modernCollection
        )
        {
            if (legacyCollection == null)
            {
                if (modernCollection == null)
                {
                    return false;
                }
            }

            if (legacyCollection == null || modernCollection == null) return true;

            return !(modernCollection.Key == legacyCollection.Key
                && modernCollection.ResourceId == legacyCollection.ResourceId
                && (int)modernCollection.ProxyType == legacyCollection.ProxyType
                && modernCollection.ProxyAddress == legacyCollection.ProxyAddress
                && modernCollection.ProxyPort == legacyCollection.ProxyPort
                && modernCollection.RequiresAuthentication == legacyCollection.RequiresAuthentication
                && (int)modernCollection.AuthenticationScheme == legacyCollection.AuthenticationScheme
                && modernCollection.CredentialsKey == legacyCollection.CredentialsKey
                && modernCollection.UserName == legacyCollection.UserName
                && modernCollection.Domain == legacyCollection.Domain);
        }

        /// <summary>
        /// Returns true when the folder sync settings differ. Both null gives false and exactly one
        /// null gives true.
        /// </summary>
        public static bool AreFolderSyncSettingsEqual(
            FolderSyncSettings legacySettings,
            FolderSyncSettingsModel modernSettings
        )
        {
            if (modernSettings == null)
            {
                if (legacySettings == null)
                {
                    return false;
                }
            }

            if (modernSettings == null || legacySettings == null) return true;

            // Scalar fields, LastSyncDateTime among them, use ==. The three mapping strings are
            // compared case-insensitively with invariant culture, so DnsMappings "A" and "a" count
            // as equal. Exclusions are checked last, by folder path.
            return !(modernSettings.Enabled == legacySettings.Enabled &&
                    modernSettings.JobInterval == legacySettings.JobInterval &&
                    modernSettings.IncludeExistingComputers == legacySettings.IncludeExistingComputers &&
                    modernSettings.LastSyncDateTime == legacySettings.LastSyncDateTime &&
                    modernSettings.DeleteWhenNotAvailableMoreThan == legacySettings.DeleteWhenNotAvailableMoreThan &&
                    string.Equals(modernSettings.DnsMappings, legacySettings.DnsMappings,
                        System.StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(modernSettings.SiteMappings, legacySettings.SiteMappings,
                        System.StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(modernSettings.FolderMappings, legacySettings.FolderMappings,
                        System.StringComparison.InvariantCultureIgnoreCase) &&
                    !AreFolderSyncExclusionsDifferent(legacySettings.Exclusions, modernSettings.Exclusions));
        }

        /// <summary>
        /// Returns true when the ObviNex rule settings differ, with the same null rules.
        /// FilterSubject is cast to int on both sides, and each of the three filters goes through
        /// AreObviNexFiltersDifferent.
        /// </summary>
        public static bool AreObviNexRulesEqual(
            ObviNexCollectionRulesSettings legacySettings,
            ObviNexCollectionRulesSettingsModel modernSettings
        )
        {
            if (modernSettings == null)
            {
                if (legacySettings == null)
                {
                    return false;
                }
            }

            if (modernSettings == null || legacySettings == null) return true;

            return !((int)modernSettings.FilterSubject == (int)legacySettings.FilterSubject
                   && !AreObviNexFiltersDifferent(legacySettings.InclusionFilter, modernSettings.InclusionFilter)
                   && !AreObviNexFiltersDifferent(legacySettings.ExclusionFilter, modernSettings.ExclusionFilter)
                   && !AreObviNexFiltersDifferent(legacySettings.CloudConnectorsInclusionFilter, modernSettings.CloudConnectorsInclusionFilter)
                   && legacySettings.IncludeUnassignedMachines == modernSettings.IncludeUnassignedMachines);
        }

        /// <summary>
        /// Returns true when a filter pair differs. Both null is a match and one null is a
        /// difference. Otherwise FilterType, compared as int, and the Filter string must both be
        /// equal for a match.
        /// </summary>
        private static bool AreObviNexFiltersDifferent(
            ObviNexCollectionFilter legacyCollectionFilter,
            ObviNexCollectionFilterModel modernCollectionFilter
        )
        {
            if (modernCollectionFilter == null)
            {
                if (legacyCollectionFilter == null)
                {
                    return false;
                }
            }

            if (modernCollectionFilter == null || legacyCollectionFilter == null) return true;

            return !((int)modernCollectionFilter.FilterType == (int)legacyCollectionFilter.FilterType
                   && modernCollectionFilter.Filter == legacyCollectionFilter.Filter);
        }

        /// <summary>
        /// Returns true when the exclusion sets differ. The modern side is keyed by FolderPath, so
        /// a repeated FolderPath makes ToDictionary throw.
        /// </summary>
        private static bool AreFolderSyncExclusionsDifferent(
            KeyedConfigurationCollection<FolderSyncExclusion> legacyCollection,
            IReadOnlyCollection<FolderSyncExclusionModel> modernCollection
        )
        {
            return !AreKeyedCollectionsEqual(
                legacyCollection,
                modernCollection?.ToDictionary(
                    x => x.FolderPath,
                    x => x
                ),
                (legacyModel, modernModel) =>
                    modernModel.FolderPath == legacyModel.FolderPath
            );
        }

        /// <summary>
        /// Returns true when the Azure collecting rules differ, with the same null rules. For a
        /// match, the regions, the SelectedAllRegions flag, the case-insensitive wildcard filter,
        /// and both the included and the excluded resource groups must all be equal.
        /// </summary>
        public static bool AreAzureCollectingRulesEqual(
            AzureCollectingRulesSettings legacySettings,
            AzureCollectingRulesSettingsModel modernSettings
        )
        {
            if (modernSettings == null)
            {
                if (legacySettings == null)
                {
                    return false;
                }
            }

            if (modernSettings == null || legacySettings == null) return true;

            return !(!AreAzureRegionsDifferent(
                       legacySettings.Regions,
                       modernSettings.Regions
                   ) &&
                   legacySettings.SelectedAllRegions == modernSettings.SelectedAllRegions &&
                   string.Equals(legacySettings.WildcardFilter, modernSettings.WildcardFilter,
                       System.StringComparison.InvariantCultureIgnoreCase) &&
                   !AreResourceGroupsDifferent(
                       legacySettings.IncludedResourceGroups,
                       modernSettings.IncludedResourceGroups
                   ) &&
                   !AreResourceGroupsDifferent(
                       legacySettings.ExcludedResourceGroups,
                       modernSettings.ExcludedResourceGroups
                   ));
        }

        /// <summary>
        /// Regions are keyed by Name, so a region that is renamed on one side shows up as a key
        /// mismatch rather than a value mismatch.
        /// </summary>
        private static bool AreAzureRegionsDifferent(
            KeyedConfigurationCollection<AzureCollectingRulesRegion> legacyCollection,
            IReadOnlyCollection<AzureCollectingRulesRegionModel> modernCollection
        )
        {
            return !AreKeyedCollectionsEqual(
                legacyCollection,
                modernCollection?.ToDictionary(
                    x => x.Name,
                    x => x
                ),
                (legacyModel, modernModel) =>
                    modernModel.Name == legacyModel.Name
            );
        }

        /// <summary>
        /// Resource groups are keyed and compared by FolderPath. This helper serves both the
        /// included and the excluded lists.
        /// </summary>
        private static bool AreResourceGroupsDifferent(
            KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> legacyCollection,
            IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> modernCollection
        )
        {
            return !AreKeyedCollectionsEqual(
                legacyCollection,
                modernCollection?.ToDictionary(
                    x => x.FolderPath,
                    x => x
                ),
                (legacyModel, modernModel) =>
                    modernModel.FolderPath == legacyModel.FolderPath
            );
        }
    }
}
