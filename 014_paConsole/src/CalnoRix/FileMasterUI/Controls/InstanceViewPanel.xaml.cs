/*
 * Handles UI events for the instance view panel. Before the files or folders context menu opens,
 * it decides which menu items are visible from the current selection, matching items by Name
 * without regard to case. Visible flags persist between openings, so each branch sets them again.
 * When the status bar panel's visibility changes and no view groups exist yet, it adds an
 * instance. When the grid loses the mouse or focus, it clears a selection.
 */
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Rendering;
using log4net;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Incidents.Logic;
using CalnoRix.ZalriVio.Incidents.Logic.Definitions;
using CalnoRix.ZalriVio.Instructions.Logic;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.FileMasterUI.Definitions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions.Logic.Definitions;
using DataGridView = System.Windows.Forms.DataGridView;
using DataGridViewCheckBoxColumn = System.Windows.Forms.DataGridViewCheckBoxColumn;
using DataGridViewTextBoxColumn = System.Windows.Forms.DataGridViewTextBoxColumn;
using Label = System.Windows.Forms.Label;
using Point = System.Drawing.Point;

namespace CalnoRix.FileMasterUI.Controls
{
  public partial class InstanceViewPanel : System.Windows.Forms.UserControl, IDisposable, IInstanceViewPanelController
  {
    #region Events listeners
    private void FilesMenu_Opening(object sender, CancelEventArgs e)
    {
      // With more than one file selected, only deleteFileItem is left out of the hiding loop. With
      // one file or none, the else branch shows every item again.
      if (filesListView1.SelectedItems.Count > 1)
      {
        foreach (System.Windows.Forms.ToolStripItem curItem in this.filesMenu.Items)
        {
          // string.Compare returns 0 for a case-insensitive match, so a name like "DeleteFileItem"
          // also counts as the delete item.
          if (string.Compare(curItem.Name, "deleteFileItem", true) != 0)
          {
            curItem.Visible = false;
          }
        }
      }
      else
      {
        foreach (var curItem in this.filesMenu.Items)
        {
          ((System.Windows.Forms.ToolStripItem) curItem).Visible = true;
        }
      } 
    }

    private void FoldersMenu_Opening(object sender, CancelEventArgs e)
    {
      // Despite its name, this flag is true when any selected node's text matches WE or BE,
      // ignoring case, whatever the selection count.
      bool isSingleItemSelected = false;

      foreach (TreeNode curNode in foldersTreeView1.SelectedNodes)
      {
        if (String.Compare(curNode.Text, WE, ignoreCase: true) == 0 ||
            String.Compare(curNode.Text, BE, ignoreCase: true) == 0 )
        {
          isSingleItemSelected = true;
          // One match is enough, so the loop stops at the first.
          break;
        }
      }

      if (foldersTreeView1.SelectedNodes.Count > 1)
      {
        ToolStripItemCollection items = foldersMenu.Items;
        // A WE or BE match shows only RefreshMenuItem, just as in the single-selection branch.
        // Otherwise a multi-selection shows only deleteFolderItem.
        if (isSingleItemSelected)
        {
          foreach (ToolStripItem curItem in items)
          {
            if (string.Compare(curItem.Name, "RefreshMenuItem", true) != 0)
            {
              curItem.Visible = false;
            }
            else
            {
              curItem.Visible = true;
            }
          }
        }
        else
        {
          foreach (ToolStripItem curItem in items)
          {
            if (string.Compare(curItem.Name, "deleteFolderItem", true) != 0)
            {
              curItem.Visible = false;
            }
            else
            {
              curItem.Visible = true;
            }
          }
        }
      }
      else
      {
        ToolStripItemCollection items = foldersMenu.Items;
       
        // With one node selected, or none, and no WE or BE match, every item is shown.
        if (isSingleItemSelected)
        {
          foreach (ToolStripItem curItem in items)
          {
            if (string.Compare(curItem.Name, "RefreshMenuItem", true) != 0)
            {
              curItem.Visible = false;
            }
            else
            {
              curItem.Visible = true;
            }
          }
        }
        else
        {
          foreach (var curItem in items)
          {
            ((System.Windows.Forms.ToolStripItem) curItem).Visible = true;
          }
        }
      }
    }

    private void StatusBarPanel_VisibleChanged(object sender, EventArgs e)
    {
      try
      {
        // VisibleChanged fires on hiding as well as showing. The empty check means AddInstance
        // runs only while _viewGroups holds no entries.
        if (_viewGroups.Count <= 0)
        {
          AddInstance();
        }
      }
      catch (Exception ex)
      {
        // Any exception from AddInstance is shown in a message box rather than rethrown.
        MessageBoxEx.Show($"Unexpected error occurred during fetch data.\r\nError: {ex.Message}", "ZalriVio - Controllers", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
      }
    }

    private void FoldersTreeView1_HandleCreated(object sender, EventArgs e)
    {
      // The two steps leave SplitterDistance at its starting value. Keeping only one would shift
      // it by one.
      FB.SplitterDistance++;
      FB.SplitterDistance--;
    }

    private void UserGrid_MouseLeave(object sender, EventArgs e)
    {
      MP.ClearSelection();
    }

    /// <summary>
    /// This is internal, so it can be called directly. It has the same effect as the mouse-leave
    /// handler above.
    /// </summary>
    internal void UserGrid_Leave()
    {
      MP.ClearSelection();
    }

    #endregion
  }
}
