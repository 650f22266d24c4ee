/*
 * Keeps a per-folder map of effective alert settings for a folder tree. Each folder holds either
 * the settings from its own stress configuration or a copy of its parent's. BuildCache must run
 * first: it stores the tree and fills the map top-down from the root, starting from the defaults
 * built in the constructor. The single-record AddToCache finds the nearest cached ancestor and
 * rebuilds the subtree below it. Set and Remove replace one folder's entry, push the new values to
 * descendants still marked Inherited, and return every record they touched. Lookups fall back
 * through parents and finally to the defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Cached AlertSetting of folders.
    /// </summary>
    public class AlertSettingsCache
    {

        /// <summary>
        /// Cache of folders.
        /// </summary>
        private SynchronizedDictionary<paRepositoryRecord, FolderAlertSettingsCached> Folders { get; set; }

        /// <summary>
        /// Tree passed to BuildCache. Its RootFolder is the restart point when no cached ancestor
        /// exists, so it must be set before the single-record AddToCache, Set or Remove reach that
        /// path.
        /// </summary>
        private paFolderTree _rootOfFolderTree;
        /// <summary>
        /// Wrapper of FolderAlertSettings.Default built once in the constructor. It seeds the full
        /// build, stands in for a null record, and is the result when no ancestor is cached.
        /// </summary>
        private FolderAlertSettingsCached _folderDefaults;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertSettingsCache"/> class.
        /// </summary>
        public AlertSettingsCache()
        {
            Folders = new SynchronizedDictionary<paRepositoryRecord, FolderAlertSettingsCached>();

            _folderDefaults = BuildDefaultsCache();
        }

        /// <summary>
        /// Builds the hole cache of folders.
        /// </summary>
        /// <param name="tree">Tree folder.</param>
        public void BuildCache(paFolderTree tree)
        {
            _rootOfFolderTree = tree;
            // The root is processed recursively with the defaults as parent settings, so every
            // container below it gets an entry: either its own configured settings or a copy of
            // its parent's.
            AddToCache(tree.RootFolder, _folderDefaults, true);
        }

        /// <summary>
        /// Clears the cached settings.
        /// </summary>
        public void Clear()
        {
            // Only the map is emptied; the stored tree and the defaults stay, so BuildCache or
            // AddToCache can refill it.
            Folders.Clear();
        }

        /// <summary>
        /// Adds to cache.
        /// </summary>
        /// <param name="record">Folder record.</param>
        public void AddToCache(paTreeContainerEntityRecord record)
        {
            paTreeContainerEntityRecord containingFolder;

            // Example: if only root R is cached and the record is Y under an uncached X (R→X→Y),
            // this returns R's settings with containingFolder set to X.
            FolderAlertSettingsCached parentAlertSettings = SearchForAlertSettingsInParent(record, out containingFolder);

            // The whole subtree from that topmost uncached folder is rebuilt, so the record and
            // every uncached folder between it and the cached ancestor get entries.
            AddToCache(containingFolder, parentAlertSettings, true);
        }

        /// <summary>
        /// Removes from cache.
        /// </summary>
        /// <param name="record">Folder record.</param>
        public void RemoveFromCache(paTreeContainerEntityRecord record)
        {
            // Entries are keyed by record, so removing an uncached record has no effect. For a
            // folder, the folder records extracted from it are removed as well.
            bool removed = Folders.Remove(record);

            paFolderRecord folder = record as paFolderRecord;
            if (folder != null)
            {
                List<paRepositoryRecord> subRecords = folder.ExtractRecords(EntityTypeSet.For(eEntityType.Folder));

                foreach (paRepositoryRecord subRecord in subRecords)
                {
                    removed = Folders.Remove(subRecord);
                }
            }
        }

        /// <summary>
        /// Sets the specified record.
        /// </summary>
        /// <param name="record">The folder record.</param>
        /// <param name="toAdd">To add.</param>
        public List<paTreeContainerEntityRecord> Set(paTreeContainerEntityRecord record, FolderAlertSettings toAdd)
        {
            List<paTreeContainerEntityRecord> changed = new List<paTreeContainerEntityRecord>();
            // A null record or null settings changes nothing and yields an empty list.
            if (record == null || toAdd == null)
            {
                return changed;
            }

            FolderAlertSettingsCached folderSettings = new FolderAlertSettingsCached(toAdd, record);

            AddOrUpdateFolderInChache(record, folderSettings);

            // Example: with A → B (Inherited) → C (own settings), Set(A, s) returns [A, B]. C
            // keeps its entry because it is not marked Inherited, and C's children are not
            // visited.
            UpdateChildsSettings(record, folderSettings, changed);

            return changed;
        }

        /// <summary>
        /// Removes the specified record.
        /// </summary>
        /// <param name="record">The folder record.</param>
        public List<paTreeContainerEntityRecord> Remove(paTreeContainerEntityRecord record)
        {
            List<paTreeContainerEntityRecord> changed = new List<paTreeContainerEntityRecord>();
            if (record == null)
            {
                return changed;
            }            

            // Only a record that already has an entry can be reset; otherwise the empty list is
            // returned.
            FolderAlertSettingsCached settingsFromCache = GetFolderSettings(record);

            if (settingsFromCache == null)
            {
                // nothing cacheded for this record
                return changed;
            }

            // A null Parent yields the defaults from GetFolderSettings. An uncached parent gives
            // null and falls back to the defaults below.
            FolderAlertSettingsCached parentFolder = GetFolderSettings(record.Parent);
            if (parentFolder == null)
            {
                parentFolder = _folderDefaults;
            }

            if (parentFolder != null)
            {
                // The record gets a copy of the parent's settings, and that copy is pushed to its
                // inheriting descendants, so afterwards they resolve like the parent.
                FolderAlertSettingsCached parentSettings = new FolderAlertSettingsCached(parentFolder);

                AddOrUpdateFolderInChache(record, parentSettings);

                UpdateChildsSettings(record, parentSettings, changed);
            }
            else
            {
                UpdateChildsSettingsWhenMarkAsDefault(record, changed);
            }

            return changed;
        }

        /// <summary>
        /// Drops the folder's entry along with whatever RemoveFromCache removes with it, then adds
        /// the folder to changed. It repeats this for each direct child folder that still has an
        /// entry.
        /// </summary>
        private void UpdateChildsSettingsWhenMarkAsDefault(paTreeContainerEntityRecord folderRecord, List<paTreeContainerEntityRecord> changed)
        {
            Debug.Assert(GetFolderSettings(folderRecord) != null, "The folder must be in the cache.");
            Debug.Assert(_rootOfFolderTree != null, "The root folder from the tree must be setted.");
            if (GetFolderSettings(folderRecord) != null)
            {
                RemoveFromCache(folderRecord);
                changed.Add(folderRecord);
                paFolderRecord folder = folderRecord as paFolderRecord;
                if (folder != null)
                {
                    foreach (paRepositoryRecord subRecord in folder.ExtractRecords(EntityTypeSet.For(eEntityType.Folder), /*recursive*/ false))
                    {
                        paTreeContainerEntityRecord subFolder = subRecord as paTreeContainerEntityRecord;
                        if (subFolder != null)
                        {
                            this.UpdateChildsSettingsWhenMarkAsDefault(subFolder, changed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks direct child folders only, recursing by hand. Each child with no entry or an
        /// Inherited entry gets a fresh copy of parentSettings and passes that copy down. A child
        /// with its own settings stops the walk for its whole subtree. The root record is always
        /// added to changed, even when nothing below it is updated.
        /// </summary>
        private void UpdateChildsSettings(paTreeContainerEntityRecord rootRecord, FolderAlertSettingsCached parentSettings, List<paTreeContainerEntityRecord> changed)
        {
            changed.Add(rootRecord);

            paFolderRecord folder = rootRecord as paFolderRecord;
            if (folder != null)
            {
                foreach (paRepositoryRecord subRecord in folder.ExtractRecords(EntityTypeSet.For(eEntityType.Folder), false))
                {
                    paTreeContainerEntityRecord subFolder = subRecord as paTreeContainerEntityRecord;
                    if (subFolder != null)
                    {
                        FolderAlertSettingsCached cached = GetFolderSettings(subFolder);
                        if (cached == null || cached.Inherited)
                        {
                            cached = new FolderAlertSettingsCached(parentSettings);
                            AddOrUpdateFolderInChache(subFolder, cached);

                            UpdateChildsSettings(subFolder, cached, changed);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// An existing entry is overwritten with folderSettings. A record without an entry goes
        /// through the single-record AddToCache instead, which computes its settings from its own
        /// configuration or its nearest cached ancestor and does not use folderSettings.
        /// </summary>
        private void AddOrUpdateFolderInChache(paTreeContainerEntityRecord record, FolderAlertSettingsCached folderSettings)
        {
            if (GetFolderSettings(record) == null)
            {
                AddToCache(record);
            }
            else
            {
                Folders[record] = folderSettings;
            }
        }

        /// <summary>
        /// Return the cached folder or first possible parent folder of the record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <returns></returns>
        public FolderAlertSettingsCached GetFolderCache(paTreeContainerEntityRecord record)
        {
            // A null record resolves to the defaults, which ends the upward recursion above the
            // top of the tree.
            if (record == null)
            {
                return _folderDefaults;
            }

            FolderAlertSettingsCached cached = null;
            cached = GetFolderSettings(record);

            // With no entry, the parent is asked, so an uncached folder shows its nearest cached
            // ancestor's settings.
            if (cached == null)
            {
                cached = GetFolderCache(record.Parent);
            }

            return cached;
        }

        /// <summary>
        /// Finds where the settings in effect for currentFolder come from. It climbs while the
        /// resolved entry is marked Inherited and reports the first folder with its own settings.
        /// When the climb reaches a null folder or a folder with no parent, it reports
        /// FolderAlertSettings.Default with isDefault true.
        /// </summary>
        public void RetrievInheritedData(paTreeContainerEntityRecord currentFolder, out FolderAlertSettings inheritedSettings, out paTreeContainerEntityRecord inheritedRecord, out bool isDefault)
        {
            inheritedSettings = null;
            inheritedRecord = null;
            isDefault = false;

            // Any exception is only traced. The out values keep whatever was assigned before the
            // throw, which is null and false if nothing was assigned yet.
            try
            {
                if (currentFolder == null)
                {
                    inheritedSettings = FolderAlertSettings.Default;
                    isDefault = true;

                    return;
                }

                FolderAlertSettingsCached currentSettings = GetFolderCache(currentFolder);

                if (currentSettings.Inherited)
                {
                    if (currentFolder.Parent == null)
                    {
                        inheritedSettings = FolderAlertSettings.Default;
                        isDefault = true;

                        return;
                    }

                    RetrievInheritedData(currentFolder.Parent, out inheritedSettings, out inheritedRecord, out isDefault);
                }
                else
                {
                    inheritedSettings = currentSettings.AlertSettings;
                    isDefault = false;
                    inheritedRecord = currentFolder;
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during retriev inherited data.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Climbs from the record's parent until it reaches a cached folder. containingFolder
        /// tracks the highest uncached folder passed so far, and stays the record itself when its
        /// parent is already cached.
        /// </summary>
        private FolderAlertSettingsCached SearchForAlertSettingsInParent(paTreeContainerEntityRecord folderRecord, out paTreeContainerEntityRecord containingFolder)
        {
            containingFolder = folderRecord;
            paFolderRecord parent = folderRecord.Parent;

            while (parent != null && !Folders.ContainsKey(parent))
            {
                containingFolder = parent;

                parent = parent.Parent;
            }

            FolderAlertSettingsCached cached = null;

            // If there is no cached ancestor at all, the rebuild restarts from the tree root using
            // the defaults.
            if (parent == null || !Folders.TryGetValue(parent, out cached))
            {                
                containingFolder = _rootOfFolderTree.RootFolder;

                return _folderDefaults;
            }

            return cached;
        }

        /// <summary>
        /// The entry is written before children are visited, so each child derives from
        /// newSettings. Only container children are followed, so non-container records get no
        /// entry.
        /// </summary>
        private void AddToCache(paTreeContainerEntityRecord folderRecord, FolderAlertSettingsCached settings, bool recursive)
        {
            FolderAlertSettingsCached newSettings = UpdateDirectFolderCache(folderRecord, settings);

            Folders[folderRecord] = newSettings;

            paFolderRecord folder = folderRecord as paFolderRecord;
            if (folder != null && recursive)
            {
                foreach (paRepositoryRecord subFolder in folder.Children.Values)
                {
                    if (subFolder.IsContainer)
                        AddToCache(subFolder as paTreeContainerEntityRecord, newSettings, recursive);
                }
            }
        }

        /// <summary>
        /// A folder's own AlertSettings from its custom stress configuration take priority, with
        /// RecordStressDescriptor.Empty used when the folder has none. Otherwise a copy of the
        /// parent settings is used, and the result is null when neither is available.
        /// </summary>
        private FolderAlertSettingsCached UpdateDirectFolderCache(paTreeContainerEntityRecord folderRecord, FolderAlertSettingsCached parentSettigns)
        {
            cuFolderTreeItem folderConfig = folderRecord.TreeItemConfiguration as cuFolderTreeItem;

            RecordStressDescriptor stressConfiguration = null;

            if (folderConfig != null && folderConfig.CustomStressSettings != null)
                stressConfiguration = folderConfig.CustomStressSettings;
            else
                stressConfiguration = RecordStressDescriptor.Empty;
 
            FolderAlertSettingsCached alertSettings = null;
            if (stressConfiguration.AlertSettings != null)
            {
                alertSettings = new FolderAlertSettingsCached(stressConfiguration.AlertSettings, folderRecord);
            }
            else if (parentSettigns != null)
            {
                alertSettings = new FolderAlertSettingsCached(parentSettigns);
            }

            return alertSettings;
        }

        private static FolderAlertSettingsCached BuildDefaultsCache()
        {
            return new FolderAlertSettingsCached(FolderAlertSettings.Default);
        }

        /// <summary>
        /// Unlike GetFolderCache, this does not climb. A null record gives the defaults and an
        /// uncached one gives null, which callers treat as not cached.
        /// </summary>
        private FolderAlertSettingsCached GetFolderSettings(paTreeContainerEntityRecord record)
        {
            if (record == null)
                return _folderDefaults;

            FolderAlertSettingsCached folderSettings = null;
            if (!Folders.TryGetValue(record, out folderSettings))
                return null;

            return folderSettings;
        }
    }
}
