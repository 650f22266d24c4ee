/*
 * Rewrites each trigger's folder scope into explicit included and excluded folder lists, for the
 * standard and the custom incident triggers. A folder tree is built once for each trigger
 * collection. For a folder added without its subfolders, the tree gives the folder's direct
 * children, which are then excluded. After processing, a trigger whose included folders do not
 * contain the empty-Guid folder also has the empty Guid excluded. The version is raised to 10 only
 * when Director.IsMonitor() returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.Collections;

namespace CalnoRix.Configuration.Convertes
{
    public class Version90Converter : ConfigurationVersionConverter
    {
        public Version90Converter(IPublicConfiguration publicConfiguration,
            IPrivateConfiguration privateConfiguration,
            ConfigurationMap configurationMap)
            : base(publicConfiguration, privateConfiguration, configurationMap)
        {
        }

        /// <summary>
        /// Public configurations below version 10 need this step; private configurations never do.
        /// </summary>
        public override bool CanConvert(PublicConfiguration config) => config.ConfigurationVersion < 10;

        public override bool CanConvert(PrivateConfigMngr config) => false;

        public override string GetDescription() => "Converts trigger's scope settings.";

        protected override void DoPrivateConversion()
        {
        }

        protected override void DoPublicConversion()
        {
            // A null Triggers collection becomes an empty list. Each collection is converted in
            // its own call, so a failure in the first does not stop the second.
            ConvertTriggersScope(PublicConfiguration.IncidentsConfiguration.Triggers?.Values ?? new List<IncidentTriggerConfig>());
            ConvertTriggersScope(PublicConfiguration.IncidentsCustomConfiguration.Triggers?.Values ?? new List<IncidentTriggerConfig>());
            // When this is false the version stays below 10, so CanConvert keeps returning true
            // for this configuration.
            if (Director.IsMonitor())
            {
                PublicConfiguration.ConfigurationVersion = 10;
            }
        }


        private void ConvertTriggersScope(ICollection<IncidentTriggerConfig> triggers)
        {
            try
            {
                // Returns before the folder tree is built when there are no triggers.
                if (!triggers.Any())
                {
                    return;
                }

                Tree<cuTreeItem> tree = PublicConfiguration.FolderTree.CreateTree();

                foreach (IncidentTriggerConfig trigger in triggers)
                {
                    ProcessTrigger(trigger, tree);
                }
            }
            catch (Exception e)
            {
                // A failure stops the rest of this collection only; triggers already processed
                // keep their new lists.
                log.Error("Fail to convert trigger's scope settings.", e);
            }
        }

        private void ProcessTrigger(
            IncidentTriggerConfig trigger,
            Tree<cuTreeItem> tree)
        {
            // Explicit ScopeFolders take priority over the single FolderID. Either path starts
            // both lists empty, so any earlier scope lists are replaced. If neither path applies,
            // the existing lists are kept.
            if (trigger.ScopeFolders != null && trigger.ScopeFolders.Count > 0)
            {
                trigger.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                trigger.TriggerScopeExcludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                foreach (TriggerFolderAssignment folder in trigger.ScopeFolders.Values)
                {
                    AddIncludedFolder(trigger, tree, folder.FolderId, folder.IncludeSubfolders);
                }
            }
            else if (trigger.FolderID != null && trigger.FolderID != IncidentTriggerConfig.DummyFolderId)
            {
                trigger.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                trigger.TriggerScopeExcludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
                // The empty-Guid folder always includes its subfolders; any other folder includes
                // them only when IncludeSubFolders is nonzero.
                var includeSubFolders = trigger.FolderID == Guid.Empty.ToString() || trigger.IncludeSubFolders != 0;
                AddIncludedFolder(trigger, tree, trigger.FolderID, includeSubFolders);
            }

            //add exclude root folder if all included folders are not the root folder
            if (trigger.TriggerScopeIncludedFolders.Values.All(c => c.FolderGuid != Guid.Empty.ToString()))
            {
                // All() is true for an empty list as well, so a trigger with no included folders
                // also gets the empty Guid excluded.
                trigger.TriggerScopeExcludedFolders.Add(new TriggerScopeFolder { FolderGuid = Guid.Empty.ToString() });
            }
        }

        /// <summary>
        /// Adds the folder to the included list and removes it from the excluded list. That removal
        /// lets a folder that an earlier non-recursive parent excluded become included again. For
        /// example, P without subfolders with children C1 and C2, followed by C1, gives included
        /// {P, C1} and excluded {C2}.
        /// </summary>
        private void AddIncludedFolder(IncidentTriggerConfig trigger, Tree<cuTreeItem> tree, string folderId, bool subFolders)
        {
            var folderGuid = folderId;

            trigger.TriggerScopeIncludedFolders.Add(new TriggerScopeFolder
            {
                FolderGuid = folderGuid
            });
            trigger.TriggerScopeExcludedFolders.Remove(folderGuid);

            if (!subFolders)
            {
                // The tree node is matched by a case-insensitive Guid comparison. If no node
                // matches, nothing is excluded.
                TreeNode<cuTreeItem> scopeFolderNode = tree.Index.Values.FirstOrDefault(c => string.Equals(c.Data.ObjectGuid, folderGuid,
                    StringComparison.InvariantCultureIgnoreCase));
                // Only direct children are excluded; their own children are not listed.
                var excludedFolders = scopeFolderNode?.Nodes.Select(c => c.Data.ObjectGuid).ToList() ?? new List<string>();
                foreach (var excludedFolder in excludedFolders)
                {
                    // A child that is already included is not excluded, so a child listed before
                    // its parent stays included.
                    if (!trigger.TriggerScopeIncludedFolders.ContainsKey(excludedFolder))
                    {

                        trigger.TriggerScopeExcludedFolders.Add(
                            new TriggerScopeFolder() { FolderGuid = excludedFolder });
                    }
                }
            }
        }
    }
    
}
