/*
 * Validates an EUC environment before it is added or saved, and keeps the dialog's pod list in
 * step with the pods the server reports. ProposeMissingPod rejects an environment whose GUID, or,
 * for the Horizon platform, one of whose connection servers, already appears in the folder tree, a
 * visible site folder or a hidden EUC folder. In edit mode it defers to TestConnectionItem for
 * failed UAG gateways. ConfigureAdditionalPodsOrTryNextCandidate walks the pod queue WW with the
 * field cursor PW, handing each added pod's availability test items to WI, and afterwards either
 * selects the first added pod still in error or closes with OK. SynchronizePodCollectionList
 * merges fresh pod data into PodDisplayList, and UpdateConnectionSettings and
 * ProcessConnectingServiceMappingChanges rebuild failover lists from pod connection servers.
 */
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using HorizonCommon.HorizonObjects;
using HorizonCommon.HorizonRestAPI.HorizonRest_5_3;
using paConsole.UI.Hypervisors;
using paConsole.UI.XenDesktop.UAG;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CloudService;
using CalnoRix.ZalriVio.HorizonView;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Controls.Templates;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.Common.Enums;
using License.WS.Shared;
using CalnoRix.Common;
using ZalriVio.Zipper;
using CalnoRix.Configuration;
using static CalnoRix.ZalriVio.Utils;
namespace paConsole.UI.XenDesktop
{
    /// <summary>
    /// Form for environment connection setup.
    /// </summary>
    public partial class EucEnvironmentSettingsDialog : ExtensionSettingsDialog
    {
        /// <summary>
        /// Finds the pod whose connection servers match the entered connection name
        /// </summary>
        /// <param name="horizonPodsData">Pods to search</param>
        /// <returns>The matching pod, or the first pod when none matches</returns>
        private HorizonPodData GetPodMatchingConnectionName(List<HorizonPodData> horizonPodsData)
        {
            foreach (var pod in horizonPodsData)
            {
                foreach (var cs in pod.ConnectionServers)
                {
                    // The match is a case-insensitive substring test, so a fragment such as "cs01"
                    // entered in txtUrl matches a server named "CS01-primary".
                    if (cs.ToLower().Contains(txtUrl.Text.ToLower()))
                    {
                        return pod;
                    }
                }
            }

            // Returns null when the list is empty; otherwise the first pod is the fallback when
            // the URL matches no connection server.
            return horizonPodsData.FirstOrDefault();
        }

        /// <summary>
        /// Runs the availability test for the remaining added pods, then selects the next added pod with errors or closes the dialog
        /// </summary>
        /// <param name="consoleEnvironment">The connection info whose UAG test results are validated first</param>
        private void ConfigureAdditionalPodsOrTryNextCandidate(ExtensionConnectionInfo consoleEnvironment = null)
        {
            // When a connection info is passed and its UAG check fails, nothing else runs, because
            // TestConnectionItem has already re-enabled the controls and shown the error.
            if (consoleEnvironment != null && !TestConnectionItem(consoleEnvironment))
            {
                return;
            }

            // PW is a field that is not reset here, so each call continues from the first entry of
            // WW that an earlier call did not consume.
            while (WW.Count > PW)
            {
                HorizonPodDisplayData checkablePod = WW[PW];

                // The cursor moves before the test items are handed off, so the entry counts as
                // consumed whatever WI does next.
                PW++;

                // Only pods that are added and not missing are handed to WI; other entries are
                // consumed without a test.
                if (checkablePod.IsAdded && !checkablePod.IsMissing)
                {
                    //recheck connection server as a pod resource
                    _currentPod = checkablePod;
                    var items = new List<HypervisorConnectionSetup>();
                    items.AddRange(_currentPod.PrepareAvailabilityTestItems());
                    ConnectionTestState state = FN();
                    WI(items, state, false);

                    // After the last queue entry has been handed to WI, the method returns without
                    // the summary below; while entries remain, the loop keeps going.
                    if (PW == WW.Count)
                    {
                        return;
                    }
                }
            }


            // Once the queue is empty, the selection goes back to _lastPod, which
            // SwitchLayoutToHorizonAddUAGmode sets together with _currentPod.
            _currentPod = _lastPod;

            var notAddedPods = new List<string>();
            HorizonPodDisplayData podAvailableForTest = null;

            // Collects every added, present pod still in error: its name goes to GN, ZP in its
            // display name is replaced by DP, and the first such pod in PodDisplayList order
            // becomes the next candidate.
            foreach (HorizonPodDisplayData horizonPodConnection in PodDisplayList.Values)
            {
                if (horizonPodConnection.IsError && horizonPodConnection.IsAdded && !horizonPodConnection.IsMissing)
                {
                    notAddedPods.Add(horizonPodConnection.Connection.sName);
                    horizonPodConnection.DisplayName = horizonPodConnection.DisplayName.Replace(ZP, DP);

                    if (podAvailableForTest == null)
                    {
                        podAvailableForTest = horizonPodConnection;
                    }
                }
            }

            if (podAvailableForTest != null)
            {//we need to check more candidates - Error pods from "added" state
                // Gateway editing and the test button are re-enabled so the user can correct the
                // failing pods before the next test.
                uagGatewayList.Enabled = true;
                VN(true);
                IX();
                connectionAlternatives.EnableTestButton(true);
                GN(notAddedPods);

                // A pod without PodData counts as an empty Id, so two pods that both lack PodData
                // are treated as the same selection.
                var selectedPodBeforeTest = _currentPod.PodData?.Id ?? string.Empty;

                _currentPod = podAvailableForTest;

                SX();

                // AX runs only when the candidate's Id differs from the Id of the pod selected
                // before the switch.
                if (selectedPodBeforeTest.CompareTo(podAvailableForTest.PodData?.Id ?? string.Empty) != 0)
                {
                    AX();
                }

                // The dialog stays open, with H cleared, so the user can work on the error pod.
                H = false;
                return;
            }

            //Everything is added or tried
            DialogResult = DialogResult.OK;
            // Reached only when no added, present pod is in error; the dialog closes with the OK
            // result set just above.
            Close();
        }

        /// <summary>
        /// Validates that the UAG gateways are enabled
        /// </summary>
        /// <returns>True if validation passes and False otherwise</returns>
        private bool UagGatewaysSettingsValidation()
        {
            StringBuilder sb = new StringBuilder();
            // With a pod list, every pod with an empty UAG collection is named and flagged.
            // Without one, only edit mode with Use UAG checked needs at least one enabled gateway.
            // Every other case passes.
            if (HasHorizonPodDisplayDataList)
            {
                // IsUagCollectionEmpty decides which pods fail; when none fail, validation passes
                // without touching the UI.
                IEnumerable<HorizonPodDisplayData> podsWithEmptyUagServers = PodDisplayList.Values.Where(x => x.IsUagCollectionEmpty());
                if (!podsWithEmptyUagServers.Any())
                {
                    return true;
                }
                sb.AppendLine("Following Pods with UAG collection do not have enabled UAG servers:");
                foreach (HorizonPodDisplayData pod in podsWithEmptyUagServers)
                {
                    sb.AppendLine(pod.Connection.sName);
                    // Each failing pod's display name has ZP replaced by DP, and SX is called once
                    // after all the names are updated.
                    pod.DisplayName = pod.DisplayName.Replace(ZP, DP);
                }

                SX();
            }
            else if (chkUseUag.Checked && _isEditMode)
            {
                if (uagGatewayList.GetEnabledGateways().Any())
                {
                    return true;
                }
                sb.AppendLine("At least one UAG server should be enabled.");
            }
            else
            {
                return true; ;
            }

            // Both failing branches end here: editing and the test button are re-enabled before
            // the error box, so the user can fix the gateways and retest.
            uagGatewayList.Enabled = true;
            VN(true);
            IX();
            connectionAlternatives.EnableTestButton(true);

            MessageBoxEx.Show(sb.ToString(), "UAG error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// Function to validate the extensions connection info object
        /// </summary>
        /// <param name="connectionInfo">connection to  validate</param>
        /// <returns>True if validation passes and False otherwise</returns>
        private bool TestConnectionItem(ExtensionConnectionInfo connectionInfo)
        {
            var proposedUagValidationInfo = new { consoleEnvironment = connectionInfo };

            // A null connection info has nothing to validate and passes.
            if (proposedUagValidationInfo.consoleEnvironment == null)
            {
                return true;
            }

            // Any status other than Passed counts as a failure; with no failed result the check
            // passes.
            IEnumerable<HorizonUagConnectionTestResult> errorUagTestResults = proposedUagValidationInfo.consoleEnvironment
                .UagTestResults.Where(x => x.Status != Constants.Status.Passed);

            if (!errorUagTestResults.Any())
            {
                return true;
            }

            // Only the first failed result's gateway Id is used to find the owning pod, so the
            // message heading names just that pod.
            var proposedPodDisplayData = new
            {
                hasGateways = PodDisplayList.Values
                .FirstOrDefault(x => x.Gateways.ContainsKey(errorUagTestResults.First().Id))
            };
            
            // Gateway names come from the owning pod's connection settings, or from the dialog's
            // own _connection when no pod owns the gateway.
            KeyedConfigurationCollection<HorizonGatewaySettings> addedHorizonGateways = proposedPodDisplayData.hasGateways?.Connection.HorizonUagSettings.Gateways
                              ?? _connection.HorizonUagSettings.Gateways;

            var sb = new StringBuilder();
            if (proposedPodDisplayData.hasGateways != null)
            {
                // A failure in a pod that is not added, is missing or has no UAG settings is
                // ignored and the check passes. With no owning pod, failures count only when Use
                // UAG is checked.
                if (proposedPodDisplayData.hasGateways.IsAdded && !proposedPodDisplayData.hasGateways.IsMissing
                                                               && proposedPodDisplayData.hasGateways.Connection.HorizonUagSettings != null)
                {
                    sb.AppendLine(
                        $"One or more enabled UAG gateways have not successfully passed the connection test in \"{proposedPodDisplayData.hasGateways.PodData.Name}\" pod:");
                }
                else
                {
                    return true;
                }
            }
            else if (chkUseUag.Checked)
            {
                sb.AppendLine("One or more enabled UAG gateways have not successfully passed the connection test:");
            }
            else
            {
                return true;
            }

            // Failed results whose Id is absent from the chosen gateway collection are left out of
            // the message, for example failures that belong to a pod other than the first
            // failure's.
            foreach (HorizonUagConnectionTestResult errorUegTestResult in errorUagTestResults)
            {
                if (addedHorizonGateways.TryGetValue(errorUegTestResult.Id, out HorizonGatewaySettings hg))
                {
                    sb.AppendLine($"{hg.Name} - {errorUegTestResult.ErrorDescription}");
                }
            }

            //proceed with Edit Dialog
            uagGatewayList.Enabled = true;
            // Editing is re-enabled before the error box; the false result makes ProposeMissingPod
            // and ConfigureAdditionalPodsOrTryNextCandidate stop.
            VN(true);
            IX();
            connectionAlternatives.EnableTestButton(true);
            MessageBoxEx.Show(sb.ToString(), "UAG error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// Flattens the connection servers of all pods in order and keeps duplicates when two pods
        /// list the same server; an empty pod list gives an empty list.
        /// </summary>
        private List<string> GetHorizonEucServers(List<HorizonPodData> horizonPodsData)
        {
            var uagConnectionServers = new List<string>();

            foreach (var pod in horizonPodsData)
            {
                foreach (var cs in pod.ConnectionServers)
                {
                    uagConnectionServers.Add(cs);
                }
            }

            return uagConnectionServers;
        }



        /// <summary>
        /// Switches the dialog to pod connection settings when a Horizon Cloud Pod Architecture is detected while adding an environment.
        /// </summary>
        /// <param name="isCommandAssociation">Whether the command requested the association</param>
        /// <returns>True if the layout was switched and False otherwise</returns>
        private bool HandleAssociationDuringHorizonConfigOnly(bool isCommandAssociation)
        {
            // Applies only when adding a connection that is not IsHorizonStandard and the command
            // requested association. The message box comes first, then the layout switch with UAG
            // windows restored; any other case changes nothing.
            if (!_isEditMode && !_connection.IsHorizonStandard && isCommandAssociation)
            {
                HorizonDetectedMessageBox();
                SwitchLayoutToHorizonAddUAGmode(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the validated environment into _connection: the instance UUID becomes ObjectGuid,
        /// the credential choices are stored as keychain preferences, and the failover list is
        /// rebuilt from the selected pod's servers.
        /// </summary>
        private void UpdateConnectionSettings(ExtensionConnectionInfo consoleEnvironment, HorizonPodData selectedPodData)
        {
            _connection.ObjectGuid = consoleEnvironment.InstanceUUID;

            // A EUC credential preference is written only when the connection has no KeyChainId
            // yet, from the cmbEucCredentials selection under CredsPreferenceId.
            if (_connection.KeyChainId == null)
            {
                var keyChainItem = cmbEucCredentials.GetSelectedKeyChainItem();
                var singleKeyChainPreference = new SingleKeyChainPreference()
                {
                    KeyChainId = keyChainItem.Key,
                    IsShared = keyChainItem.IsShared
                };

                KeyChainFactory.Instance.AddOrEditKeyChainPreference(_connection.CredsPreferenceId,
                    singleKeyChainPreference);
            }

            // UAG credentials are stored only when UAG settings exist, under a preference Id that
            // CredentialsHelper derives from the connection.
            if (_connection.HorizonUagSettings != null)
            {
                var uagKeyChainItem = cmbUagCredentials.GetSelectedKeyChainItem();
                var uagKeyChainPreference = new SingleKeyChainPreference()
                {
                    KeyChainId = uagKeyChainItem.Key,
                    IsShared = uagKeyChainItem.IsShared
                };

                KeyChainFactory.Instance.AddOrEditKeyChainPreference(
                    CredentialsHelper.GetUagKeyChainPreferenceId(_connection), uagKeyChainPreference);
            }

            // UX receives the new name while _connection.sName still holds the previous one.
            UX(consoleEnvironment.Name);

            _connection.sName = consoleEnvironment.Name;
            // The pod's server list reorders the environment's failover items in place before
            // UpdateFailOverList takes them; with no selected pod, the list is used as returned.
            UpdateConnectionServersConfiguration(consoleEnvironment.FailOverList, selectedPodData?.ConnectionServers);
            _connection.UpdateFailOverList(consoleEnvironment.FailOverList);
            // The failover control is refreshed from the connection's stored list, not from the
            // local one.
            failoverList.UpdateFailoverList(_connection.FailOverList.Values.ToList());
        }

        /// <summary>
        /// Rebuilds failOverList in place to follow connectingServers and keeps each server's
        /// earlier IsEnabled flag. Example: old [A disabled, B enabled] with servers [C, A] gives
        /// [C enabled, A disabled], and B is dropped. A null or empty server list leaves
        /// failOverList unchanged.
        /// </summary>
        private void UpdateConnectionServersConfiguration(List<FailOverItem> failOverList, List<string> connectingServers)
        {
            if (connectingServers != null && connectingServers.Count > 0)
            {
                // ToDictionary throws if two existing items share an Address, so the incoming list
                // must hold unique addresses.
                var connectingServerNames = failOverList.ToDictionary(x => x.Address, y => y.IsEnabled);
                failOverList.Clear();
                for (int i = 0; i < connectingServers.Count; i++)
                {
                    bool isEnabled;
                    // A server that was not in the previous list defaults to enabled; the loop
                    // index i is passed to each new item along with the address and the flag.
                    isEnabled = connectingServerNames.TryGetValue(connectingServers[i], out isEnabled) ? isEnabled : true;

                    failOverList.Add(new FailOverItem(connectingServers[i], isEnabled, i));
                }
            }
        }

        /// <summary>
        /// Looks for the pod whose GUID, built by GuidUtils.CreateByName from S and the pod Id,
        /// equals the current pod's PodData.Id, then rebuilds that pod's failover list from its
        /// connection servers.
        /// </summary>
        private void ProcessConnectingServiceMappingChanges(List<FailOverItem> failOverList, List<HorizonPodData> selectedPodData)
        {

            List<string> connectingServers = null;
            foreach (HorizonPodData horizonPod in selectedPodData)
            {
                // If _currentPod or its PodData is null the comparison yields null, which never
                // equals 0, so no pod matches.
                if (_currentPod?.PodData?.Id.CompareTo(GuidUtils.CreateByName(S, horizonPod.Id).ToString()) == 0)
                {
                    connectingServers = horizonPod.ConnectionServers;
                    break;
                }
            }

            // Without a matching pod, no failover list is changed.
            if (connectingServers == null)
            {
                return;
            }

            UpdateConnectionServersConfiguration(failOverList, connectingServers);
            // The pod's own Connection is updated, not _connection, and the failover control then
            // shows that pod's list.
            _currentPod.Connection.UpdateFailOverList(failOverList);
            failoverList.UpdateFailoverList(_currentPod.Connection.FailOverList.Values.ToList());
        }

        private bool HasHorizonPodDisplayDataList
        {
            get
            {
                // True once PodDisplayList has any entry; it selects the per-pod branch in
                // UagGatewaysSettingsValidation.
                return PodDisplayList.Count > 0;
            }
        }



        /// <summary>
        /// Returns false after reporting the reason through JX or WX, and true when the environment
        /// may proceed. When adding, duplicates are sought among visible records, site folders and
        /// hidden EUC folders. When editing, ObviNex names must stay unique and Horizon UAG results
        /// must pass.
        /// </summary>
        private bool ProposeMissingPod(ExtensionConnectionInfo consoleEnvironment, List<string> hostsNames, CommandFollowupActions commandActions)
        {
            var proposeMissingPodInfo = new
            {
                consoleEnvironment = consoleEnvironment
            };

            if ((commandActions & CommandFollowupActions.CompleteConfiguration) != 0)
            {
                // When CompleteConfiguration is requested, an environment without a usable
                // InstanceUUID is treated as a failed connection: its error code and message are
                // logged and shown.
                if ((String.IsNullOrEmpty(proposeMissingPodInfo.consoleEnvironment.InstanceUUID))
                    || (String.Equals(proposeMissingPodInfo.consoleEnvironment.InstanceUUID, "00000000-0000-0000-0000-000000000000", StringComparison.OrdinalIgnoreCase)))
                {
                    log.Error($"The InstanceUUID is null or empty {proposeMissingPodInfo.consoleEnvironment.InstanceUUID}.\nName={proposeMissingPodInfo.consoleEnvironment.Name}, ErrorCode={proposeMissingPodInfo.consoleEnvironment.ErrorCode}, ErrorMessage={proposeMissingPodInfo.consoleEnvironment.ErrorMessage}");
                    JX(String.Format("Failed to connect to XDSite. Error: {0} - {1}", proposeMissingPodInfo.consoleEnvironment.ErrorCode, proposeMissingPodInfo.consoleEnvironment.ErrorMessage));
                    return false;
                }
            }

            // Names of the XenDesktopRoot children, or an empty list when there is no root; the
            // ObviNex name checks use them.
            List<string> existingXenDesktopItems = _engine.FolderTree.XenDesktopRoot?.Children.Keys.ToList() ?? new List<string>();

            if (!_isEditMode)
            {

                // existingEucFolders receives the hidden EUC folders; the returned list holds
                // visible site connections of the platform's folder type.
                var XDConnectionsEucFolders = GetExistingXDSites(_platform, out var existingEucFolders);

                if (_platform == ExtensionTypes.Horizon)
                {
                    // Each pod without PodData is checked by its connection ObjectGuid against the
                    // tree, the visible sites and the hidden folders. The first hit stops with PP
                    // for a visible duplicate or EP for one the user cannot see.
                    foreach (var exsitntPodDisplayData in PodDisplayList.Where(x => x.Value.PodData == null))
                    {
                        var proposeMissingEUCData = new
                        {
                            existingPodDisplayData = exsitntPodDisplayData
                        };

                        if (_engine.FolderTree.FindRecordByGuid(proposeMissingEUCData.existingPodDisplayData.Value.Connection.ObjectGuid, out Boolean isNotVisible) != null)
                        {
                            JX(PP);
                            return false;
                        }
                        if (isNotVisible)
                        {
                            JX(EP);
                            return false;
                        }

                        if ((XDConnectionsEucFolders?.FirstOrDefault(xd => xd.ObjectGuid.Equals(proposeMissingEUCData.existingPodDisplayData.Value.Connection.ObjectGuid, StringComparison.OrdinalIgnoreCase))) != null)
                        {
                            JX(PP);
                            return false;
                        }
                        if (Array.FindIndex(existingEucFolders, folder => folder.objGuid == proposeMissingEUCData.existingPodDisplayData.Value.Connection.ObjectGuid) != -1)
                        {
                            JX(EP);
                            return false;
                        }
                    }

                    if ((proposeMissingPodInfo.consoleEnvironment.InstanceUUID == Guid.Empty.ToString()))
                    {
                        JX(BP);
                        return false;
                    }

                    // The environment's own UUID is then checked against the tree: a found record
                    // gives WP, and the out flag set without a record gives CP.
                    if (_engine.FolderTree.FindRecordByGuid(proposeMissingPodInfo.consoleEnvironment.InstanceUUID, out Boolean hasHorizonView) != null)
                    {
                        JX(WP);
                        return false;
                    }
                    if (hasHorizonView)
                    {
                        JX(CP);
                        return false;
                    }

                    // The last Horizon check: if any name in hostsNames already appears in a
                    // failover list of a visible or hidden folder, the environment is refused and
                    // that folder's name is shown.
                    var connectionServerInExistingHorizonViewFolders = FindExistingHorizonConnectionServer(
                        hostsNames, XDConnectionsEucFolders, existingEucFolders, out Boolean isNotVisibleConnectingServer);
            
                    if (!connectionServerInExistingHorizonViewFolders.IsNullOrEmpty())
                    {
                        // The message box title and the JX text below are both chosen by the same
                        // visibility flag.
                        ShowHorizonStandardMessageBox(connectionServerInExistingHorizonViewFolders, isNotVisibleConnectingServer);

                        if (!isNotVisibleConnectingServer)
                        {
                            JX(
                                $"This Connection Server is part of an existing Horizon Cloud Pod Federation.");
                        }
                        else
                        {
                            JX(
                                $"This Connection Server is part of an existing Horizon Cloud Pod Federation but you do not have sufficient premissions to view it.");
                        }

                        return false;
                    }
                }
                else
                {
                    // A visible XD site whose ObjectGuid matches the UUID, ignoring case, blocks
                    // the add; the hidden-folder check below applies to every non-Horizon platform
                    // and compares exactly.
                    if (_platform == ExtensionTypes.XD && XDConnectionsEucFolders != null && (XDConnectionsEucFolders.FirstOrDefault(folder => folder.ObjectGuid.Equals(proposeMissingPodInfo.consoleEnvironment.InstanceUUID, StringComparison.OrdinalIgnoreCase)) != null))
                    {
                        JX("The site connection with this broker already exists. You cannot add the same site connection twice.");
                        return false;
                    }

                    if (Array.FindIndex(existingEucFolders, folder => folder.objGuid == proposeMissingPodInfo.consoleEnvironment.InstanceUUID) != -1)
                    {
                        JX("The site connection with this broker already exists but you do not have sufficient permissions to view it. You cannot add the same site connection twice.");
                        return false;
                    }

                    // prevent error by adding environment with the same name
                    if ((_platform == ExtensionTypes.ObviNex) && existingXenDesktopItems.Any())
                    {
                        // For ObviNex, the environment's Name is replaced with what
                        // _connectionNamingService returns for it and the existing child names.
                        proposeMissingPodInfo.consoleEnvironment.Name = _connectionNamingService.GetConnectionName(
                            proposeMissingPodInfo.consoleEnvironment.Name, existingXenDesktopItems);
                    }
                }
            }
            else if (_platform == ExtensionTypes.ObviNex && proposeMissingPodInfo.consoleEnvironment.Name != _originalConnection.sName)
            {
                // Renaming an ObviNex environment fails with JP if a root child already has the
                // new name; keeping the original name skips this check.
                if (existingXenDesktopItems.Any(item => item == proposeMissingPodInfo.consoleEnvironment.Name))
                {
                    WX(JP);
                    return false;
                }
            }
            else if (_platform == ExtensionTypes.Horizon && !TestConnectionItem(proposeMissingPodInfo.consoleEnvironment))
            {
                // Horizon edits are refused when TestConnectionItem finds a failed gateway in an
                // added pod; that method has already shown the message.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the folder name for the first server in connectionServers found in any failover
        /// list; visibility is reported by GetAssociatedFolderIDsWithTheirConnectionServer.
        /// </summary>
        private string FindExistingHorizonConnectionServer(List<string> connectionServers, List<paXDSiteConnection> XDConnectionsEucFolders, paFolderTree.EucData[] existingEucFolders, out bool isNotVisibleEucFolder)
        {
            String foundConnectionServer = String.Empty;
            isNotVisibleEucFolder = false;

            if (connectionServers.Count > 0)
            {
                Dictionary<string, string> items = GetAssociatedFolderIDsWithTheirConnectionServer(XDConnectionsEucFolders,
                    existingEucFolders, out isNotVisibleEucFolder);

                foreach (var connectionServer in connectionServers)
                {
                    // On a miss, TryGetValue sets foundConnectionServer to null, so a loop with no
                    // match returns null, while an empty server list returns String.Empty; callers
                    // test with IsNullOrEmpty.
                    if (items.TryGetValue(connectionServer, out foundConnectionServer))
                    {
                        break;
                    }
                }
            }
            return foundConnectionServer;
        }

        /// <summary>
        /// Tells the user to add the pods through the existing folder; the title mentions missing
        /// permissions when that folder is not visible.
        /// </summary>
        private void ShowHorizonStandardMessageBox(string existingFolderName, bool isFolderNotVisible)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"The Horizon environment you are trying to add is part of an existing Horizon Cloud Pod Federation.");
            sb.AppendLine();
            sb.Append($"Use the \"Connection Settings\" on the \"{existingFolderName}\" folder to add the new Pods.");

            if (isFolderNotVisible)
            {
                sxMessageBox.ShowOKMessage(sb.ToString(), "Horizon Cloud Pod Federation Already Exists but you do not have sufficient premissions to view it", eMessageIcon.Information, 160, true);
            }
            else
            {
                sxMessageBox.ShowOKMessage(sb.ToString(), "Horizon Cloud Pod Federation Already Exists", eMessageIcon.Information, 160, true);
            }
        }

        /// <summary>
        /// Maps each failover server key to the first folder that lists it, visible sites first and
        /// hidden folders second, so a server listed in both maps to the visible folder.
        /// </summary>
        private Dictionary<string, string> GetAssociatedFolderIDsWithTheirConnectionServer(List<paXDSiteConnection> XDConnectionsEucFolders, paFolderTree.EucData[] existingEucFolders, out bool hasNotVisibleFolder)
        {
            var existingEucIdsWithCS = new Dictionary<string, string>();
            hasNotVisibleFolder = false;

            foreach (var item in XDConnectionsEucFolders)
            {
                foreach (var config in item.XDConfiguration.FailOverList)
                {
                    if (!existingEucIdsWithCS.ContainsKey(config.Key))
                    {
                        existingEucIdsWithCS.Add(config.Key, item.sName);
                    }
                }
            }

            foreach (var item in existingEucFolders)
            {
                foreach (var config in item.failOverList)
                {
                    if (!existingEucIdsWithCS.ContainsKey(config.Key))
                    {
                        // The flag is set only when a hidden folder adds a server not already
                        // mapped, so it stays false if every hidden server also appears in a
                        // visible folder.
                        hasNotVisibleFolder = true;
                        existingEucIdsWithCS.Add(config.Key, item.name);
                    }
                }
            }

            return existingEucIdsWithCS;
        }

        /// <summary>
        /// Searches the root's direct children and one level of container children for site
        /// connections; deeper nesting is not searched. existingEucFolders is set to HiddenEucs
        /// even when there is no root.
        /// </summary>
        private List<paXDSiteConnection> GetExistingXDSites(ExtensionTypes platform, out paFolderTree.EucData[] existingEucFolders)
        {
            List<paRepositoryRecord> xenDesktopContainer = null;
            List<paXDSiteConnection> foundXDConnections = new List<paXDSiteConnection>();

            existingEucFolders = _engine.FolderTree.HiddenEucs;

            if (_engine.FolderTree.XenDesktopRoot != null)
            {
                xenDesktopContainer = _engine.FolderTree.XenDesktopRoot.GetChildren();
            }

            if (xenDesktopContainer != null)
            {
                // Every platform other than Horizon, ObviNex included, maps to XDFolderTypes.XD.
                XDFolderTypes xDFolderType = platform == ExtensionTypes.Horizon ? XDFolderTypes.Horizon : XDFolderTypes.XD;

                foreach (paRepositoryRecord record in xenDesktopContainer)
                {
                    if (record is paXDSiteConnection connection)
                    {
                        if (connection.FolderType == xDFolderType)
                        {
                            foundXDConnections.Add(connection);
                        }
                    }
                    else if (record is paXDContainer container)
                    {
                        foreach (KeyValuePair<string, paRepositoryRecord> paRecord in container.Children)
                        {
                            paXDSiteConnection paConnection = paRecord.Value as paXDSiteConnection;
                            if (paConnection != null)
                            {
                                if (paConnection.FolderType == xDFolderType)
                                {
                                    foundXDConnections.Add(paConnection);
                                }
                            }
                        }
                    }
                }
            }

            return foundXDConnections;
        }

        /// <summary>
        /// Synchronize the current <see cref="PodDisplayList"/> collection with a new one based on <see cref="HorizonPodData"/> collection.
        /// Sets uniqueID, add missing and new items.
        /// </summary>
        /// <param name="availablePods">New <see cref="HorizonPodData"/> list</param>
        /// <param name="podAvailableState">Available pods state. Are the items added currently</param>
        /// <param name="missingSelectedPod">Existing <see cref="HorizonPodData"/> that is not added but it`s in the current <see cref="PodDisplayList"/> collection.</param>
        private void SynchronizePodCollectionList(IEnumerable<HorizonPodData> availablePods, bool podAvailableState, HorizonPodData missingSelectedPod = null)
        {
            Dictionary<string, string> newPodsIDs = new Dictionary<string, string>();
            // connectionAlternatives applies its pending changes before its ConnectVia value is
            // read below.
            connectionAlternatives.ApplyChangesToConfigurationObject();
            foreach (HorizonPodData podData in availablePods)
            {
                // The key comes from S and the pod Id via GuidUtils.CreateByName; newPodsIDs
                // records it for the missing-pod pass, and a repeated pod Id would make Add throw.
                var uniqueID = GuidUtils.CreateByName(S, podData.Id).ToString();
                newPodsIDs.Add(uniqueID, string.Empty);
                if (!PodDisplayList.TryGetValue(uniqueID, out HorizonPodDisplayData podDisplaySearchData))
                {
                    // A new entry takes the current EUC credentials, the UAG credentials only when
                    // Use UAG is checked, and every listed gateway; the fifth argument is true
                    // only for the pod whose Id equals missingSelectedPod's.
                    PodDisplayList.Add(podData.Id, new HorizonPodDisplayData(podData
                        , _connection
                        , podAvailableState
                        , uniqueID
                       , missingSelectedPod != null && missingSelectedPod.Id.CompareTo(podData.Id) == 0
                        , cmbEucCredentials.GetSelectedKeyChainItem()
                        , chkUseUag.Checked ? cmbUagCredentials.GetSelectedKeyChainItem() : null
                        , connectionAlternatives.ConnectVia
                        , uagGatewayList.GetAllItems()));
                }
                else
                {
                    // An existing entry keeps its settings and only receives PodData if it had
                    // none.
                    if (podDisplaySearchData?.PodData == null)
                    {
                        podDisplaySearchData.PodData = podData;
                    }
                }
            }

            // Only when podAvailableState is false, entries whose ObjectGuid was not produced in
            // this refresh are marked missing, and ZP in their display names is replaced by NP.
            if (!podAvailableState)
            {
                foreach (var podDisplay in PodDisplayList.Values)
                {
                    if (!newPodsIDs.ContainsKey(podDisplay.Connection.ObjectGuid))
                    {
                        podDisplay.IsMissing = true;
                        podDisplay.DisplayName = podDisplay.DisplayName.Replace(ZP, NP);
                    }
                }
            }

            // Sorts pods in error first, then by display name, and stores the sorted copy as the
            // new PodDisplayList before SX is called.
            PodDisplayList = PodDisplayList.OrderByDescending(x => x.Value.IsError).ThenBy(y => y.Value.DisplayName).ToDictionary(p => p.Key, p => p.Value);

            SX();
        }



        /// <summary>
        /// Function shows HorizonDetected Message Box
        /// </summary>
        private void HorizonDetectedMessageBox()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"Horizon Cloud Pod Architecture was detected.");
            sb.Append("Use the \"Pod Connection Settings\" for configuring Pod monitoring settings.");

            sxMessageBox.ShowOKMessage(sb.ToString(), "Horizon Connection", eMessageIcon.Information, 160, true);
        }

        /// <summary>
        /// Function shows Removed Pods Message
        /// </summary>
        /// <returns></returns>
        private DialogResult RemovedPodsMessage()
        {
            // Counts pods with IsAddedOriginal set but IsAdded cleared, and lists their names in
            // the message.
            int removedPodCount = 0;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("The following Pod/s will be removed from ZalriVio Console:");
            sb.AppendLine();

            foreach (var podDisplay in PodDisplayList.Values)
            {
                if (podDisplay.IsAddedOriginal && !podDisplay.IsAdded)
                {
                    sb.AppendLine(podDisplay.Connection.sName);
                    ++removedPodCount;
                }
            }

            sb.AppendLine();
            sb.Append(@"You can re-add the Pod/s in any time at the ""Edit EUC Environment Connection"" screen.");

            if (removedPodCount > 0)
            {
                // The box is shown only when at least one pod is listed, and its fourth argument
                // grows by 10 per pod: three pods give 190. With no listed pod, OK is returned
                // without a prompt.
                return sxMessageBox.ShowOKCanelMessage(sb.ToString(), "Horizon Connection", eMessageIcon.Information, (160 + (10 * removedPodCount)), 420);
            }
            return DialogResult.OK;
        }

        private void SwitchLayoutToHorizonAddUAGmode(Boolean restoreUAGwindows)
        {
            txtUrl.Enabled = false;
            MW.Enabled = false;
            txtName.Enabled = false;
            UV.Enabled = false;
            HV.Text = "Pod Connection Settings";
            SV.Visible = true;
            // The first entry of PodDisplayList becomes both _currentPod and _lastPod; with an
            // empty list, the default pair makes both null.
            _lastPod = _currentPod = PodDisplayList.FirstOrDefault().Value;
            SX();
            // U is true only while JE.Checked is assigned and is cleared right after.
            U = true;
            JE.Checked = true;
            U = false;
            // The dialog height and _initialSizeHeight both grow by 50, so they stay in step.
            Height = Height + 50;
            _initialSizeHeight += 50;
            if (restoreUAGwindows)
            {
                // RI runs only when restoreUAGwindows is true;
                // HandleAssociationDuringHorizonConfigOnly always passes true.
                RI();
            }
        }

    }
}
