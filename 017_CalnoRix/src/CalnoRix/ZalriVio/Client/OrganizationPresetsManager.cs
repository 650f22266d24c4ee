/*
 * Tracks which column preset each table currently shows, keeps per-table, per-preset layout
 * descriptors in the preset repository from the private configuration, and raises events when
 * presets are added, updated, removed or switched. The constructor subscribes to the presets
 * component and the console engine, brings each known preset's stored layout in line with its
 * columns, then seeds the table-to-current-preset map from the root folder, falling back to
 * "Default". Every switch goes through SwitchToPreset, which resolves the name, raises the
 * before-change event, updates the map and raises the selected-change event. Contextual
 * drill-downs build a layout stored under the "Custom" key and record which preset was active
 * before it, plus the last expand kind, record and column. All subscriptions are dropped when the
 * public configuration unloads.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Common.Extensions;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.ConfigurationModels.Models.Presets;
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.Common;
using ExpandType = CalnoRix.ZalriVio.Client.Config.ExpandType;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Instance state is shared by all members: m_AvailablePresets holds the current preset per
    /// table, the repository holds the layouts, and the drill fields below hold the last custom
    /// drill, so callers must use one instance per console engine.
    /// </summary>
    public class OrganizationPresetsManager
    {
        #region Private Vars
        /// <summary>
        /// Read only in the constructor, to reach the preset repository.
        /// </summary>
        ConfigurationManager m_configManager;
        /// <summary>
        /// Holds a TableLayoutDescriptor per table name and preset name; every layout read, write
        /// and removal in this class goes through it.
        /// </summary>
        private readonly ZalriVioPresetRepository m_presetRepository;
        private readonly IPresetsComponent m_presetsComponent;
        /// <summary>
        /// Resolved once at construction and null when the tree service is missing, in which case
        /// folder presets are neither seeded nor cleared on removal.
        /// </summary>
        private paFolderRecord m_rootFolder;
        /// <summary>
        /// Used both as a value in m_AvailablePresets and as the repository preset key under which
        /// drill-downs store their generated layout.
        /// </summary>
        string m_sPresetCustomKey = "Custom";
        string m_sPresetDefaultKey = "Default";
        /// <summary>
        /// Fallback label returned by GetCustomDisplayName when the custom layout has no display
        /// name of its own.
        /// </summary>
        string m_sPresetCustomDisplayName = "Custom";
        /// <summary>
        /// Name of the preset that was active when a table last entered the custom state; written
        /// only in the drill-down path, used to label the custom layout and to return to it when a
        /// drill no longer builds one.
        /// </summary>
        string m_sPresetBeforeCustom;
        private readonly paConsoleEngine m_consoleEngine;
        static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Table name to current preset name; every supported table gets an entry in the
        /// constructor, and UpdateCurrentPreset adds or overwrites entries.
        /// </summary>
        Dictionary<string, string> m_AvailablePresets
            = new Dictionary<string, string>();

        #endregion


        public string PresetBeforeCustom { get { return m_sPresetBeforeCustom; } }
        /// <summary>
        /// Holds the caller column name of the last score-type expand, compared by
        /// IsTheSameExpandCustomPreset.
        /// </summary>
        string lastObjectGuid = null;
        /// <summary>
        /// Record of the last stress-type expand; only its recordGuid is compared later.
        /// </summary>
        paRecord lastObject = null;
        ExpandType expandType;
        /// <summary>
        /// True after a sort-column custom layout was built and false after an expand layout, so it
        /// tells which kind produced the current custom state.
        /// </summary>
        bool RemoveSortByColumn = false;


        #region Public Events
        /// <summary>
        /// Raised only when an updated preset is the one currently shown for its table, so the grid
        /// can reload its columns.
        /// </summary>
        public event EventHandler<PresetMembersChangedEventArgs> PresetMembersChanged;
        public event EventHandler<PresetAddedEventArgs> OnPresetAdded;
        public event EventHandler<PresetRemovedEventArgs> OnPresetRemoved;
        /// <summary>
        /// Raised on every SwitchToPreset call before the map is updated, even when the name turns
        /// out unchanged.
        /// </summary>
        public event EventHandler<BeforePresetChangedEventArgs> OnBeforePresetChanged;
        public event EventHandler<SelectedPresetChangedEventArgs> OnSelectedPresetChanged;
        // called for a preset change of a Folder 
        public event EventHandler<PresetOfFolderChangedEventArgs> OnPresetOfFolderChanged;
        #endregion

        #region CTOR/Init/Factory
        /// <summary>
        /// configManager is dereferenced at once for the repository, so it must not be null, while
        /// the other two arguments are checked explicitly.
        /// </summary>
        public OrganizationPresetsManager(paConsoleEngine consoleEngine, ConfigurationManager configManager, IPresetsComponent presetsComponent)
        {
            this.m_consoleEngine = consoleEngine ?? throw new ArgumentNullException("consoleEngine");
            this.m_configManager = configManager;

            this.m_presetRepository = this.m_configManager.PrivateConfig.PresetRepository;
            this.m_presetsComponent = presetsComponent ?? throw new ArgumentNullException(nameof(presetsComponent));

            // Both engine subscriptions and the three component subscriptions are undone in
            // PublicConfiguration_ConfigurationUnloaded, so the two lists must stay in step.
            m_consoleEngine.PublicConfiguration.PublicConfigurationUnloaded += PublicConfiguration_ConfigurationUnloaded;
            m_consoleEngine.TreeItemUpdateDispatcher.PresetsUpdated += TreeItemUpdateDispatcher_PresetsUpdated;

            m_presetsComponent.PresetAdded += PresetsManager_PresetAdded;
            m_presetsComponent.PresetUpdated += PresetsManager_PresetUpdated;
            m_presetsComponent.PresetRemoved += PresetsManager_PresetRemoved;

            // Aligns the stored layout of every preset the component already knows, before any
            // switch reads those layouts.
            foreach (var preset in m_presetsComponent.Presets)
            {
                AddPresetToDictonaryIfNeeded(preset.TableName, preset.PresetName);
            }

            // If the service is absent or not an IRepositoryTree, the cast yields null and
            // m_rootFolder stays null.
            m_rootFolder = (m_consoleEngine.GetService(typeof(IRepositoryTree)) as IRepositoryTree)?.GetRootFolder();

            // Example: if the root folder has no view preset for a supported table, GetViewPreset
            // returns null or empty and the table starts on "Default".
            foreach (string sTableSupportPreset in CalnoRix.ZalriVio.Schema.ConsoleSchemaFactory.PresetsSupported)
            {
                var preset = m_rootFolder?.GetViewPreset(sTableSupportPreset);
                if (string.IsNullOrEmpty(preset))
                {
                    preset = m_sPresetDefaultKey;
                }

                m_AvailablePresets[sTableSupportPreset] = preset;
            }
        }
        #endregion

        #region Event Handlers
        // Preset Event Handlres
        void PresetsManager_PresetAdded(object sender, PresetEventArgs e)
        {
            OnAddPreset(e.Preset.TableName, e.Preset.PresetName);
        }

        /// <summary>
        /// The stored layout is realigned first, so the layout attached to PresetMembersChanged
        /// already reflects the new columns.
        /// </summary>
        void PresetsManager_PresetUpdated(object sender, PresetEventArgs e)
        {
            AddPresetToDictonaryIfNeeded(e.Preset.TableName, e.Preset.PresetName);
            string currentPreset = null;

            if (m_AvailablePresets.TryGetValue(e.Preset.TableName, out currentPreset) == true)
            {
                // The comparison ignores case, so an update to "default" still notifies a table
                // that currently shows "Default".
                if (string.Equals(currentPreset, e.Preset.PresetName, StringComparison.OrdinalIgnoreCase))
                {
                    var tableLayout = GetTableLayout(e.Preset.TableName);

                    PresetMembersChanged?.Invoke(this, new PresetMembersChangedEventArgs()
                    {
                        TableName = e.Preset.TableName,
                        PresetName = e.Preset.PresetName,
                        PresetColumns = e.Preset.Columns.ToList(),
                        Repository = tableLayout
                    });
                }
            }
        }

        /// <summary>
        /// Order matters: the stored layout is dropped first, then every folder using the preset is
        /// cleared, and only then are listeners told; the current-preset map is left as it is.
        /// </summary>
        void PresetsManager_PresetRemoved(object sender, PresetEventArgs e)
        {
            RemovePresetFromRepository(e.Preset.TableName, e.Preset.PresetName);
            RemovePresetIfSupported(e.Preset.TableName, e.Preset.PresetName);
            RaisePresetRemoved(e.Preset.TableName, e.Preset.PresetName);
        }
        // -------
        // PublicConfiguration Event Handlres
        void PublicConfiguration_ConfigurationUnloaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            // Unsubscribing failures are logged and swallowed, so unload always completes for the
            // caller.
            try
            {
                m_consoleEngine.PublicConfiguration.PublicConfigurationUnloaded -= PublicConfiguration_ConfigurationUnloaded;
                m_consoleEngine.TreeItemUpdateDispatcher.PresetsUpdated -= TreeItemUpdateDispatcher_PresetsUpdated;

                m_presetsComponent.PresetAdded -= PresetsManager_PresetAdded;
                m_presetsComponent.PresetUpdated -= PresetsManager_PresetUpdated;
                m_presetsComponent.PresetRemoved -= PresetsManager_PresetRemoved;
            }
            catch (Exception exc)
            {
                Log.Error("Error during ConfigurationUnloaded in OrganizationPresetsManager.", exc);
            }
        }
        // -------

        // TreeItemUpdateDispatcher Event Handlres
        void TreeItemUpdateDispatcher_PresetsUpdated(object sender, PresetsUpdatedEventArgs e)
        {
            // Carries no data, so handlers have to re-read folder presets themselves.
            OnPresetOfFolderChanged?.Invoke(this, new PresetOfFolderChangedEventArgs());
        }
        // -------

        // Clears the preset from every folder in the subtree that uses it.
        private void DescendTreeAndRemoveFolderPresetIfNeeded(string presetTableName, string presetName, paFolderRecord folder)
        {
            // Walks depth-first from the given folder; the preset names are compared with ordinal,
            // case-sensitive string equality.
            if (folder == null)
                return;
            
            // Remove preset from the current folder.
            if (folder.GetViewPreset(presetTableName) == presetName)
            {
                // Passing null clears the folder's preset for that table, so the folder falls back
                // to inheriting from its parent.
                folder.SetPresetViaQueue(presetTableName, null);
            }

            // Only children that are folders are visited; other records are skipped.
            foreach (var paRecord in folder.Children.Values)
            {
                var subFolder = paRecord as paFolderRecord;
                if (subFolder != null)
                    DescendTreeAndRemoveFolderPresetIfNeeded(presetTableName, presetName, subFolder);
            }
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Nothing is allocated when no handler is attached.
        /// </summary>
        private void OnAddPreset(string tableName, string presetName)
        {
            if (OnPresetAdded != null)
            {
                var eventArgs = new PresetAddedEventArgs()
                {
                    TableName = tableName,
                    PresetName = presetName
                };

                OnPresetAdded(this, eventArgs);
            }
        }

        private void RaisePresetRemoved(string tableName, string presetName)
        {
            if (OnPresetRemoved != null)
            {
                var eventArgs = new PresetRemovedEventArgs()
                {
                    TableName = tableName,
                    PresetName = presetName
                };

                OnPresetRemoved(this, eventArgs);
            }
        }
        #endregion

        /// <summary>
        /// Matches names case-sensitively through List.Contains, unlike IsBuiltInPreset, which
        /// ignores case, and returns false for tables with no default presets.
        /// </summary>
        public bool IsDefaultPresetName(string tableName, string presetName)
        {
            var defaultPresetsNames = ConsoleSchemaFactory.GetDefaultPresetsNames(tableName);
            if (defaultPresetsNames == null || defaultPresetsNames.Count == 0)
            {
                return false;
            }

            return defaultPresetsNames.Contains(presetName);
        }

        #region Preset Actions Methods
        /// <summary>
        /// Only the column names are passed on, so widths, indexes and visibility in the
        /// descriptors are not stored with the preset; ConfigureAwait(false) lets the continuation
        /// run off the calling thread.
        /// </summary>
        public async Task AddPreset(string tableName, string presetName, List<ColumnLayoutDescriptor> columns)
        {
            if (m_presetsComponent.GetPreset(tableName, presetName) != null)
            {
                throw new InvalidOperationException("Preset already exist. Preset Name - " + presetName + ".");
            }

            var presetModel = new PresetModel(tableName, presetName, columns.Select(c => c.Name).ToList());

            await m_presetsComponent.Add(presetModel).ConfigureAwait(false);
        }

        /// <summary>
        /// Fails when the preset is missing, so adding and updating stay separate operations; as
        /// with AddPreset, only column names are kept.
        /// </summary>
        public async Task UpdatePreset(string tableName, string presetName, List<ColumnLayoutDescriptor> columns)
        {
            if (m_presetsComponent.GetPreset(tableName, presetName) == null)
            {
                throw new InvalidOperationException("Preset doesn't exist. Preset Name - " + presetName + ".");
            }

            var presetModel = new PresetModel(tableName, presetName, columns.Select(c => c.Name).ToList());

            await m_presetsComponent.Update(presetModel).ConfigureAwait(false);
        }

        /// <summary>
        /// The checks run in order: a missing preset throws first, then a built-in name (matched
        /// ignoring case) throws, and only then is the removal handed to the component.
        /// </summary>
        public async Task RemovePreset(string tableName, string presetName)
        {
            var presetModel = m_presetsComponent.GetPreset(tableName, presetName);
            if (m_presetsComponent.GetPreset(tableName, presetName) == null)
            {
                throw new InvalidOperationException("Preset doesn't exist. Preset Name - " + presetName + ".");
            }

            if (IsBuiltInPreset(tableName, presetName))
            {
                throw new InvalidOperationException("Built-In Preset cannot be removed. Preset Name - " + presetName + ".");
            }

            await m_presetsComponent.Remove(presetModel).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns an empty dictionary for a null or empty table name or an unknown table; each
        /// value lists the layout's columns in dictionary order, not sorted by Index.
        /// </summary>
        public Dictionary<string, List<ColumnLayoutDescriptor>> GetAllPresetsForTable(string tableName)
        {
            var dict = new Dictionary<string, List<ColumnLayoutDescriptor>>();

            if (!tableName.IsNullOrEmpty())
            {
                if (this.m_presetRepository.TryGetTable(tableName, out var table) && table != null)
                {
                    foreach (var kvp in table.PresetsForTable)
                    {
                        dict[kvp.Key] = kvp.Value.TableDescriptor.Values.ToList();
                    }
                }
            }
            return dict;
        }

        public List<ColumnLayoutDescriptor> GetPresetsColumns(string tableName, string presetName)
        {
            if (m_presetRepository.TryGetTable(tableName, out var table))
            {
                if (table != null)
                {
                    // Matches with CompareTo, which is case-sensitive; when no key matches,
                    // FirstOrDefault yields a default pair whose Value is null, which falls
                    // through to the empty list.
                    var preset = table.PresetsForTable.FirstOrDefault(x => x.Key.CompareTo(presetName) == 0);

                    if (preset.Value != null)
                    {
                        return preset.Value.TableDescriptor.Values.ToList();
                    }
                }
            }
            return new List<ColumnLayoutDescriptor>();
        }


        /// <summary>
        /// Unites the names of saved layouts with the schema's built-in names without duplicates,
        /// for example saved {A, B} and built-in {B, C} give A, B and C; the HashSet is
        /// case-sensitive and its order is not guaranteed.
        /// </summary>
        public List<string> GetAllSavedAndDefaultPresetsNames(string tableName)
        {
            List<string> presets = GetAllPresetsForTable(tableName)?.Keys.ToList();

            if (presets == null)
            {
                presets = new List<string>();
            }

            List<string> buildInPresets = ConsoleSchemaFactory.GetDefaultPresetsNames(tableName);
            if (buildInPresets != null && buildInPresets.Count > 0)
            {
                var setPresets = new HashSet<string>(presets);

                foreach (var preset in buildInPresets)
                {
                    setPresets.Add(preset);
                }

                return setPresets.ToList();
            }

            return presets;
        }

        /// <summary>
        /// Ignores case, so "default" counts as built-in when the schema lists "Default".
        /// </summary>
        private bool IsBuiltInPreset(string tableName, string presetName)
        {
            return ConsoleSchemaFactory.GetDefaultPresetsForTable(tableName).Any(pair => string.Compare(pair.Key, presetName, true) == 0);
        }

        private void RemovePresetIfSupported(string presetTableName, string presetName)
        {
            if (m_rootFolder != null)
            {
                DescendTreeAndRemoveFolderPresetIfNeeded(presetTableName, presetName, m_rootFolder);
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when the stored name actually changes, comparing while ignoring case;
        /// an unknown table yields a null current value, so any non-null name is added and true is
        /// returned.
        /// </summary>
        public bool UpdateCurrentPreset(string tableName, string presetName)
        {
            lock (m_AvailablePresets)
            {
                string currentPreset = null;
                m_AvailablePresets.TryGetValue(tableName, out currentPreset);
                if (string.Compare(presetName, currentPreset, true) == 0)
                    return false;

                m_AvailablePresets[tableName] = presetName;
                return true;
            }
        }

        /// <summary>
        /// Each table in the effective map is switched independently, and each switch may raise its
        /// own before and selected events; the results are ignored.
        /// </summary>
        public void SwitchPresetsByFocusedFolder(paFolderRecord focusedFolder, ViewStateEnum viewStateEnum = ViewStateEnum.RegularAdd)
        {
            var folderPresets = GetEffectiveFolderPresets(focusedFolder);
            foreach (var kvp in folderPresets)
            {
                var ret = SwitchToPreset(kvp.Key, kvp.Value, viewStateEnum);
            }
        }

        /// <summary>
        /// Only the specific container record type yields presets; for any other record the helper
        /// returns null and nothing is switched.
        /// </summary>
        public void SwitchPresetsByFocusedRecord(paRecord focusedRecord, ViewStateEnum viewStateEnum = ViewStateEnum.RegularAdd)
        {
            var presets = GetPresetsByFocusedRecord(focusedRecord);

            if (presets != null)
            {
                foreach (var kvp in presets)
                {
                    var ret = SwitchToPreset(kvp.Key, kvp.Value, viewStateEnum);
                }
            }
        }

        /// <summary>
        /// Example: a table is custom and its layout is labelled "X (customized)"; requesting that
        /// label maps back to the Custom key, the name is unchanged, and with checkIfCustom true
        /// the selection event is raised again anyway so a rebuilt custom layout gets reloaded.
        /// </summary>
        public bool SwitchToPreset(string tableName, string presetName, ViewStateEnum viewStateEnum = ViewStateEnum.RegularAdd, bool checkIfCustom = false)
        {
            if (IsInCustomState(tableName))
            {
                if (GetCustomDisplayName(tableName).CompareTo(presetName) == 0)
                {
                    presetName = m_sPresetCustomKey;
                }
            }
                        
            // A non-custom name is replaced by the resolved preset's own name, so an unknown name
            // becomes the name of the schema default preset.
            if (presetName != m_sPresetCustomKey)
            {
                presetName = GetPresetOrDefault(tableName, presetName).PresetName;
            }
            // Raised before UpdateCurrentPreset, so handlers still see the old name as current.
            RaiseBeforePresetChanged(tableName, presetName); //For the Drill UP from Custom Preset
            if (UpdateCurrentPreset(tableName, presetName) == false)
            {
                // An unchanged name normally stops here with false, except a drill-down
                // re-selecting Custom.
                if (!(checkIfCustom && presetName.CompareTo(m_sPresetCustomKey) == 0))
                {
                    return false;
                }
            }

            RaiseSelectedPresetChanged(tableName, viewStateEnum);
            return true;
        }
        #region Preset Events Methods
        /// <summary>
        /// Reads the old name through GetCurrentPreset, which returns "Default" for unsupported or
        /// unmapped tables.
        /// </summary>
        void RaiseBeforePresetChanged(string tableName, string newPresetName)
        {
            if (OnBeforePresetChanged != null)
            {
                OnBeforePresetChanged(this, new BeforePresetChangedEventArgs()
                {
                    TableName = tableName,
                    OldPresetName = GetCurrentPreset(tableName),
                    NewPresetName = newPresetName
                });
            }
        }

        /// <summary>
        /// Resolves the columns through GetPresetOrDefault and the layout through GetTableLayout,
        /// both keyed by the name now stored in the map; nothing is raised if the table has no map
        /// entry or there are no handlers.
        /// </summary>
        void RaiseSelectedPresetChanged(string tableName, ViewStateEnum viewStateEnum = ViewStateEnum.RegularAdd)
        {
            if (OnSelectedPresetChanged != null)
            {
                string currentPreset;
                if (m_AvailablePresets.TryGetValue(tableName, out currentPreset))
                {
                    var preset = GetPresetOrDefault(tableName, currentPreset);
                    if (preset != null)
                    {
                        var presetRepository = GetTableLayout(tableName);
                        var visibleCols = preset.GetColumns();

                        var eventArgs = new SelectedPresetChangedEventArgs()
                        {
                            TableName = tableName,
                            PresetName = currentPreset,
                            VisibleCols = visibleCols,
                            Repository = presetRepository,
                            ViewStateEnum = viewStateEnum
                        };

                        OnSelectedPresetChanged(this, eventArgs);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns "Default" for tables that do not support presets or have no entry in the map.
        /// </summary>
        public string GetCurrentPreset(string tableName)
        {
            if (ConsoleSchemaFactory.IsTablePresetSupported(tableName))
            {
                string preset;
                if (m_AvailablePresets.TryGetValue(tableName, out preset))
                    return preset;
            }

            return m_sPresetDefaultKey;
        }

        /// <summary>
        /// Falls back to the schema's default preset when the component has none with that name,
        /// and then applies the edition column filter, so the returned PresetName can differ from
        /// the one requested.
        /// </summary>
        public ViewPresetConfiguration GetPresetOrDefault(string tableName, string presetName)
        {
            PresetModel preset = m_presetsComponent.GetPreset(tableName, presetName);

            var defaultPreset = preset?.ToLegacy() ?? 
                                ConsoleSchemaFactory.GetDefaultPresets(tableName, m_sPresetDefaultKey);

            DefaultConfigStateChanged(defaultPreset, tableName);

            return defaultPreset;
        }

        /// <summary>
        /// Changes the preset in place, and only in the console edition mode checked below and only
        /// for the preset named "Default": the edition's ignored columns for the table are removed
        /// from its column list.
        /// </summary>
        private void DefaultConfigStateChanged(ViewPresetConfiguration viewPreset, string tableName)
        {
            if (ConsoleEdition.IsConsoleInCuForVMwareHorizonMode)
            {
                if (m_sPresetDefaultKey.CompareTo(viewPreset.PresetName) == 0)
                {
                    if (ConsoleEdition.GetListOfIgnoredColumnsVMwareHorizonMode().TryGetValue(tableName, out List<string> columnsToRemove))
                    {
                        List<string> colList = viewPreset.GetColumns();
                        foreach (string colName in columnsToRemove)
                        {
                            colList.Remove(colName);
                        }

                        viewPreset.SetColumns(colList);
                    }
                }
            }
        }

        /// <summary>
        /// Checks only saved repository layouts, ignoring case; built-in names that have no saved
        /// layout are not found.
        /// </summary>
        public bool IsPresetNameExist(string tableName, string presetName)
        {
            var allPresets = GetAllPresetsForTable(tableName);
            var presetNameToCheck = allPresets?.Keys
                .FirstOrDefault(c => c.Equals(presetName, StringComparison.OrdinalIgnoreCase));
            return presetNameToCheck != null;
        }

        /// <summary>
        /// The checks run in order: one cluster entity type gets a fixed map, then a campus site
        /// without overridden presets gets a site map, then a campus site whose parent is not the
        /// fixed GUID gets a fixed map, then a zone container without overrides gets a fixed map;
        /// otherwise each supported table is resolved by inheritance. folder must not be null.
        /// </summary>
        public Dictionary<string, string> GetEffectiveFolderPresets(paFolderRecord folder)
        {
            var campus = folder as paXDSiteConnection;

            if (folder.EntityType == eEntityType.vSAN_Cluster)
            {
                return GetHorizonSitePresets();
            }
            
            if (campus != null)
            {
                if (campus.EntityType == eEntityType.XenDesktop_CampusSite)
                {
                    if (!folder.OverridePresets)
                    {
                        return GetCVADSitePresets(folder, campus.IsHorizon);
                    }
                }
            }

            // Reached for a campus site only when it overrides presets, because the non-overriding
            // case returned above; the parent GUID is compared ignoring case.
            if (campus?.EntityType == eEntityType.XenDesktop_CampusSite && string.Compare(campus.Parent.ObjectGuid, "3D7D036F-E57D-4184-9AAE-F2E1D623381E", true) != 0)
            {
                return new Dictionary<string, string> { { @"Sessions", "Horizon Sessions" }, { @"Folders", "Horizon Pods" }, { @"Computers", "Horizon Machines" }, { @"ProcessGroups", "Horizon Applications" }, { @"Accounts", "Default" } };
            }

            // With OverridePresets set, the zone container falls through to the per-folder
            // inheritance below.
            if (folder.EntityType == eEntityType.XenDesktop_XDZoneContainer)
            {
                if (!folder.OverridePresets)
                {
                    return new Dictionary<string, string> { { @"Sessions", "Horizon Sessions" }, { @"Folders", "Horizon Environments" }, { @"Computers", "Horizon Machines" }, { @"ProcessGroups", "Default" }, { @"Accounts", "Default" } };
                }
            }

            // ToDictionary throws ArgumentException if PresetsSupported holds a duplicate table
            // name.
            return ConsoleSchemaFactory.PresetsSupported.ToDictionary(x => x,
                x => GetPresetOfFolder(folder, x));
        }

        /// <summary>
        /// Returns null rather than an empty map for other record types; the map covers only three
        /// tables, so the others keep their current presets.
        /// </summary>
        private Dictionary<string, string> GetPresetsByFocusedRecord(paRecord focusedRecord)
        {
            if (focusedRecord is paAvdContainer)
            {
                return new Dictionary<string, string>
                {
                    { @"Sessions", "AVD User Sessions" },
                    { @"Computers", "AVD Machines" },
                    { @"ProcessGroups", "AVD Remote Apps" },
                };
            }
            return null;
        }


        /// <summary>
        /// Chooses a fixed table-to-preset map: one map when the site flag is false; otherwise by
        /// the folder itself being the fixed GUID (case-sensitive ==), its parent being that GUID
        /// (ignoring case), or neither.
        /// </summary>
        private Dictionary<string, string> GetCVADSitePresets(paFolderRecord folder, bool isHorizonSite)
        {
            if (!isHorizonSite)
            {
                return new Dictionary<string, string> { { @"Sessions", "CVAD Sessions" }, { @"Folders", "CVAD Site" }, { @"Computers", "CVAD VDA" }, { @"ProcessGroups", "CVAD Applications" }, { @"Accounts", "Default" } };
            }
            else
            {
                if (folder.ObjectGuid == "3D7D036F-E57D-4184-9AAE-F2E1D623381E")
                {
                    return new Dictionary<string, string> { { @"Sessions", "Horizon Sessions" }, { @"Folders", "EUC Environments" }, { @"Computers", "Horizon Machines" }, { @"ProcessGroups", "Default" }, { @"Accounts", "Default" } };
                }
                else
                {
                    if (string.Compare(folder.Parent.ObjectGuid, "3D7D036F-E57D-4184-9AAE-F2E1D623381E", true) == 0)
                    {
                        return new Dictionary<string, string> { { @"Sessions", "Horizon Sessions" }, { @"Folders", "Horizon Environments" }, { @"Computers", "Horizon Machines" }, { @"ProcessGroups", "Default" }, { @"Accounts", "Default" } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { @"Sessions", "Horizon Sessions" }, { @"Folders", "Horizon Pods" }, { @"Computers", "Horizon Machines" }, { @"ProcessGroups", "Horizon Applications" }, { @"Accounts", "Default" } };
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other fixed maps, this one covers storage tables and Folders but none of the
        /// session or machine tables.
        /// </summary>
        private Dictionary<string, string> GetHorizonSitePresets()
        {
            return new Dictionary<string, string> { { @"Datastores", "vSAN Performance" }, { @"Datastores on Hosts", "vSAN Performance" }, { @"vDisks", "Default" }, { @"Folders", "vSAN Cluster" } };

        }
        /// <summary>
        /// Walks up while the current folder does not override presets and has a parent, so the
        /// result comes from the first overriding folder or from the root; for example, a
        /// non-overriding child of an overriding parent set to "P" yields "P", and an empty result
        /// becomes "Default".
        /// </summary>
        public string GetPresetOfFolder(paFolderRecord focusedFolder, string viewName)
        {
            var currentFolder = focusedFolder;
            var preset = currentFolder.GetViewPreset(viewName);

            while (!currentFolder.OverridePresets && currentFolder.Parent != null)
            {
                currentFolder = currentFolder.Parent;
                preset = currentFolder.GetViewPreset(viewName);
            }

            return string.IsNullOrEmpty(preset) ? m_sPresetDefaultKey : preset;
        }

        /// <summary>
        /// A null or empty preset name means the table's current preset.
        /// </summary>
        public TableLayoutDescriptor GetTableLayout(string tableName, string presetName = null)
        {
            if (string.IsNullOrEmpty(presetName))
                presetName = GetCurrentPreset(tableName);

            return AddOrGetTableLayout(tableName, presetName);
        }

        /// <summary>
        /// Returns a copy of the table layout with fromColumn placed at its designed index; for
        /// example, [Name 0, SeverityLevel 1, CPU 2, Mem 3] with fromColumn Mem gives a designed
        /// index of 2, so CPU becomes 3 and Mem becomes 2.
        /// </summary>
        public TableLayoutDescriptor GetCustomParnetTableLayout(string tableName, string fromColumn)
        {
            var tableLayout = AddOrGetTableLayout(tableName);
            if (tableLayout == null)
                return null;

            // Works on a clone, so the stored layout is left unchanged.
            var resultTableLayout = tableLayout.Clone2();
            // Computed before fromColumn is added, so a newly added column does not affect where
            // the insertion point lands.
            int newIdx = ColNewDesignedIndex(resultTableLayout, tableName, fromColumn);

            if (resultTableLayout.TableDescriptor.ContainsKey(fromColumn) == false)
            {
                resultTableLayout.AddColumn(fromColumn);
            }

            var columns = resultTableLayout.TableDescriptor.OrderBy(kvp => kvp.Value.Index).ToList();
            resultTableLayout.RemoveAllColumns();

            // Columns before the designed index keep their position, and those at or after it move
            // up by one; the new indexes keep the order but need not be contiguous.
            for (int i = 0; i < columns.Count; i++)
            {
                var clone = columns[i].Value.Clone();

                if (clone.Name == fromColumn)
                {
                    clone.Index = newIdx;
                }
                else if (i < newIdx)
                {
                    clone.Index = i;
                }
                else if (i >= newIdx)
                {
                    clone.Index = i + 1;
                }
                resultTableLayout.AddColumn(clone);
            }
            return resultTableLayout;
        }

        /// <summary>
        /// Always writes the current preset's layout, because forceApply is true, and then sets the
        /// row height on the descriptor returned through out.
        /// </summary>
        public void SaveColumnsSettings(string tableName, List<ColumnLayoutDescriptor> visibleCols, int RecordRowHeight)
        {
            var presetName = GetCurrentPreset(tableName);
            TableLayoutDescriptor currentTablePreset;
            var applied = ApplyVisibilityChangesOnRepository(tableName, visibleCols, true, out currentTablePreset, presetName);
            currentTablePreset.RowHeight = RecordRowHeight;
        }

        /// <summary>
        /// Makes the layout match visibleCols exactly: listed columns are cloned in or have their
        /// visibility, index and width updated, and unlisted ones are removed; any non-empty list
        /// marks a change, so the repository write happens unless the list is empty, nothing was
        /// removed and forceApply is false.
        /// </summary>
        public bool ApplyVisibilityChangesOnRepository(string tableName, List<ColumnLayoutDescriptor> visibleCols, bool forceApply, out TableLayoutDescriptor descriptor, string presetName = null)
        {
            if (string.IsNullOrEmpty(presetName))
                presetName = GetCurrentPreset(tableName);

            descriptor = GetTableLayout(tableName, presetName);
            bool setChanged = false;
            foreach (var colInfo in visibleCols)
            {
                ColumnLayoutDescriptor existCol = null;
                if (!descriptor.TableDescriptor.TryGetValue(colInfo.Name, out existCol))
                {
                    setChanged = true;
                    descriptor.AddColumn(colInfo.Clone());
                }
                else
                {
                    setChanged = true;
                    descriptor.TableDescriptor[colInfo.Name].Visible = true;
                    descriptor.TableDescriptor[colInfo.Name].Index = colInfo.Index;
                    // Get the width of the columns
                    descriptor.TableDescriptor[colInfo.Name].Width = colInfo.Width;
                }
            }

            // Names are collected first, because removing entries while enumerating Keys would
            // throw InvalidOperationException.
            List<string> removedCols = new List<string>();
            foreach (var k in descriptor.TableDescriptor.Keys)
            {
                if (visibleCols.FirstOrDefault(x => x.Name == k) == null)
                {
                    removedCols.Add(k);
                }
            }

            if (removedCols.Count > 0)
                setChanged = true;

            foreach (var removeCol in removedCols)
            {
                var removed = descriptor.TableDescriptor.Remove(removeCol);
            }

            bool ret = false;
            if (setChanged || forceApply)
            {
                m_presetRepository.AddTablePreset(tableName, presetName, descriptor);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Does nothing when no layout is stored for the pair; otherwise the stored layout is
        /// dropped, a layout is obtained again from the repository for the same pair, and it is
        /// written back.
        /// </summary>
        public void ResetRepositoryToDefaults(string tableName, string presetName)
        {
            TableLayoutDescriptor currentTablePreset = null;

            if (TryGetTableLayout(tableName, presetName, out currentTablePreset))
            {
                RemovePresetFromRepository(tableName, presetName);
                var defaultPreset = AddOrGetTableLayout(tableName, presetName);
                var newRef = m_presetRepository.AddTablePreset(tableName, presetName, defaultPreset);
            }
        }

        /// <summary>
        /// Aligns the stored layout with the preset's column list: missing columns are added at the
        /// schema default width, hidden ones are shown at the end, and visible columns the preset
        /// lacks are removed with later indexes shifted down; the layout is written back only if
        /// something changed.
        /// </summary>
        private void AddPresetToDictonaryIfNeeded(string tableName, string presetName)
        {
            var currentView = AddOrGetTableLayout(tableName, presetName);
            var preset = GetPresetOrDefault(tableName, presetName);
            // The flag is copied on every call, even when no columns change.
            currentView.IsCustomPreset = preset.IsCustomPreset;

            var presetColumns = preset.GetColumns();

            var hasChanges = false;
            foreach (string colName in presetColumns)
            {
                ColumnLayoutDescriptor column;
                if (!currentView.TableDescriptor.TryGetValue(colName, out column))
                {
                    hasChanges = true;
                    var defaultColumnLayout = ConsoleSchemaFactory.GetDefaultColumnLayout(tableName, colName);
                    currentView.AddColumnSpecificWidth(defaultColumnLayout.Name, defaultColumnLayout.Width);
                }
                else
                {
                    if (!column.Visible)
                    {
                        hasChanges = true;
                        // The count is taken before the column is made visible, so it lands right
                        // after the current visible columns; with three visible columns it gets
                        // index 3.
                        column.Index = currentView.GetVisibleColsCount();

                        column.Visible = true;
                    }
                }
            }

            // Example: visible [A 0, B 1, C 2] with preset columns [A, C] removes B, and every
            // index above 1 drops by one, so C becomes 1.
            foreach (var colInfo in currentView.GetVisibleColsDescriptor())
            {
                if (presetColumns.Contains(colInfo.Name) == false)
                {
                    hasChanges = true;
                    int colIndex = colInfo.Index;
                    var removed = currentView.TableDescriptor.Remove(colInfo.Name);
                    colInfo.Visible = false;
                    currentView.UpdateAllGretherThanIndex(colIndex, -1);
                }
            }

            if (hasChanges)
            {
                var newRef = m_presetRepository.AddTablePreset(tableName, presetName, currentView);
            }
        }

        /// <summary>
        /// Thin wrappers over the repository; the meaning of a null preset name is left to the
        /// repository.
        /// </summary>
        public TableLayoutDescriptor AddOrGetTableLayout(string tableName, string presetName = null)
        {
            return m_presetRepository.AddOrGetTableLayout(tableName, presetName);
        }

        public bool TryGetTableLayout(string tableName, string presetName, out TableLayoutDescriptor presetDescriptor)
        {
            return m_presetRepository.TryGetTableLayout(tableName, presetName, out presetDescriptor);
        }

        public void RemovePresetFromRepository(string tableName, string presetName)
        {
            m_presetRepository.RemovePreset(tableName, presetName);
        }

        #region Custom Preset
        /// <summary>
        /// Compares the stored name with the Custom key case-sensitively; a table with no entry is
        /// not custom.
        /// </summary>
        public bool IsInCustomState(string tableName)
        {
            if (m_AvailablePresets.TryGetValue(tableName, out string currentPreset))
            {
                return (currentPreset.CompareTo(m_sPresetCustomKey) == 0);
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when no Custom layout exists, which never matches a real preset
        /// name in SwitchToPreset.
        /// </summary>
        public string GetCustomDisplayName(string tableName)
        {
            if (TryGetTableLayout(tableName, m_sPresetCustomKey, out TableLayoutDescriptor pDescriptor))
            {
                if (!string.IsNullOrWhiteSpace(pDescriptor.DisplayPresetName))
                    return pDescriptor.DisplayPresetName;
                return m_sPresetCustomDisplayName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike GetCurrentPreset, returns null for a table with no entry and does not check
        /// whether the table supports presets.
        /// </summary>
        public string GetCurrentPresetStatus(string tableName)
        {
            bool succeeded = m_AvailablePresets.TryGetValue(tableName, out string statusPreset);

            return statusPreset;
        }

        /// <summary>
        /// Outside a drill-up, the target table must be the selected tab (case-sensitive). The
        /// source layout is resolved, the target preset is chosen (possibly building the custom
        /// layout), the source's frozen column is copied onto the target, and a switch with
        /// checkIfCustom follows; true means a target name was found, whatever the switch returned.
        /// </summary>
        public bool ContextualDrillDown(DrillDownToCell toCell, string fromCellColumn, ViewStateEnum viewStateEnum, paRecord paRecord, string currentSelectedTabName, bool isTheSameExpandCustomPreset, bool isDrillUp)
        {
            if (!isDrillUp)
            {
                if (!currentSelectedTabName.Equals(toCell.TableName))
                {
                    return false;
                }
            }

            var fromPreset = GetTableLayout(toCell);
            if (fromPreset == null)
            {
                return false;
            }

            string callerPresetName = GetCurrentPreset(toCell, fromCellColumn, fromPreset, paRecord, isTheSameExpandCustomPreset);

            if (!callerPresetName.IsNullOrEmpty())
            {
                m_presetRepository.UpdateTableLayoutFrozenColumn(toCell.TableName, callerPresetName, fromPreset.FrozenColumnName);
                var ret = SwitchToPreset(toCell.TableName, callerPresetName, viewStateEnum, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// For an expand drill the source is the table's current preset, or the pre-custom preset
        /// while custom; for a plain drill ColumnOrPreset names the preset. A table missing from
        /// the map leaves the name null, which GetTableLayout turns into the current preset.
        /// </summary>
        private TableLayoutDescriptor GetTableLayout(DrillDownToCell toCell)
        {
            string currentPreset;

            if (toCell.ExpandType != ExpandType.None)
            {
                if (m_AvailablePresets.TryGetValue(toCell.TableName, out currentPreset))
                {
                    if (currentPreset.CompareTo(m_sPresetCustomKey) == 0)
                    {
                        currentPreset = m_sPresetBeforeCustom;
                    }
                }
            }
            else
            {
                currentPreset = toCell.ColumnOrPreset;
            }
            return GetTableLayout(toCell.TableName, currentPreset);
        }

        /// <summary>
        /// Custom building happens only when a Custom layout is already stored for the table. The
        /// sort-column path is tried first, and the expand path runs only if it declines, because
        /// || stops at the first true.
        /// </summary>
        private string GetCurrentPreset(DrillDownToCell toCell, string fromCellColumn, TableLayoutDescriptor fromPreset, paRecord paRecord, bool isTheSameExpandCustomPreset)
        {

            TableLayoutDescriptor currentTablePreset;

            if (TryGetTableLayout(toCell.TableName, m_sPresetCustomKey, out currentTablePreset))
            {
                if (ManageCustomSortingColumn(toCell, fromPreset, currentTablePreset) || ManageCustomExpandDrillDown(toCell, fromCellColumn, fromPreset, currentTablePreset, paRecord, isTheSameExpandCustomPreset))
                {
                    string currentPresetStatus;

                    if (m_AvailablePresets.TryGetValue(toCell.TableName, out currentPresetStatus))
                    {
                        if (currentPresetStatus.CompareTo(m_sPresetCustomKey) != 0)
                        {
                            // On entering the custom state, the flag just set by whichever path
                            // succeeded picks the remembered preset: the source preset after an
                            // expand, or ColumnOrPreset after a sort-column rebuild.
                            m_sPresetBeforeCustom = (!RemoveSortByColumn) ? fromPreset.PresetName : toCell.ColumnOrPreset;
                        }
                    }

                    // The label becomes the remembered name plus " (customized)", which is what
                    // GetCustomDisplayName later returns.
                    currentTablePreset.IsCustomPreset = true;
                    currentTablePreset.DisplayPresetName = m_sPresetBeforeCustom + @" (customized)";

                    var newRef = m_presetRepository.AddTablePreset(toCell.TableName, m_sPresetCustomKey, currentTablePreset);
                    return m_sPresetCustomKey;
                }
                else if (IsInCustomState(toCell.TableName))
                {
                    // When neither path builds a layout, a table already in the custom state
                    // drills back to the preset it came from.
                    return m_sPresetBeforeCustom;
                }
            }

            // An expand that produced no custom layout returns empty, so ContextualDrillDown
            // reports false without switching.
            if (toCell.ExpandType != ExpandType.None)
            {
                return string.Empty;
            }

            return toCell.ColumnOrPreset;
        }

        /// <summary>
        /// Applies only when the cell names a sort column that exists in the source but is not at
        /// its designed position; the custom layout is then rebuilt from clones of the source with
        /// that column moved to the designed index.
        /// </summary>
        private bool ManageCustomSortingColumn(DrillDownToCell toCell, TableLayoutDescriptor fromPreset, TableLayoutDescriptor currentTablePreset)
        {
            if (toCell.SortByColumn.IsNullOrEmpty())
            {
                return false;
            }

            int index;

            if (!TryCheckIfColumnInTable(fromPreset, toCell.SortByColumn, out index))
            {
                return false;
            }

            // Same shifting as in GetCustomParnetTableLayout: positions below the index keep
            // theirs, positions at or above it move up by one.
            var columns = fromPreset.TableDescriptor.OrderBy(kvp => kvp.Value.Index).ToList();

            currentTablePreset.RemoveAllColumns();

            for (int i = 0; i < columns.Count; i++)
            {
                var clone = columns[i].Value.Clone();

                if (clone.Name == toCell.SortByColumn)
                {
                    clone.Index = index;
                }
                else if (i < index)
                {
                    clone.Index = i;
                }
                else if (i >= index)
                {
                    clone.Index = i + 1;
                }
                currentTablePreset.AddColumn(clone);
            }
            RemoveSortByColumn = true;
            return true;
        }

        /// <summary>
        /// Designed index is one past the SeverityLevel column's Index; without it, it is the
        /// sorted position of the first column the schema marks as a counter, or 1 if none is
        /// found. For example, SeverityLevel at 0 gives 1.
        /// </summary>
        private int ColNewDesignedIndex(TableLayoutDescriptor currentTablePreset, string tableName, string callerColumnName)
        {
            int colDesignedIndex = 1;

            if (currentTablePreset.TableDescriptor.TryGetValue(@"SeverityLevel", out var temp))
            {
                colDesignedIndex = temp.Index + 1;
            }
            else // for new columns:   Find the first counter in the columns list, insert it before this column.
            {
                var colInfoList = currentTablePreset.TableDescriptor.OrderBy(kvp => kvp.Value.Index).ToList();

                // The loop stops before the last column, so a counter found only in the last
                // position leaves the default of 1.
                for (int i = 0; i < colInfoList.Count - 1; i++)
                {
                    var field = ZalriVioSchemaFactory.Schema.GetField(tableName, colInfoList[i].Value.Name);

                    if (field != null)
                    {
                        // Check 'is Counter' column
                        if (field.IsCounter)
                        {
                            // Found it!
                            colDesignedIndex = i;
                            break;
                        }
                    }
                }
            }

            return colDesignedIndex;
        }

        /// <summary>
        /// Target is the slot after SeverityLevel or after the frozen column, whichever is later,
        /// or 1 if neither exists. For example, frozen at 2 and SeverityLevel at 0 give 3, while
        /// SeverityLevel at 4 gives 5; true only if the sort column is elsewhere.
        /// </summary>
        private bool TryCheckIfColumnInTable(TableLayoutDescriptor fromPreset, string sortByColumn, out int newIndex)
        {
            newIndex = 1;

            if (!fromPreset.TableDescriptor.TryGetValue(sortByColumn, out var colInfo))
            {
                return false;
            }

            string forzenColumn = fromPreset.FrozenColumnName;
            int forzenIndex = -1;

            if (!forzenColumn.IsNullOrEmpty())
            {
                if (fromPreset.TableDescriptor.TryGetValue(forzenColumn, out var forColInfo))
                {
                    forzenIndex = forColInfo.Index;
                }
            }

            if (fromPreset.TableDescriptor.TryGetValue(@"SeverityLevel", out var temp))
            {
                int colDesignedIndex = temp.Index;
                if (colDesignedIndex <= forzenIndex)
                {
                    newIndex = forzenIndex + 1;
                }
                else
                {
                    newIndex = colDesignedIndex + 1; 
                }
            }
            else if (forzenIndex >= 0)
            {
                newIndex = forzenIndex + 1;
            }

            // Returns false when the column already sits at the target, so repeating the same
            // drill does not rebuild the layout.
            if (newIndex != colInfo.Index)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Declines when there is no expand, the drill repeats the last one, the caller column is
        /// not in the source, the record has no counter for it or only the NA counter, or no
        /// related columns are found.
        /// </summary>
        private bool ManageCustomExpandDrillDown(DrillDownToCell toCell, string callerColumnName, TableLayoutDescriptor fromPreset, TableLayoutDescriptor currentTablePreset, paRecord paRecord, bool isTheSameExpandCustomPreset)
        {
            if (toCell.ExpandType == ExpandType.None || isTheSameExpandCustomPreset)
            {
                return false;
            }

            ColumnLayoutDescriptor colInfo = null;

            if (!fromPreset.TableDescriptor.TryGetValue(callerColumnName, out colInfo))
            {
                return false;
            }

            PerfCounter counterInfo = paRecord.GetCounter(callerColumnName);
            if (counterInfo == null || counterInfo == PerfCounter.NA)
            {
                return false;
            }

            Dictionary<string, ColumnLayoutDescriptor> descriptorsList;

            // A stress expand shows the counters that triggered the threshold; any other expand
            // shows the scoring-related columns of the table.
            if (toCell.ExpandType == ExpandType.Stress)
            {
                descriptorsList = GetTriggeringCountersByCounter(toCell.TableName, callerColumnName, counterInfo, fromPreset);
            }
            else
            {
                descriptorsList = GetParentsCounterByCounter(toCell.TableName, callerColumnName, counterInfo, fromPreset, paRecord);
            }

            if (descriptorsList == null || descriptorsList.Count == 0)
            {
                return false;
            }

            // Recorded so IsTheSameExpandCustomPreset can detect a repeat of this drill.
            expandType = toCell.ExpandType;

            if (toCell.ExpandType == ExpandType.Stress)
            {
                lastObject = paRecord;
            }
            else if (toCell.ExpandType == ExpandType.Score)
            {
                lastObjectGuid = callerColumnName;
            }

            // The caller column's Index is used as the insertion point, so the related columns
            // appear right after it.
            SetNewDesignedCounters(currentTablePreset, fromPreset, descriptorsList, colInfo.Index);
            RemoveSortByColumn = false;
            return true;
        }

        /// <summary>
        /// True only while the table is custom from an expand (not a sort-column rebuild), the
        /// expand kind matches the last one, and it targets the same record for stress (by
        /// recordGuid) or the same column for score.
        /// </summary>
        public bool IsTheSameExpandCustomPreset(DrillDownToCell toCell, string fromCellColumn, paRecord paRecord)
        {
            if (IsInCustomState(toCell.TableName))
            {
                if (!RemoveSortByColumn)
                {
                    if (toCell.ExpandType == ExpandType.Stress && this.expandType == ExpandType.Stress && lastObject != null)
                    {
                        if (lastObject.recordGuid == paRecord.recordGuid)
                        {
                            return true;
                        }
                    }
                    if (toCell.ExpandType == ExpandType.Score && this.expandType == ExpandType.Score)
                    {
                        if (!(lastObjectGuid.IsNullOrEmpty()) && lastObjectGuid.CompareTo(fromCellColumn) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private Dictionary<string, ColumnLayoutDescriptor> GetTriggeringCountersByCounter(string tableName, string counterName, PerfCounter counterInfo, TableLayoutDescriptor fromPreset)
        {
            StressedCounterInfo thresholdInfo = counterInfo.GetCounterThresholdInfo();
            if (thresholdInfo == null || thresholdInfo.CountersForThreshhold == null || thresholdInfo.CountersForThreshhold.Count == 0)
            {
                return null;
            }

            // Null entries are removed from the threshold list in place, so the counter's own list
            // is changed too.
            thresholdInfo?.CountersForThreshhold?.RemoveAll(x => x == null);

            // Sorted by LoadValue, highest first, so the heaviest counters come first in the
            // layout.
            var sortedList = thresholdInfo.CountersForThreshhold.OrderByDescending(x => x.LoadValue).Select(x => x.CounterName).ToList();
            return ManageLoadedColumnTable(sortedList, tableName, fromPreset);
        }

        /// <summary>
        /// Looks up the counter name in the scoring dictionary, then the table inside it; a missing
        /// entry at either level or an empty list gives null.
        /// </summary>
        private Dictionary<string, ColumnLayoutDescriptor> GetParentsCounterByCounter(string tableName, string counterName, PerfCounter counterInfo, TableLayoutDescriptor fromPreset, paRecord paRecord)
        {
            Dictionary<string, List<string>> parentsCounterDict;

            if (!(ZalriVioSchema.GetScoringColumnsDict()).TryGetValue(counterInfo.CounterName, out parentsCounterDict))
            {
                return null;
            }

            List<string> columnList;

            if (!parentsCounterDict.TryGetValue(tableName, out columnList))
            {
                return null;
            }

            if (columnList == null || columnList.Count == 0)
            {
                return null;
            }

            // Ordered by the severity the record reports for each column, highest first.
            var columnListSevaritySorted = (columnList.OrderByDescending(x => paRecord.GetCounter(x)?.SeverityLevel)).ToList();

            return ManageLoadedColumnTable(columnListSevaritySorted, tableName, fromPreset);
        }

        /// <summary>
        /// Builds the column map in the order of the list given: a clone of the source column when
        /// present, otherwise the schema default; empty names and null descriptors are skipped, and
        /// a duplicate name makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, ColumnLayoutDescriptor> ManageLoadedColumnTable(List<string> loadedColumnList, string tableName, TableLayoutDescriptor fromPreset)
        {
            Dictionary<string, ColumnLayoutDescriptor> customSortingCounters = new Dictionary<string, ColumnLayoutDescriptor>();

            if (loadedColumnList != null)
            {
                foreach (string columnName in loadedColumnList)
                {
                    if (columnName.IsNullOrEmpty())
                    {
                        continue;
                    }

                    ColumnLayoutDescriptor columnDescriptor;

                    if (fromPreset.TableDescriptor.TryGetValue(columnName, out columnDescriptor))
                    {
                        columnDescriptor = columnDescriptor.Clone();
                    }
                    else
                    {
                        columnDescriptor = ConsoleSchemaFactory.GetDefaultColumnLayout(tableName, columnName);
                    }

                    if (columnDescriptor != null)
                    {
                        customSortingCounters.Add(columnName, columnDescriptor);
                    }
                }
            }
            return customSortingCounters;
        }

        /// <summary>
        /// Rebuilds the custom layout in three parts: source columns up to the caller's position,
        /// then the related columns, then the rest of the source; source columns that also appear
        /// among the related ones are skipped so each appears once.
        /// </summary>
        private void SetNewDesignedCounters(TableLayoutDescriptor currentTablePreset, TableLayoutDescriptor fromPreset, Dictionary<string, ColumnLayoutDescriptor> sortedCounters, int colDesignedIndex)
        {
            var fromColumns = fromPreset.TableDescriptor.OrderBy(kvp => kvp.Value.Index).ToList();
            currentTablePreset.RemoveAllColumns();

            int newIndex = colDesignedIndex + 1;

            // Example: source [Name 0, CPU 1, Mem 2, Disk 3], caller CPU at 1, related [Disk,
            // Net]: Name and CPU keep indexes 0 and 1, Disk becomes 2, Net 3, Mem 4, and Disk is
            // skipped later.
            for (int i = 0; i <= colDesignedIndex; i++)
            {
                ColumnLayoutDescriptor clone = fromColumns[i].Value.Clone();
                if (!sortedCounters.ContainsKey(clone.Name))
                {
                    currentTablePreset.AddColumn(clone);
                }
            }

            // The related descriptors themselves are changed here; they are clones or schema
            // defaults, so the source layout is left unchanged.
            foreach (var counter in sortedCounters)
            {
                counter.Value.Index = newIndex;
                counter.Value.Visible = true;
                currentTablePreset.AddColumn(counter.Value);
                newIndex++;
            }

            // Only columns that are not among the related ones are renumbered, continuing after
            // the last related index.
            for (int i = colDesignedIndex + 1; i < fromColumns.Count; i++)
            {
                ColumnLayoutDescriptor clone = fromColumns[i].Value.Clone();

                if (!sortedCounters.ContainsKey(clone.Name))
                {
                    clone.Index = newIndex;
                    currentTablePreset.AddColumn(clone);
                    newIndex++;
                }
            }

        }
        #endregion
    }
}
