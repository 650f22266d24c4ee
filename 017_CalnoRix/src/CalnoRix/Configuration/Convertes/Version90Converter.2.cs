/*
 * Migrates incident trigger scope settings from the older fields, a ScopeFolders map or a single
 * FolderID with an IncludeSubFolders flag, into explicit included and excluded folder collections.
 * DoPublicConversion runs the migration over both the standard and the custom trigger
 * dictionaries. Each non-empty set builds one folder tree index and converts every trigger against
 * it. It applies only to public configuration below version 10. ConfigurationVersion is raised to
 * 10 only when Director.IsMonitor() is true; otherwise it stays below 10, so CanConvert keeps
 * returning true for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Convertes;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;

namespace CalnoRix.Configuration.Convertes
{
    public class Version90Converter : ConfigurationVersionConverter
    {
        public Version90Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap) : base(publicConfiguration, privateConfiguration, configurationMap) { }

        public override bool CanConvert(PublicConfiguration config)
        {
            // Any version below 10 qualifies, including versions already migrated by earlier
            // converters.
            return config.ConfigurationVersion < 10;
        }

        public override bool CanConvert(PrivateConfigMngr config)
        {
            // Private configuration is never touched by this step.
            return false;
        }

        public override string GetDescription()
        {
            return "Converts trigger's scope settings.";
        }

        protected override void DoPrivateConversion()
        {
            
        }

        protected override void DoPublicConversion()
        {
            // A null Triggers dictionary casts to null, and the null-conditional then yields an
            // empty list, so ConvertTriggers returns early.
            ConvertTriggers(((SynchronizedDictionary<string, IncidentTriggerConfig>)PublicConfiguration.IncidentsConfiguration.Triggers)?.Values ?? new List<IncidentTriggerConfig>());
            ConvertTriggers(((SynchronizedDictionary<string, IncidentTriggerConfig>)PublicConfiguration.IncidentsCustomConfiguration.Triggers)?.Values ?? new List<IncidentTriggerConfig>());
            if (Director.IsMonitor())
            {
                PublicConfiguration.ConfigurationVersion = 10;
            }
        }

        private void ConvertTriggers(ICollection<IncidentTriggerConfig> triggers)
        {
            try
            {
                // An empty collection returns before the folder tree is built.
                if (!triggers.Any())
                {
                    return;
                }

                // The tree index is built once here and shared by every trigger in this
                // collection.
                var folderIndex = PublicConfiguration.FolderTree.CreateTree();
                foreach (var item in triggers)
                {
                    ConvertTriggerScope(item, folderIndex);
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the remaining triggers in this collection and is only
                // logged, so DoPublicConversion still goes on to the next collection and the
                // version update.
                ConfigurationVersionConverter.log.Error("Fail to convert trigger's scope settings.", ex);
            }

        }

        private void ConvertTriggerScope(IncidentTriggerConfig trigger, Tree<cuTreeItem> folderTree)
        {
            bool includeSubfolders;
            // Non-empty ScopeFolders takes priority over FolderID. The (object) cast makes this a
            // plain reference null check. If neither branch applies, the existing included and
            // excluded collections are left as they are.
            if ((object)trigger.ScopeFolders != null && ((SynchronizedDictionary<string, TriggerFolderAssignment>)trigger.ScopeFolders).Count > 0)
            {
                trigger.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                trigger.TriggerScopeExcludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                // Both collections are reset first, so every assignment is added into fresh lists
                // and later additions can remove earlier exclusions.
                foreach (TriggerFolderAssignment assignment in ((SynchronizedDictionary<string, TriggerFolderAssignment>)trigger.ScopeFolders).Values)
                {
                    AddIncludedFolder(trigger, folderTree, assignment.FolderId, assignment.IncludeSubfolders);
                }
            }
            else if (trigger.FolderID != null && trigger.FolderID != IncidentTriggerConfig.DummyFolderId)
            {
                trigger.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                trigger.TriggerScopeExcludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                // The empty-GUID folder always includes subfolders. For example, FolderID equal to
                // Guid.Empty with IncludeSubFolders 0 gives true. Any other folder with
                // IncludeSubFolders 0 gives false.
                includeSubfolders = ((trigger.FolderID == Guid.Empty.ToString()) || trigger.IncludeSubFolders != 0);
                AddIncludedFolder(trigger, folderTree, trigger.FolderID, includeSubfolders);
            }

            // All() is true on an empty collection, so a trigger with no included folders, or none
            // equal to the empty GUID, gets the empty GUID added to its excluded folders.
            if (((SynchronizedDictionary<string, TriggerScopeFolder>)trigger.TriggerScopeIncludedFolders).Values.All((TriggerScopeFolder folder) => folder.FolderGuid != Guid.Empty.ToString()))
            {
                trigger.TriggerScopeExcludedFolders.Add(new TriggerScopeFolder
                {
                    FolderGuid = Guid.Empty.ToString()
                });
            }
        }

        /// <summary>
        /// Adds the folder to the included list and drops it from the excluded list, which an
        /// earlier assignment may have filled with its children. Without subfolders, only the
        /// direct children of the matching tree node are excluded, not deeper levels. For example,
        /// if A (no subfolders) has children B and C and B is assigned after A, B is first excluded
        /// and then removed from the exclusions again. If B comes first, A's loop skips B because
        /// it is already included.
        /// </summary>
        private void AddIncludedFolder(IncidentTriggerConfig trigger, Tree<cuTreeItem> folderTree, string folderId, bool includeSubfolders)
        {
            trigger.TriggerScopeIncludedFolders.Add(new TriggerScopeFolder
            {
                FolderGuid = folderId
            });
            ((SynchronizedDictionary<string, TriggerScopeFolder>)trigger.TriggerScopeExcludedFolders).Remove(folderId);
            if (!includeSubfolders)
            {
                // The node is matched case-insensitively by ObjectGuid. When no node matches, the
                // list is empty and nothing is excluded.
                var res = folderTree.Index.Values.FirstOrDefault(node => string.Equals(node.Data.ObjectGuid, folderId, StringComparison.InvariantCultureIgnoreCase))?.Nodes.Select(child => child.Data.ObjectGuid).ToList() ?? new List<string>();
                foreach (string item in res)
                {
                    if (!((SynchronizedDictionary<string, TriggerScopeFolder>)trigger.TriggerScopeIncludedFolders).ContainsKey(item))
                    {
                        trigger.TriggerScopeExcludedFolders.Add(new TriggerScopeFolder
                        {
                            FolderGuid = item
                        });
                    }
                }
            }
        }
    }
}
