/*
 * Lets a user pick a column preset for each view of a folder, or inherit the folder's presets
 * instead. Init builds the list of view names from the folder's GUID and entity type. It then
 * fills a flow panel with one ViewPresetSelector per view, each seeded from the engine's effective
 * folder presets. It also wires a dirty flag that is true when any selector, or the inherit
 * checkbox, differs from the stored state. Init must run before the other members, since they use
 * the engine and folder it stores. Save writes into the caller's batch, and OnCommitted refreshes
 * the selectors and marks them committed.
 */
using System;
using System.Collections.Generic;
using System.Dataflow;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;

namespace paConsole.UI.Presets
{
    public partial class FolderPresetsEditor : UserControl
    {
        private paConsoleEngine m_engine;
        private paFolderRecord m_folder;

        public readonly Source<bool> IsContentDirty;
        public readonly Source<bool> SelectedInheritence;

        public FolderPresetsEditor()
        {
            InitializeComponent();

            // The aggregate is true as soon as any added source is true. Init adds the
            // inherit-checkbox source and one source per selector.
            IsContentDirty = new AggregatorSource<bool>(dirtyViews => dirtyViews.Any(_ => _));
            // Read on demand, and pushed to listeners by the checkbox handler.
            SelectedInheritence = new FuncSource<bool>(() => checkInherit.Checked);
        }

        public paFolderRecord Folder
        {
            get => m_folder;
            private set => m_folder = value;
        }

        /// <summary>
        /// Assumes every child of viewsPanel is a ViewPresetSelector. ToDictionary would throw if
        /// two selectors shared a view name.
        /// </summary>
        public Dictionary<string, string> SelectedPresets => viewsPanel.Controls
            .Cast<ViewPresetSelector>()
            .ToDictionary(_ => _.ViewName, _ => _.SelectedPreset);

        public void Init(paConsoleEngine engine, paFolderRecord folder)
        {
            var isInVirtualServerMode = ConsoleEdition.IsConsoleInCuForVirtualServersMode;
            m_engine = engine;
            Folder = folder;

            // ReSharper disable once PossibleNullReferenceException
            var aggregatorSource = (AggregatorSource<bool>)IsContentDirty;


            // A checked box means "do not override". The folder is therefore dirty when the box
            // agrees with OverridePresets. For example, stored OverridePresets=true with the box
            // checked means the user switched to inheriting.
            aggregatorSource.AddSource(new FuncSource<bool>(() => Folder.OverridePresets == checkInherit.Checked));

            var views = new List<string> { "Folders", "Computers" };
            // Computers is removed and re-added so it follows Hosts. This keeps the list free of
            // duplicate names, which SelectedPresets relies on.
            if (folder.ObjectGuid == Guid.Empty.ToString())
            {
                views.Remove("Computers");
                views.Add("Hosts");
                views.Add("Computers");
                if (!isInVirtualServerMode)
                {
                    views.Add("Sessions");
                }

                views.Add("Processes");
                views.Add("ProcessGroups");
                if (!isInVirtualServerMode)
                {
                    views.Add("Accounts");
                }

                views.Add("Datastores");
                views.Add("Datastores on Hosts");
                views.Add("vDisks");
                views.Add("LogicalDisks");
                views.Add("FsLogixDisks");
            }
            else if ((folder.EntityType == eEntityType.HFolder) || (folder.EntityType == eEntityType.Hypervisor))
            {
                views.Add("Hosts");
                views.Add("Datastores");
                views.Add("Datastores on Hosts");
                views.Add("vDisks");
            }
            else if ((folder.EntityType == eEntityType.XDFolder) || (folder.EntityType == eEntityType.XDSite))
            {
                if (((paXDContainer)folder).FolderType != ZalriVio.Common.Enums.XDFolderTypes.Site)
                {
                    if (!isInVirtualServerMode)
                    {
                        views.Add("Sessions");
                    }

                    views.Add("ProcessGroups");
                    if (!isInVirtualServerMode)
                    {
                        views.Add("Accounts");
                    }
                }
            }
            else if ((folder.EntityType == eEntityType.LinuxDCFolder) || (folder.EntityType == eEntityType.LinuxDC))
            {
                views.Add("Processes");
                views.Add("LogicalDisks");
            }
            else if (folder.EntityType == eEntityType.AzureConnection)
            {
                views.Add("vDisks");
            }
            else if (!(folder.EntityType is eEntityType.AWSFolder || folder.EntityType is eEntityType.AWSConnection))
            {
                if (!isInVirtualServerMode)
                {
                    views.Add("Sessions");
                }
                views.Add("Processes");
                views.Add("ProcessGroups");
                if (!isInVirtualServerMode)
                {
                    views.Add("Accounts");
                }
                views.Add("LogicalDisks");
            }


            // Each view name is then looked up in this result, so it needs an entry for every name
            // in views.
            var presets = engine.PresetsManager.GetEffectiveFolderPresets(folder);

            var presetSelectors = views
                .Select(_ => NewViewPresetSelector(_, presets[_]))
                .ToArray();
            viewsPanel.Controls.AddRange(presetSelectors);

            aggregatorSource.AddSources(
                presetSelectors.Select(_ => _.IsContentDirty));

            // Setting Checked from false to true raises CheckedChanged, which disables viewsPanel.
            // viewsPanel is therefore re-enabled only after that.
            if (engine.FolderTree.RootFolder.ID == folder.ID)
            {
                checkInherit.Visible = false;
                checkInherit.Checked = true;
                viewsPanel.Enabled = true;
            }
            else
            {
                // A non-root folder that does not override starts checked, so the handler fires
                // and loads inherited presets.
                viewsPanel.Enabled = folder.OverridePresets;
                checkInherit.Checked = !folder.OverridePresets;
            }
        }

        private ViewPresetSelector NewViewPresetSelector(string viewName, string selectedPreset)
        {
            var presetEditor = new ViewPresetSelector();
            presetEditor.Init(m_engine, viewName, selectedPreset);
            return presetEditor;
        }

        /// <summary>
        /// Runs on both user clicks and the programmatic Checked changes in Init.
        /// </summary>
        private void checkInherit_CheckedChanged(object sender, EventArgs e)
        {
            viewsPanel.Enabled = !checkInherit.Checked;
            if (checkInherit.Checked)
            {
                ResetInheritedData();
            }

            ((Source<bool>)IsContentDirty).Deliver();
            ((Source<bool>)SelectedInheritence).Deliver();
        }

        /// <summary>
        /// Does nothing unless inheriting, and nothing for the folder whose ObjectGuid is the empty
        /// Guid string. Otherwise every selector is overwritten with the effective preset for its
        /// view.
        /// </summary>
        public void ResetInheritedData()
        {
            if (checkInherit.Checked && (Folder.ObjectGuid != Guid.Empty.ToString()))
            {
                var inheritedPresets = m_engine.PresetsManager.GetEffectiveFolderPresets(Folder);
                foreach (ViewPresetSelector selector in viewsPanel.Controls)
                {
                    selector.SelectedPreset = inheritedPresets[selector.ViewName];
                }
            }
        }

        /// <summary>
        /// The override flag is always written. Per-view presets are skipped only when inheriting
        /// on the empty-GUID folder. In every other case each selector's current choice is written,
        /// including inherited values.
        /// </summary>
        public void Save(BatchFolderUpdate batchFolderUpdate)
        {
            Folder.SetOverridePreset(!checkInherit.Checked, batchFolderUpdate);
            if (checkInherit.Checked && (Folder.ObjectGuid == Guid.Empty.ToString()))
            {
                // Cannot save preset for the root folder when inheritance is true
            }
            else
            {
                foreach (ViewPresetSelector selector in viewsPanel.Controls)
                {
                    Folder.SetPreset(selector.ViewName, selector.SelectedPreset, batchFolderUpdate);
                }
            }
        }

        /// <summary>
        /// Reloads inherited values first, so selectors are marked committed with the refreshed
        /// presets.
        /// </summary>
        public void OnCommitted()
        {
            ResetInheritedData();
            foreach (ViewPresetSelector selector in viewsPanel.Controls)
            {
                selector.OnSelectedPresetComitted();
            }
        }
    }
}
