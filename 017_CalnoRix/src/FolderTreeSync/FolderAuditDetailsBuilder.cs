/*
 * Builds the audit configuration for folder-tree items. CreateFolderAuditConfig registers the
 * entity name, identity properties, translated and type-conditioned properties, and then a chain
 * of appender methods. Each appender receives the previous and current FolderItemModel, reports a
 * difference through an out flag, and returns a label-to-value dictionary of audit details.
 * Type-specific appenders check the previous item's ItemType, cast both items to that connection
 * model, and return an empty dictionary for other item kinds. Comparison helpers test equality
 * field by field, or element by element in stored order, while formatting helpers turn settings
 * and data collectors into dictionaries or string lists for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.Core;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    /// <summary>
    /// Besides the resolver and the lazily resolved path translator, the class holds no state; the
    /// appenders read only their two arguments and those fields.
    /// </summary>
    internal class FolderAuditDetailsBuilder
    {
        private ITranslatorResolver TranslatorResolver;
        /// <summary>
        /// Resolved the first time Value is read, which happens in getFolderPathDetailsAppender;
        /// the default Lazy mode runs getFolderPathTranslator at most once, even under concurrent
        /// calls, and later calls reuse that instance.
        /// </summary>
        private readonly Lazy<IFolderPathTranslator> FolderPathTranslator;

        public FolderAuditDetailsBuilder(ITranslatorResolver translatorResolver)
        {
            TranslatorResolver = translatorResolver;
            // Passing the method group defers the resolver call, so the resolver is not consulted
            // while the builder is constructed.
            FolderPathTranslator = new Lazy<IFolderPathTranslator>(getFolderPathTranslator);
        }

        public AuditDetailsBuilderConfig<FolderItemModel> CreateFolderAuditConfig()
        {
            // Entries with a model type argument, such as HypervisorConnectionModel, carry an
            // ItemType predicate, so they apply only to that kind of item. Appenders are
            // registered in the order listed below.
            return new AuditDetailsBuilderConfig<FolderItemModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Folder")
                .WithObjectNameProperty(x => x.Name)
                .WithObjectGuidProperty(x => x.ObjectGuid).WithUpdateActivityPrefix("Edit")
                .WithObjectFolderPathProperty<IFolderPathTranslator, string>(x => x.ParentGuid)
                .WithCustomAuditProperty<IOverridePresetsTranslator, FolderModel, bool>(x => x.OverridePresets, x => x.ItemType == FolderItemType.Folder, "Inherit Default Presets")
                .WithCustomAuditProperty<ISiteNameTranslator, string>(x => x.SiteId, "Site")
                .WithCustomAuditProperty<EnumValTranslator<InheritYesNo>, int>(x => x.ExcludeFromMonitor, "Exclude From Monitor")
                .WithCustomAuditProperty(x => x.Name, "Name", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, string>(x => x.Url,
                    x => x.ItemType == FolderItemType.HypervisorConnection, "Hypervisor URL", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, ExtensionTypes>(x => x.HypervisorType,
                    x => x.ItemType == FolderItemType.HypervisorConnection, "Hypervisor Type", true)
                .WithCustomAuditProperty<HypervisorConnectionModel, string>(x => x.ExcludedVDisks,
                    x => x.ItemType == FolderItemType.HypervisorConnection, "Excluded vDisks", true)
                .WithCustomAuditProperty<XDSiteConnectionModel, ExtensionTypes>(
                    x => x.XDFolderType, x => x.ItemType == FolderItemType.XDSiteConnection, "Type", true)
                .WithCustomAuditProperty<AzureConnectionModel, int>(x => x.AzureConnectionType,
                    x => x.ItemType == FolderItemType.AzureConnection, "Azure Connection Type", true)
                .WithCustomAuditProperty<AwsConnectionModel, int>(x => x.AwsConnectionType,
                    x => x.ItemType == FolderItemType.AwsConnection, "AWS Connection Type", true)
                .WithCustomAuditProperty<AzureConnectionModel, string>(x => x.CollectingRulesSettings.WildcardFilter,
                    x => x.ItemType == FolderItemType.AzureConnection, "Azure Collecting Rules - Wildcard Filter", true)
                .WithCustomAuditDetailsAppender(getFolderPathDetailsAppender)
                .WithCustomAuditDetailsAppender(getSiteFolderDetailsSettingsAppender)
                .WithCustomAuditDetailsAppender(getAzureFolderSyncSettingsAppender)
                .WithCustomAuditDetailsAppender(getHypervisorDataCollectorsAppender)
                .WithCustomAuditDetailsAppender(getXdDataCollectorsAppender)
                .WithCustomAuditDetailsAppender(getAzureDataCollectorsAppender)
                .WithCustomAuditDetailsAppender(getAzureCollectingRulesRegionsAppender)
                .WithCustomAuditDetailsAppender(getAzureCollectingRulesExcludedAppender)
                .WithCustomAuditDetailsAppender(getAzureCollectingRulesIncludedAppender)
                .WithCustomAuditDetailsAppender(getAwsFolderItemDataCollectorsAppender);
        }

        /// <summary>
        /// Compares the translated parent paths of the two items and, when they differ, returns a
        /// single "Folder Path" entry built from the old and new values. Otherwise it returns an
        /// empty dictionary with the flag false.
        /// </summary>
        private IDictionary<string, object> getFolderPathDetailsAppender(FolderItemModel prevFolderItem,
            FolderItemModel currFolderItem, out bool diffAppendered)
        {
            diffAppendered = false;
            // The first call here triggers translator resolution through getFolderPathTranslator.
            var translator = FolderPathTranslator.Value;
            // When an item is null, the null-conditional access passes null to GetVal; the
            // translator decides what comes back, and a null result stays null after ?.ToString().
            var currPath = translator.GetVal(currFolderItem?.ParentGuid)?.ToString();
            var prevPath = translator.GetVal(prevFolderItem?.ParentGuid)?.ToString();

            // When the translated value itself parses as a GUID, the item's Name is appended after
            // a slash; for example, a GUID string and the Name "Sales" become "<guid>/Sales".
            // Guid.TryParse returns false for null, so a null path is left as is.
            if (Guid.TryParse(prevPath, out _))
            {
                prevPath += "/" + prevFolderItem!.Name;
            }

            if (Guid.TryParse(currPath, out _))
            {
                currPath += "/" + currFolderItem!.Name;
            }

            // Ordinal string inequality: two nulls count as equal, and a null on one side only
            // counts as a difference.
            if (prevPath != currPath)
            {
                diffAppendered = true;
                return new Dictionary<string, object>
                {
                    {
                        "Folder Path", AuditDetailsBuilder.BuildProperty(prevPath!, currPath)
                    }
                };
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Adds folder sync settings and exclusions entries for XD site connections, each only when
        /// its own comparison reports a difference.
        /// </summary>
        private Dictionary<string, object> getSiteFolderDetailsSettingsAppender(FolderItemModel prev,
            FolderItemModel curr, out bool diffAppendered)
        {
            // Only prev is checked; curr is cast to the same model below, so once prev is an XD
            // site connection, curr must be one as well. A null prev fails the pattern and returns
            // early.
            if (prev is not {ItemType: FolderItemType.XDSiteConnection})
            {
                diffAppendered = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (XDSiteConnectionModel) prev;
            var currModel = (XDSiteConnectionModel) curr;
            var dict = new Dictionary<string, object>();
            // The formatter ignores its second argument and expands the settings into six labelled
            // values. getFolderSyncSettingsChanged supplies the equality test, and the flag it
            // produces becomes this method's out value.
            var settingsObj = ChangeDetector.CompareValues(prevModel, currModel,
                x => x.FolderSyncSettings, (x, _) => getFolderSyncSettingsPropertyDictionary(x), out diffAppendered, getFolderSyncSettingsChanged);

            // Exclusions get their own flag. The ?. makes a null FolderSyncSettings yield a null
            // collection, and compareCollections treats two null collections as equal.
            var exclusionsObj = ChangeDetector.CompareValues(prevModel, currModel,
                                                     x => x.FolderSyncSettings?.Exclusions, (x, _) => x.Select(getFolderSyncExclusionsPropertyDictionary),
                                                     out var hasExclusionDiff, getFolderSyncExclusionsChanged);

            // An exclusions-only difference adds its entry here, while the out flag still reflects
            // only the settings comparison.
            if (hasExclusionDiff)
            {
                dict.Add("Folder Sync Exclusions", exclusionsObj);
            }

            if (diffAppendered)
            {
                dict.Add("Folder Sync Settings", settingsObj);
            }

            return dict;
        }

        /// <summary>
        /// Same steps as the XD site appender, but gated on AzureConnection and casting both items
        /// to AzureConnectionModel.
        /// </summary>
        private static Dictionary<string, object> getAzureFolderSyncSettingsAppender(FolderItemModel prev,
            FolderItemModel curr, out bool diffAppendered)
        {
            if (prev is not {ItemType: FolderItemType.AzureConnection})
            {
                diffAppendered = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AzureConnectionModel) prev;
            var currModel = (AzureConnectionModel) curr;
            var dict = new Dictionary<string, object>();
            var settingsObj = ChangeDetector.CompareValues(prevModel, currModel,
                x => x.FolderSyncSettings, (x, _) => getFolderSyncSettingsPropertyDictionary(x), out diffAppendered, getFolderSyncSettingsChanged);

            var exclusionsObj = ChangeDetector.CompareValues(prevModel, currModel,
                                                     x => x.FolderSyncSettings?.Exclusions, (x, _) => x.Select(getFolderSyncExclusionsPropertyDictionary),
                                                     out var hasExclusionDiff, getFolderSyncExclusionsChanged);

            if (hasExclusionDiff)
            {
                dict.Add("Folder Sync Exclusions", exclusionsObj);
            }

            if (diffAppendered)
            {
                dict.Add("Folder Sync Settings", settingsObj);
            }

            return dict;
        }

        /// <summary>
        /// Reads the model without a null check; the six labels match the six fields that
        /// getFolderSyncSettingsChanged compares.
        /// </summary>
        private static Dictionary<string, object> getFolderSyncSettingsPropertyDictionary(FolderSyncSettingsModel folderSyncModel)
        {
            return new Dictionary<string, object>
            {
                { "Folder Sync Enabled", folderSyncModel.Enabled },
                { "Folder Sync Interval", folderSyncModel.JobInterval },
                { "Folder Sync Include Existing Computers", folderSyncModel.IncludeExistingComputers },
                { "DNS Mappings", folderSyncModel.DnsMappings },
                { "Site Mappings", folderSyncModel.SiteMappings },
                { "Folder Mappings", folderSyncModel.FolderMappings }
            };
        }

        /// <summary>
        /// Returns true when the settings match: both null, or all six fields equal under ==. A
        /// null on one side returns false, and an argument that is not a FolderSyncSettingsModel
        /// becomes null through as.
        /// </summary>
        private static bool getFolderSyncSettingsChanged(object prev, object curr)
        {
            var x = prev as FolderSyncSettingsModel;
            var y = curr as FolderSyncSettingsModel;

            if (x == null && y == null) return true;
            if (x == null || y == null) return false;

            return x.Enabled == y.Enabled
                   && x.JobInterval == y.JobInterval
                   && x.IncludeExistingComputers == y.IncludeExistingComputers
                   && x.DnsMappings == y.DnsMappings
                   && x.SiteMappings == y.SiteMappings
                   && x.FolderMappings == y.FolderMappings;
        }

        /// <summary>
        /// Flattens the collectors into two strings each, name first and then priority. A collector
        /// named "Main" with priority 2 yields "Name: Main" and "Priority: 2", so the list is twice
        /// as long as the collection.
        /// </summary>
        private static object getDataCollectorAuditableItem(IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors)
        {
            var auditable = new List<string>();
            foreach (var item in dataCollectors)
            {
                auditable.Add("Name: " + item.DisplayName);
                auditable.Add(string.Format("{0}: {1}", nameof(item.Priority), item.Priority));
            }

            return auditable;
        }

        /// <summary>
        /// Matches only when both sides hold collectors with the same DisplayName and Priority at
        /// the same positions.
        /// </summary>
        private static bool getDataCollectorsChanged(object? prevObj, object? currObj)
        {
            return compareCollections<DataCollectorSettingsModel>(prevObj, currObj, (x, y) => x.DisplayName == y.DisplayName && x.Priority == y.Priority);
        }

        /// <summary>
        /// One single-entry dictionary per exclusion; the exclusions formatter above maps each
        /// element through this method.
        /// </summary>
        private static Dictionary<string, object> getFolderSyncExclusionsPropertyDictionary(FolderSyncExclusionModel e)
        {
            return new Dictionary<string, object>
            {
                { "Folder Path", e.FolderPath },
            };
        }

        /// <summary>
        /// Exclusions match by FolderPath, position by position.
        /// </summary>
        private static bool getFolderSyncExclusionsChanged(object? prevObj, object? currObj)
        {
            return compareCollections<FolderSyncExclusionModel>(prevObj, currObj, (x, y) => x.FolderPath == y.FolderPath);
        }

        /// <summary>
        /// Order-sensitive: [A, B] against [B, A] has equal counts, but the first pair differs, so
        /// the result is false. Both null gives true and one null gives false; an argument that is
        /// not an IEnumerable&lt;T&gt; counts as null.
        /// </summary>
        private static bool compareCollections<T>(object? prevObj, object? currObj, Func<T, T, bool> comparer)
        {
            var prev = prevObj as IEnumerable<T>;
            var curr = currObj as IEnumerable<T>;

            if (prev == null && curr == null) return true;
            if (prev == null || curr == null) return false;

            // Each source is enumerated once into a list, so Count and Zip both work on the
            // materialized copies.
            var prevList = prev.ToList();
            var currList = curr.ToList();

            // The count check matters because Zip stops at the shorter list; without it, [A]
            // against [A, B] would compare only one pair and match.
            return prevList.Count == currList.Count
                   && prevList.Zip(currList, (x, y) => (x, y)).All(pair => comparer(pair.x, pair.y));
        }

        /// <summary>
        /// The displayed value lists region names sorted alphabetically, but the equality test
        /// compares regions by Name in stored order. For example, ["west", "east"] against ["east",
        /// "west"] counts as a difference even though both display as east, west.
        /// </summary>
        private static IDictionary<string, object> getAzureCollectingRulesRegionsAppender(FolderItemModel prev, FolderItemModel curr,
            out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();

            // The result dictionary created above is left unused on this early return; a fresh
            // empty one is returned instead.
            if (prev is not {ItemType: FolderItemType.AzureConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AzureConnectionModel) prev;
            var currModel = (AzureConnectionModel) curr;
            var obj = ChangeDetector.CompareValues(
                prevModel, currModel,
                x => x.CollectingRulesSettings.Regions,
                (x, _) => x.Select(c => c.Name).OrderBy(s => s), out diffAppended,
                (a, b) => compareCollections<AzureCollectingRulesRegionModel>(a, b,
                    (c, d) => c.Name == d.Name));

            if (diffAppended)
            {
                dict.Add("Azure Collecting Rules - Regions", obj);
            }

            return dict;
        }

        /// <summary>
        /// Excluded resource groups are shown as sorted FolderPath strings and compared by
        /// FolderPath in stored order. The entry is added only when that comparison sets the flag.
        /// </summary>
        private Dictionary<string, object> getAzureCollectingRulesExcludedAppender(FolderItemModel prev,
            FolderItemModel curr, out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();
            if (prev is not {ItemType: FolderItemType.AzureConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AzureConnectionModel) prev;
            var currModel = (AzureConnectionModel) curr;
            var exceptPropertiesObj = ChangeDetector.CompareValues(
                prevModel, currModel, x => x.CollectingRulesSettings.ExcludedResourceGroups,
                (x, _) => x.Select(c => c.FolderPath).OrderBy(s => s), out diffAppended,
                (a, b) => compareCollections<AzureCollectingRulesExcludedResourceGroupPathModel>(a, b,
                    (c, d) => c.FolderPath == d.FolderPath));

            if (diffAppended)
            {
                dict.Add("Azure Collecting Rules - Excluded Resource Groups", exceptPropertiesObj);
            }

            return dict;
        }

        /// <summary>
        /// Follows the excluded appender for IncludedResourceGroups, under its own label, with the
        /// same element type and FolderPath comparison.
        /// </summary>
        private Dictionary<string, object> getAzureCollectingRulesIncludedAppender(FolderItemModel prev,
            FolderItemModel curr, out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();
            if (prev is not {ItemType: FolderItemType.AzureConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AzureConnectionModel) prev;
            var currModel = (AzureConnectionModel) curr;
            var includedObj = ChangeDetector.CompareValues(
                prevModel, currModel, x => x.CollectingRulesSettings.IncludedResourceGroups,
                (x, _) => x.Select(c => c.FolderPath).OrderBy(s => s), out diffAppended,
                (a, b) => compareCollections<AzureCollectingRulesExcludedResourceGroupPathModel>(a, b,
                    (c, d) => c.FolderPath == d.FolderPath));

            if (diffAppended)
            {
                dict.Add("Azure Collecting Rules - Included Resource Groups", includedObj);
            }

            return dict;
        }

        /// <summary>
        /// The four data collector appenders share the label "Data Collector" and differ only in
        /// the ItemType check and the model cast. Each checks a different ItemType of prev, so at
        /// most one of them adds an entry for a given pair.
        /// </summary>
        private Dictionary<string, object> getHypervisorDataCollectorsAppender(FolderItemModel prev, FolderItemModel curr,
            out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();

            if (prev is not {ItemType: FolderItemType.HypervisorConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (HypervisorConnectionModel) prev;
            var currModel = (HypervisorConnectionModel) curr;
            // The display value is the flattened name and priority list, and equality uses
            // getDataCollectorsChanged, so a change to any other collector field is not seen here.
            var obj = ChangeDetector.CompareValues(prevModel, currModel, x => x.DataCollectors,
                (x, _) => getDataCollectorAuditableItem(x), out diffAppended, getDataCollectorsChanged);

            if (diffAppended)
            {
                dict.Add("Data Collector", obj);
            }

            return dict;
        }

        /// <summary>
        /// XD site connection variant of the data collector appender.
        /// </summary>
        private Dictionary<string, object> getXdDataCollectorsAppender(FolderItemModel prev, FolderItemModel curr,
            out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();

            if (prev is not {ItemType: FolderItemType.XDSiteConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (XDSiteConnectionModel) prev;
            var currModel = (XDSiteConnectionModel) curr;
            var obj = ChangeDetector.CompareValues(prevModel, currModel, x => x.DataCollectors,
                (x, _) => getDataCollectorAuditableItem(x), out diffAppended, getDataCollectorsChanged);

            if (diffAppended)
            {
                dict.Add("Data Collector", obj);
            }

            return dict;
        }

        /// <summary>
        /// Azure connection variant; it is static because it touches no instance state.
        /// </summary>
        private static Dictionary<string, object> getAzureDataCollectorsAppender(FolderItemModel prev, FolderItemModel curr, out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();

            if (prev is not {ItemType: FolderItemType.AzureConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AzureConnectionModel)prev;
            var currModel = (AzureConnectionModel)curr;
            var obj = ChangeDetector.CompareValues(prevModel, currModel, x => x.DataCollectors,
                (x, _) => getDataCollectorAuditableItem(x), out diffAppended, getDataCollectorsChanged);

            if (diffAppended)
            {
                dict.Add("Data Collector", obj);
            }

            return dict;
        }

        /// <summary>
        /// AWS connection variant; the cast of curr assumes it is the same model as prev.
        /// </summary>
        private Dictionary<string, object> getAwsFolderItemDataCollectorsAppender(FolderItemModel prev, FolderItemModel curr, out bool diffAppended)
        {
            var dict = new Dictionary<string, object>();

            if (prev is not {ItemType: FolderItemType.AwsConnection})
            {
                diffAppended = false;
                return new Dictionary<string, object>();
            }

            var prevModel = (AwsConnectionModel) prev;
            var currModel = (AwsConnectionModel) curr;
            var obj = ChangeDetector.CompareValues(prevModel, currModel, x => x.DataCollectors,
                (x, _) => getDataCollectorAuditableItem(x), out diffAppended, getDataCollectorsChanged);

            if (diffAppended)
            {
                dict.Add("Data Collector", obj);
            }

            return dict;
        }

        /// <summary>
        /// Called only through the Lazy field. The direct cast throws if Resolve returns an object
        /// of another type, rather than yielding null.
        /// </summary>
        private IFolderPathTranslator getFolderPathTranslator()
        {
            return (IFolderPathTranslator) TranslatorResolver.Resolve(typeof(IFolderPathTranslator));
        }
    }
}
