/*
 * Builds the context menus of interactive operations for selected rows, either as DotNetBar
 * ButtonItems or as WinForms ToolStripMenuItems, and opens or closes the Script Actions management
 * dialog. AddDynamicContextMenu fills a category tree from the rows' operations. GetSortedSBAs
 * then reorders the "Script Actions" category and also yields the two recommendation lists that
 * fill the recommended-actions category. Long categories are cut to ten entries plus a "More..."
 * submenu, and each category is turned into a menu item recursively. GetImageAndToolTip chooses
 * the icon and tooltip of each operation and may change its enabled flag. Clickable leaves report
 * clicks through OnMenuItemClicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using log4net;
using paConsole.UI.Operations;
using paConsole.UI.StressSettings;
using CalnoRix;
using CalnoRix.Controls.Templates;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.ScriptBasedActions.UI;
using CalnoRix.General;
using Timer = System.Threading.Timer;
using Label = System.Windows.Forms.Label;
using DevComponents.DotNetBar;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Holds one view data provider for its lifetime and at most one open management dialog at a
    /// time.
    /// </summary>
    public class CommonSBAOperations
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const long SEE_MORE_INDEX = 0;
        /// <summary>
        /// Number of entries kept directly under a long category; entries past this count go into
        /// the "More..." submenu.
        /// </summary>
        private const int MAX_ITEMS_TO_SHOW = 10;

        /// <summary>
        /// Looks up script versions by id and answers the entity questions used for sorting;
        /// created once in the constructor.
        /// </summary>
        private EngineViewDataProvider _viewDataProvider;
        /// <summary>
        /// True only while OpenSBADialog is inside its modal call, which is what lets
        /// CloseSBAManagementDialog act.
        /// </summary>
        private bool isSBADialogOpened;
        private SBAManagementDialog dlgSBAManagement;
        /// <summary>
        /// Passed unchanged to sxMessageBox.ShowYesNoMessage by ShowNotInstallMessageBox.
        /// </summary>
        public int MessageBox_Height = 137;

        public bool IsSBADialogOpened
        {
            get => isSBADialogOpened;
            set => isSBADialogOpened = value;
        }

        /// <summary>
        /// SBA Constructor
        /// </summary>
        public CommonSBAOperations()
        {
            _viewDataProvider = new EngineViewDataProvider();
        }

        /// <summary>
        /// Raised for every clickable leaf item, with the clicked menu component as argument; that
        /// component's Tag holds its InteractiveOperation.
        /// </summary>
        public event EventHandler<Component> OnMenuItemClicked;

        /// <summary>
        /// Callers read bEnabled after this call, because for a script that is not installed this
        /// method sets bEnabled itself according to the console download permission.
        /// </summary>
        public void GetImageAndToolTip(InteractiveOperation interactiveOperation, out Image image, out string toolTip)
        {
            image = null;
            toolTip = null;

            // Operations that are null, are not scripts, or whose version is missing or may not be
            // used fall through to the generic image with a null tooltip.
            if (interactiveOperation != null && interactiveOperation.IsSBA)
            {
                var actionId = interactiveOperation.oOperationId.ToString();
                var sbaVersion = _viewDataProvider.GetSBAVersionById(actionId);
                if (sbaVersion != null && sbaVersion.MayBeUsed)
                {
                    var sbaDescriptor = sbaVersion.SBADescriptor;
                    // A script counts as available when its descriptor is shared or the version is
                    // downloaded; only an unavailable script with a descriptor gets the
                    // not-installed image.
                    var isSBAIsSharedOrDowloaded = sbaDescriptor?.eStatus == SBAStatus.Shared || sbaVersion.IsDownloaded;
                    if (sbaDescriptor != null && !isSBAIsSharedOrDowloaded)
                    {
                        image = ucVirtualExpertLink.ActionNotInstallRuleImageSmall;
                        // The item stays clickable only if the console may download, so that a
                        // click can start the download flow.
                        if (CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.CanBeDownloadByConsole())
                        {
                            toolTip = "This script must be downloaded and installed before you can run it.";
                            interactiveOperation.bEnabled = true;
                        }
                        else
                        {
                            toolTip = "This script must be downloaded and installed before you can run it. \r\n You don't have the permission to download and share Script Actions.";
                            interactiveOperation.bEnabled = false;
                        }
                        // Returning here skips the generic image, so the not-installed image is
                        // kept.
                        return;
                    }

                    // Reached only for available scripts, where a disabled operation means the
                    // user lacks run permission.
                    if (!(interactiveOperation.bEnabled))
                    {
                        image = ucVirtualExpertLink.ActionUnauthorizedRuleImage;
                        toolTip = "You don't have the necessary permission to run this script.";
                        return;
                    }
                }
            }

            // Fallback image for every case that did not return above; the tooltip stays null.
            image = OperationTreeBuilter.GetImageByInteractiveOperation(interactiveOperation);
        }

        /// <summary>
        /// Blocks until the dialog closes; args is turned into a string and passed, with sbaId, to
        /// the dialog's Init.
        /// </summary>
        public void OpenSBADialog(object args, string sbaId = null)
        {
            try
            {
                // Set before the dialog exists so that a close request arriving while it is shown
                // is honoured.
                IsSBADialogOpened = true;
                // The using block disposes the dialog when ShowDialog returns, but the field keeps
                // pointing at it until CloseSBAManagementDialog clears it.
                using (dlgSBAManagement = new SBAManagementDialog())
                {
                    dlgSBAManagement.Init(Convert.ToString(args), sbaId);
                    dlgSBAManagement.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during open SBA dialog.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                // Reset in finally, so an exception from Init or ShowDialog still leaves the flag
                // false after it is logged.
                IsSBADialogOpened = false;
            }
        }

        /// <summary>
        /// Does nothing unless the dialog is currently shown by OpenSBADialog; closing it makes
        /// that ShowDialog call return.
        /// </summary>
        public void CloseSBAManagementDialog()
        {
            if (IsSBADialogOpened && dlgSBAManagement != null)
            {
                dlgSBAManagement.Close();
                IsSBADialogOpened = false;
                dlgSBAManagement = null;
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes; any other result counts as a refusal.
        /// </summary>
        public bool ShowNotInstallMessageBox(string actionName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"{actionName} script is not installed in your organization.");
            sb.AppendLine("Do you want to download and install this script, and then run it as suggested by the Virtual Expert?");

            return sxMessageBox.ShowYesNoMessage(sb.ToString(), "Script Actions", eDefaultButton.Yes, eMessageIcon.Information, true, MessageBox_Height, false) == DialogResult.Yes;
        }

        /// <summary>
        /// Returns an empty list when there are no selected rows; otherwise one top-level item for
        /// each category that has something to show.
        /// </summary>
        public List<Component> AddDynamicContextMenu(paSelectedRowCollection selectedRows, bool isButtonItem, eEntityType recordEntityType = eEntityType.None, List<SuggestedDrillDownEventArgs> potentialActions = null)
        {
            List<Component> list = new List<Component>();
            if (selectedRows != null && selectedRows.Count > 0)
            {
                var tree = new CategoryTree<InteractiveOperation>(new OperationTreeBuilter());
                // Operations from all selected rows are grouped into category nodes by
                // OperationTreeBuilter.
                tree.Fill(selectedRows.GetInteractiveOperations());
                // Without a "Script Actions" category both recommendation lists stay null, and the
                // recommended category then keeps only the nodes it already had.
                var category = tree.Nodes.FirstOrDefault(n => n.Caption.CompareTo("Script Actions") == 0);
                SortedList<int, CategoryNode<InteractiveOperation>> sbaRecommendations = null;
                SortedList<int, CategoryNode<InteractiveOperation>> sbaCommRecommendations = null;

                // Must run before the loop, since the recommended category is filled from the
                // lists this call produces; it also rewrites the Script Actions category in place.
                if (category != null)
                {
                    GetSortedSBAs(category, recordEntityType, out sbaRecommendations, out sbaCommRecommendations, potentialActions);
                }

                // Node objects moved into the recommended category stay in the Script Actions
                // category as well, so one script can appear under both.
                foreach (CategoryNode<InteractiveOperation> cat in tree.Nodes)
                {
                    List<CategoryNode<InteractiveOperation>> seeMoreList = new List<CategoryNode<InteractiveOperation>>();
                    bool hasChildNodes = true;
                    bool hasMoreNodes = false;

                    bool isSbaRecommendationCategory = cat.Caption.CompareTo(InstructionCollection.RecommendedActionsCategory) == 0;
                    if (isSbaRecommendationCategory)
                    {
                        // A recommended category that is still empty after this is left out of the
                        // menu.
                        hasChildNodes = SetSbaRecommendationItems(cat, sbaRecommendations, sbaCommRecommendations);
                        // Only the recommended category and the "Script Actions" category are ever
                        // cut; every other category shows all its nodes.
                        hasMoreNodes = cat.Nodes.Count > MAX_ITEMS_TO_SHOW;
                    }
                    else
                    {
                        hasMoreNodes = cat.Caption.CompareTo("Script Actions") == 0 && cat.Nodes.Count > MAX_ITEMS_TO_SHOW;
                    }

                    if (hasChildNodes)
                    {

                        if (hasMoreNodes)
                        {
                            // Example: with 14 nodes, nodes 11 to 14 go to the "More..." list and
                            // the first 10 stay in the category.
                            seeMoreList = cat.Nodes.Skip(MAX_ITEMS_TO_SHOW).ToList();
                            List<CategoryNode<InteractiveOperation>> newNodeList = cat.Nodes.Take(MAX_ITEMS_TO_SHOW).ToList();
                            cat.Nodes.Clear();
                            cat.Nodes.AddMany(newNodeList);
                        }

                        // The item is built after truncation, so only the kept nodes become direct
                        // children.
                        var item = GenerateItem(cat, isButtonItem, isSbaRecommendationCategory);
                        if (hasMoreNodes)
                        {
                            // The "More..." entry is appended after the kept children, so it
                            // appears last.
                            AddSeeMoreItem(item, isButtonItem, seeMoreList);
                        }
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The component was built by GenerateItem with the same isButtonItem value, so the cast
        /// matches the type of the new item.
        /// </summary>
        private void AddSeeMoreItem(Component component, bool isButtonItem, List<CategoryNode<InteractiveOperation>> seeMoreList)
        {
            if (isButtonItem)
            {
                AddSeeMoreToButtonItem(component as ButtonItem, seeMoreList);
            }
            else
            {
                AddSeeMoreToToolStripContainerItem(component as ToolStripMenuItem, seeMoreList);
            }
        }

        /// <summary>
        /// Entries under "More..." are built flat from each node's own operation, without recursing
        /// into child nodes.
        /// </summary>
        private void AddSeeMoreToToolStripContainerItem(ToolStripMenuItem parent, List<CategoryNode<InteractiveOperation>> seeMoreList)
        {
            if (parent == null)
            {
                return;
            }

            var seeMoreItem = new ToolStripMenuItem
            {
                Name = "more",
                Size = new Size(153, 22),
                Text = "More...",
                Visible = true
            };

            // Each entry gets an image, a tooltip, its operation as Tag and the shared click
            // handler, like a leaf built by AddItemToToolStripContainerItem.
            foreach (var menu in seeMoreList)
            {
                var mi = new ToolStripMenuItem
                {
                    Name = "menuItem_" + menu.Caption,
                    Size = new Size(153, 22),
                    Text = menu.Caption,
                    Visible = true,
                };
                // Called before reading bEnabled, because this call can change it.
                GetImageAndToolTip(menu.Data, out var menuImage, out var tooltip);
                mi.Image = menuImage;
                mi.ToolTipText = tooltip;
                mi.Tag = menu.Data;
                mi.Click += OnContextItemClick;
                mi.Enabled = menu.Data.bEnabled;

                seeMoreItem.DropDownItems.Add(mi);
            }

            if (parent.DropDownItems != null)
            {
                parent.DropDownItems.Add(seeMoreItem);
            }
        }

        /// <summary>
        /// Same as the ToolStrip variant, but builds DotNetBar ButtonItems and adds them to
        /// SubItems.
        /// </summary>
        private void AddSeeMoreToButtonItem(ButtonItem parent, List<CategoryNode<InteractiveOperation>> seeMoreList)
        {
            if (parent == null)
            {
                return;
            }

            var seeMoreItem = new ButtonItem
            {
                Name = "more",
                Size = new Size(153, 22),
                Text = "More...",
                Visible = true
            };

            foreach (var menu in seeMoreList)
            {
                var mi = new ButtonItem
                {
                    Name = "menuItem_" + menu.Caption,
                    Size = new Size(153, 22),
                    Text = menu.Caption,
                    Visible = true,
                    CanCustomize = false
                };
                GetImageAndToolTip(menu.Data, out var menuImage, out var tooltip);
                mi.Image = menuImage;
                mi.Tooltip = tooltip;
                mi.Tag = menu.Data;
                mi.Click += OnContextItemClick;
                mi.Enabled = menu.Data.bEnabled;

                seeMoreItem.SubItems.Add(mi);
            }

            if (parent.SubItems != null)
            {
                parent.SubItems.Add(seeMoreItem);
            }
        }

        /// <summary>
        /// Picks the DotNetBar or the WinForms builder; both return a new item for the category and
        /// its subtree.
        /// </summary>
        private Component GenerateItem(CategoryNode<InteractiveOperation> cat, bool isButtonItem, bool isSbaRecommendationItem)
        {
            Component item;
            if (isButtonItem)
            {
                item = AddItemToContextMenu(cat, isSbaRecommendationItem);
            }
            else
            {
                item = AddItemToToolStripContainerItem(cat, isSbaRecommendationItem);
            }

            return item;
        }

        /// <summary>
        /// A node with an operation becomes a clickable leaf; a node without one, or the
        /// recommended category itself, becomes a submenu built recursively.
        /// </summary>
        private ToolStripMenuItem AddItemToToolStripContainerItem(CategoryNode<InteractiveOperation> cat, bool isSbaRecommendationItem = false)
        {
            var item = new ToolStripMenuItem
            {
                Name = $"menuItem_{cat.Caption}",
                Size = new Size(153, 22),
                Text = cat.Caption,
                Visible = true,
            };

            // The recommended flag forces submenu handling even when the node carries an
            // operation.
            if (cat.Data != null && !isSbaRecommendationItem)
            {
                GetImageAndToolTip(cat.Data, out var menuImage, out var tooltip);
                item.Image = menuImage;
                item.ToolTipText = tooltip;
                item.Tag = cat.Data;
                item.Click += OnContextItemClick;
                item.Enabled = cat.Data.bEnabled;
            }
            else
            {
                // Group items get no Tag and no click handler, so clicking them never raises
                // OnMenuItemClicked.
                item.Image = OperationTreeBuilter.GetImage(cat);
                if (cat.Nodes.Count > 0)
                {
                    var anyEnabled = false;
                    foreach (var card in cat.Nodes)
                    {
                        // Children are built with the flag at its default of false, so recommended
                        // scripts under the category become normal clickable leaves.
                        var mi = AddItemToToolStripContainerItem(card);
                        if (mi != null)
                        {
                            item.DropDownItems.Add(mi);
                            if (mi.Enabled)
                            {
                                anyEnabled = true;
                            }
                        }
                    }

                    // When no child is enabled the group is only greyed by colour; it stays
                    // enabled so its submenu can still open. A group without children is not
                    // greyed.
                    if (!anyEnabled)
                    {
                        item.ForeColor = System.Drawing.Color.FromArgb(170, 170, 170);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Mirrors AddItemToToolStripContainerItem for DotNetBar ButtonItems, with SubItems in
        /// place of DropDownItems and Tooltip in place of ToolTipText.
        /// </summary>
        private ButtonItem AddItemToContextMenu(CategoryNode<InteractiveOperation> cat, bool isSbaRecommendationItem = false)
        {
            var item = new ButtonItem
            {
                Name = $"menuItem_{cat.Caption}",
                Size = new Size(153, 22),
                Text = cat.Caption,
                Visible = true,
                CanCustomize = false
            };

            if (cat.Data != null && !isSbaRecommendationItem)
            {
                GetImageAndToolTip(cat.Data, out var menuImage, out var tooltip);
                item.Image = menuImage;
                item.Tooltip = tooltip;
                item.Tag = cat.Data;
                item.Click += OnContextItemClick;
                item.Enabled = cat.Data.bEnabled;
            }
            else
            {
                item.Image = OperationTreeBuilter.GetImage(cat);
                if (cat.Nodes.Count > 0)
                {
                    var anyEnabled = false;
                    foreach (var card in cat.Nodes)
                    {
                        var mi = AddItemToContextMenu(card);
                        if (mi != null)
                        {
                            item.SubItems.Add(mi);
                            if (mi.Enabled)
                            {
                                anyEnabled = true;
                            }
                        }
                    }

                    if (!anyEnabled)
                    {
                        item.ForeColor = System.Drawing.Color.FromArgb(170, 170, 170);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Forwards the clicked item itself rather than its operation; handlers read the operation
        /// from its Tag.
        /// </summary>
        private void OnContextItemClick(object sender, EventArgs e)
        {
            OnMenuItemClicked?.Invoke(this, sender as Component);
        }
        
        // By default all recommended actions are added to context menu
        // Result: generated true/false. True - sba items were added, false - otherwise.
        private bool SetSbaRecommendationItems(CategoryNode<InteractiveOperation> cat, SortedList<int, CategoryNode<InteractiveOperation>> sbaRecommendations, SortedList<int, CategoryNode<InteractiveOperation>> sbaCommRecommendations)
        {
            // Downloaded recommendations are appended before the ones not yet downloaded, after
            // any nodes the category already had.
            if (sbaRecommendations != null)
            {
                cat.Nodes.AddMany(sbaRecommendations.Values);
            }
            if (sbaCommRecommendations != null)
            {
                cat.Nodes.AddMany(sbaCommRecommendations.Values); 
            }
            if (cat.Nodes.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the node's children as six ordered groups: recommended, same entity, other
        /// allowed entity for downloaded scripts, then the same three for scripts not yet
        /// downloaded.
        /// </summary>
        public void GetSortedSBAs(CategoryNode<InteractiveOperation> node, eEntityType recordEntityType, out SortedList<int, CategoryNode<InteractiveOperation>> sbaRecommendations, out SortedList<int, CategoryNode<InteractiveOperation>> sbaCommRecommendations, List<SuggestedDrillDownEventArgs> potentialActions = null)
        {
            IEnumerable<string> potentialSBAs = null;
            if (potentialActions != null)
            {
                // Scripts whose id is named by a suggested drill-down are recommendations
                // regardless of entity.
                potentialSBAs = potentialActions.Select(x => x.To.SBAId);
            }
            // Every list is keyed by the shared download count; ordering and handling of equal
            // counts come from the comparer passed to each list.
            sbaRecommendations = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            var sbaThisEntity = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            var sbaOtherEntity = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            sbaCommRecommendations = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            var sbaThisEntityComm = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            var sbaOtherEntityComm = new SortedList<int, CategoryNode<InteractiveOperation>>(new DuplicateKeyDescComparer<int>());
            // The record's entity type is turned into the associated type that is compared with
            // each script's base entity and allowed entities.
            var associatedType = ZalriVioSchema.EntityTypeToAssociatedEntityType(recordEntityType);
            
            foreach (var wrapper in node.Nodes)
            {
                if (wrapper.Data != null)
                {
                    var item = wrapper.Data;
                    if (item.IsSBA)
                    {
                        var actionId = item.oOperationId.ToString();
                        var sbaVersion = _viewDataProvider.GetSBAVersionById(actionId);
                        if (sbaVersion != null && sbaVersion.MayBeUsed)
                        {
                            var isSBANotDownloaded = !sbaVersion.IsDownloaded;
                            // Scripts without a share descriptor get a key of 0.
                            var sharedDownloadCount = sbaVersion.SBADescriptor?.ShareDescriptor != null ? sbaVersion.SBADescriptor.ShareDescriptor.DownloadCount : 0;
                            // Example: ids A (downloaded) and B (not downloaded) are suggested,
                            // and C is downloaded with a matching base entity; the final order is
                            // A, C, B.
                            if (potentialSBAs != null && potentialSBAs.Contains(actionId))
                            {
                                if (isSBANotDownloaded)
                                {
                                    sbaCommRecommendations.Add(sharedDownloadCount, wrapper);
                                }
                                else
                                {
                                    sbaRecommendations.Add(sharedDownloadCount, wrapper);
                                }
                            }
                            else
                            {
                                // A script for which GetAllowedEntities returns false, or whose
                                // entities match neither test below, is dropped from the category.
                                if (_viewDataProvider.GetAllowedEntities(sbaVersion.SBADescriptor, out var allEntities, out var baseEntity))
                                {
                                    // An exact base-entity match outranks scripts that are only
                                    // allowed on, or invocable from, the record's entity.
                                    if (baseEntity == associatedType)
                                    {
                                        var sbaList = isSBANotDownloaded ? sbaThisEntityComm : sbaThisEntity;
                                        sbaList.Add(sharedDownloadCount, wrapper);
                                    }
                                    else if (allEntities.Contains(associatedType) || _viewDataProvider.CheckIfEntityCanInvoke(associatedType, baseEntity))
                                    {
                                        // Not-downloaded scripts go to the separate lists that are
                                        // placed after all downloaded ones.
                                        var sbaList = isSBANotDownloaded ? sbaOtherEntityComm : sbaOtherEntity;
                                        sbaList.Add(sharedDownloadCount, wrapper);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Children that are not usable scripts are removed here, because only the six lists
            // are added back.
            node.Nodes.Clear();
            node.Nodes.AddMany(sbaRecommendations.Values);
            node.Nodes.AddMany(sbaThisEntity.Values);
            node.Nodes.AddMany(sbaOtherEntity.Values);
            node.Nodes.AddMany(sbaCommRecommendations.Values);
            node.Nodes.AddMany(sbaThisEntityComm.Values);
            node.Nodes.AddMany(sbaOtherEntityComm.Values);
        }
    }
}
