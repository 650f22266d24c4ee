/*
 * Validates the user's input in the environment settings dialog, copies it into the working
 * connection object and runs connection tests before the dialog closes. Accepting calls
 * ApplyChangesToEnvironment, which runs the IsDataCompleted chain of checks and then
 * ApplyChangesToSetup. If the item changed, it starts a test through a ConnectionTestState.
 * TestHypervisorConfigurationsAvailability records each item in the shared pendingTestingItems map
 * and starts asynchronous validation. TestCompletedMethod removes the item from that map, records
 * the result on the state and, once no tests are running, moves to the next pod or handles success
 * or failure. FillBatchFolderUpdate turns the differences between _connection and
 * _originalConnection into one batch folder update.
 */
#pragma warning disable CA1416
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.FoldersTree;
using paConsole.UI.Hypervisors;
using paConsole.UI.XenDesktop;
using ZalriVio.Common.Enums;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Credentials;
using CalnoRix.General;
using CalnoRix.Net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Core;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.SrvicesImpl;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.HorizonView;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.Controls.Templates;
using HorizonCommon.HorizonObjects;
using paConsole.UI.HorizonCloud;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.AccessPolicy;
using paConsole.UI.AccessPolicy;
using CalnoRix.General.SpinLocks;

namespace paConsole.UI.XenDesktop
{
    public partial class EucEnvironmentSettingsDialog : ExtensionSettingsDialog
    {
        /// <summary>
        /// Applies the current _expanded flag to the three split groups and the three arrow images.
        /// On collapse, the current height is saved in _expandedSizeHeight before the form shrinks
        /// to 628, so a height the user chose is restored on the next expand. The first expand has
        /// nothing saved and falls back to 718. MinimumSize is set before Height in both branches.
        /// When collapsing, this lowers the old 718 minimum first, because WinForms would otherwise
        /// clamp the new 628 height back up to it.
        /// </summary>
        private void ExpandOrCollapseWindow()
        {
            gbRemoteSessions.Panel2Collapsed = !_expanded;
            gbSelfService.Panel2Collapsed = !_expanded;
            gbGeneralSettings.Panel2Collapsed = !_expanded;

            // -------------> Web Credentials
            if (_expanded)
            {
                pbWebCredsArrow.Image = _expandedButton;
                pbRemoteSessionsArrow.Image = _expandedButton;
                pbSelfServiceArrow.Image = _expandedButton;

                this.MinimumSize = new System.Drawing.Size(this.Width, 718);
                this.Height = _expandedSizeHeight.GetValueOrDefault(718);
            }
            else
            {
                pbWebCredsArrow.Image = _collapsedButton;
                pbRemoteSessionsArrow.Image = _collapsedButton;
                pbSelfServiceArrow.Image = _collapsedButton;

                this.MinimumSize = new System.Drawing.Size(this.Width, 628);
                _expandedSizeHeight = this.Height;

                this.Height = 628;
            }

            // Resets the splitter in all three groups to 40 pixels after every toggle, so the top
            // panel has the same height in both states.
            gbRemoteSessions.SplitterDistance = 40;
            gbSelfService.SplitterDistance = 40;
            gbGeneralSettings.SplitterDistance = 40;
        }

        /// <summary>
        /// Returns at once when QueueSafeInvoke reports true, the same guard TestCompletedMethod
        /// uses with its arguments. Otherwise it sets the flag and lays the window out expanded.
        /// </summary>
        private void ExpandWindow()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
                return;

            _expanded = true;
            ExpandOrCollapseWindow();
        }

        /// <summary>
        /// Records the starting heights of the form and of the web-credentials group. For a new
        /// environment it expands the window after load at most once, because _tryExpandOnLoad is
        /// cleared before the call.
        /// </summary>
        private void Connection_Add_Form_Load(object sender, EventArgs e)
        {
            _initialSizeHeight = this.Size.Height;
            _gpInitSizeHeight = gbWebCredentials.Size.Height;

            if (_tryExpandOnLoad && !_isEditMode)
            {
                _tryExpandOnLoad = false;
                ExpandWindowAfterLoad();
            }
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void AcceptButton_Click(object sender, System.EventArgs e)
        {
            ApplyChangesToEnvironment();
        }

        /// <summary>
        /// Validation failure stops everything before any value reaches _connection. When testing
        /// is not required, the method returns without setting DialogResult, so the dialog stays
        /// open. A changed item is stamped and tested, and the test's follow-up actions decide
        /// whether the dialog closes. An unchanged item closes with OK directly.
        /// </summary>
        private void ApplyChangesToEnvironment()
        {
            if (!IsDataCompleted())
                return;

            if (isMultipleConnections)
            {
                // Stores the pod shown on screen back into _currentPod first, so the changes
                // dialog and ApplyChangesToSetup see its latest edits. In edit mode, cancelling
                // the changes dialog aborts before anything is applied.
                UpdatePodFromControls(_currentPod);
                if (_isEditMode && ShowPodsChangesDialog() == DialogResult.Cancel)
                    return;
            }

            ApplyChangesToSetup();

            if (!TestingRequired())
                return;



            if (IsItemUpdated())
            {
                // Ticks count 100-nanosecond intervals, so every accepted change gets a strictly
                // time-based stamp before testing starts.
                _connection.LastChangeSet = DateTime.UtcNow.Ticks;
                PerformHorizonEnvironmentTesting();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void EnableTestButton(bool enable)
        {
            btnTest.Enabled = enable;
        }

        /// <summary>
        /// Only the first failover entry is considered. When its DNS is set and differs from
        /// txtUrl, the text box is overwritten. _ignoreIsDirtyChanges is raised for the duration so
        /// the programmatic edit is not counted as a user change, then restored to its previous
        /// value rather than false. For example, with txtUrl "a" and a first entry "b", txtUrl
        /// becomes "b" and _connection.Url is recomputed from it.
        /// </summary>
        private void UpdateEucNameFromList(List<FailOverItem> failoverItems)
        {
            FailOverItem failoverItem = failoverItems?.FirstOrDefault();
            if (!(failoverItem?.DNS).IsNullOrEmpty() && failoverItem.DNS != txtUrl.Text)
            {
                bool tmpIsDirtyFlag = _ignoreIsDirtyChanges;
                _ignoreIsDirtyChanges = true;
                this.txtUrl.Text = failoverItem.DNS;
                _ignoreIsDirtyChanges = tmpIsDirtyFlag;

                _connection.Url = GetUrl();
            }
        }

        /// <summary>
        /// Copies the validated controls into _connection. Order matters: Url is first taken from
        /// GetUrl, then UpdateEucNameFromList may replace it with the first failover DNS. The
        /// selected credential is assumed non-null, because IsAccountCompleted has already rejected
        /// an empty selection.
        /// </summary>
        private void ApplyChangesToSetup()
        {
            KeyChainItem selectedWebKeyChainItem = cmbEucCredentials.GetSelectedKeyChainItem();
            ClusterSiteModel siteModel = cmbSites.GetSite();

            _connection.Url = GetUrl();
            _connection.AccountName = GetAccountName();

            List<FailOverItem> failoverItems = failoverList.GetFailoverList();
            _connection.UpdateFailOverList(failoverItems);

            UpdateEucNameFromList(failoverItems);

            // Only a shared key chain item is stored as KeyChainId; a non-shared selection leaves
            // KeyChainId null.
            _connection.KeyChainId = selectedWebKeyChainItem.IsShared ? selectedWebKeyChainItem.Key : null;
            SaveRemoteSessionMonitorChangesToConfiguration();

            // Runs only when a KeyChainId is set but no key chain exists yet for
            // CredsPreferenceId. The predicate passed in accepts only the name MunarCreds.
            if (IsNewLegacyPasswordKeyChain())
            {
                CredentialsHelper.AddOrEditKeyChainPreferences(_connection, (s) => s == "MunarCreds");
            }

            // The display name from txtName is written only for the Horizon and ObviNex platforms;
            // other platforms keep their existing sName.
            if (_platform == ExtensionTypes.Horizon || _platform == ExtensionTypes.ObviNex)
            {
                _connection.sName = txtName.Text;
            }

            // A missing site selection yields a null SiteId. In multi-pod mode, every pod
            // connection is given the same SiteId as the environment.
            _connection.SiteId = siteModel?.SiteId;
            if (isMultipleConnections)
            {
                foreach (var podData in PodDisplayList.Values)
                {
                    podData.Connection.SiteId = _connection.SiteId;
                }
            }
            connectionAlternatives.ApplyChangesToConfigurationObject();
        }

        private bool IsNewLegacyPasswordKeyChain()
        {
            return _connection.KeyChainId != null &&
                   KeyChainFactory.Instance.FindKeyChains(_connection.CredsPreferenceId).FirstOrDefault() == null;
        }

        /// <summary>
        /// A new item always counts as updated. In edit mode, only differences in the four listed
        /// categories count. Changes that fall only in other categories return false, and
        /// ApplyChangesToEnvironment then closes with OK without a retest.
        /// </summary>
        private bool IsItemUpdated()
        {
            if (!_isEditMode)
                return true;

            ApplicationPendingChangesInfo res = ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(_connection, _originalConnection);
            if (res.GetUpdatesByCategory("XenDesktopConnection").Count > 0 ||
                res.GetUpdatesByCategory("XenDesktopConnectionVia").Count > 0 ||
                res.GetUpdatesByCategory("TreeNodeName").Count > 0 ||
                res.GetUpdatesByCategory("HorizonUag").Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the batch seeded from the original connection. Nothing is added when the diff
        /// between the edited and original connection is empty; in that case pod updates from
        /// _podUpdateItems are not registered either.
        /// </summary>
        public BatchFolderUpdate FillBatchFolderUpdate()
        {
            BatchFolderUpdate updates =
                _engine.TreeItemUpdateDispatcher.InitializeUpdate(_originalConnection);

            ApplicationPendingChangesInfo changes = ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(_connection, _originalConnection);
            if (!changes.IsEmpty)
            {
                updates.UpdateItem(_originalConnection, ApplyChangesToConnection);

                // Added HorizonUag support
                if (_originalConnection.HorizonUagSettings == null && this._connection.HorizonUagSettings != null)
                {
                    // A UAG container folder is added only when UAG settings went from null to set
                    // and the batch holds no UagContainer folder yet, so repeated calls do not add
                    // it twice.
                    if (!updates.XDFolders.Any(f => f.FolderType == XDFolderTypes.UagContainer))
                    {
                        cuXDUagContainerTreeItem uagContainerFolder = cuFolderTreeConfiguration.CreateHZUagContainerFolder(_originalConnection.ObjectGuid);
                        updates.AddFolderItem(_originalConnection, uagContainerFolder);
                    }
                }
                // Removed HorizonUag support
                else if (_originalConnection.HorizonUagSettings != null && this._connection.HorizonUagSettings == null)
                {
                    // When UAG settings went from set to null, every UagContainer folder in the
                    // batch is removed. ToList copies the matches first so removal does not modify
                    // the sequence being enumerated.
                    var uagFolders = updates.XDFolders.Where(f => f.FolderType == XDFolderTypes.UagContainer).ToList();
                    foreach (var uagFolder in uagFolders)
                    {
                        updates.RemoveFolderItem(uagFolder);
                    }
                }

                // Update Horizon pods, if needed
                foreach (var pod in _podUpdateItems)
                {
                    // Item1 is the stored pod item and Item2 the data ApplyChangesToPod applies to
                    // it. Each is registered as a deferred update on the batch.
                    updates.UpdateItem(pod.Item1, item => ApplyChangesToPod(item, pod.Item2));
                }
            }

            return updates;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, which has already shown its own
        /// message. The order is: name trim for new items, address, main account, UAG account (only
        /// with different credentials), at least one alternative, at least one added pod in
        /// multi-pod mode, then the environment-wide checks.
        /// </summary>
        private bool IsDataCompleted()
        {
            PrepareValidation();
            ClearValidationErrors();

            if (!_isEditMode)
            {
                if (txtName.Text is null)
                {
                    ShowEnvironmentNameTextInHorizonTab(NO_SITE_NAME);
                    return false;
                }

                txtName.Text = txtName.Text.Trim();
            }

            if (!IsNameValid())
                return false;

            if (!IsAccountCompleted())
                return false;

            if (cbUseDifferentCredentials.Checked && !IsUAGAccountCompleted())
                return false;

            if (connectionAlternatives.AlternativeCount == 0)
            {
                ShowConnectionServerRequired();
                return false;
            }

            // A pod counts only when Add is exactly true. For example, pods with Add true and
            // false give a count of 1 and pass.
            if (isMultipleConnections &&
                PodDisplayList.Count(kvp => kvp.Value.Connection.Add == true) == 0)
            {
                ShowPodEnabledRequired("You must have at least one added pod");
                return false;
            }

            return IsEnvironmentWideCompleted() && IsHorizonEnvironmentWideCompleted();
        }

        /// <summary>
        /// Fails on no selection. A shared item also fails when its password has not reached this
        /// console. A non-shared item passes without a password check.
        /// </summary>
        private bool IsAccountCompleted()
        {
            KeyChainItem selectedWebKeyChainItem = cmbEucCredentials.GetSelectedKeyChainItem();
            if (selectedWebKeyChainItem == null)
            {
                ShowToolTipInAccountTab("Please select a valid account for the connection.");
                return false;
            }

            if (selectedWebKeyChainItem.IsShared && !selectedWebKeyChainItem.HasPassword)
            {
                ShowToolTipInAccountTab("The password of the shared credentials was not yet synced to this console, please verify that all monitors are available or re-enter the password in the monitors settings.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rules as IsAccountCompleted, applied to the UAG credential combo. IsDataCompleted
        /// calls it only when the different-credentials box is checked.
        /// </summary>
        private bool IsUAGAccountCompleted()
        {
            KeyChainItem uagSelectedWebKeyChainItem = cmbUagCredentials.GetSelectedKeyChainItem();
            if (uagSelectedWebKeyChainItem == null)
            {
                ShowToolTipUAGAccountTab("Please select a valid account for UAG connection.");
                return false;
            }

            if (uagSelectedWebKeyChainItem.IsShared && !uagSelectedWebKeyChainItem.HasPassword)
            {
                ShowToolTipUAGAccountTab("The password of the shared credentials for UAG was not yet synced to this console, please verify that all monitors are available or re-enter the password in the monitors settings.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the address in txtUrl, not the display name, and only for new items; edit mode
        /// skips it. The text is trimmed in place, so the control shows the trimmed value
        /// afterwards.
        /// </summary>
        private bool IsNameValid()
        {
            if (_isEditMode)
                return true;

            if (txtUrl == null)
            {
                ShowEnvironmentNameTextInHorizonTab(NO_SITE_NAME);
                return false;
            }

            txtUrl.Text = txtUrl.Text.Trim();

            var regex = System.Text.RegularExpressions.Regex.Match(txtUrl.Text, @"[^a-zA-Z0-9-.]");
            if (string.IsNullOrEmpty(txtUrl.Text) || regex.Success)
            {
                string typeOfEnvironment = GetCetainTypeOfEnvironment(_platform);
                ShowEnvironmentNameErrorTextInConnectionTab($"A {typeOfEnvironment} can only contain the following characters: A-Z, a-z, 0-9, \".\" (dot), \"-\" (hyphen), \":\" (colon)");
                return false;
            }

            // ObviNex takes a customer ID, not a host, so only the other platforms must
            // resolve as a DNS name or IP.
            if (_platform != ExtensionTypes.ObviNex && !sxIpRange.IsValidDNSOrIP(txtUrl.Text))
            {
                ShowEnvironmentNameErrorTextInConnectionTab("There was an error accessing the service at the supplied address.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplies the wording for the address error message. Every platform other than Horizon
        /// and ObviNex gets the broker wording.
        /// </summary>
        private string GetCetainTypeOfEnvironment(ExtensionTypes type)
        {
            switch (type)
            {
                case ExtensionTypes.Horizon:
                    return "Connection Server";
                case ExtensionTypes.ObviNex:
                    return "Customer ID";
                default:
                    return "broker name or IP";
            }
        }

        /// <summary>
        /// Returns true for every platform except ObviNex. For ObviNex, it trims txtName and, in
        /// edit mode only, rejects an empty name. It then rejects any of eleven path-like
        /// characters and any reserved tree root name.
        /// </summary>
        private bool IsHorizonEnvironmentWideCompleted()
        {
            if (_platform != ExtensionTypes.ObviNex)
                return true;

            txtName.Text = txtName.Text.Trim();

            if (_isEditMode && string.IsNullOrEmpty(txtName.Text))
            {
                ShowEnvironmentNameTextInHorizonTab("You must enter a valid Connection Name.");
                return false;
            }

            if (txtName.Text.IndexOfAny(new char[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|', '{', '}' }) >= 0)
            {
                ShowEnvironmentNameTextInHorizonTab("Invalid character in site name. The invalid characters are: '/', '\\', ':', '*','?','\"','<','>','|','{','}'");
                return false;
            }

            if (cuFolderTreeConfiguration.GetListOfInternalSavedTreeRootNames().Contains(txtName.Text))
            {
                ShowEnvironmentNameTextInHorizonTab("This is a reserved folder name, please use a different site name.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies only to new Horizon environments; every other case returns true. Name problems
        /// are reported on the Horizon tab, and duplicate connection servers on the connection tab.
        /// </summary>
        private bool IsEnvironmentWideCompleted()
        {
            if (!_isEditMode)
            {
                if (_platform == ExtensionTypes.Horizon)
                {
                    // Allows letters, digits, hyphen, dot and space. For example, "Pod A" passes,
                    // while "Pod_A" fails.
                    var regexDisplayName = System.Text.RegularExpressions.Regex.Match(txtName.Text, @"[^a-zA-Z0-9-. ]");
                    if (regexDisplayName.Success || string.IsNullOrEmpty(txtName.Text))
                    {
                        ShowEnvironmentNameTextInHorizonTab("The Environment name can only contain the following characters: A-Z, a-z, 0-9, \".\" (dot), \"-\" (hyphen), \":\" (colon), and \" \" (space)");
                        return false;
                    }

                    // The reserved-name lookup uses the lowercased name, so the result depends on
                    // how the reserved list is cased.
                    if (cuFolderTreeConfiguration.GetListOfInternalSavedTreeRootNames().Contains(txtName.Text.ToLower()))
                    {
                        ShowEnvironmentNameTextInHorizonTab(environmentNameContainsInvalidCharacters);
                        return false;
                    }

                    if (_engine.FolderTree.XenDesktopRoot != null && _engine.FolderTree.XenDesktopRoot.Children.ContainsKey(txtName.Text))
                    {
                        ShowEnvironmentNameTextInHorizonTab(environmentNameAlreadyExists);
                        return false;
                    }

                    EucData[] environments;
                    // environments is filled through the out parameter. The next checks cover
                    // sites of this platform by sName, then folders already present under any
                    // environment's containers.
                    List<paXDSiteConnection> sites = getXDSiteConnectionItems(_platform, out environments);
                    paXDSiteConnection existingHorizonEnvironment = sites.FirstOrDefault(item => item.sName == txtName.Text);

                    //When creating a new environment, the name would be new, if it's not, we make sure we're not an Environment.
                    if (existingHorizonEnvironment != null)
                    {
                        ShowEnvironmentNameTextInHorizonTab(environmentNameAlreadyExists);
                        return false;
                    }

                    //Also check that we have no other Env with the same name and another extension type.
                    if (Array.FindIndex(environments, item => item.Containers.Children.ContainsKey(txtName.Text)) != -1)
                    {
                        ShowEnvironmentNameTextInHorizonTab(folderNameAlreadyExists);
                        return false;
                    }

                    // The server-duplicate checks run last, after every name check, using
                    // IsSiteWithSameConnectionServer and IsEnvironmentWithSameConnectionServer.
                    if (sites.FirstOrDefault(IsSiteWithSameConnectionServer) != null)
                    {
                        ShowEnvironmentNameErrorTextInConnectionTab(connectionServerAlreadyExists);
                        return false;
                    }

                    if (Array.FindIndex(environments, IsEnvironmentWithSameConnectionServer) != -1)
                    {
                        ShowEnvironmentNameErrorTextInConnectionTab(connectionServerExistsInOtherEnvironment);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when no credential is selected.
        /// </summary>
        private string GetAccountName()
        {
            KeyChainItem selectedWebKeyChainItem = cmbEucCredentials.GetSelectedKeyChainItem();
            return selectedWebKeyChainItem?.GetAccount();
        }

        /// <summary>
        /// Disables the editing and test controls before any test starts. TestCompletedMethod
        /// re-enables them once the state has no running tests, except while pods are being
        /// verified in sequence. Multi-pod mode hands off to the pod sequence; single mode tests
        /// the alternatives from connectionAlternatives.
        /// </summary>
        private void PerformHorizonEnvironmentTesting()
        {
            LockControlsOnConnectionTesting(false);
            uagGatewayList.Enabled = false;
            EnableTestButton(false);
            connectionAlternatives.EnableTestButton(false);

            if (isMultipleConnections)
            {
                TestMultipleEnvironmentConnections();
                return;
            }

            List<HypervisorConnectionSetup> configurationItemsForValidation = new List<HypervisorConnectionSetup>();
            configurationItemsForValidation.AddRange(connectionAlternatives.PrepareAvailabilityTestItems());

            ConnectionTestState testState = GetTestConnectionState();
            TestHypervisorConfigurationsAvailability(configurationItemsForValidation, testState);
        }

        /// <summary>
        /// Tests are not concurrent, so only the first alternative is started. CloseOnSuccess is
        /// always set; a new environment also gets CompleteConfiguration. For example, a new item
        /// gets CloseOnSuccess combined with CompleteConfiguration.
        /// </summary>
        private ConnectionTestState GetTestConnectionState()
        {
            ConnectionTestState testState = new ConnectionTestState();
            testState.Concurrent = false;
            testState.CommandFollowupActions = CommandFollowupActions.CloseOnSuccess;
            if (!_isEditMode)
                testState.CommandFollowupActions |= CommandFollowupActions.CompleteConfiguration;

            return testState;
        }

        /// <summary>
        /// The flag makes TestCompletedMethod route every finished pod test to
        /// TestNextMultipleConnection. The pod list is copied so later changes to PodDisplayList do
        /// not affect the sequence. The first call passes null because no response exists yet.
        /// </summary>
        private void TestMultipleEnvironmentConnections()
        {
            _performingMultipleConnectionsVerification = true;
            _multipleConnectionsToTest = PodDisplayList.Values.ToList();
            _multipleConnectionsTestIndex = 0;
            TestNextMultipleConnection(null);
        }


        /// <summary>
        /// Append rather than AppendLine keeps the two advice sentences on one line. The first
        /// numeric size argument grows by 10 per failed pod; for example, 3 pods give 190, next to
        /// the fixed 420.
        /// </summary>
        private void PrintMclFailedConnecionsToUser(List<string> failedConnections)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Unable to connect to the following Pod\\s:");
            foreach (var pod in failedConnections)
            {
                sb.AppendLine(pod);
            }
            sb.AppendLine();
            sb.Append("Check user permissions and ensure the corresponding connection servers are reachable,");
            sb.AppendLine("Or uncheck the \"Add this Pod to ZalriVio Console\" checkbox on the problematic Pod\\s.");

            sxMessageBox.ShowOKCanelMessage(sb.ToString(), "Failed to Connect to One or More Pods", eMessageIcon.Information, 160 + 10 * failedConnections.Count, 420);
        }

        /// <summary>
        /// Decides whether an item is already pending and must be skipped. With at most one pod,
        /// any entry for the GUID means skip. With several pods, a missing entry means test it, and
        /// a stored item in the Skip state is tested again. The caller holds the
        /// pendingTestingItems lock.
        /// </summary>
        private bool IsItemInAlternatives(HypervisorConnectionSetup item)
        {
            //If we're testing a single pod (or yet to test any), simplify logic.
            if (PodDisplayList == null || PodDisplayList.Count <= 1)
            {
                return pendingTestingItems.ContainsKey(item.ObjectGuid);
            }

            HypervisorConnectionSetup existingItem;
            if (!pendingTestingItems.TryGetValue(item.ObjectGuid, out existingItem))
            {
                return false;
            }

            //If the item wasn't skipped, return it's existence. Else, continue to tests.
            return (existingItem != null && existingItem.eTestState != eTestState.Skip);
        }
        /// <summary>
        /// Each new item is recorded in pendingTestingItems under its lock before it joins the
        /// state's alternatives. With several pods, an item already among the state's alternatives
        /// is not added twice. A concurrent state starts every alternative, using its index as the
        /// step; otherwise only alternative 0 is started here. For example, three alternatives in a
        /// non-concurrent state start only step 0.
        /// </summary>
        private void TestHypervisorConfigurationsAvailability(IEnumerable<HypervisorConnectionSetup> configurationItems,
            ConnectionTestState testState, bool excludeKeychainUseCheck = false)
        {
            foreach (HypervisorConnectionSetup item in configurationItems)
            {
                lock (pendingTestingItems)
                {
                    //Early exit
                    if (IsItemInAlternatives(item))
                    {
                        continue;
                    }

                    //Mark as pending
                    pendingTestingItems[item.ObjectGuid] = item;

                    if (PodDisplayList == null || PodDisplayList.Count <= 1 || !testState.IsItemInAlternatives(item?.ObjectGuid))
                        testState.AddAlternative(item);
                }
            }


            if (testState.Concurrent)
            {
                for (int i = 0; i < testState.Alternatives.Count; i++)
                {
                    HypervisorConnectionSetup hypervisorConnectionItem = (HypervisorConnectionSetup)testState.Alternatives[i];
                    TestSingleHypervisorConfigurationAvailability(testState, hypervisorConnectionItem, i, excludeKeychainUseCheck);
                }
            }
            else
            {
                if (testState.Alternatives.Count > 0)
                {
                    HypervisorConnectionSetup hypervisorConnectionItem = (HypervisorConnectionSetup)testState.Alternatives[0];
                    TestSingleHypervisorConfigurationAvailability(testState, hypervisorConnectionItem, 0, excludeKeychainUseCheck);
                }
            }
        }

        /// <summary>
        /// Marks the item Waiting and builds settings from the current controls or pod. The via
        /// settings come from the step index. TestCompletedMethod is attached as the continuation,
        /// so it runs whether the task succeeds or faults.
        /// </summary>
        private void TestSingleHypervisorConfigurationAvailability(ConnectionTestState setup,
            HypervisorConnectionSetup hypervisorConnectionItem, int step, bool isSingleKeychainUseCheck = false)
        {
            hypervisorConnectionItem.eTestState = eTestState.Waiting;
            VMConnectionSettings connectionSettings = CreateVmConnectionSettings(isSingleKeychainUseCheck);
            HypervisorConnectViaSettings viaSettings = hypervisorConnectionItem.CreateConfigurationItem(step);

            IInformationSourceEngine hvConnectionTests = _engine.GetProvider<IInformationSourceEngine>();
            Task<ExtensionConnectionInfo> res =
                hvConnectionTests.ValidateHypervisorConnectionSettings(connectionSettings, viaSettings, _platform);
            res.GetAwaiter().OnCompleted(() =>
            {
                TestCompletedMethod(setup, connectionSettings, viaSettings, res);
            });
        }

        /// <summary>
        /// Blocks the caller for up to _connectionTestTimeout seconds; for example, 30 becomes a
        /// 30000 ms wait. It tests with the failover items of all pods merged, through local via
        /// settings. Pods are handed on only when the task finished in time and returned a pod
        /// list. A faulted task makes Wait throw, and that exception, like any other, is only
        /// logged at debug level.
        /// </summary>
        private void GetFullHorizonlist()
        {
            try
            {
                VMConnectionSettings testManualConnectionSettings = CreateVmConnectionSettings();
                testManualConnectionSettings.FailOverList = GetMCLFailOverList();
                var viaSettings = HypervisorConnectViaSettings.CreateLocal();

                IInformationSourceEngine hvConnectionTests = _engine.GetProvider<IInformationSourceEngine>();
                Task<ExtensionConnectionInfo> res = hvConnectionTests.ValidateHypervisorConnectionSettings(
                    testManualConnectionSettings, viaSettings, _platform);

                res.Wait(_connectionTestTimeout * 1000);
                if (res.IsCompleted)
                {
                    List<HorizonPodData> workingPods = res.Result?.PodList;
                    if (workingPods != null)
                        HandleMultipleConnectionsTestResult(workingPods, false, null);
                }
            }
            catch (Exception e)
            {
                log.Debug($"Failed to get all Horizon pods due to: {e}");
            }
        }

        /// <summary>
        /// Gathers the failover items of every pod, in PodDisplayList order, into one list; entries
        /// that appear in several pods are not merged.
        /// </summary>
        private List<FailOverItem> GetMCLFailOverList()
        {
            List<FailOverItem> res = new List<FailOverItem>();
            foreach (var podData in PodDisplayList.Values)
            {
                res.AddMany(podData.Connection.GetFailOverList());
            }
            return res;
        }

        /// <summary>
        /// In single mode, the settings come from the controls and _connection, and proxy settings
        /// are set only here. An unsaved connection without an ObjectGuid gets a fresh random GUID
        /// for the test. In multi-pod mode, everything comes from _currentPod, the type is forced
        /// to Horizon, and missing key chain data yields a null key, a null user and IsShared
        /// false.
        /// </summary>
        private VMConnectionSettings CreateVmConnectionSettings(bool excludeKeychainCheck = false)
        {
            string guid;
            VMConnectionSettings connectionSettings;

            if (!isMultipleConnections)
            {
                guid = string.IsNullOrEmpty(_connection.ObjectGuid)
                    ? Guid.NewGuid().ToString()
                    : _connection.ObjectGuid;

                var selectedWebKeyChainItem = cmbEucCredentials.GetSelectedKeyChainItem();
                SingleKeyChainPreference keychainSingleTest = new SingleKeyChainPreference
                {
                    KeyChainId = selectedWebKeyChainItem.Key,
                    IsShared = selectedWebKeyChainItem.IsShared
                };

                if (cbUseDifferentCredentials.Checked)
                {
                    KeyChainItem uagKeyChainItem = cmbUagCredentials.GetSelectedKeyChainItem();
                    // The UAG-aware settings type is chosen by the checkbox in single mode, but by
                    // whether the pod has HorizonUagSettings in multi-pod mode.
                    connectionSettings = new TestHorizonWithUagVmConnectionSettings(keychainSingleTest, uagKeyChainItem, _connection.GetHorizonUagSettingsData());
                }
                else
                {
                    connectionSettings = new TestVmConnectionSettings(keychainSingleTest);
                }

                connectionSettings.ExtensionType = (int)_connection.eXDFolderTypes;
                connectionSettings.Name = _connection.sName;
                connectionSettings.Url = _connection.Url;
                connectionSettings.User = _connection.AccountName;
                connectionSettings.FailOverList = failoverList.GetFailoverList();
                connectionSettings.ProxySettings = GetProxySettings();
            }
            else
            {
                guid = _currentPod.Connection.ObjectGuid;
                SingleKeyChainPreference legacyKeychainSingleTest = new SingleKeyChainPreference { KeyChainId = _currentPod.KeyChainItem?.Key, IsShared = _currentPod.KeyChainItem?.IsShared ?? false };
                connectionSettings = (_currentPod.Connection.HorizonUagSettings == null)
                    ? new TestVmConnectionSettings(legacyKeychainSingleTest)
                    : new TestHorizonWithUagVmConnectionSettings(legacyKeychainSingleTest, _currentPod.UagKeyChainItem, _currentPod.Connection.GetHorizonUagSettingsData());

                connectionSettings.ExtensionType = (int)ExtensionTypes.Horizon;
                connectionSettings.Name = _currentPod.Connection.sName;
                connectionSettings.Url = _currentPod.Connection.Url;
                connectionSettings.User = _currentPod.KeyChainItem?.GetAccount();
                connectionSettings.FailOverList = _currentPod.Connection.GetFailOverList();
            }
            connectionSettings.ConnectionId = guid;
            // The flag passed in is what becomes CheckXDVersionMismatch.
            connectionSettings.CheckXDVersionMismatch = excludeKeychainCheck;
            return connectionSettings;
        }

        /// <summary>
        /// Returns null when the connection has no proxy. Otherwise it copies each field, casting
        /// the stored numbers to the proxy enums. A password is looked up by CredentialsKey and set
        /// only when authentication is required and the scheme is not None.
        /// </summary>
        private ProxySettings GetProxySettings()
        {
            ProxySettings proxySettings = null;
            if (_connection.ProxySettings != null)
            {
                proxySettings = new ProxySettings
                {
                    CredentialsKey = _connection.ProxySettings.CredentialsKey,
                    eProxyType = (ProxyType)_connection.ProxySettings.ProxyType,
                    sProxyAddress = _connection.ProxySettings.ProxyAddress,
                    iProxyPort = _connection.ProxySettings.ProxyPort,
                    bRequiresAuthentication = _connection.ProxySettings.RequiresAuthentication,
                    eAuthenticationScheme = (AuthenticationScheme)_connection.ProxySettings.AuthenticationScheme,
                    sUserName = _connection.ProxySettings.UserName,
                    sDomain = _connection.ProxySettings.Domain
                };

                if (proxySettings.bRequiresAuthentication && proxySettings.eAuthenticationScheme != AuthenticationScheme.None)
                {
                    var keyChainItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(proxySettings.CredentialsKey);
                    proxySettings.SetPassword(keyChainItem.getClearTextPassword());
                }
            }

            return proxySettings;
        }

        private void TestCompletedMethod(ConnectionTestState setup, VMConnectionSettings connectionSettings,
            HypervisorConnectViaSettings viaSettings, Task<ExtensionConnectionInfo> res)
        {
            // A result that arrives after the dialog is disposed is dropped, so no control is
            // touched.
            if (_isDisposed)
                return;

            // When QueueSafeInvoke reports true, this call stops here; all four arguments are
            // passed so the method can be invoked again with them.
            if (sxGeneralHelper.QueueSafeInvoke(this, setup, connectionSettings, viaSettings, res))
            {
                return;
            }

            // Results for items that are no longer pending are ignored. The item is removed before
            // any processing, so pendingTestingItems.Count later reflects only the tests still
            // outstanding.
            if (!pendingTestingItems.TryGetValue(viaSettings.ObjectGuid, out HypervisorConnectionSetup globalItem))
                return;

            pendingTestingItems.Remove(viaSettings.ObjectGuid);

            // errorMsg is set only in the AggregateException path, when there is at most one inner
            // exception. Exceptions handled by handleTestException leave it null, so
            // HandleNoSuccessfulTest is not reached for them.
            string errorMsg = null;
            Action<Exception> handleTestException = exception =>
            {
                string ErrorMsg = exception.Message;

                CalnoRixExceptionTypes ExceptionTypeToShow = CalnoRixExceptionTypes.None;

                // Checking if the error indicates an issue with the Connection Server provided, if so:
                // locking the Edit option, setting no account and unings the Same creds checkbox
                if (exception.Message.IndexOf("La durée du certificat est valide de") > -1)
                {
                    ExceptionTypeToShow = CalnoRixExceptionTypes.HorizonInvalidCertificate;

                }
                else if (ExceptionsHelper.GetRemoteExceptionType() == CalnoRixExceptionTypes.HorizonCannotConnectToViewApi)
                {
                    ExceptionTypeToShow = CalnoRixExceptionTypes.HorizonCannotConnectToViewApi;
                    ErrorMsg = ExceptionsHelper.GetNotSarterdExceptionMessage(exception);


                } else if (ExceptionsHelper.GetRemoteExceptionType() == CalnoRixExceptionTypes.CVADHashCheskDifferentThenLast)
                {
                    ExceptionTypeToShow = CalnoRixExceptionTypes.CVADHashCheskDifferentThenLast;
                    ErrorMsg = ExceptionsHelper.GetNotSarterdExceptionMessage(exception);
                }
                switch (ExceptionTypeToShow)
                {
                    case CalnoRixExceptionTypes.HorizonCannotConnectToViewApi:
                    case CalnoRixExceptionTypes.HorizonInvalidCertificate:

                        setConnectionServerDisable(true);
                        setUAGEnable(false);

                        // A message containing the 401 marker is replaced with a plain
                        // authentication text. The colour is pure red: 255, 0, 0.
                        lbConnectionTestResult.Text = (ErrorMsg.Contains("(401) - Unauthorized")) ? "A user authentication error has occurred" : ErrorMsg;
                        lbConnectionTestResult.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
                        break;

                    case CalnoRixExceptionTypes.CVADHashCheskDifferentThenLast:
                        // Messages shorter than 400 characters are shown as they are; longer ones
                        // are replaced with hashCheckFailedText.
                        lbConnectionTestResult.Text = ErrorMsg.Length < 400 ? ErrorMsg : hashCheckFailedText;
                        lbConnectionTestResult.ForeColor = GarmeRo.Console.ErrorRedTextColor;
                        setUAGEnable(false);

                        if (environmentNodeSuspectedForHashChange != null)
                        {
                            log.Info($"setting node hash mismatch for environment node hash check mismatch : {environmentNodeSuspectedForHashChange.sName}");
                            environmentNodeSuspectedForHashChange.setAsHashCheckMisMatch(true);
                        }

                        break;
                }
            };

            try
            {
                // Result rethrows a faulted task as an AggregateException. In single edit mode, an
                // instance UUID that differs from ObjectGuid (compared ignoring case) throws an
                // ExtensionConnectionException. That exception is not an AggregateException, so it
                // reaches handleTestException.
                ExtensionConnectionInfo x = res.Result;
                if (_isEditMode && !isMultipleConnections && String.Compare(x.InstanceUUID, _connection.ObjectGuid, StringComparison.OrdinalIgnoreCase) != 0)
                    throw new ExtensionConnectionException("The specified settings addresses a different service instance then the one initially configured.", ExtensionErrorReason.Url);

                // When both mismatches are reported, the XD mismatch wins with indicator 2; an
                // agent version difference alone gives 1.
                if (x.isXDVersionMisMatch || x.IsDifferentAgentVersion)
                {
                    globalItem.eTestState = eTestState.VersionMisMatch;
                    if (x.isXDVersionMisMatch)
                        connectionAlternatives.SetVersionMisMatchIndicator(2);
                    else
                        connectionAlternatives.SetVersionMisMatchIndicator(1);
                }
                else
                {
                    globalItem.eTestState = eTestState.Success;
                }

                // Only the first successful response is kept; later successes do not replace it.
                if (setup.FirstResponse == null)
                    setup.FirstResponse = x;

                // UAG statuses are taken only from the priority 0 via settings, and only when that
                // response holds at least one UAG result.
                if (viaSettings.Priority == 0 && x.UagTestResults != null && x.UagTestResults.Any())
                    uagGatewayList.UpdateStatuses(x.UagTestResults);

            }
            catch (AggregateException ex)
            {
                int cnt = ex.InnerExceptions.Count;
                // Every inner exception returns true, so Handle rethrows none. OutdatedAgents
                // counts as a success: its ConnectionInfo becomes the first response, and the
                // state stops waiting for results.
                ex.Handle(
                    x =>
                    {
                        if (x is ExtensionConnectionException e)
                        {
                            if (e.Reason == ExtensionErrorReason.OutdatedAgents)
                            {
                                _ignoreAgentUpgradeableCondInEMOM = true;
                                //The test succeeded and we can move on
                                setup.FirstResponse = e.ConnectionInfo;
                                setup.KeepWaitingForResults = false;
                                return true;
                            }
                        }

                        if (cnt <= 1)
                            errorMsg = x.GetType() == typeof(UnauthorizedAccessException)
                            ? $"There was an invalid credentials error when ZalriVio tried to connect to the environment with user {_connection.AccountName} "
                            : x.Message;

                        // Logging is skipped only for a CredentialsChanged reason while
                        // installationRequired is false; every other failure is logged.
                        if (x.GetType() != typeof(ExtensionConnectionException) ||
                            ((ExtensionConnectionException)x).Reason != ExtensionErrorReason.CredentialsChanged ||
                            installationRequired)
                        {
                            log.DebugFormat(errorMsg == null ? "Could not connect to {0}." : "Could not connect to {0}: {1}.", _platform, errorMsg);
                        }

                        return true;
                    }
                );
            }
            catch (Exception ex)
            {
                handleTestException(ex);
            }
            finally
            {
                // OnCommandCompleted runs after success and after every failure, so
                // HasRunningTests can eventually turn false.
                setup.OnCommandCompleted(globalItem);
            }

            if (!setup.HasRunningTests)
            {
                // During pod verification, success clears the pod's error and a recorded error
                // sets it; neither case leaves it unchanged. The sequence then advances, even with
                // a null response, and returns without re-enabling the controls.
                if (_performingMultipleConnectionsVerification)
                {
                    if (setup.FirstResponse != null)
                    {
                        _currentPod.IsError = false;
                    }
                    else if (errorMsg != null)
                    {
                        _currentPod.IsError = true;
                    }

                    TestNextMultipleConnection(setup.FirstResponse);
                    return;
                }

                uagGatewayList.Enabled = true;
                EnableTestButton(true);

                // Next-step controls are enabled only when no other test is still pending.
                if (pendingTestingItems.Count == 0)
                    EnableNextStepsRelatedControls();

                if (!setup.Concurrent)
                    connectionAlternatives.EnableTestButton(true);

                // When there is neither a response nor an errorMsg, neither handler runs and only
                // the controls are re-enabled.
                if (setup.FirstResponse != null)
                {
                    HandleSuccessfulTest(setup.FirstResponse, (ExtensionTypes)connectionSettings.ExtensionType, setup.CommandFollowupActions);
                }
                else if (errorMsg != null)
                {
                    HandleNoSuccessfulTest(errorMsg, setup);
                }
            }
        }

        /// <summary>
        /// Stops early when ShowTestResults returns false. Multi-pod mode refreshes the pods'
        /// failover lists. Single mode picks the first connecting pod and stores the pod list
        /// properties. Only a new single-connection environment is passed to
        /// HandleMultipleConnectionsTestResult with the selected pod.
        /// </summary>
        private void HandleSuccessfulTest(ExtensionConnectionInfo setupFirstResponse, ExtensionTypes platform, CommandFollowupActions commandFollowupAction)
        {
            List<HorizonPodData> POD_list = setupFirstResponse.PodList;
            List<string> problematicPods = GetProblematicPodNameList(POD_list);
            if (!ShowTestResults(setupFirstResponse, problematicPods, commandFollowupAction))
                return;

            HorizonPodData selectedPod = null;

            if (isMultipleConnections)
            {
                UpdateMCLConnectionFailover(setupFirstResponse.FailOverList, POD_list);
            }
            else
            {
                selectedPod = (POD_list?.Count > 0) ? GetFirstConnectingPod(POD_list) : null;
                AddPodListProperies(setupFirstResponse, selectedPod);
            }

            //If the horizon environment was created
            bool horizonEnvCreated = false;

            if (!_isEditMode && !isMultipleConnections)
            {
                horizonEnvCreated = true;
                HandleMultipleConnectionsTestResult(POD_list, true, selectedPod);
            }

            // An empty pod list marks the connection as a standard Horizon environment.
            _connection.IsHorizonStandard = (POD_list.Count == 0);
            bool envCompleted = EnvironmentCompleted(horizonEnvCreated);

            // EnvironmentCompleted runs regardless of the flags. With CloseOnSuccess set, for
            // example CloseOnSuccess combined with CompleteConfiguration, the dialog closes with
            // OK only when EnvironmentCompleted returned false; a true result returns without
            // closing here.
            if ((commandFollowupAction & CommandFollowupActions.CloseOnSuccess) != 0)
            {
                if (envCompleted)
                    return;

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
