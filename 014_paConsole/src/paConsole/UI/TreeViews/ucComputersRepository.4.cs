/*
 * Searches the repository folder tree for nodes whose text contains the filter text, highlights
 * the matches and steps through them, and works out which toolbar and context-menu operations
 * apply to the current selection. HighlightNext fills nodesByIndex with 1-based keys in
 * depth-first order, underlines the matches' ancestor folders and selects every match. The Next
 * and Previous handlers then move nodeCounter through those keys, recolouring nodes and updating
 * the counter label and arrow images. For operations, JP and PP must be filled by the two Init
 * methods before FilterIntersectDataOperations runs. That method intersects the JP lists of every
 * selected root and node type, then subtracts the permission, state and type based exclusions
 * gathered in removedObjects. It also reconnects or disconnects hypervisor connections when a
 * folder's view permission is restored, and mirrors a list of machine records into the tree
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.UI;
using CalnoRix.General;
using log4net;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;

namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// repository tree view
    /// </summary>
    public partial class ucComputersRepository : UserControl
    {
        /// <summary>
        /// Runs a fresh search: undoes the previous result's styling, collects every matching node,
        /// underlines their ancestor folders and selects all matches at once. Stepping with the
        /// arrow buttons starts from here, with nodeCounter at 0 meaning no single match is current
        /// yet.
        /// </summary>
        private void HighlightNext()
        {
            // Reset before the search so the first Next click takes the all-matches path and lands
            // on key 1.
            nodeCounter = 0;
            foldersTree.SelectedNodes.Clear();
            // Must run before the new search fills nodesByIndex, because it reads the old matches
            // to know which nodes and ancestors to restore.
            ClearFilterList();
            label1.Text = string.Empty;
            // Only the first top-level node and its descendants are searched; any later top-level
            // nodes are not visited.
            TreeNode node = foldersTree.Nodes[0];

            // Appends every match under the chosen node to nodesByIndex; numbering starts at 1
            // because ClearFilterList has just emptied the dictionary.
            FindNextNodes(node);

            // With nodeCounter at 0 this shows Next enabled and Previous disabled when there are
            // matches, or both disabled when there are none.
            HandelButtonStats();

            // No match: the label shows 0 and no ancestors are styled or selected.
            if (nodesByIndex == null || nodesByIndex.Count == 0)
            {
                label1.Text = "0";
                return;
            }

            // Collects the direct parent of each match; ancestors further up are reached by the
            // recursion in StyleAllFolderParents. A parent holding several matches appears several
            // times, which only restyles the same chain again.
            List<TreeNode> parents = new List<TreeNode>();
            foreach (TreeNode tn in nodesByIndex.Values)
            {
                // A top-level match has no parent to underline.
                if (tn.Parent == null)
                    continue;

                // Matches sitting directly under the organization's node add nothing, since that
                // node is never underlined anyway.
                if (tn.Parent.Text.Equals(engine.CurrentOrganization.OrganizationName))
                    continue;

                parents.Add(tn.Parent);
            }

            HandleTreeStyle(parents);

            // All matches are selected together here; the Next and Previous handlers later replace
            // this with a single selected match.
            foldersTree.SelectedNodes.AddRange(nodesByIndex.Values);
            // Shows the plain count, for example 4; after the first step it becomes 1/4.
            label1.Text = string.Format("{0}", nodesByIndex.Count);
        }

        /// <summary>
        /// Style the tree nodes according to the filter.
        /// </summary>
        /// <param name="parents">List of nodes that should be changed</param>
        private void HandleTreeStyle(List<TreeNode> parents)
        {
            // Example: matches under Org > A > B and Org > A > C give parents B and C; A is
            // underlined by both walks, B and C once each.
            foreach (var parent in parents)
            {
                //******Style every node from root folder to the closest parent that current node***********
                StyleAllFolderParents(parent);
            }
        }

        /// <summary>
        /// Change style to index parent folders
        /// </summary>
        /// <param name="currTreeNode"></param>
        private void StyleAllFolderParents(TreeNode currTreeNode)
        {
            if (currTreeNode == null)
            {
                return; //root Node
            }

            // Recurses to the top first, so styling is applied from the root downwards as the
            // calls return. Example: for B under Org > A > B, the calls reach the null above Org,
            // then skip Org by its name, underline A, and finally underline B.
            StyleAllFolderParents(currTreeNode.Parent); // ******Re-cursive to next parent********

            //change style only to ancestors folders 
            if (currTreeNode != null && !currTreeNode.Text.Equals(engine.CurrentOrganization.OrganizationName))
            {
                // Each styled node gets its own new 8.25-point underlined Font object; the matched
                // node itself is never passed in, only its parent chain.
                currTreeNode.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline,
                                 System.Drawing.GraphicsUnit.Point);
            }
        }

        /// <summary>
        /// Set style to default
        /// </summary>
        private void ClearFilterList()
        {
            // Nothing to restore before the first search.
            if (nodesByIndex == null)
            {
                return;
            }

            DefaultStyleToFilterdNodes(nodesByIndex);
            // Emptied in place rather than replaced, so FindNextNodes keeps adding to the same
            // dictionary and its key numbering restarts at 1.
            nodesByIndex.Clear();

        }

        /// <summary>
        /// Style node back to default
        /// </summary>
        /// <param name="dHighLights"></param>
        private void DefaultStyleToFilterdNodes(Dictionary<int, TreeNode> dHighLights)
        {
            // Clears the highlight colour set by the step handlers, then resets the node itself
            // and its whole ancestor chain.
            foreach (var node in dHighLights.Values)
            {
                node.BackColor = Color.Transparent;
                DefaultStyleToFolderAncestors(node);
            }
        }

        /// <summary>
        /// Style node and his ancestors back to default
        /// </summary>
        /// <param name="currTreeNode"></param>
        private void DefaultStyleToFolderAncestors(TreeNode currTreeNode)
        {
            if (currTreeNode == null)
            {
                return; //root Node
            }

            // Walks to the root first, then resets on the way back down, mirroring
            // StyleAllFolderParents.
            DefaultStyleToFolderAncestors(currTreeNode.Parent);

            // Only nodes that were given an explicit font are reset; nodes whose NodeFont is still
            // null keep inheriting the tree's font.
            if (currTreeNode == null || currTreeNode.NodeFont == null)
            {
                return;
            }

            // Regular style at the same size replaces the underline set by StyleAllFolderParents,
            // so ancestors shared by several matches lose it once their first match is processed.
            currTreeNode.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            currTreeNode.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Depth-first, pre-order search: a node is tested before its children, so keys follow the
        /// order in which nodes appear from top to bottom in a fully expanded tree.
        /// </summary>
        private void FindNextNodes(TreeNode curr)
        {
            // Case-insensitive substring test done by lowering both sides; an empty search text
            // would match every node, which the Return handler avoids by requiring text.
            if (curr.Text.ToLower().Contains(searchTextBox.Text.ToLower()))
            {
                // Keys run 1, 2, 3 and so on with no gaps because each is the current count plus
                // one; the step handlers rely on this to index matches directly by nodeCounter.
                int nextKey = nodesByIndex.Count + 1;
                nodesByIndex.Add(nextKey, curr);
            }

            foreach (TreeNode node in curr.Nodes)
                FindNextNodes(node);
        }

        /// <summary>
        /// Change button image according to the index and the filter nodes count.
        ///     RP - index of the current node.
        /// </summary>
        private void HandelButtonStats()
        {
            // No matching nodes for filter and disable the buttons.
            if (nodesByIndex.Count == 0)
            {
                 // Only the arrow images change here; the click handlers do their own bounds
                 // checks and ignore clicks past either end.
                 BE.Image = paConsole.UI.Properties.Resources.btnDownDisabled;
                 VE.Image = paConsole.UI.Properties.Resources.btnUpDisabled;

                return;
            }

            // Set next button and disable previous button only on the first node.
            if (nodeCounter <= 1)
            {
                // Worked example with three matches: nodeCounter 0 or 1 gives Next enabled and
                // Previous disabled, 2 enables both, and 3 falls through to the last case with
                // Previous enabled and Next disabled.
                BE.Image = paConsole.UI.Properties.Resources.btnDownEnabled;
                VE.Image = paConsole.UI.Properties.Resources.btnUpDisabled;
                return;
            }

            // Enable both buttons on a middle node.
            if ((nodeCounter > 1) && (nodeCounter < nodesByIndex.Count))
            {
                VE.Image = paConsole.UI.Properties.Resources.btnUpEnabled;
                BE.Image = paConsole.UI.Properties.Resources.btnDownEnabled;
                return;
            }

            // Last node: enable previous button and disable next button.
            VE.Image = paConsole.UI.Properties.Resources.btnUpEnabled;
            BE.Image = paConsole.UI.Properties.Resources.btnDownDisabled;
        }

        /// <summary>
        /// Highlight next matched node.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleButtonNextClick(object sender, EventArgs e)
        {
            // Nothing to step through until a search has found matches.
            if (nodesByIndex.Count == 0)
            {
                return;
            }

            // Stops at the last match; for example with 3 matches and nodeCounter already 3 the
            // click is ignored.
            if ((nodeCounter + 1) > nodesByIndex.Count)
            {               
                return;
            }

            // Only the new current match stays selected after the step.
            foldersTree.SelectedNodes.Clear();

            // First step after a search: every match gets the light colour, so the whole result
            // set stays visible while one match carries the accent.
            if (nodeCounter == 0)
            {
                foreach (var node in nodesByIndex.Values)
                {
                    node.BackColor = lightBlueColor;
                }
            }
            else if (nodeCounter > 0 && nodesByIndex.ContainsKey(nodeCounter))
            {
                // Later steps demote only the previous current match back to the light colour.
                nodesByIndex[nodeCounter].BackColor = lightBlueColor;
            }

            // Advance, then accent the new current match; the bounds check above guarantees the
            // new key exists.
            nodeCounter++;
            nodesByIndex[nodeCounter].BackColor = accentBlueColor;

            foldersTree.SelectedNodes.Add(nodesByIndex[nodeCounter]);
            // Scrolls and expands parents as needed so the match is on screen, then expands the
            // match itself to show its children.
            nodesByIndex[nodeCounter].EnsureVisible();

            if (!nodesByIndex[nodeCounter].IsExpanded)
            {
                nodesByIndex[nodeCounter].Expand();
            }

            // Shows position and total, for example 2/5.
            label1.Text = string.Format("{0}/{1}", nodeCounter, nodesByIndex.Count);

            HandelButtonStats();
        }

        /// <summary>
        /// Highlight previous matched node.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleButtonPrevClick(object sender, EventArgs e)
        {
            if (nodesByIndex.Count == 0)
            {
                return;
            }

            // Stops at the first match: with nodeCounter 1 there is nothing before it.
            if ((nodeCounter - 1) == 0)
            {
                return;
            }

            foldersTree.SelectedNodes.Clear();

            // With nodeCounter 0 no step has been taken yet, so there is no current key to move
            // back from.
            if (!nodesByIndex.ContainsKey(nodeCounter))
            {
                return;
            }

            // Mirror of the Next step: demote the current match, move back one key, accent it.
            // Unlike Next, the match is not expanded.
            nodesByIndex[nodeCounter].BackColor = lightBlueColor;
            nodeCounter--;
            nodesByIndex[nodeCounter].BackColor = accentBlueColor;

            foldersTree.SelectedNodes.Add(nodesByIndex[nodeCounter]);
            nodesByIndex[nodeCounter].EnsureVisible();

            label1.Text = string.Format("{0}/{1}", nodeCounter, nodesByIndex.Count);

            HandelButtonStats();
        }

        /// <summary>
        /// Handle key event for the text box contains the filter text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFilterPerformed(object sender, KeyEventArgs e)
        {
            // Any key press leaves watermark mode so the typed text is treated as real input.
            if (searchTextBox.WaterMarkMode)
                searchTextBox.WaterMarkMode = false;

            // The search runs only on Return and only with non-empty text, which keeps
            // FindNextNodes from matching every node.
            if (e.KeyCode == Keys.Return && !String.IsNullOrEmpty(searchTextBox.Text))
            {
                HighlightNext();
                // JW is set before being passed to HN, so its value persists after the search.
                JW = true;
                HN(JW);
            }
        }

        /// <summary>
        /// Hendle focus lost evet for text box contains the filter text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_FocusLost(object sender, EventArgs e)
        {
            // Acts only when the box is left empty; a box still holding text keeps its current
            // matches.
            if (String.IsNullOrEmpty(searchTextBox.Text))
            {
                HN(false);
                KN();
            }
        }

        /// <summary>
        /// Handle state change for hypervisor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecordViewPermissionStateChanged(paFolderTree sender, HypervisorViewPermissionRestoredEventArgs e)
        {
            // Without a recorded last state there is nothing to restore.
            if (sender.HypervisorsLastState == null)
                return;

            // Only folder records are handled; any other child type, or a folder with no children,
            // ends here.
            paFolderRecord changedfolder = e.Child as paFolderRecord;

            if (changedfolder == null || changedfolder.Children == null || changedfolder.Children.Count == 0)
                return;

            // Each child's key is looked up in the recorded state; children with no recorded entry
            // are left untouched. Example: recorded {k1: true, k2: false} with Connectivity true
            // connects k1 and disconnects k2; with Connectivity false both are disconnected.
            foreach (var connection in changedfolder.Children)
            {
                if (sender.HypervisorsLastState.ContainsKey(connection.Key))
                {
                    if (sender.HypervisorsLastState[connection.Key] && e.Connectivity)
                    {
                        HI.Connect(connection.Value);
                    }
                    else
                    {
                        HI.Disconnect(connection.Value);
                    }
                }
            }
        }

        /// <summary>
        /// change selection of current grid to specified computers
        /// <param name="_deployments">Deployment list to select.</param>
        /// <param name="bSelect">Select / UnSelect the deployment.</param>
        /// </summary>
        private void _SelectionChanged(List<paMachineRecord> _deployments, bool bSelect)
        {
            // Write to trace information.
            FunctionTrace.Enter();

            // Safe operation...
            try
            {
                // Records without a node in the tree are skipped; a node is added only if not yet
                // selected and removed only if currently selected, so repeated records cause no
                // duplicates.
                foreach (paMachineRecord _repositoryMachine in _deployments)
                {
                    // find the svr member in the grid
                    TreeNode node = foldersTree.GetNode(_repositoryMachine);

                    // was it found?
                    if (node != null)
                    {
                        // make known that we are internal changing the list
                        T = true;

                        if ((bSelect == true) && (node.IsSelected == false))
                        {
                            foldersTree.SelectedNodes.Add(node);
                        }
                        else if ((bSelect == false) && (node.IsSelected == true))
                        {
                            foldersTree.SelectedNodes.Remove(node);
                        }
                    }
                }

                // Scrolling happens only when the result is exactly one selected node; with
                // several there is no single node to bring into view.
                if (bSelect && foldersTree.SelectedNodes.Count == 1)
                {
                    TreeNode selected = foldersTree.SelectedNodes.First();
                    selected.EnsureVisible();
                }
            }
            catch (Exception generalEx)
            {
                // A failure is logged as a warning and not rethrown; records handled before it
                // keep their selection changes and the rest are not processed.
                sxTrace.WriteEvent(TraceEventType.Warning, "Navigation Grid", 0, "An error occurred while changing selection.\r\n{0}", sxDebug.GetRecursiveException(generalEx));
            }
            finally
            {
                // reset flag
                H = false;

                // Write exit to trace information.
                FunctionTrace.Exit();
            }
        }

        #region Folders Operations Dictionary


        /// <summary>
        /// Initiate actions on computer and folders according to type.
        /// </summary>
        private void InitFilterDataActions()
        {
            // PP maps permission keys to the operations stripped when that permission is denied,
            // read by PerformFilterToRemoveActionList and HandleVolatileHypervisor. The lists are
            // List<object> because they mix toolbar and context-menu enum values; boxed enums
            // compare by value, so Except and Intersect still match them.
            PP = new Dictionary<string, List<object>>();

            List<object> allActionList = new List<object> { eToolBarHomeOperations.Rename,
                                                            eToolBarHomeOperations.AddFolder,
                                                            eToolBarHomeOperations.AddHypervisorConnection,
                                                            ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                            eToolBarHomeOperations.Delete,
                                                            eToolBarHomeOperations.MoveItem };
            PP[AllowManageHypervisorsKey] = allActionList;

            List<object> allFolderstList = new List<object> { eToolBarHomeOperations.AddFolder,
                                                            eToolBarHomeOperations.AddHypervisorConnection,
                                                            eToolBarHomeOperations.MoveItem,
                                                            eToolBarHomeOperations.Rename,
                                                            eToolBarHomeOperations.Delete };
            // Applied when a hypervisor folder is selected and the policy denies managing
            // hypervisors.
            PP[AllowManageHypervisorFolderKey] = allFolderstList;

            List<object> allXDSiteList = new List<object> { eToolBarHomeOperations.AddXDSiteConnection,
                                                        ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                        eToolBarHomeOperations.Delete};

            PP[AllowManageXDSitesKey] = allXDSiteList;


            List<object> allCloudConnectionList = new List<object> { eToolBarHomeOperations.AddCloudConnection,
                                                        ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                        eToolBarHomeOperations.Delete
                                                        };

            PP[AllowManageCloudsKey] = allCloudConnectionList;

           
            List<object> allXDFolderList = new List<object> { eToolBarHomeOperations.AddFolder,
                                                        eToolBarHomeOperations.AddXDSiteConnection,
                                                        eToolBarHomeOperations.MoveItem,
                                                        eToolBarHomeOperations.Rename,
                                                        eToolBarHomeOperations.Delete};

            PP[AllowManageXDFolderKey] = allXDFolderList;

            List<object> allNsFolderList = new List<object> { eToolBarHomeOperations.AddFolder,
                                                               eToolBarHomeOperations.AddNetScalerConnection,
                                                               eToolBarHomeOperations.MoveItem,
                                                               eToolBarHomeOperations.Rename,
                                                               eToolBarHomeOperations.Delete};
            PP[AllowManageNetScalerFolderKey] = allNsFolderList;

            List<object> allNsList = new List<object> { eToolBarHomeOperations.AddNetScalerConnection,
                                                        ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                        eToolBarHomeOperations.Rename,
                                                        eToolBarHomeOperations.AddFolder,
                                                        eToolBarHomeOperations.Delete,
                                                        eToolBarHomeOperations.MoveItem};
            PP[AllowManageNetScalersKey] = allNsList;

            // Stripped whenever any selected hypervisor connection reports IsVolatile, whatever
            // the permissions.
            List<object> allHypervisorVolatileList = new List<object> { eToolBarHomeOperations.Rename,
                                                        ucComputersRepository.ContextMenuOps.AutoConnect,
                                                        eToolBarHomeOperations.Delete,
                                                        eToolBarHomeOperations.Connect ,
                                                        eToolBarHomeOperations.Disconnect,
                                                        eToolBarHomeOperations.MoveItem };
            PP[AllowVolatileHypervisorKey] = allHypervisorVolatileList;

            List<object> allLinuxDCConnectionList = new List<object> { eToolBarHomeOperations.Focus,
                                                              eToolBarHomeOperations.Connect,
                                                              eToolBarHomeOperations.Disconnect,
                                                              ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddLinuxDC,
                                                              eToolBarHomeOperations.AgentProperties };
            JP[RootLinuxDCConnectionKey] = allLinuxDCConnectionList;
        }

        /// <summary>
        /// Init filter Collection
        /// </summary>
        private void InitFilterDataOperations()
        {
            // JP maps each node kind to the full list of operations it offers. Keys are
            // eEntityType names, which must match entityType.Key.ToString() in
            // HandleSpecificEntityAndRootFolder, or the root keys used for the special root
            // folders.
            JP = new Dictionary<string, List<object>>();

            // Add folder ops
            List<object> allFolderList = new List<object> {     eToolBarHomeOperations.Focus,
                                                               eToolBarHomeOperations.Connect,
                                                               eToolBarHomeOperations.Disconnect,
                                                               ucComputersRepository.ContextMenuOps.AutoConnect,
                                                               eToolBarHomeOperations.RDP,
                                                               eToolBarHomeOperations.AddFolder,
                                                               eToolBarHomeOperations.AddMachine,
                                                               eToolBarHomeOperations.MoveItem,
                                                               eToolBarHomeOperations.Rename,
                                                               eToolBarHomeOperations.Delete,
                                                               ucComputersRepository.ContextMenuOps.AgentControl,
                                                               eToolBarHomeOperations.AgentProperties,
                                                               ucComputersRepository.ContextMenuOps.WOL};
            JP[eEntityType.Folder.ToString()] = allFolderList;

            // Root computers ops
            List<object> allRootFolderList = new List<object>
                                                 {
                                                    eToolBarHomeOperations.Focus,
                                                     eToolBarHomeOperations.Connect,
                                                     eToolBarHomeOperations.Disconnect,
                                                     ucComputersRepository.ContextMenuOps.AutoConnect,
                                                     eToolBarHomeOperations.RDP,
                                                     eToolBarHomeOperations.AddFolder,
                                                     eToolBarHomeOperations.AddMachine,
                                                     eToolBarHomeOperations.AddHypervisorConnection,
                                                     eToolBarHomeOperations.AddXDSiteConnection,
                                                     eToolBarHomeOperations.AddNetScalerConnection,
                                                     eToolBarHomeOperations.AddCloudConnection,
                                                     eToolBarHomeOperations.AddLinuxDC,
                                                     ucComputersRepository.ContextMenuOps.AgentControl,
                                                     eToolBarHomeOperations.AgentProperties,
                                                     ucComputersRepository.ContextMenuOps.OrganizationProperties
                                                 };
            // The organization root has the widest list, including every Add operation for
            // connections. Like the other root lists in this method it lacks Delete, MoveItem and
            // Rename, so selecting a root alongside other nodes drops those for the whole
            // selection.
            JP[RootFolderKey] = allRootFolderList;

            // Computer ops
            List<object> allComputerList = new List<object> { eToolBarHomeOperations.Connect,
                                                            eToolBarHomeOperations.Disconnect,
                                                            ucComputersRepository.ContextMenuOps.AutoConnect,
                                                            eToolBarHomeOperations.RDP,
                                                            eToolBarHomeOperations.MoveItem,
                                                            eToolBarHomeOperations.Delete,
                                                            ucComputersRepository.ContextMenuOps.Diagnostics,
                                                            ucComputersRepository.ContextMenuOps.AgentControl,
                                                            eToolBarHomeOperations.AgentProperties,
                                                            ucComputersRepository.ContextMenuOps.WOL};
            // Machines lack Focus, Rename and AddFolder, so any selection that includes a machine
            // never offers them.
            JP[eEntityType.Machine.ToString()] = allComputerList;

            // Hypervisor ops
            List<object> allHypervisorList = new List<object> { eToolBarHomeOperations.Focus,
                                                                eToolBarHomeOperations.Connect,
                                                                eToolBarHomeOperations.Disconnect,
                                                                ucComputersRepository.ContextMenuOps.AutoConnect,
                                                                eToolBarHomeOperations.MoveItem,
                                                                eToolBarHomeOperations.Rename,
                                                                eToolBarHomeOperations.Delete ,
                                                                eToolBarHomeOperations.AgentProperties,
                                                                ucComputersRepository.ContextMenuOps.ConnectionSettings };
            // Example: a machine plus a hypervisor intersect to Connect, Disconnect, AutoConnect,
            // MoveItem, Delete and AgentProperties.
            JP[eEntityType.Hypervisor.ToString()] = allHypervisorList;

            // Hpervisor folder ops
            List<object> allHypervisorFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                               eToolBarHomeOperations.Connect,
                                                               eToolBarHomeOperations.Disconnect,
                                                               ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddFolder,
                                                              eToolBarHomeOperations.AddHypervisorConnection,
                                                              eToolBarHomeOperations.MoveItem ,
                                                              eToolBarHomeOperations.Rename,
                                                              eToolBarHomeOperations.Delete ,
                                                              eToolBarHomeOperations.AgentProperties  };
            JP[eEntityType.HFolder.ToString()] = allHypervisorFolderList;

            // Root hypervisor folder ops
            List<object> allHypervisorRootFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                                        eToolBarHomeOperations.Connect,
                                                                        eToolBarHomeOperations.Disconnect,
                                                                        ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddFolder,
                                                              eToolBarHomeOperations.AddHypervisorConnection,
                                                              eToolBarHomeOperations.AgentProperties  };
            JP[RootHypervisorsKey] = allHypervisorRootFolderList;

            // Hypervisor restricted folder ops

            List<object> allRFolderList = new List<object> { eToolBarHomeOperations.Focus };
            // Restricted folders offer only Focus, so intersecting with them leaves at most Focus
            // for the whole selection.
            JP[eEntityType.HRFolder.ToString()] = allRFolderList;

            // VSAN Hypervisor folder ops

            List<object> allvSanFolderList = new List<object> { eToolBarHomeOperations.Focus };
            JP[eEntityType.vSan.ToString()] = allvSanFolderList;

            // XDSite ops
            List<object> allXDSiteList = new List<object> { eToolBarHomeOperations.Focus,
                                                            eToolBarHomeOperations.Connect,
                                                            eToolBarHomeOperations.Disconnect,
                                                            ucComputersRepository.ContextMenuOps.AutoConnect,
                                                            eToolBarHomeOperations.Delete ,
                                                            eToolBarHomeOperations.AgentProperties,
                                                            ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                            eToolBarHomeOperations.SyncFolder};
            JP[eEntityType.XDSite.ToString()] = allXDSiteList;

            //XDSite folder ops
            List<object> allXDFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                               eToolBarHomeOperations.Connect,
                                                               eToolBarHomeOperations.Disconnect,
                                                               ucComputersRepository.ContextMenuOps.AutoConnect,
                                                               eToolBarHomeOperations.Delete ,
                                                               eToolBarHomeOperations.AgentProperties,
                                                               ucComputersRepository.ContextMenuOps.ConnectionSettings};
            // Same as the XDSite list without SyncFolder.
            JP[eEntityType.XDFolder.ToString()] = allXDFolderList;

            // root XDSite folder ops
            List<object> allXDRootFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                                eToolBarHomeOperations.Connect,
                                                                eToolBarHomeOperations.Disconnect,
                                                                ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddFolder,
                                                              eToolBarHomeOperations.AddXDSiteConnection,
                                                              eToolBarHomeOperations.AgentProperties  };
            JP[RootXDSitesKey] = allXDRootFolderList;

            // XD restricted folder ops
            List<object> allXDRFolderList = new List<object> { eToolBarHomeOperations.Focus };
            JP[eEntityType.XDRFolder.ToString()] = allXDRFolderList;

            // Cloud Connection ops
            List<object> allConnectionList = new List<object> { eToolBarHomeOperations.Focus,
                                                                eToolBarHomeOperations.Connect,
                                                                eToolBarHomeOperations.Disconnect,
                                                                ucComputersRepository.ContextMenuOps.AutoConnect,
                                                                eToolBarHomeOperations.Delete ,
                                                                eToolBarHomeOperations.AgentProperties,
                                                                ucComputersRepository.ContextMenuOps.ConnectionSettings};
            JP[eEntityType.AWSConnection.ToString()] = allConnectionList;

            // Root Cloud Connection ops
            List<object> allConnectionRootFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                                        eToolBarHomeOperations.Connect,
                                                                        eToolBarHomeOperations.Disconnect,
                                                                        ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddCloudConnection,
                                                              eToolBarHomeOperations.AgentProperties  };
            JP[RootAwsConnectionKey] = allConnectionRootFolderList;

            // Cloud Connection ops
            List<object> allClouldConnectionList = new List<object> { eToolBarHomeOperations.Focus,
                                                            eToolBarHomeOperations.Connect,
                                                            eToolBarHomeOperations.Disconnect,
                                                            ucComputersRepository.ContextMenuOps.AutoConnect,
                                                            eToolBarHomeOperations.Delete ,
                                                            eToolBarHomeOperations.AgentProperties,
                                                            ucComputersRepository.ContextMenuOps.ConnectionSettings,
                                                            eToolBarHomeOperations.SyncFolder};
            // Same as the AWSConnection list plus SyncFolder.
            JP[eEntityType.AzureConnection.ToString()] = allClouldConnectionList;

            // RG ops
            List<object> allRGList = new List<object> { eToolBarHomeOperations.Focus,
                                                        };
            // Same single-operation rule as the restricted folders.
            JP[eEntityType.AzureResourceGroup.ToString()] = allRGList;

            // Root netscaler folder ops
            List<object> allNetScalerRootFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                                        eToolBarHomeOperations.Connect,
                                                                        eToolBarHomeOperations.Disconnect,
                                                                        ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AgentProperties,
                                                                         eToolBarHomeOperations.AddFolder,
                                                              eToolBarHomeOperations.AddNetScalerConnection
                                                                        };
            JP[RootNetScalerConnectionKey] = allNetScalerRootFolderList;

            // Netscaler folder ops
            List<object> allNetScalerFolderList = new List<object> { eToolBarHomeOperations.Focus,
                                                               eToolBarHomeOperations.Connect,
                                                               eToolBarHomeOperations.Disconnect,
                                                               ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.AddFolder,
                                                              eToolBarHomeOperations.AddNetScalerConnection,
                                                              eToolBarHomeOperations.MoveItem ,
                                                              eToolBarHomeOperations.Rename,
                                                              eToolBarHomeOperations.Delete,
                                                              eToolBarHomeOperations.AgentProperties
                                                                        };
            JP[eEntityType.NetScalerFolder.ToString()] = allNetScalerFolderList;

            // NETSCALER ops
            List<object> allNetScalerList = new List<object> {                       eToolBarHomeOperations.Focus,
                                                               eToolBarHomeOperations.Connect,
                                                               eToolBarHomeOperations.Disconnect,
                                                               ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.MoveItem ,
                                                              eToolBarHomeOperations.Delete,
                                                              eToolBarHomeOperations.AgentProperties,
                                                              ucComputersRepository.ContextMenuOps.ConnectionSettings};
            JP[eEntityType.NetScaler.ToString()] = allNetScalerList;

            //Linux DC connection ops
            List<object> allLinuxDCList = new List<object> { eToolBarHomeOperations.Focus,
                                                              eToolBarHomeOperations.Connect,
                                                              eToolBarHomeOperations.Disconnect,
                                                              ucComputersRepository.ContextMenuOps.AutoConnect,
                                                              eToolBarHomeOperations.Delete,
                                                              eToolBarHomeOperations.AgentProperties,
                                                              ucComputersRepository.ContextMenuOps.ConnectionSettings};
            // Differs from the RootLinuxDCConnectionKey list, which has AddLinuxDC but no Delete
            // or ConnectionSettings.
            JP[eEntityType.LinuxDC.ToString()] = allLinuxDCList;
        }

        /// <summary>
        /// Calculate the intersect operations according to the number of selected items.
        /// </summary>
        /// <returns>Possible actions collection</returns>
        private Hashtable FilterIntersectDataOperations()
        {
            // Resets the shared working state; every call recomputes the result from the current
            // tree selection alone.
            addedObjects.Clear();
            // VP counts how many lists have been merged; 0 means the next list found seeds
            // addedObjects instead of intersecting it.
            VP = 0;

            // Each root is tested separately because root folders get their own JP lists instead
            // of their entity type's list.
            bool bSelectedRootNode = foldersTree.IsRootSelected;
            bool bSelectedHypervisorRootFolder = foldersTree.IsSelected(engine.FolderTree.GetHypervisorRootFolder());
            bool bSelectedXDSiteRootFolder = foldersTree.IsSelected(engine.FolderTree.XenDesktopRoot);
            bool bSelectedAwsConnnectionRootFolder = foldersTree.IsSelected(engine.FolderTree.CloudConnectionRoot);
            bool bSelectedNsConnnectionRootFolder = foldersTree.IsSelected(engine.FolderTree.NetScalerRoot);
            bool bLinuxDCConnnectionRootFolder = foldersTree.IsSelected(engine.FolderTree.LinuxDCRoot);

            // Intersection first, exclusions second: the exclusions are applied to the intersected
            // result at the end of FilterSpecificNodeLevelIntersection.
            HandleSpecificEntityAndRootFolder(bSelectedRootNode, bSelectedHypervisorRootFolder, bSelectedXDSiteRootFolder, 
                                      bSelectedAwsConnnectionRootFolder, bSelectedNsConnnectionRootFolder,
                                      bLinuxDCConnnectionRootFolder);

            FilterSpecificNodeLevelIntersection(bSelectedRootNode, bSelectedHypervisorRootFolder, bSelectedXDSiteRootFolder, bSelectedAwsConnnectionRootFolder, bSelectedNsConnnectionRootFolder,  bLinuxDCConnnectionRootFolder);

            // Get the Unique list from hastabale
            Hashtable hUniqueValues = new Hashtable();
            foreach (object item in addedObjects)
            {
                hUniqueValues[item] = null;
            }

            return hUniqueValues;
        }

        /// <summary>
        /// Process possible actions for the specific selected nodes.
        /// Adding or remove options depending on selection.
        /// </summary>
        /// <param name="bSelectedHypervisorRootFolder"></param>
        private void FilterSpecificNodeLevelIntersection(bool bSelectedRootNode, bool bSelectedHypervisorRootFolder, bool bSelectedXDSiteRootFolder, bool bSelectedAwsConnnectionRootFolder, bool bSelectedNsConnnectionRootFolder, bool bLinuxDCConnnectionRootFolder)
        {
            // removedObjects only collects exclusions; nothing leaves addedObjects until the
            // Except at the end, so the order of the removal steps does not change the result.
            removedObjects.Clear();

            // True when any selected node is of type Hypervisor, volatile or not;
            // HandleVolatileHypervisor checks IsVolatile itself.
            bool bVolatileHyperVisorReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.Hypervisor);
            bool bHyperVisorFolderReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.HFolder);
            bool bXDFolderReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.XDFolder);
            bool bNsFolderReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.NetScalerFolder);
            bool bLinuxDCReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.LinuxDC);
            bool bMachineReSummarized = foldersTree.SelectedTypes.Contains(eEntityType.Machine);

            // Connection settings are dropped for any multi-selection and for site folders.
            // AgentProperties is dropped only when machines are mixed with another type: two
            // machines keep it, a machine plus a folder lose it.
            if (foldersTree.SelectedNodes.Count > 1 || bXDFolderReSummarized)
            {
                removedObjects.Add(ContextMenuOps.ConnectionSettings);
                if(bMachineReSummarized && foldersTree.SelectedTypesDict.Count > 1)
                    removedObjects.Add(eToolBarHomeOperations.AgentProperties);
            }      
           else if (bVolatileHyperVisorReSummarized)
            {
                // Reached only with at most one node selected, so First() is the selected
                // hypervisor.
                HandleHypervisorlOptionState();
            }
            else if (bMachineReSummarized)
            {
                // Same single-selection case for a machine.
                HandleMachinelOptionState();
            }


            // Each call strips that folder type's management operations only when such a folder is
            // selected and the policy denies the matching permission.
            PerformFilterToRemoveActionList(bHyperVisorFolderReSummarized, AllowManageHypervisorFolderKey, SecurityPolicyFactory.Instance.IsAllowManageHypervisors());

            PerformFilterToRemoveActionList(bXDFolderReSummarized, AllowManageXDFolderKey, SecurityPolicyFactory.Instance.IsAllowManageXenDesktopSites());

            PerformFilterToRemoveActionList(bNsFolderReSummarized, AllowManageNetScalerFolderKey, SecurityPolicyFactory.Instance.IsAllowManageNetScalerConnections());

            // Runs whatever branch was taken above, so volatile connections lose their operations
            // even inside a multi-selection.
            HandleVolatileHypervisor(bVolatileHyperVisorReSummarized);

            TD(bVolatileHyperVisorReSummarized, bLinuxDCReSummarized, bSelectedRootNode, bSelectedHypervisorRootFolder, bSelectedXDSiteRootFolder, bSelectedAwsConnnectionRootFolder, bSelectedNsConnnectionRootFolder, bLinuxDCConnnectionRootFolder);

            // WOL survives without consulting KI only when a folder is selected and no machine is;
            // otherwise it is removed unless KI returns true.
            if (bMachineReSummarized ||  !foldersTree.SelectedTypes.Contains(eEntityType.Folder) )
            {
                if (!KI())
                {
                    removedObjects.Add(ContextMenuOps.WOL);
                }
            }
              
            if(bVolatileHyperVisorReSummarized)
                HandleHypervisorSpecificActions();
            
            // Remove from the possible selections
            addedObjects = addedObjects.Except(removedObjects).ToList();
        }

        /// <summary>
        /// Feeds SummarizePossibleActionList once per selected root and once per selected entity
        /// type, so addedObjects ends as the intersection of all their lists.
        /// </summary>
        private void HandleSpecificEntityAndRootFolder(bool isRootSelected, bool hypervisorRootFolderSelected, bool xdSiteRootFolderSelected, bool awsConnnectionRootFolderSelected, bool nsConnnectionRootFolderSelected, bool LinuxDCRootFolderSelected)
        {
            // Handle specific entities selected.
            if (isRootSelected)
                SummarizePossibleActionList(RootFolderKey);

            if (hypervisorRootFolderSelected)
                SummarizePossibleActionList(RootHypervisorsKey);

            if (xdSiteRootFolderSelected)
                SummarizePossibleActionList(RootXDSitesKey);

            if (awsConnnectionRootFolderSelected)
                SummarizePossibleActionList(RootAwsConnectionKey);

            if (nsConnnectionRootFolderSelected)
                SummarizePossibleActionList(RootNetScalerConnectionKey);

            if (LinuxDCRootFolderSelected)
                SummarizePossibleActionList(RootLinuxDCConnectionKey);

            //  // Handle all entityTypes.-> An (sample) example that show the logic-> Folder Entitytype->{Only 1 Selected (not Root)} 
            foreach (var entityType in foldersTree.SelectedTypesDict)
            {
                // A type whose count is exactly 1 while its matching root is selected is skipped,
                // leaving the root key's list to stand for it. Example: HFolder count 1 with the
                // hypervisor root selected merges only the RootHypervisorsKey list; HFolder count
                // 2 merges both lists.
                if (entityType.Value == 1 && 
                    ((entityType.Key == eEntityType.Folder && isRootSelected) ||
                    (entityType.Key == eEntityType.HFolder && hypervisorRootFolderSelected) ||
                    (entityType.Key == eEntityType.XDFolder && xdSiteRootFolderSelected) ||
                    (entityType.Key == eEntityType.AWSFolder && awsConnnectionRootFolderSelected) ||
                    (entityType.Key == eEntityType.NetScalerFolder && nsConnnectionRootFolderSelected) ||
                    (entityType.Key == eEntityType.LinuxDCFolder && LinuxDCRootFolderSelected)))
                    continue;

                SummarizePossibleActionList(entityType.Key.ToString());
            }
        }


        /// <summary>
        /// Add the actions according to the combinations of nodes that selected
        /// </summary>
        private void SummarizePossibleActionList(string expectedName)
        {
            List<object> hashTableValues;

            // Keys with no list are ignored and do not advance VP, so an unlisted type neither
            // seeds nor narrows the result.
            if (!JP.TryGetValue(expectedName, out hashTableValues))
            {
                return;
            }

            // The first list found is copied whole; each later one keeps only the operations it
            // shares with the result so far.
            if (VP == 0)
            {
               addedObjects.AddMany(hashTableValues);
            }
            else
            {
                // An empty result can only stay empty, so the intersection is skipped.
                if (addedObjects.Count == 0)
                {
                    return;
                }
                // Enumerable.Intersect keeps the order of addedObjects and yields each operation
                // once.
                addedObjects = addedObjects.Intersect(hashTableValues).ToList();
            }
            VP++;
        }

        /// <summary>
        /// Any selected hypervisor connection of one of the two listed extension types removes
        /// Rename for the whole selection; one match is enough, hence the break.
        /// </summary>
        private void HandleHypervisorSpecificActions()
        {
            foreach (TreeNode treeNode in foldersTree.SelectedNodes)
            {
                // Nodes whose Tag is not a hypervisor connection are skipped.
                var connection = treeNode.Tag as paHypervisorConnection;
                if (connection != null)
                {
                    if (connection.HypervisorConfiguration.eHypervisorType == ExtensionTypes.HyperV ||
                        connection.HypervisorConfiguration.eHypervisorType == ExtensionTypes.XenServer)
                    {
                        removedObjects.Add(eToolBarHomeOperations.Rename);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Three outcomes for one machine: not ready and not in error removes Disconnect; ready
        /// removes Connect; not ready but in error keeps both.
        /// </summary>
        private void HandleMachinelOptionState()
        {
            var machine = foldersTree.SelectedNodes.First().Tag as paMachineRecord;
            if(!machine.IsReady && machine.eState != eClientState.Error)
            {
                removedObjects.Add(eToolBarHomeOperations.Disconnect);
            }
            else if (machine.IsReady)
            {
                removedObjects.Add(eToolBarHomeOperations.Connect);
            }
        }

        /// <summary>
        /// Connect is removed when the connection is not idle, except for clusters, which keep it
        /// in every state. ConnectionSettings is removed separately when the connection does not
        /// allow configuring them.
        /// </summary>
        private void HandleHypervisorlOptionState()
        {
            var hypervisor = foldersTree.SelectedNodes.First().Tag as paHypervisorConnection;
            if (!hypervisor.IsIdle && !hypervisor.IsCluster)
                removedObjects.Add(eToolBarHomeOperations.Connect);

            if (!hypervisor.IsConnectionSettingsConfigurable)
                removedObjects.Add(ContextMenuOps.ConnectionSettings);
        }

        /// <summary>
        /// Add the actions to remove from options if the user does not have permission to perform them. (Allow Property is False)
        /// </summary>
        /// <param name="bExpression"></param>
        /// <param name="NodeUri"></param>
        /// <param name="isAllows"></param>
        private void PerformFilterToRemoveActionList(bool bExpression, string NodeUri, bool isAllows)
        {
            // NodeUri indexes PP directly, so it must be a key InitFilterDataActions filled.
            // Example: an HFolder selected with hypervisor management denied excludes AddFolder,
            // AddHypervisorConnection, MoveItem, Rename and Delete, leaving Focus, Connect,
            // Disconnect, AutoConnect and AgentProperties.
            if (!isAllows && bExpression)
            {
                removedObjects.AddMany( PP[NodeUri]);
            }
        }

        private void HandleVolatileHypervisor(bool bExpression)
        {
            if (!bExpression)
                return;

            // One volatile connection in the selection is enough to strip Rename, AutoConnect,
            // Delete, Connect, Disconnect and MoveItem for all selected nodes.
            if(foldersTree.SelectedNodes.Any(tn => ((paHypervisorConnection)tn.Tag).IsVolatile))
                removedObjects.AddMany(PP[AllowVolatileHypervisorKey]);
        }

        #endregion
    }
}
