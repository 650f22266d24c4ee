/*
 * Maps connection-test failures and validation errors onto red highlights and error-provider
 * messages for the dialog's URL, name, proxy, credential, pod and hypervisor-list controls, and
 * clears them again before a test run. For Horizon, a pod switch goes through Cmb_pods_changed:
 * UpdateUAGInformation first writes the controls' state (failovers, credentials, UAG gateways,
 * connect-via settings) back into the previous pod, and then the controls are reloaded from the
 * newly selected pod. The _ignoreIsDirtyChanges flag is raised around programmatic control updates
 * so that assureFailOverItemExist does not reset failover data while fields are being filled in,
 * and K and U guard the pod combo and its added checkbox handlers in the same way. Button handlers
 * open the proxy, folder-sync and collection-rules dialogs and copy their results into the
 * connection being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using DevComponents.DotNetBar;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.ExtensionsSettings;
using paConsole.UI.Hypervisors;
using paConsole.UI.XenDesktop.UAG.UagPlugIn;
using paClient.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client.Folders;

namespace paConsole.UI.XenDesktop
{
    public partial class EucEnvironmentSettingsDialog : ExtensionSettingsDialog
    {
        #region Methods (28)

        /// <summary>
        /// Routes a failed connection test to the control that caused it. Each matched error reason
        /// highlights its control and returns, so only unmatched reasons, including every exception
        /// that is not an ExtensionConnectionException, can reach the message box.
        /// </summary>
        private void ProcessTestConnectionException(Exception ex, ConnectionTestState state)
        {
            // Unknown is the default, so a plain Exception falls through the switch untouched.
            ExtensionErrorReason extensionErrorReason = ExtensionErrorReason.Unknown;
            ExtensionConnectionException exception = ex as ExtensionConnectionException;
            if (exception != null)
            {
                extensionErrorReason = exception.ErrorCode;
            }
            switch (extensionErrorReason)
            {
                case ExtensionErrorReason.Url:
                case ExtensionErrorReason.ServiceProtocolType:
                case ExtensionErrorReason.InvalidIPAddress:
                case ExtensionErrorReason.InvalidPortNumber:
                case ExtensionErrorReason.InvalidServerGuid:
                case ExtensionErrorReason.InvalidServerPortString:
                case ExtensionErrorReason.NoServerErrorId:
                case ExtensionErrorReason.SiteUnconfigured:
                case ExtensionErrorReason.UnknownController:
                    this.SetDnsBoxHighlight(ex.Message);
                    return;
                case ExtensionErrorReason.Crendentials:
                case ExtensionErrorReason.AccessDenied:
                case ExtensionErrorReason.UnknownAccount:
                case ExtensionErrorReason.UnknownAdministrator:
                case ExtensionErrorReason.UserAccountRequired:
                    this.SetKeyChainHighlight(ex.Message);
                    return;
                case ExtensionErrorReason.HorizonUagCredentials:
                    this.SetUagHighlight(ex.Message);
                    return;
                case ExtensionErrorReason.NoSnapIn:
                    this.SetHypervisorListHighlightWithConnectedOrAddedItem(ex.Message);
                    return;
                // A bad customer ID or secret can't be pinned to one field, so both the URL box
                // and the credentials combo are marked, using the shared text KP rather than the
                // exception message.
                case ExtensionErrorReason.InvalidCustomerIDOrSecret:
                    this.SetDnsBoxHighlight(KP);
                    this.SetKeyChainHighlight(KP);
                    return;
                case ExtensionErrorReason.ProxyAuth:
                    this.SetProxyHighlight(HP);
                    return;
                case ExtensionErrorReason.ProxyAddress:
                    this.SetProxyHighlight(TP);
                    return;
            }
            // The message box is shown only when state.UserConnectionTest is false. Otherwise the
            // error is left unreported here.
            if (!state.UserConnectionTest)
            {
                MessageBoxEx.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }		
        }

        /// <summary>
        /// Selects tab index 0 of JB and reports a missing snap-in on the hypervisor connection
        /// list.
        /// </summary>
        private void SetHypervisorListHighlightWithConnectedOrAddedItem(string errorMessage)
        {
            JB.SelectedTabIndex = 0;

            W = true;
            // Only selected items that are not yet added are considered. If exactly one remains,
            // its name is appended, so "No snap-in" with a single item "Host1" becomes "No snap-in
            // on Host1". With zero or several items the message stays unchanged.
            var selectedItems = connectionAlternatives.GetSelectedItems(false).Where(c => !c.IsAdded).ToList();
            if (selectedItems.Count == 1)
            {
                errorMessage = errorMessage + " on " + selectedItems[0].Name;
            }

            this.connectionAlternatives.SetError(errorMessage);
        }

        /// <summary>
        /// Passing null to each setter removes the red highlight and the error-provider icon from
        /// the name, URL, both credential combos and the hypervisor list.
        /// </summary>
        private void ClearAllHighlights()
        {
            this.SetNameBoxHighlight(null);
            this.SetDnsBoxHighlight(null);
            this.SetKeyChainHighlight(null);
            this.SetUagHighlight(null);
            this.SetHyperVisorListError(null);
        }
        #region HV+Service setup ErrorProviders
        /// <summary>
        /// Empties the OW error texts on KW and on both credential combos, which are separate from
        /// the errorProvider messages.
        /// </summary>
        private void ClearAllErrorMessages()
        {
            OW.SetError(KW, "");
            OW.SetError(cmbEucCredentials, "");
            OW.SetError(cmbUagCredentials, "");
        }

        #endregion
        /// <summary>
        /// A null or empty message clears both the highlight and the error icon. Any other text
        /// turns the URL box red and shows that text as its error.
        /// </summary>
        private void SetDnsBoxHighlight(string msg)
        {           
            highlighter.SetHighlightColor(txtUrl,
                string.IsNullOrEmpty(msg)
                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider.SetError(txtUrl, msg);
        }

        private void SetNameBoxHighlight(string msg)
        {
            highlighter.SetHighlightColor(txtName,
                string.IsNullOrEmpty(msg)
                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider.SetError(txtName, msg);
        }

        /// <summary>
        /// Applies the shared credential-combo highlighting to the UAG credentials combo and its TW
        /// label.
        /// </summary>
        private void SetUagHighlight(string msg)
        {
            SetUagHighlightInance(cmbUagCredentials, this.TW, msg);
        }


        /// <summary>
        /// Applies the same logic to the EUC credentials combo and its KW label.
        /// </summary>
        private void SetKeyChainHighlight(string msg)
        {
            SetUagHighlightInance(cmbEucCredentials, this.KW, msg);
        }

        /// <summary>
        /// Shared by both credential combos. The highlight follows IsNullOrEmpty, but the label's
        /// OW error is cleared whenever msg is not null, so an empty string also clears the label
        /// while null leaves it as it is.
        /// </summary>
        private void SetUagHighlightInance(CalnoRix.Controls.Credentials.ucSharedKeyChainCombo control,
            DevComponents.DotNetBar.LabelX label,
            string msg)
        {
            highlighter.SetHighlightColor(control,
                string.IsNullOrEmpty(msg)
                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider.SetError(control, msg);

            if (msg != null)
            {
                OW.SetError(label, null);
            }
        }



        /// <summary>
        /// Marks the proxy text box red with the given message, or clears it when the message is
        /// null or empty.
        /// </summary>
        private void SetProxyHighlight(string msg)
        {
            highlighter.SetHighlightColor(txtProxy,
                string.IsNullOrEmpty(msg)
                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider.SetError(txtProxy, msg);
        }

        /// <summary>
        /// Same highlight rule, applied to the MV combo.
        /// </summary>
        private void SetComboBoxHighlight(string error)
        {
            this.highlighter.SetHighlightColor(this.MV,
                                                string.IsNullOrEmpty(error)
                                                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                                                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            this.errorProvider.SetError(this.MV, error);
        }

        /// <summary>
        /// Used when the hypervisor list has no connection option, with a fixed message.
        /// </summary>
        private void SetHyperVisorConnectionAltsError()
        {
            this.SetHyperVisorListError("You must have at least one connection option.");
        }

        /// <summary>
        /// A non-empty error calls RI first when the dialog is not expanded. The list is
        /// highlighted or cleared by the same null-or-empty rule, and a new ToolTip shows the error
        /// text on the list.
        /// </summary>
        private void SetHyperVisorListError(string error)
        {
            if (!string.IsNullOrEmpty(error)
                && !_expanded)
            {
                RI();
            }
            this.highlighter.SetHighlightColor(this.connectionAlternatives,
                                                string.IsNullOrEmpty(error)
                                                    ? DevComponents.DotNetBar.Validator.eHighlightColor.None
                                                    : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            var toolTip = new ToolTip();
            toolTip.Show(error, this.connectionAlternatives);
        }

        /// <summary>
        /// Starts the progress indicator before a background test. When QueueSafeInvoke returns
        /// true the method returns without touching any control, and clearAfterTest is passed along
        /// to it.
        /// </summary>
        private void DisableControlsForBackGroundWorker(bool clearAfterTest = false)
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this, clearAfterTest))
            {
                return;
            }
            // Clearing is optional, so a caller can keep earlier highlights while the progress
            // indicator starts.
            if (clearAfterTest)
            {
                ClearAllHighlights();
                ClearAllErrorMessages();
            }

            progress.Visible = true;
            progress.IsRunning = true;
        }

        /// <summary>
        /// Stops the progress indicator after the background work.
        /// </summary>
        private void EnableControlsForBackGroundWorker()
        {
            // Returns early once Dispose has set _isDisposed, so no controls are touched after
            // disposal.
            if (_isDisposed)
            {
                return;
            }
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }
            progress.Visible = false;
            progress.IsRunning = false;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The flag is set only when disposing with a non-null components container.
                _isDisposed = true;
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void UpdateConnectionAlts(object sender, EventArgs e)
        {
            this.assureFailOverItemExist();
        }

        /// <summary>
        /// Resets failover-related state after the URL or the connection alternatives change.
        /// Nothing happens while _ignoreIsDirtyChanges is raised or on Horizon, where failovers are
        /// kept per pod.
        /// </summary>
        private void assureFailOverItemExist()
        {
            if (this._ignoreIsDirtyChanges)
                return;
            if (_platform != ExtensionTypes.Horizon)
            {
                // Connection statuses go back to waiting, and both the on-screen failover list and
                // the connection's FailOverList are emptied, because they were built for the
                // previous address.
                connectionAlternatives.UpdateAllStatusToWaiting();
                failoverList.UpdateFailoverList(null);
                _connection.FailOverList.Clear();
                // For platforms other than Horizon and ObviNex, the name box is reset through
                // UpdateUagGateways with empty text. On XD this shows the placeholder.
                if (_platform != ExtensionTypes.ObviNex)
                {
                    UpdateUagGateways("");
                }
            }

        }

        /// <summary>
        /// When the dialog is expanded, the split container of the newly selected tab gets a
        /// splitter distance of 40. Tabs 0, 1 and 2 map to NB, XB and QB, and any other index is
        /// left alone.
        /// </summary>
        private void _tab_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            if (_expanded)
            {
                switch (JB.SelectedTabIndex)
                {
                    case 0:
                        NB.SplitterDistance = 40;
                        break;
                    case 1:
                        XB.SplitterDistance = 40;
                        break;
                    case 2:
                        QB.SplitterDistance = 40;
                        break;
                }
            }
        }

        private void _dns_TextChanged(object sender, EventArgs e)
        {
            assureFailOverItemExist();
        }

        /// <summary>
        /// Sets the name box. On XD an empty displayText shows a placeholder in font Z. Any other
        /// case shows displayText in font I, so on Horizon an empty value leaves the box blank.
        /// </summary>
        private void UpdateUagGateways(string displayText = "")
        {
            if (_platform == ExtensionTypes.XD &&
                displayText.IsNullOrEmpty())
            {
                this.txtName.Text = "Will be automatically populated";
                this.txtName.Font = Z;
            }
            else
            {
                this.txtName.Text = displayText;
                this.txtName.Font = I;
            }
        }

        /// <summary>
        /// Opens the requirements link for the current platform. Platforms not listed open nothing.
        /// </summary>
        private void llblInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            switch (_platform)
            {
                case ExtensionTypes.XD:

                    CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(CalnoRix.ZalriVio.Client.LinksManager.XenDesktopSnapins);
                    break;
                case ExtensionTypes.Horizon:
                    CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(CalnoRix.ZalriVio.Client.LinksManager.HorizonRequirements);
                    break;
                case ExtensionTypes.ObviNex:
                    CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(CalnoRix.ZalriVio.Client.LinksManager.ObviNexRequirements);
                    break;
            }
            
        }

        private void llblSetup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(CalnoRix.ZalriVio.Client.LinksManager.CitrixLicensingSnapins);
        }
        /// <summary>
        /// When IN() returns false, the combo selection is put back to _currentPod, which undoes
        /// the user's pod choice.
        /// </summary>
        private void _cmbPods_Validating(object sender, EventArgs e)
        {
            if (!IN())
            {
                MV.SelectedItem = _currentPod;
                return;
            }            

        }
        private void _cmbPods_SelectedIndexChanged(object sender, EventArgs e)
        {
            Cmb_pods_changed();
        }

        private void Cmb_pods_changed()
        {
            // K is raised while UpdateCmbPods rebinds the combo, so rebinding does not trigger a
            // reload.
            if (this.K) return;
            //to visually stop the issue of trying to auth on pod changed
            ClearAllHighlights();

            _currentPod = MV.SelectedItem as HorizonPodDisplayData;
            if (_currentPod != null)
            {
                // U suppresses _chkAdded_CheckedChanged so that loading the checkbox does not
                // toggle the pod's name suffix.
                U = true;
                JE.Checked = _currentPod.IsAdded;
                U = false;

                // The edits still on screen belong to _lastPod, so they are saved into it before
                // any control is reloaded. _lastPod is moved to the new pod only further down.
                UpdateUAGInformation(_lastPod);

                var failovers = _currentPod.Connection.FailOverList.Values.ToList();
                failoverList.UpdateFailoverList(failovers);

                // A pod whose alternatives list is empty, but not null, inherits the previous
                // pod's alternatives and gets clones of its connect-via entries. The clones keep
                // later edits from changing both pods.
                var alternatives = _currentPod.GetConnectionAlternatives();
                if (alternatives != null && alternatives.Count == 0)
                {
                    alternatives = _lastPod.GetConnectionAlternatives();
                    if (_currentPod.Connection.ConnectVia == null)
                        _currentPod.Connection.ConnectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
                    foreach (var connectVia in _lastPod.Connection.ConnectVia)
                    {
                        _currentPod.Connection.ConnectVia.Add(connectVia.Value.Clone() as HypervisorConnectViaSettings);
                    }
                }

                connectionAlternatives.Init(_engine, _currentPod.Connection.ConnectVia, alternatives, ExtensionTypes.Horizon, true);
                uagGatewayList.Init(_currentPod.Connection.HorizonUagSettings);

                // Raised around the credential and UAG assignments so that change handlers
                // checking the flag ignore these programmatic updates.
                _ignoreIsDirtyChanges = true;
                cmbEucCredentials.SetSelectedObject(_currentPod.KeyChainItem);
                cmbUagCredentials.SetSelectedObject(_currentPod.UagKeyChainItem);
                chkUseUag.Checked = _currentPod.Connection.HorizonUagSettings != null;
                _ignoreIsDirtyChanges = false;

                _lastPod = _currentPod;

                // The URL box shows the DNS of the in-use failover with the lowest priority value.
                // When no failover is in use, it falls back to the pod's stored Url.
                var candidate = getConnectionAlternativeCandidateFromFailOverItemList(failovers);
                _ignoreIsDirtyChanges = true;
                txtUrl.Text = candidate != null ? candidate.DNS : _currentPod.Connection.Url;
                _ignoreIsDirtyChanges = false;

                UpdateSyncStatus(_currentPod.Connection, _currentPod.IsAddedOriginal);
            }
        }

        #region MU
        /// <summary>
        /// Copies the controls' current state into a pod. A null pod, as on the first selection
        /// when no previous pod exists, is skipped.
        /// </summary>
        private void UpdateUAGInformation(HorizonPodDisplayData display)
        {
            if (null != display)
            {

                // Failovers are rebuilt in list order, and Url takes the first non-empty DNS. For
                // a list with DNS values "", "hostA" and "hostB", Url becomes "hostA". If all are
                // empty, Url is unchanged.
                display.Connection.FailOverList.Clear();
                var first = true;
                foreach (var failover in this.failoverList.GetFailoverList())
                {
                    display.Connection.FailOverList.Add(failover);
                    if (first && !string.IsNullOrEmpty(failover.DNS))
                    {
                        display.Connection.Url = failover.DNS;
                        first = false;
                    }
                }

                // With no credential selected, the pod keeps its earlier credentials. A shared
                // item stores its Key as KeyChainId, a non-shared one stores null, and the account
                // name is copied either way.
                var keyChain = this.cmbEucCredentials.GetSelectedKeyChainItem();
                if (keyChain != null)
                {
                    display.KeyChainItem = keyChain;
                    display.Connection.KeyChainId = keyChain.IsShared ? keyChain.Key : null;
                    display.Connection.AccountName = keyChain.GetAccount();

                }

                //UAGs
                if (this.chkUseUag.Checked)
                {
                    if (display.Connection.HorizonUagSettings == null)
                        display.Connection.HorizonUagSettings = new HorizonUagSettings();

                    var uagKeyChain = this.cmbUagCredentials.GetSelectedKeyChainItem();
                    if (uagKeyChain != null)
                    {
                        display.UagKeyChainItem = uagKeyChain;
                        display.Connection.HorizonUagSettings.KeyChainId = uagKeyChain.IsShared ? uagKeyChain.Key : null;
                        display.Connection.HorizonUagSettings.Username = uagKeyChain.GetAccount();
                    }

                    // The gateway collection is replaced, not merged, so gateways removed from the
                    // list are dropped.
                    display.Connection.HorizonUagSettings.Gateways = new CalnoRix.Configuration.KeyedConfigurationCollection<HorizonGatewaySettings>();
                    this.uagGatewayList.GetAllItems().ForEach(val => display.Connection.HorizonUagSettings.Gateways.Add(val));
                }
                else
                {
                    // Turning UAG off removes the pod's UAG settings and UAG credential together.
                    display.Connection.HorizonUagSettings = null;
                    display.UagKeyChainItem = null;
                }

                // Pending edits in the alternatives control are applied first, so the ConnectVia
                // read next is current.
                this.connectionAlternatives.ApplyChangesToConfigurationObject();
                display.Connection.ConnectVia = this.connectionAlternatives.ConnectVia;

            }
        }

        /// <summary>
        /// Single-connection version of the UAG write-back. It fills _connection from the UAG combo
        /// and the gateway list, passing each gateway to XQ, or clears its UAG settings when UAG is
        /// off.
        /// </summary>
        private void UpdateUAGInformation()
        {
            if (this.chkUseUag.Checked)
            {
                if (this._connection.HorizonUagSettings == null)
                    this._connection.HorizonUagSettings = new HorizonUagSettings();

                var keyChain = this.cmbUagCredentials.GetSelectedKeyChainItem();
                this._connection.HorizonUagSettings.Username = keyChain.GetAccount();
                this._connection.HorizonUagSettings.KeyChainId = keyChain.IsShared ? keyChain.Key : null;

                this._connection.HorizonUagSettings.Gateways = new KeyedConfigurationCollection<HorizonGatewaySettings>();
                this.uagGatewayList.GetAllItems().ForEach(XQ);

            }
            else
            {
                this._connection.HorizonUagSettings = null;
            }

        }

        #endregion

        /// <summary>
        /// Returns the in-use failover with the smallest Priority, or null when the list is empty
        /// or none is in use. For priorities 2 (in use), 1 (not in use) and 3 (in use), the item
        /// with priority 2 is returned.
        /// </summary>
        private static FailOverItem getConnectionAlternativeCandidateFromFailOverItemList(List<FailOverItem> failoversList)
        {
            //sort by priority from lowest to highest
            var sortedFailover = failoversList.OrderBy(val => val.Priority);
            foreach (var item in sortedFailover)
            {
                if (item.IsUse)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Toggles the pod's added state and its " (Added)" display suffix, then rebinds the combo
        /// and refreshes the sync status.
        /// </summary>
        private void _chkAdded_CheckedChanged(object sender, EventArgs e)
        {
            if (this.U) return;
            if (this._currentPod != null)
            {
                _currentPod.IsAdded = JE.Checked;

                // IndexOf finds the first parenthesis. If there is one, everything from it onward
                // is cut and trailing spaces are trimmed, so "Pod1 (Added)" becomes "Pod1". If
                // there is none, the suffix is appended and the MV highlight is cleared.
                var lastIndexOfParenthesis = _currentPod.DisplayName.IndexOf("(");

                if (lastIndexOfParenthesis > -1)
                {
                    _currentPod.DisplayName = _currentPod.DisplayName.Remove(lastIndexOfParenthesis).TrimEnd();                    
                }
                else
                {
                    SetComboBoxHighlight(null);
                    _currentPod.DisplayName = _currentPod.DisplayName + " (Added)";
                }
                UpdateCmbPods();
                UpdateSyncStatus(_currentPod.Connection, _currentPod.IsAddedOriginal);
            }
        }

        /// <summary>
        /// Rebinds MV to the current pod list, with K raised so Cmb_pods_changed ignores the
        /// selection events. Setting DataSource to null first makes the combo re-read each
        /// DisplayName, so a changed suffix shows.
        /// </summary>
        private void UpdateCmbPods()
        {
            this.K = true;
            MV.DataSource = null;
            MV.DataSource = PodDisplayList.Values.ToList();
            MV.DisplayMember = "DisplayName";
            MV.SelectedItem = _currentPod;

            this.K = false;
        }

        /// <summary>
        /// Edits the proxy settings and writes the result into _connection.
        /// </summary>
        private void btnProxy_Click(object sender, EventArgs e)
        {
            using (var form = new ConnectionProxyDialog())
            {
                form.Init(this._connection.ProxySettings, _isEditMode);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    var res = form.GetConfiguration();
                    // When the saved connection had no proxy and NoProxy is chosen, the settings
                    // go back to null and txtProxy is not updated.
                    if (this._originalConnection != null && this._originalConnection.ProxySettings == null && res.ProxyType == ProxyTypes.NoProxy)
                    {
                        this._connection.ProxySettings = null;
                        return;
                    }
                    // Keeping the saved proxy's Key means the edited settings replace the existing
                    // entry instead of adding a new one.
                    if (this._originalConnection != null && this._originalConnection.ProxySettings != null)
                    {
                        res.Key = this._originalConnection.ProxySettings.Key;
                    }
                    // With no current settings and NoProxy chosen, nothing changes. Otherwise the
                    // result is assigned, or copied into the existing object so other references
                    // to it see the change.
                    if (this._connection.ProxySettings == null)
                    {
                        if (res.ProxyType == ProxyTypes.NoProxy) return;
                        this._connection.ProxySettings = res;
                    }
                    else
                    {
                        form.CopySettings(res, this._connection.ProxySettings);
                    }
                    this.txtProxy.Text = this.KI(res);
                }
            }
        }

        /// <summary>
        /// Edits folder-sync settings for the current pod's connection when QD is true, and for
        /// _connection otherwise. On OK the whole FolderSyncSettings object is replaced.
        /// </summary>
        private void _syncFolders_Click(object sender, EventArgs e)
        {
            using (var win = new SyncDialog())
            {
                cuXDSiteConnectionItem item = QD ? _currentPod.Connection : this._connection;
                win.Init(_engine, item, G, O);
                if (win.ShowDialog() == DialogResult.OK)
                {
                    var newSettings = new FolderSyncSettings { Exclusions = new KeyedConfigurationCollection<FolderSyncExclusion>() };
                    win.Exclusions.ForEach(x => newSettings.Exclusions.Add(x));
                    newSettings.Enabled = win.SyncEnabled;
                    // A null interval from the dialog keeps the existing JobInterval.
                    newSettings.JobInterval = win.JobInterval ?? item.FolderSyncSettings.JobInterval;
                    newSettings.DeleteWhenNotAvailableMoreThan = win.DeleteWhenNotAvailableMoreThan;
                    newSettings.IncludeExistingComputers = win.IncludeExistingComputers;
                    newSettings.DnsMappings = win.DnsMappings;
                    newSettings.SiteMappings = win.SiteMappings;
                    newSettings.FolderMappings = win.FolderMappings;
                    item.FolderSyncSettings = newSettings;
                };
            }
        }

        /// <summary>
        /// Edits the ObviNex collection rules for _connection. A FilterSubject of None removes the
        /// rules by storing null.
        /// </summary>
        private void _collectionRules_Click(object sender, EventArgs e)
        {
            using (var win = new CollectionRulesDialog())
            {
                win.L(this._connection.ObviNexCollectionRules);
                if (win.ShowDialog() == DialogResult.OK)
                {
                    var newCollectionSettings = win.FilterSubject != FilterSubjectState.None ? new ObviNexCollectionRulesSettings
                    {
                        FilterSubject = win.FilterSubject,
                        InclusionFilter = win.InclusionPattern,
                        ExclusionFilter = win.ExclusionPattern,
                        CloudConnectorsInclusionFilter = win.CloudConnectorsInclusionPattern,
                        IncludeUnassignedMachines = win.IncludeUnassignedMachines
                    }
                    : null;
                    this._connection.ObviNexCollectionRules = newCollectionSettings;
                    // For ObviNex only one site may include unassigned machines. Each other
                    // site that does gets a clone with the option off, queued in MP with its
                    // original.
                    if (_platform == ExtensionTypes.ObviNex && newCollectionSettings != null && newCollectionSettings.IncludeUnassignedMachines)
                    {
                        // Looks at the sites that pass QQ, skipping this connection by
                        // case-insensitive ObjectGuid comparison.
                        foreach (var record in _engine.FolderTree.GetTreeConfiguration().XDSites.Values
                                                .Where(QQ).ToList())
                        {
                            if (!String.Equals(record.ObjectGuid, this._connection.ObjectGuid, StringComparison.OrdinalIgnoreCase) &&
                                record.ObviNexCollectionRules != null && record.ObviNexCollectionRules.IncludeUnassignedMachines)
                            {
                                var cloneRecord = AI(record);
                                cloneRecord.ObviNexCollectionRules.IncludeUnassignedMachines = false;
                                MP.Add((record, cloneRecord));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets G when folder sync can be configured, or stores in O why it cannot. O is left
        /// unchanged when G becomes true.
        /// </summary>
        private void UpdateSyncStatus(cuXDSiteConnectionItem connection, bool isAdded)
        {
            bool isConnected = false;
            // The record lookup runs only in edit mode for an added connection. In other cases
            // isConnected stays false.
            if (_isEditMode & isAdded)
            {
                isConnected = _engine.FolderTree.FindRecordByGuid(connection.ObjectGuid).IsConnected;
            }

            // Only the first failing condition is reported, checked in order: not in edit mode,
            // then not added, then not connected.
            string visibilityIssue = string.Empty;
            if (!_isEditMode)
            {
                visibilityIssue = "Sync folders exclusions setup requires an existing connection.";
            }
            else if (!isAdded)
            {
                visibilityIssue = "Sync folders exclusions setup requires adding a connection.";
            }
            else if (!isConnected)
            {
                visibilityIssue = "Sync folders exclusions setup requires an active connection.";
            }

            if (_isEditMode & isAdded & isConnected)
            {
                G = true;
                return;
            }
            G = false;
            O = visibilityIssue;
        }

        #endregion
    }
}
