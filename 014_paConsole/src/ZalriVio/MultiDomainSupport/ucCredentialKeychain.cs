/*
 * Shows the credential keychain in a grid and lets the user add plain, cloud or key-based
 * credential sets, and edit, remove or validate them. The same actions can be started from
 * buttons, the grid's context menu, the grid's button columns, a double-click, or the Enter and
 * Delete keys. Init binds the grid to a sortable binding list and loads the items once the first
 * data binding completes. Three per-row rules (can edit, can remove, can validate) decide which
 * buttons and menu items are enabled, which tooltips appear, and which grid button cells are
 * painted as disabled. After an edit or removal, any domain monitor that uses the affected
 * credential key has its connection applied again to its initialized domain.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using CalnoRix.Controls;
using CalnoRix.Core;
using CalnoRix.Core.Discovery;
using CalnoRix.DS;
using CalnoRix.General.Types;
using System.Drawing;
using DevComponents.DotNetBar;
using log4net;
using CalnoRix.General.ReadmeCustomizationLogic;
using CalnoRix.Machine;
using CalnoRix.Core.SxVersion;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.CommonGUI;
using CalnoRix.Collections;
using paConsole.UI.Dialogs;
using CalnoRix.Controls.Credentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS.Cache;
using CalnoRix.General.Credentials;
using CalnoRix.General.Types.DataStructures;
using CalnoRix.Security.Crypto;
using Type=System.Type;

namespace ZalriVio.MultiDomainSupport
{
    public partial class ucCredentialKeychain : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ucCredentialKeychain));
        /// <summary>
        /// Logger named "mspLogger"; in this class it is used only for the debug trace written
        /// after an added item enters the primary chain.
        /// </summary>
        private static readonly ILog _msploger = LogManager.GetLogger("mspLogger");
        /// <summary>
        /// Backing list for the grid, so rows and items match one-to-one. Additions and removals
        /// are made here in step with changes to the keychain, and nothing else reloads it except
        /// the load after binding and RefreshDataSource.
        /// </summary>
        private sxSortableBindingList<KeyChainViewItem> m_bindingList = new sxSortableBindingList<KeyChainViewItem>();

        public ucCredentialKeychain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the grid is used, because the button-enabling and the initial load both
        /// depend on the binding set up here.
        /// </summary>
        public void Init()
        {
            // Turned off so only the columns defined in the designer appear, each filled through
            // its DataPropertyName.
            dgvCredentials.AutoGenerateColumns = false;
            dgvCredentials.DataSource = m_bindingList;

            // With no rows selected yet this returns early, so buttons and menu items keep their
            // designer states until the selection first changes.
            UpdateMenusAndButtons();
            this.dgvCredentials.DataBindingComplete+=new DataGridViewBindingCompleteEventHandler(dgvCredentials_DataBindingComplete);
        }

        /// <summary>
        /// Loads the keychain items the first time binding completes, then unsubscribes itself.
        /// Adding the items can raise this event again, and a second load would append duplicate
        /// rows.
        /// </summary>
        private void dgvCredentials_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            this.dgvCredentials.DataBindingComplete -= new DataGridViewBindingCompleteEventHandler(dgvCredentials_DataBindingComplete);

            // Get all the credentials from the credential keychain
            AddCredentialsToMonitorGrid();
        }

        /// <summary>
        /// Sets per-cell tooltips on the three button columns. For Remove and Edit the tooltip is
        /// set only when the action is allowed, so a forbidden cell keeps whatever tooltip it
        /// already had. Validate always gets one of two texts.
        /// </summary>
        private void dgvCredentials_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var cell = dgvCredentials.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var row = cell.OwningRow;
            if (e.ColumnIndex == dgvCredentials.Columns["Remove"].Index)
            {
                if (CanRemoveCredentials(row))
                {
                    cell.ToolTipText = "Remove this credentials set from the Credentials Store.";
                }
            }
            else if (e.ColumnIndex == dgvCredentials.Columns["Edit"].Index)
            {
                if (CanEditCredentials(row))
                {
                    cell.ToolTipText = "Edit this credentials set.";
                }
            }
            else if (e.ColumnIndex == dgvCredentials.Columns["ValidateColumn"].Index)
            {
                if (CanValidateCredentials(row))
                {
                    cell.ToolTipText = "Validate this credentials set.";
                }
                else
                {
                    cell.ToolTipText = "Validation is disabled for this type of credentials";
                }
            }
        }

        private void dgvCredentials_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A double-click on the header row (index -1) is ignored; any data cell opens the
                // editor for the first selected row.
                if (e.RowIndex < 0) return;
                ChangeCredentials();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred during grid click."
                                + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void dgvCredentials_CellButtonClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Clicks are routed by column name, compared case-insensitively; clicks on other
                // columns do nothing. Each action works on the grid's current selection rather
                // than on e.RowIndex.
                if (e.RowIndex < 0) return;

                if (String.Compare(dgvCredentials.Columns[e.ColumnIndex].Name, "ValidateColumn", true) == 0)
                {
                    ValidateCredentials();
                }
                else if (String.Compare(dgvCredentials.Columns[e.ColumnIndex].Name, "Edit", true) == 0)
                {
                    ChangeCredentials();
                }
                else if (String.Compare(dgvCredentials.Columns[e.ColumnIndex].Name, "Remove", true) == 0)
                {
                    RemoveCredentials();
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show("Unexpected error occurred during grid click."
                                + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Builds a 20-pixel, header-less button column in Office2007 style with Enabled set to
        /// true.
        /// </summary>
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn DisabledButtonColumnEntry()
        {
            return new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn()
                           {
                               HeaderText = string.Empty,
                               Style = eDotNetBarStyle.Office2007,
                               AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                               Width = 20,
                               Enabled = true
                           };

        }

        // Retrieves credentials from the credentials keychain and updates the grid to display them
        private void AddCredentialsToMonitorGrid()
        {
            // Appends without clearing, so calling this twice doubles the rows; RefreshDataSource
            // clears first for that reason.
            foreach (var keyChainItem in KeyChainFactory.Instance.GetAllItems(true))
            {
                m_bindingList.Add(new KeyChainViewItem(keyChainItem));
            }
        }

        // Occurs when someone clicks the Remove button and we need to try and delete the relevant credentials
        private void RemoveClick(object sender, EventArgs e)
        {
            RemoveCredentials();
        }

        // Removes credentials
        internal void RemoveCredentials()
        {
            try
            {
                // Stops unless every selected row passes the per-row remove rule, so one protected
                // row blocks the whole batch.
                if (!CanRemoveCredentials())
                {
                    return;
                }



                // Confirmation dialog whose state is kept under a registry subkey built from the
                // format string and the named value. Removal goes ahead only when the result is
                // Yes.
                if (MessageBoxWithState.Show(new MessageBoxProperties()
                {
                    Caption = "Remove Confirmation",
                    Message = "You are about to remove the selected credentials from the credentials store."
                    + "\r\n"
                    + "Are you sure you want to continue?",
                    MessageBoxButtons = MessageBoxButtons.YesNo,
                    MessageBoxIcons = MessageBoxIcon.Warning,
                    RegistrySubKey = string.Format("SOFTWARE\\CalnoRix\\{0}\\Console", "ZalriVio"),
                    RegistryValue = "showremovecredentialsmessage",
                    RememberOnlyOnThisResult = DialogResult.Yes,
                    ShowCheckBox = false
                }) == DialogResult.Yes)
                {
                    if (dgvCredentials.SelectedRows.Count == 0) return;

                    // The selection is copied first because removing items from the bound list
                    // changes dgvCredentials.SelectedRows while the loop runs.
                    DataGridViewRow[] SelectedRows = new DataGridViewRow[dgvCredentials.SelectedRows.Count];
                    dgvCredentials.SelectedRows.CopyTo(SelectedRows, 0);

                    foreach (DataGridViewRow row in SelectedRows)
                    {
                        KeyChainViewItem credentialStoreItem = row.DataBoundItem as KeyChainViewItem;

                        // The item is removed from the primary chain before the row is removed. If
                        // the chain throws, this row stays in the grid, rows already handled stay
                        // removed, and the catch reports the error.
                        KeyChainFactory.PrimaryChain.RemoveItem(credentialStoreItem.KeyChain);

                        m_bindingList.Remove(credentialStoreItem);

                        // update assigned monitors
                        ADConnection assignedMonitor = GetAssignedMonitor(credentialStoreItem.KeyChain);
                        dsDomain assignedDomain = null;
                        // A monitor can still reference the removed key, because the remove rule
                        // allows this when the monitor permits no credential. Its connection is
                        // applied again only if its domain is already initialized.
                        if (assignedMonitor != null && dsCache.Domains.TryGetInitializedDomain(assignedMonitor.FQDN, out assignedDomain))
                        {
                            assignedDomain.SetConnection(assignedMonitor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Remove Credentials failed. {0}", ex.Message), "Remove Credentials", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // Occurs when someone clicks the change button
        private void ChangeClick(object sender, EventArgs e)
        {
            ChangeCredentials();
        }

        internal void ChangeCredentials()
        {
            try
            {
                // Only the first selected row is edited, even when several are selected.
                if (dgvCredentials.SelectedRows.Count == 0) return;

                KeyChainViewItem item = dgvCredentials.SelectedRows[0].DataBoundItem as KeyChainViewItem;
                // Make sure we have a proper object
                if (item == null)
                    return;

                if (!CanEditCredentials(dgvCredentials.SelectedRows[0]))
                    return;

                using (KeyChainItemSettingsDialogConsole kcis = new KeyChainItemSettingsDialogConsole())
                {
                    var kc = item.KeyChain;
                    // The existing item is passed in with its own cloud and SSH flags, so the
                    // dialog edits that object in place. The bound list is not touched because the
                    // same instance is still displayed.
                    kcis.Init(kc,kc.IsCloud, false, item.KeyChain.IsSSH);
                    if (kcis.ShowDialog() == DialogResult.OK)
                    {
                        // Change notification and the monitor update happen only when the dialog
                        // returns OK; a cancelled dialog leaves everything as it was.
                        item.KeyChain.NotifyOnChanges();

                        // update assigned monitors
                        ADConnection assignedMonitor = GetAssignedMonitor(item.KeyChain);
                        dsDomain assignedDomain = null;
                        if (assignedMonitor != null && dsCache.Domains.TryGetInitializedDomain(assignedMonitor.FQDN, out assignedDomain))
                        {
                            assignedDomain.SetConnection(assignedMonitor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Change Credentials failed. {0}", ex.Message), "Change Credentials", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Linear search that returns the first monitor whose CredentialKey equals the item's key,
        /// or null when there is none or the monitor list is null.
        /// </summary>
        private ADConnection GetAssignedMonitor(KeyChainItem kcItem)
        {
            var monitors = dsCache.Domains.GetADConnections();
            if (monitors == null)
            {
                return null;
            }

            foreach (var monitor in monitors)
            {
                if (monitor.CredentialKey == kcItem.Key)
                {
                    return monitor;
                }
            }

            return null;
        }

        // Occurs when someone clicks the Add button
        private void btnAddCredentialsSet_Click(object sender, EventArgs e)
        {
            AddCredentials(false, false);
        }

        // Adds a set of credentials using the CalnoRix controls
        private void AddCredentials(bool isCloud = false, bool isSSH = false)
        {
            try
            {
                using (KeyChainItemSettingsDialogConsole kcis = new KeyChainItemSettingsDialogConsole())
                {
                    // A null item makes the dialog create a new entry; isCloud and isSSH choose
                    // its kind.
                    kcis.Init(null, isCloud, false, isSSH);

                    kcis.ShowDialog();

                    if (kcis.DialogResult == DialogResult.OK)
                    {
                        KeyChainItem keychainItem = kcis.GetKeyChainItem();
                        // The item enters the primary chain only if its site is in scope and it is
                        // not tied to a deleted site. The grid row below is appended on any OK
                        // result, whichever way this check goes.
                        if (SiteMap.IsInScope(keychainItem.SiteId, false) && !keychainItem.IsAssociatedWithDeletedSite)
                        {
                            KeyChainFactory.PrimaryChain.AddItem(keychainItem, false);
                            
                            _msploger.Debug($"For Qa: Creds were added to PrimaryChain. FriendlyName={keychainItem.FriendlyName} UserDomain={keychainItem.UserDomain} SiteId={keychainItem.SiteId} IsAssociatedWithDeletedSite={keychainItem.IsAssociatedWithDeletedSite} ");
                        }

                        //updated the datagridview
                        m_bindingList.Add(new KeyChainViewItem(keychainItem));
                    }
                }
            }

            catch (CredentialsFriendlyNameException ex)
            {
                // A friendly-name problem is shown as a warning captioned with the owning form's
                // title, instead of the generic error message.
                DevComponents.DotNetBar.MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            catch (Exception ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Add Credentials failed. {0}", ex.Message), "Add Credentials", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        // Occurs when we click the Add Cloud button
        private void AddCloudCredentialsButtonClick(object sender, EventArgs e)
        {
            AddCredentials(true, false);
        }

        // Occurs when the SSH Add button is clicked
        private void AddSSHCredentialsButtonClick(object sender, EventArgs e)
        {
            AddCredentials(false, true);
        }

        // Handles the selection changes of grid rows
        private void dgvCredentials_SelectionChanged(object sender, EventArgs e)
        {
            UpdateMenusAndButtons();
        }

        private void UpdateMenusAndButtons()
        {
            // Edit and validate need exactly one selected row, while remove may cover several. For
            // example, with two rows selected Change and Validate are disabled, but Remove stays
            // enabled if both rows pass the remove rule.
            var codeEnable = this.dgvCredentials.SelectedRows.Count == 1;

            // With nothing selected, every button and menu item keeps its previous state.
            if (dgvCredentials.SelectedRows.Count < 1)
                return;

            // Each menu item's visibility mirrors the matching button's enabled state through
            // chained assignment.
            changeMenuItem.Visible = btnChange.Enabled = codeEnable && CanEditCredentials(dgvCredentials.SelectedRows[0]);
            validateMenuItem.Visible = btnValidate.Enabled = codeEnable && CanValidateCredentials(dgvCredentials.SelectedRows[0]);

            removeMenuItem.Visible = btnRemove.Enabled = CanRemoveCredentials();

            // Only the first selected row decides the tooltips. Shared items turn on the super
            // tooltip so the hover explanation can appear over the disabled buttons.
            var item = dgvCredentials.SelectedRows[0].DataBoundItem as KeyChainViewItem;
            if (IsAgentBasedCredentials(item))
            {
                btnChange.Tooltip = btnRemove.Tooltip = "Shared credentials are managed through the monitors settings screen";
                superTooltip1.Enabled = true;
            }
            else
            {
                btnChange.Tooltip = "Edit this credentials set";
                btnRemove.Tooltip = "Remove this credentials set from the Credentials Store";
                superTooltip1.Enabled = false;
            }

        }

        // Determines if a KeyChainViewItem is associated with a domain monitor and cannot be removed
        private bool CanRemoveCredentials(DataGridViewRow row)
        {
            // Rejects rows whose index lies beyond the bound list, so a row with no matching item
            // is treated as not removable.
            if (m_bindingList.Count <= row.Index) return false;

            KeyChainViewItem item = row.DataBoundItem as KeyChainViewItem;

            if (IsAgentBasedCredentials(item)) return false;

            // Removal is blocked when any monitor using this key does not allow running without a
            // credential. A key used by no monitor is always removable unless it is shared.
            var connections = dsCache.Domains.GetADConnections();
            foreach (var connection in connections)
            {
                if (connection.CredentialKey == item.KeyChain.Key)
                {
                    if (!connection.AllowNoCredential())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // Determines if all KeyChainViewItems in the selected rowset are not associated with  domain monitor and can be removed
        private bool CanRemoveCredentials()
        {
            // False with no selection. Otherwise every selected row must pass the per-row rule;
            // the rows are copied to an array before checking.
            if (this.dgvCredentials.SelectedRows.Count == 0) return false;

            DataGridViewRow[] SelectedRows = new DataGridViewRow[dgvCredentials.SelectedRows.Count];
            dgvCredentials.SelectedRows.CopyTo(SelectedRows, 0);

            foreach (DataGridViewRow row in SelectedRows)
            {
                if (!CanRemoveCredentials(row))
                {
                    return false;
                }
            }
            return true;
        }


        private bool CanValidateCredentials(DataGridViewRow row)
        {
            // Rejects rows that are not in this grid and rows without a bound item or keychain
            // entry.
            if (!dgvCredentials.Rows.Contains(row)) return false;

            KeyChainViewItem item = row.DataBoundItem as KeyChainViewItem;
            if (item == null || item.KeyChain == null) return false;

            // Cloud credentials and credentials whose user domain is exactly "." are never
            // validated here.
            if (item.KeyChain.IsCloud) return false;

            if (item.KeyChain.UserDomain == ".") return false;

            return true;
        }

        private bool CanEditCredentials(DataGridViewRow row)
        {
            if (!dgvCredentials.Rows.Contains(row)) return false;

            KeyChainViewItem item = row.DataBoundItem as KeyChainViewItem;
            if (item == null || item.KeyChain == null) return false;

            // Any non-shared item with a keychain entry can be edited.
            return !IsAgentBasedCredentials(item);
        }

        /// <summary>
        /// Treats shared items as agent-based. It expects a non-null item and reads it without a
        /// null check.
        /// </summary>
        private bool IsAgentBasedCredentials(KeyChainViewItem item)
        {
            return item.IsShared;
        }

        // Occurs when the user clicks the validate button
        private void btnValidate_Click(object sender, EventArgs e)
        {
            ValidateCredentials();
        }

        // Validates currently selected credentials
        private void ValidateCredentials()
        {
            // Declared outside the try so the catch block can check whether the failing item was a
            // cloud credential.
            KeyChainViewItem item = null;
            try
            {
                // Throws when nothing is selected; the general catch branch then reports
                // "Credential validation failed".
                item = dgvCredentials.SelectedRows[0].DataBoundItem as KeyChainViewItem;

                if (!CanValidateCredentials(dgvCredentials.SelectedRows[0])) return;

                // A false result is shown as a failure with an error icon; only a thrown exception
                // reaches the detailed handling below.
                bool valid = CredentialsCache.ValidateNow(item.KeyChain.Creds);

                string msg = string.Empty;
                if (valid)
                {
                    msg = "Validation successful";
                }
                else
                {
                    msg = "Credential validation failed";
                }

                DevComponents.DotNetBar.MessageBoxEx.Show(msg, "Validate Credentials", MessageBoxButtons.OK, valid ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                StringBuilder message = new StringBuilder();
                var ce = ex as CredentialValidationException;
                MessageBoxIcon icon;
                // For a CredentialValidationException, cloud items and local-user credentials get
                // an information icon, and any other case gets an error icon with the exception
                // message. Any other exception type is reported as a failure with its full
                // recursive description.
                if (ce != null)
                {
                    if (item != null && item.KeyChain != null && item.KeyChain.IsCloud)
                    {
                        icon = MessageBoxIcon.Information;
                        message.AppendLine("Cloud credentials cannot be validated.");
                    }
                    else if (ce.LocalUserCredentials)
                    {
                        icon = MessageBoxIcon.Information;
                        message.AppendLine(sxDebug.GetRecursiveException(ex));
                    }
                    else
                    {
                        icon = MessageBoxIcon.Error;
                        message.AppendLine(ex.Message);
                    }
                }
                else
                {
                    message.AppendLine("Credential validation failed");
                    message.AppendLine(sxDebug.GetRecursiveException(ex));
                    icon = MessageBoxIcon.Error;
                }
                DevComponents.DotNetBar.MessageBoxEx.Show(message.ToString(), "Validate Credentials", MessageBoxButtons.OK, icon);
            }
        }

        /// <summary>
        /// The context menu items call the same methods as the buttons, so the same checks and
        /// messages apply to both.
        /// </summary>
        private void addCredentialsSetMenuItem_Click(object sender, EventArgs e)
        {
            AddCredentials(false, false);
        }

        private void addCloudCredentialsMenuItem_Click(object sender, EventArgs e)
        {
            AddCredentials(true, false);
        }

        private void changeMenuItem_Click(object sender, EventArgs e)
        {
            ChangeCredentials();
        }

        private void removeMenuItem_Click(object sender, EventArgs e)
        {
            RemoveCredentials();
        }

        private void validateMenuItem_Click(object sender, EventArgs e)
        {
            ValidateCredentials();
        }

        private void dgvCredentials_KeyDown(object sender, KeyEventArgs e)
        {
            var selCount = dgvCredentials.SelectedRows.Count;

            if (selCount == 0)
                return;

            // Enter opens the editor, and Handled stops the grid's default Enter behaviour. Delete
            // removes only when exactly one row is selected, although RemoveCredentials itself
            // supports several.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                ChangeCredentials();
                return;
            }

            if (selCount == 1 && e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                RemoveCredentials();
            }
        }

        /// <summary>
        /// Clears the list first so the reload replaces the rows rather than adding duplicates.
        /// </summary>
        public void RefreshDataSource()
        {
            this.m_bindingList.Clear();
            this.AddCredentialsToMonitorGrid();
        }

        private void dgvCredentials_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells are skipped. Button cells whose action the row does not allow are drawn
            // by DrawDisabledCell instead of the grid's normal painting.
            if (e.RowIndex == -1) return;

            var row = dgvCredentials.Rows[e.RowIndex];

            if (e.ColumnIndex == dgvCredentials.Columns["ValidateColumn"].Index)
            {
                if (!CanValidateCredentials(row))
                {
                    DrawDisabledCell(e);
                }
            }
            else if (e.ColumnIndex == dgvCredentials.Columns["Edit"].Index)
            {
                if (!CanEditCredentials(row))
                {
                    DrawDisabledCell(e);
                }
            }
            else if (e.ColumnIndex == dgvCredentials.Columns["Remove"].Index)
            {
                if (!CanRemoveCredentials(row))
                {
                    DrawDisabledCell(e);
                }
            }
        }

        /// <summary>
        /// Fills the cell with the selection back color, draws the content on top, and sets Handled
        /// so the grid's own painting of the cell is suppressed.
        /// </summary>
        private static void DrawDisabledCell(DataGridViewCellPaintingEventArgs e)
        {
            var disabledGridBrush = new SolidBrush(e.CellStyle.SelectionBackColor);
            var backColorBrush = disabledGridBrush;
            e.Graphics.FillRectangle(backColorBrush, e.CellBounds);
            e.PaintContent(e.ClipBounds);
            e.Handled = true;
        }

        /// <summary>
        /// Shows the explanation when the mouse is over a disabled Change or Remove button; this
        /// handler watches the button panel's own mouse movement. e.Location is in panel
        /// coordinates, the same coordinates as the buttons' Bounds. The tooltip is shown only if
        /// none is visible yet and is hidden anywhere else on the panel.
        /// </summary>
        private void tableLayoutPanel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (btnChange.Bounds.Contains(e.Location) && !btnChange.Enabled)
            {
                if (!superTooltip1.IsTooltipVisible)
                {
                    superTooltip1.ShowTooltip(btnChange);
                }
            }
            else if(btnRemove.Bounds.Contains(e.Location) && !btnRemove.Enabled)
            {
                if (!superTooltip1.IsTooltipVisible)
                {
                    superTooltip1.ShowTooltip(btnRemove);
                }
            }
            else
            {
                superTooltip1.HideTooltip();
            }
        }


        /// <summary>
        /// Context-menu counterpart of the key-based add button; it opens the add dialog in SSH
        /// mode.
        /// </summary>
        private void addKeyBasedCredentialsMenuItem_Click_1(object sender, EventArgs e)
        {
            AddCredentials(false, true);
        }
    }

    
}
