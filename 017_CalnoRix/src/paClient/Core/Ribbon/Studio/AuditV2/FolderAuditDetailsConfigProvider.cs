/*
 * Builds the audit configuration for folder-tree items and supplies the diff routines for nested
 * settings that a flat property comparison cannot express. GetAuditDetailsBuilderConfig registers
 * scalar properties, some paired with an ItemType test so they apply to one connection subtype
 * only, and then hands the Append methods over as custom appenders. Each appender returns an empty
 * dictionary with changed false unless the old item has its connection type; otherwise it passes
 * selector, formatter and comparer delegates to LQP.J and adds one labelled entry when the out
 * flag it gets back is true. The Compare and Format helpers are shared across appenders, and the
 * folder-path translator is resolved lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using ZalriVio.Auditing.Interfaces;
using CalnoRix.Core.Auditing;
using ZalriVio.Auditing.Models;
using CalnoRix.ZalriVio.Instructions;
using System.Linq.Expressions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Core;

namespace paClient.Core.Ribbon.Studio.AuditV2
{
    /// <summary>
    /// Instances hold no per-audit state: the only fields are the resolver and the lazy translator
    /// built from it, so each appender's result depends only on its two arguments and that
    /// translator.
    /// </summary>
    class FolderAuditDetailsConfigProvider
    {
        private readonly ITranslatorResolver _translatorResolver;

        /// <summary>
        /// Deferred so the resolver is not asked for IFolderPathTranslator until AppendFolderPath
        /// first reads Value; after that the same instance serves every later call.
        /// </summary>
        private readonly Lazy<IFolderPathTranslator> _folderPathTranslator;

        public FolderAuditDetailsConfigProvider(ITranslatorResolver translatorResolver)
        {
            _translatorResolver = translatorResolver;

            // This is a direct cast, so if the resolver returns an object that does not implement
            // IFolderPathTranslator, the InvalidCastException surfaces on the first Value access,
            // not here in the constructor.
            _folderPathTranslator = new Lazy<IFolderPathTranslator>(() => (IFolderPathTranslator)_translatorResolver.Resolve(typeof(IFolderPathTranslator)));
        }

        /// <summary>
        /// Only AppendFolderPath reads this property.
        /// </summary>
        private Lazy<IFolderPathTranslator> FolderPathTranslator => _folderPathTranslator;

        /// <summary>
        /// Each call builds a fresh config through one fluent chain. The overloads taking a model
        /// type and a second lambda pair a property with an ItemType test, such as Hypervisor URL
        /// with FolderItemType.HypervisorConnection, which lets subtype-only properties be declared
        /// on a FolderItemModel config. Sync settings and the nested collections are not registered
        /// as properties; the appenders at the end of the chain cover them.
        /// </summary>
        public AuditDetailsBuilderConfig<FolderItemModel> GetAuditDetailsBuilderConfig()
        {
            var config =
                new AuditDetailsBuilderConfig<FolderItemModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Folder")
                .WithObjectNameProperty(x => x.Name)
                .WithObjectGuidProperty(x => x.ObjectGuid).WithUpdateActivityPrefix("Edit")
                .WithObjectFolderPathProperty<IFolderPathTranslator, string>(x => x.ParentGuid)
                .WithCustomAuditProperty<IOverridePresetsTranslator, FolderModel, bool>(x => x.OverridePresets, x => x.ItemType == FolderItemType.Folder, "Inherit Default Presets")
                .WithCustomAuditProperty<ISiteNameTranslator, string>(x => x.SiteId, "Site")
                .WithCustomAuditProperty<EnumValTranslator<InheritYesNo>, int>(x => x.ExcludeFromMonitor, "Exclude From Monitor")
                .WithCustomAuditProperty<string>(x => x.Name, "Name", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, string>(x => x.Url, x => x.ItemType == FolderItemType.HypervisorConnection, "Hypervisor URL", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, ExtensionTypes>(x => x.HypervisorType, x => x.ItemType == FolderItemType.HypervisorConnection, "Hypervisor Type", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, string>(x => x.ExcludedVDisks, x => x.ItemType == FolderItemType.HypervisorConnection, "Excluded vDisks", true)
                .WithCustomAuditProperty<XDSiteConnectionModel, ExtensionTypes>(x => x.XDFolderType, x => x.ItemType == FolderItemType.XDSiteConnection, "Type", true)
                .WithCustomAuditProperty<AzureConnectionModel, int>(x => x.AzureConnectionType, x => x.ItemType == FolderItemType.AzureConnection, "Azure Connection Type", true)
                .WithCustomAuditProperty<AwsConnectionModel, int>(x => x.AwsConnectionType, x => x.ItemType == FolderItemType.AwsConnection, "AWS Connection Type", true)
                .WithCustomAuditProperty<AzureConnectionModel, string>(x => x.CollectingRulesSettings.WildcardFilter, x => x.ItemType == FolderItemType.AzureConnection, "Azure Collecting Rules - Wildcard Filter", true)
                .WithCustomAuditDetailsAppender(AppendFolderPath)
                .WithCustomAuditDetailsAppender(AppendXenDesktopFolderSync)
                .WithCustomAuditDetailsAppender(AppendAzureFolderSync)
                .WithCustomAuditDetailsAppender(AppendHypervisorDataCollectors)
                .WithCustomAuditDetailsAppender(AppendXenDesktopDataCollectors)
                .WithCustomAuditDetailsAppender(AppendAzureDataCollectors)
                .WithCustomAuditDetailsAppender(AppendAzureRegions)
                .WithCustomAuditDetailsAppender(AppendAzureExcludedResourceGroups)
                .WithCustomAuditDetailsAppender(AppendAzureIncludedResourceGroups)
                .WithCustomAuditDetailsAppender(AppendAwsDataCollectors)
                ;

            return config;
        }

        /// <summary>
        /// Builds the Folder Path entry by translating each item's ParentGuid through the lazy
        /// translator. An item that is null or not a BasicTreeItemModel passes a null ParentGuid to
        /// GetVal.
        /// </summary>
        private IDictionary<string, object> AppendFolderPath(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var oldVal = this.FolderPathTranslator.Value.GetVal((oldItem as BasicTreeItemModel)?.ParentGuid)?.ToString();
            var newVal = this.FolderPathTranslator.Value.GetVal((newItem as BasicTreeItemModel)?.ParentGuid)?.ToString();
            // When the translated value is itself a GUID string, the item's own name is appended,
            // so a value G becomes G/Name; any other string, and null, stays as the translator
            // returned it.
            if (oldVal is not null && Guid.TryParse(oldVal, out Guid _))
            {
                oldVal = $"{oldVal}/{(oldItem as BasicTreeItemModel)!.Name}";
            }

            if (newVal is not null && Guid.TryParse(newVal, out Guid _))
            {
                newVal = $"{newVal}/{(newItem as BasicTreeItemModel)!.Name}";
            }

            // String inequality here is ordinal and null-aware, so a move between parents, or to
            // or from no parent, yields an entry from AuditDetailsBuilder.BuildProperty, while
            // identical paths give an empty dictionary.
            if (oldVal != newVal)
            {
                changed = true;
                return new Dictionary<string, object>
                {
                    { "Folder Path", AuditDetailsBuilder.BuildProperty(oldVal, newVal) },
                };
            }
            else
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }
        }

        /// <summary>
        /// Audits two parts of an XDSiteConnection: its FolderSyncSettings as a whole, formatted by
        /// FormatFolderSyncSettings, and its exclusion list, formatted entry by entry under a
        /// separate key.
        /// </summary>
        private IDictionary<string, object> AppendXenDesktopFolderSync(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            // Only the old item's ItemType is tested; the casts below then expect the new item to
            // be the same subtype.
            if (oldItem is null || oldItem.ItemType != FolderItemType.XDSiteConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            // Hard casts throw InvalidCastException if an item's runtime class does not match the
            // model its ItemType suggests.
            var oldModel = (XDSiteConnectionModel)oldItem;
            var newModel = (XDSiteConnectionModel)newItem;
            var result = new Dictionary<string, object>() { };
            //AUD FolderSyncSettings
            var settingsVal = LQP.J<XDSiteConnectionModel, FolderSyncSettingsModel>(
                oldModel,
                newModel,
                new Func<XDSiteConnectionModel, FolderSyncSettingsModel>(x => x.FolderSyncSettings),
                new Func<FolderSyncSettingsModel, object, object>((settings, _) => FormatFolderSyncSettings(settings)),
                out bool settingsChanged,
                CompareFolderSyncSettings
                );
            //AUD FolderSyncExclusions
            bool exclusionsChanged = false;
            // The selector uses a null-conditional, so a connection without FolderSyncSettings
            // yields a null collection, which CompareFolderSyncExclusions treats as equal to
            // another null and unequal to any list. The formatter's second parameter is unused, as
            // in every J call here.
            var exclusionsVal = LQP.J<XDSiteConnectionModel, IReadOnlyCollection<FolderSyncExclusionModel>>(
                oldModel,
                newModel,
                new Func<XDSiteConnectionModel, IReadOnlyCollection<FolderSyncExclusionModel>>(x => x.FolderSyncSettings?.Exclusions),
                new Func<IReadOnlyCollection<FolderSyncExclusionModel>, object, object>((exclusions, _) => exclusions.Select(FormatFolderSyncExclusion)),
                out exclusionsChanged,
                CompareFolderSyncExclusions
                );

            // Each part is added under its own key only when its comparer reported a difference;
            // the two keys are distinct, so Add cannot hit a duplicate key.
            if (exclusionsChanged)
            {
                result.Add("Folder Sync Exclusions", exclusionsVal);
            }

            if (settingsChanged)
            {
                result.Add("Folder Sync Settings", settingsVal);
            }

            changed = settingsChanged;
            return result;
        }

        /// <summary>
        /// Same two-part sync audit for AzureConnection items, with the same formatter and
        /// comparers; it touches no instance state, hence static.
        /// </summary>
        private static IDictionary<string, object> AppendAzureFolderSync(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            if (oldItem is null || oldItem.ItemType != FolderItemType.AzureConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AzureConnectionModel)oldItem;
            var newModel = (AzureConnectionModel)newItem;
            var result = new Dictionary<string, object>() { };
            //AUD FolderSyncSettings
            var settingsVal = LQP.J<AzureConnectionModel, FolderSyncSettingsModel>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, FolderSyncSettingsModel>(x => x.FolderSyncSettings),
                new Func<FolderSyncSettingsModel, object, object>((settings, _) => FormatFolderSyncSettings(settings)),
                out bool settingsChanged,
                CompareFolderSyncSettings
                );
            //AUD FolderSyncExclusions
            var exclusionsVal = LQP.J<AzureConnectionModel, IReadOnlyCollection<FolderSyncExclusionModel>>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, IReadOnlyCollection<FolderSyncExclusionModel>>(x => x.FolderSyncSettings?.Exclusions),
                new Func<IReadOnlyCollection<FolderSyncExclusionModel>, object, object>((exclusions, _) => exclusions.Select(FormatFolderSyncExclusion)),
                out bool exclusionsChanged,
                CompareFolderSyncExclusions
                );

            if (exclusionsChanged)
            {
                result.Add("Folder Sync Exclusions", exclusionsVal);
            }

            if (settingsChanged)
            {
                result.Add("Folder Sync Settings", settingsVal);
            }

            changed = settingsChanged;
            return result;
        }

        /// <summary>
        /// Compares the hypervisor connection's DataCollectors through CompareDataCollectors and,
        /// on a difference, records the formatted list under Data Collector. The XenDesktop, Azure
        /// and AWS variants differ only in the model they cast to and the ItemType they require.
        /// </summary>
        private IDictionary<string, object> AppendHypervisorDataCollectors(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            // A missing old item or another connection type yields an empty dictionary with
            // changed false, which is what lets every appender be registered for all folder items.
            if (oldItem is null || oldItem.ItemType != FolderItemType.HypervisorConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (HypervisorConnectionModel)oldItem;
            var newModel = (HypervisorConnectionModel)newItem;
            var newVal = LQP.J<HypervisorConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(
                oldModel,
                newModel,
                new Func<HypervisorConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(x => x.DataCollectors),
                new Func<IReadOnlyCollection<DataCollectorSettingsModel>, object, object>((collectors, _) => FormatDataCollectors(collectors)),
                out bool collectorsChanged,
                CompareDataCollectors
                );
            if (collectorsChanged)
            {
                result.Add("Data Collector", newVal);
            }

            changed = collectorsChanged;
            return result;
        }


        /// <summary>
        /// Same data-collector audit as the hypervisor variant, gated on
        /// FolderItemType.XDSiteConnection.
        /// </summary>
        private IDictionary<string, object> AppendXenDesktopDataCollectors(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.XDSiteConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (XDSiteConnectionModel)oldItem;
            var newModel = (XDSiteConnectionModel)newItem;
            var newVal = LQP.J<XDSiteConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(
                oldModel,
                newModel,
                new Func<XDSiteConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(x => x.DataCollectors),
                new Func<IReadOnlyCollection<DataCollectorSettingsModel>, object, object>((collectors, _) => FormatDataCollectors(collectors)),
                out bool collectorsChanged,
                CompareDataCollectors
                );
            if (collectorsChanged)
            {
                result.Add("Data Collector", newVal);
            }

            changed = collectorsChanged;
            return result;
        }

        /// <summary>
        /// Static counterpart for AzureConnection items; it relies on static helpers only.
        /// </summary>
        private static IDictionary<string, object> AppendAzureDataCollectors(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.AzureConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AzureConnectionModel)oldItem;
            var newModel = (AzureConnectionModel)newItem;
            var newVal = LQP.J<AzureConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(x => x.DataCollectors),
                new Func<IReadOnlyCollection<DataCollectorSettingsModel>, object, object>((collectors, _) => FormatDataCollectors(collectors)),
                out bool collectorsChanged,
                CompareDataCollectors
                );
            if (collectorsChanged)
            {
                result.Add("Data Collector", newVal);
            }

            changed = collectorsChanged;
            return result;
        }

        /// <summary>
        /// Audits Azure collecting-rule regions. CompareRegions pairs regions by position, so a
        /// merely reordered list does not compare equal, whereas the formatter records the region
        /// names sorted.
        /// </summary>
        private static IDictionary<string, object> AppendAzureRegions(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.AzureConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AzureConnectionModel)oldItem;
            var newModel = (AzureConnectionModel)newItem;
            var newVal = LQP.J<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesRegionModel>>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesRegionModel>>(x => x.CollectingRulesSettings.Regions),
                new Func<IReadOnlyCollection<AzureCollectingRulesRegionModel>, object, object>((regions, _) => regions.Select(x => x.Name).OrderBy(X => X)),
                out bool regionsChanged,
                CompareRegions
                );
            if (regionsChanged)
            {
                result.Add("Azure Collecting Rules - Regions", newVal);
            }

            changed = regionsChanged;
            return result;
        }

        /// <summary>
        /// Excluded resource groups follow the same pattern, compared and recorded by FolderPath,
        /// with the recorded paths sorted.
        /// </summary>
        private IDictionary<string, object> AppendAzureExcludedResourceGroups(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.AzureConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AzureConnectionModel)oldItem;
            var newModel = (AzureConnectionModel)newItem;
            var newVal = LQP.J<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>>(x => x.CollectingRulesSettings.ExcludedResourceGroups),
                new Func<IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>, object, object>((groups, _) => groups.Select(x => x.FolderPath).OrderBy(X => X)),
                out bool groupsChanged,
                CompareResourceGroups
                );
            if (groupsChanged)
            {
                result.Add("Azure Collecting Rules - Excluded Resource Groups", newVal);
            }

            changed = groupsChanged;
            return result;
        }

        /// <summary>
        /// Included resource groups use the same element type and comparer as the excluded ones;
        /// only the selected collection and the entry label differ.
        /// </summary>
        private IDictionary<string, object> AppendAzureIncludedResourceGroups(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.AzureConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AzureConnectionModel)oldItem;
            var newModel = (AzureConnectionModel)newItem;
            var newVal = LQP.J<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>>(
                oldModel,
                newModel,
                new Func<AzureConnectionModel, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>>(x => x.CollectingRulesSettings.IncludedResourceGroups),
                new Func<IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel>, object, object>((groups, _) => groups.Select(x => x.FolderPath).OrderBy(X => X)),
                out bool groupsChanged,
                CompareResourceGroups
                );
            if (groupsChanged)
            {
                result.Add("Azure Collecting Rules - Included Resource Groups", newVal);
            }

            changed = groupsChanged;
            return result;
        }

        /// <summary>
        /// AWS counterpart of the data-collector audit, gated on FolderItemType.AwsConnection.
        /// </summary>
        private IDictionary<string, object> AppendAwsDataCollectors(FolderItemModel oldItem, FolderItemModel newItem, out bool changed)
        {
            var result = new Dictionary<string, object>() { };
            if (oldItem is null || oldItem.ItemType != FolderItemType.AwsConnection)
            {
                changed = false;
                return new Dictionary<string, object>() { };
            }

            var oldModel = (AwsConnectionModel)oldItem;
            var newModel = (AwsConnectionModel)newItem;
            var newVal = LQP.J<AwsConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(
                oldModel,
                newModel,
                new Func<AwsConnectionModel, IReadOnlyCollection<DataCollectorSettingsModel>>(x => x.DataCollectors),
                new Func<IReadOnlyCollection<DataCollectorSettingsModel>, object, object>((collectors, _) => FormatDataCollectors(collectors)),
                out bool collectorsChanged,
                CompareDataCollectors
                );
            if (collectorsChanged)
            {
                result.Add("Data Collector", newVal);
            }

            changed = collectorsChanged;
            return result;
        }

        /// <summary>
        /// Flattens sync settings into six labelled values; the three mapping properties are placed
        /// in the dictionary as the objects themselves rather than formatted. A null settings
        /// argument throws NullReferenceException at the first property read.
        /// </summary>
        private static Dictionary<string, object> FormatFolderSyncSettings(FolderSyncSettingsModel settings)
        {
            return new Dictionary<string, object>()
            {
                ["Folder Sync Enabled"] = settings.Enabled,
                ["Folder Sync Interval"] = settings.JobInterval,
                ["Folder Sync Include Existing Computers"] = settings.IncludeExistingComputers,
                ["DNS Mappings"] = settings.DnsMappings,
                ["Site Mappings"] = settings.SiteMappings,
                ["Folder Mappings"] = settings.FolderMappings
            };
        }

        /// <summary>
        /// Both null counts as equal and one null as different; otherwise all six fields must match
        /// with ==, the same fields FormatFolderSyncSettings records.
        /// </summary>
        private static bool CompareFolderSyncSettings(object first, object second)
        {
            var a = first as FolderSyncSettingsModel;
            var b = second as FolderSyncSettingsModel;

            if (a is null && b is null) return true;
            if (a is null || b is null) return false;

            return a.Enabled == b.Enabled &&
                a.JobInterval == b.JobInterval &&
                a.IncludeExistingComputers == b.IncludeExistingComputers &&
                a.DnsMappings == b.DnsMappings &&
                a.SiteMappings == b.SiteMappings &&
                a.FolderMappings == b.FolderMappings;
        }

        /// <summary>
        /// Writes two lines per collector in collection order. Example: collectors {DisplayName A,
        /// Priority 1} and {B, 2} give Name: A, Priority: 1, Name: B, Priority: 2; nameof yields
        /// the bare member name Priority.
        /// </summary>
        private static object FormatDataCollectors(IReadOnlyCollection<DataCollectorSettingsModel> collectors)
        {
            List<string> returnVal = new();
            foreach (var item in collectors)
            {
                returnVal.Add($"Name: {item.DisplayName}");
                returnVal.Add($"{nameof(item.Priority)}: {item.Priority}");
            }

            return returnVal;
        }

        /// <summary>
        /// Collectors match only when DisplayName and Priority agree position by position, the two
        /// values FormatDataCollectors records.
        /// </summary>
        private static bool CompareDataCollectors(object first, object second)
        {
            return CompareCollections<DataCollectorSettingsModel>(first, second, (x, y) => x.DisplayName == y.DisplayName && x.Priority == y.Priority);
        }

        /// <summary>
        /// Each exclusion becomes a one-entry dictionary keyed Folder Path; the appenders project
        /// the list with Select, so the recorded value is a deferred sequence of these
        /// dictionaries.
        /// </summary>
        private static object FormatFolderSyncExclusion(FolderSyncExclusionModel exclusion)
        {
            return new Dictionary<string, object>()
            {
                ["Folder Path"] = exclusion.FolderPath
            };
        }

        /// <summary>
        /// Exclusion lists are equal only when their FolderPath values match pairwise in the same
        /// order.
        /// </summary>
        private static bool CompareFolderSyncExclusions(object first, object second)
        {
            return CompareCollections<FolderSyncExclusionModel>(first, second, (x, y) => x.FolderPath == y.FolderPath);
        }

        /// <summary>
        /// Regions match by Name, position by position.
        /// </summary>
        private static bool CompareRegions(object first, object second) => CompareCollections<AzureCollectingRulesRegionModel>(first, second, (x, y) => x.Name == y.Name);
        /// <summary>
        /// Resource groups match by FolderPath; used for both the excluded and the included lists.
        /// </summary>
        private static bool CompareResourceGroups(object first, object second) => CompareCollections<AzureCollectingRulesExcludedResourceGroupPathModel>(first, second, (x, y) => x.FolderPath == y.FolderPath);

        /// <summary>
        /// Shared ordered comparison. Each argument is read as IEnumerable&lt;T&gt;, and anything
        /// else, null included, counts as absent, so two absent values are equal and one absent
        /// value differs from any list, even an empty one.
        /// </summary>
        private static bool CompareCollections<T>(object first, object second, Func<T, T, bool> itemComparer)
        {
            var aa = first as IEnumerable<T>;
            var bb = second as IEnumerable<T>;
            if (aa is null && bb is null) return true;
            if (aa is null || bb is null) return false;
            // Both sequences are materialized once, so Count and Zip do not enumerate a deferred
            // source twice.
            var a = aa.ToList();
            var b = bb.ToList();

            // Equal counts are required first because Zip stops at the shorter list and would
            // ignore trailing items. Example: [A, B] against [A, B, C] is false here; [A, B]
            // against [B, A] passes the count test but fails at the first pair; two empty lists
            // pass, since All over no pairs is true.
            if (a.Count == b.Count)
            {
                return a.Zip(b, (x, y) => (x, y)).All(x => itemComparer(x.Item1, x.Item2));
            }

            return false;
        }
    }
}
