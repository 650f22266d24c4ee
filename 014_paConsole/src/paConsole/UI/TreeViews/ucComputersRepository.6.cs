/*
 * Adds items to the computers repository tree through modal dialogs: computers into a folder,
 * cloud connections, and Horizon or CVAD site connections. Each add method acts only when its
 * dialog returns OK. Computers go through the engine's folder tree. Connection changes are
 * collected in a BatchFolderUpdate from LE.InitializeUpdate, passed to LE.SubmitChanges, and then
 * the private configuration is saved. AddNewCloudConnection, AddComputers and AddNewEucConnection
 * catch their own exceptions, which covers AddComputersToFolder when AddComputers calls it.
 * ApplyEditModeToNode acts on a node according to the shared editMode field, and a nested class
 * decides whether a connection record's state counts as active.
 */
using A;
using YDE = paConsole.UI.Properties.Resources;
using ZalriVio.Common.Enums;
using DevComponents.DotNetBar;
using paConsole.UI.AWS;
using paConsole.UI.ErrorHandling;
using paConsole.UI.Wizards;
using paConsole.UI.XenDesktop;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.TreeViews
{
    public partial class ucComputersRepository : UserControl
    {
        /// <summary>
        /// Applies the current edit mode to one node. Under EnableSynchronization the node is
        /// wrapped in a one-element array and passed to XX; under ShowAutoConnect it is passed to
        /// DX. A null editMode is compared as the enum's default value.
        /// </summary>
        private void ApplyEditModeToNode(TreeNode node)
        {
            if (editMode.GetValueOrDefault() == ComputerTreeEditModes.EnableSynchronization)
            {
                XX(new TreeNode[1]
                {
                    node
                });
            }

            if (editMode.GetValueOrDefault() == ComputerTreeEditModes.ShowAutoConnect)
            {
                DX(node);
            }
        }

        /// <summary>
        /// Wraps an extension connection record. ObjectId and HasActiveState both dereference
        /// Record, so the record given to the constructor must be non-null.
        /// </summary>
        private class ExtensionConnectionEntry
        {
            public IExtensionConnectionRecord Record;

            public int Counter;

            public ExtensionConnectionEntry(IExtensionConnectionRecord record)
            {
                Record = record;
            }

            public int ObjectId => Record.ObjectId;

            public bool HasActiveState => IsActiveState(Record);

            /// <summary>
            /// A state counts as active when its underlying integer lies in the inclusive range 1
            /// to 5. For example, a value of 3 returns true, while 0 or 6 return false.
            /// </summary>
            public static bool IsActiveState(IExtensionConnectionRecord record)
            {
                ExtensionConnectionState extensionConnectionState = record.State;
                int stateValue = (int)extensionConnectionState;
                if (stateValue >= 1 && stateValue <= 5)
                {
                    return true;
                }

                return false;
            }
        }

        private async Task AddNewCloudConnection(eAddComputerSource source)
        {
            bool bCreated;
            // CreateAwsRoot reports through bCreated whether the root folder is new. Only a new
            // root is added to the batch, so an existing one is not submitted again.
            cuAwsFolderTreeItem myFolderItem = engine.ConfigurationManager.CreateAwsRoot(out bCreated);
            try
            {
                // Every change below is collected in this batch and reaches LE only through
                // SubmitChanges at the end.
                BatchFolderUpdate folderUpdate = LE.InitializeUpdate();
                using (CloudSettingsDialog cloudSettingsDialog = new CloudSettingsDialog())
                {
                    cloudSettingsDialog.Icon = YDE.Zalrivio;
                    cloudSettingsDialog.InitCreateNew(myFolderItem.ObjectGuid, engine, source);
                    if (bCreated)
                    {
                        folderUpdate.AddFolderItem(myFolderItem);
                    }

                    // Cancelling returns before SubmitChanges. The batch, including a newly
                    // created root folder, is then never submitted, and the private configuration
                    // is not saved.
                    if (cloudSettingsDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // AWS adds each connection from the dialog under the root. Azure passes the
                    // subscription display list to AZ with the same batch and root. Any other
                    // selected type adds nothing but still submits the batch.
                    if (cloudSettingsDialog.SelectedType == ExtensionTypes.AWS)
                    {
                        foreach (cuAwsConnectionTreeItem awsConnection in cloudSettingsDialog.AwsConnections)
                        {
                            engine.FolderTree.AddNewConnection(folderUpdate, myFolderItem, awsConnection);
                        }
                    }
                    else if (cloudSettingsDialog.SelectedType == ExtensionTypes.Azure)
                    {
                        List<SubscriptionDisplayData> sList = cloudSettingsDialog.GetSubscriptionDisplayList();
                        AZ(folderUpdate, sList, myFolderItem);
                    }
                }

                // The private configuration is saved only after the submit completes. An exception
                // from either call lands in the catch below and is shown with its nested
                // exceptions.
                await LE.SubmitChanges(folderUpdate, false);
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new AWS connection.\r\n" + sxDebug.GetRecursiveException(ex), "Add New AWS Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Resolves the target folder from the current selection, checks a permission on it, then
        /// hands off to AddComputersToFolder. Configuration service errors are shown as a toast;
        /// anything else is logged and shown in a message box.
        /// </summary>
        private async Task AddComputers(eAddComputerSource source)
        {
            try
            {
                log.DebugFormat("Entered AddComputers");
                List<paRepositoryRecord> selectedRecords = NX();
                log.DebugFormat("AddComputers - After selected records {0}", selectedRecords.Count);
                // Needs at least one selected record: an empty list throws here and reaches the
                // general catch. A selected machine is replaced by its parent folder. A machine
                // record of another type, or one without a parent, ends the method.
                paFolderRecord paFolderRecord = selectedRecords[0] as paFolderRecord;
                if (paFolderRecord == null && selectedRecords[0].EntityType == eEntityType.Machine)
                {
                    paMachineRecord paMachineRecord = selectedRecords[0] as paMachineRecord;
                    if (paMachineRecord == null)
                    {
                        return;
                    }

                    paFolderRecord = paMachineRecord.Parent;
                    if (paFolderRecord == null)
                    {
                        return;
                    }
                }

                // With no folder, or a folder of any of these listed entity types, the computers
                // go to the root folder instead.
                if (paFolderRecord == null || paFolderRecord.EntityType == eEntityType.HFolder || paFolderRecord.EntityType == eEntityType.HRFolder || paFolderRecord.EntityType == eEntityType.Hypervisor || paFolderRecord.EntityType == eEntityType.XDFolder || paFolderRecord.EntityType == eEntityType.XDRFolder || paFolderRecord.EntityType == eEntityType.XDSite || paFolderRecord.EntityType == eEntityType.AWSFolder || paFolderRecord.EntityType == eEntityType.AWSConnection || paFolderRecord.EntityType == eEntityType.AzureConnection || paFolderRecord.EntityType == eEntityType.AzureResourceGroup || paFolderRecord.EntityType == eEntityType.NetScalerFolder || paFolderRecord.EntityType == eEntityType.NetScaler || paFolderRecord.EntityType == eEntityType.LinuxDCFolder || paFolderRecord.EntityType == eEntityType.LinuxDC || paFolderRecord.EntityType == eEntityType.vSan)
                {
                    paFolderRecord = engine.FolderTree.RootFolder;
                }

                try
                {
                    log.DebugFormat("AddComputers - Before evaluate permissions");
                    // The check reports refusal by throwing. EvaluationFailedException shows its
                    // message and stops. Any other exception is logged and traced, and the method
                    // stops without telling the user.
                    SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(paFolderRecord.SecurableRecord, "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D");
                    log.DebugFormat("AddComputers - After evaluate permissions");
                }
                catch (EvaluationFailedException ex)
                {
                    MessageBoxEx.Show(ex.Message, "Console - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                catch (Exception exception)
                {
                    log.Error("Failed during AddComputers on evaluate permissions.", exception);
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add machines permission evaluation.\r\n" + sxDebug.GetRecursiveException(exception));
                    return;
                }

                // Awaited inside the outer try, so a ConfigurationServiceRequestException raised
                // while adding computers is still shown as a toast.
                await AddComputersToFolder(paFolderRecord, source);
            }
            catch (ConfigurationServiceRequestException ex2)
            {
                ErrorHandlingHelper.ShowToastConfigurationErrorMessage(ex2.Message);
            }
            catch (Exception exception2)
            {
                log.Error("Failed during AddComputers.\r\n" + sxDebug.GetStackTrace(), exception2);
                MessageBoxEx.Show(exception2.Message, "Add Computers Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the selection dialog seeded with the root folder, hidden machines and cluster
        /// sites. The chosen computers are then added either directly to folder or, when a Linux DC
        /// was picked, through IN with that DC's connection.
        /// </summary>
        private async Task AddComputersToFolder(paFolderRecord folder, eAddComputerSource source)
        {
            if (folder == null)
            {
                return;
            }

            using (frmSelectComputers selectComputersForm = new frmSelectComputers())
            {
                log.DebugFormat("AddComputers - Before init frmSelectComputers.");
                selectComputersForm.Init(uiManager, engine.FolderTree.RootFolder, engine.FolderTree.HiddenMachines, source, engine.ClusterSitesComponent.ClusterSites);
                log.DebugFormat("AddComputers - After init frmSelectComputers.");
                if (selectComputersForm.ShowDialog() == DialogResult.OK)
                {
                    string selectedLinuxDC = selectComputersForm.GetSelectedLinuxDC();
                    // A zero-length Linux DC name takes the ordinary path. A non-empty name that
                    // is not a key in LinuxDCConnections adds nothing.
                    if (selectedLinuxDC.Length == 0)
                    {
                        await engine.FolderTree.AddNewComputers(folder, selectComputersForm.SelectedComputers);
                    }
                    else
                    {
                        cuLinuxDCConnectionTreeItem value;
                        if (engine.PublicConfiguration.PublicConfig.FolderTree.LinuxDCConnections.TryGetValue(selectedLinuxDC, out value))
                        {
                            KeyChainItem selectedKeyChainItem = selectComputersForm.GetSelectedKeyChainItem();
                            // WZE.LI turns the selected computers and key chain item into a
                            // binding list, which is copied into a plain list for IN.
                            BindingList<WZE> bindingList = WZE.LI(selectComputersForm.SelectedComputers, selectedKeyChainItem);
                            await IN(bindingList.ToList(), value);
                        }
                    }
                }
            }

            // Runs after the dialog is disposed whatever its result, including cancel or an
            // unmatched Linux DC name. A null folder returns earlier and skips it.
            NN();
        }

        /// <summary>
        /// Creates site connections from the environment dialog. It picks a root folder by the
        /// first connection's type, assigns view presets to every connection, optionally nests an
        /// environment folder for pods, and submits all folder changes in one batch.
        /// </summary>
        private async Task AddNewEucConnection(eAddComputerSource source)
        {
            try
            {
                List<cuXDSiteConnectionItem> eucConnections;
                List<HorizonPodDisplayData> list;
                using (EucEnvironmentSettingsDialog xdHorizonConnectionDlg = new EucEnvironmentSettingsDialog())
                {
                    xdHorizonConnectionDlg.Icon = YDE.Zalrivio;
                    xdHorizonConnectionDlg.InitCreateNew("3D7D036F-E57D-4184-9AAE-F2E1D623381E", engine, source);
                    if (xdHorizonConnectionDlg.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // Both results are copied out before the using block disposes the dialog,
                    // because they are used after it closes.
                    eucConnections = xdHorizonConnectionDlg.EUCConnections;
                    list = xdHorizonConnectionDlg.PodDisplayList.Values.ToList();
                }

                // The first connection decides the root type, the preset family and the
                // environment folder name. An empty list makes First throw, and the catch below
                // reports it.
                cuXDSiteConnectionItem cuXDSiteConnectionItem = eucConnections.First();
                BatchFolderUpdate folderUpdate = LE.InitializeUpdate();
                cuXDFolderTreeItem folderItem = engine.RepositoryTree.CreateXDRoot(folderUpdate, cuXDSiteConnectionItem.eXDFolderTypes == ExtensionTypes.Horizon);
                if (cuXDSiteConnectionItem.eXDFolderTypes == ExtensionTypes.Horizon)
                {
                    foreach (cuXDSiteConnectionItem connection in eucConnections)
                    {
                        // The standard and non-standard Horizon preset sets differ only in their
                        // Folders and ProcessGroups views.
                        if (cuXDSiteConnectionItem.IsHorizonStandard)
                        {
                            connection.SetViewPreset("Sessions", "Horizon Sessions");
                            connection.SetViewPreset("Folders", "Horizon Environments");
                            connection.SetViewPreset("Computers", "Horizon Machines");
                            connection.SetViewPreset("ProcessGroups", "Default");
                            connection.SetViewPreset("Accounts", "Default");
                        }
                        else
                        {
                            connection.SetViewPreset("Sessions", "Horizon Sessions");
                            connection.SetViewPreset("Folders", "Horizon Pods");
                            connection.SetViewPreset("Computers", "Horizon Machines");
                            connection.SetViewPreset("ProcessGroups", "Horizon Applications");
                            connection.SetViewPreset("Accounts", "Default");
                        }
                    }
                }
                else
                {
                    // Any type other than Horizon gets the CVAD preset set for all five views.
                    foreach (cuXDSiteConnectionItem item in eucConnections)
                    {
                        item.SetViewPreset("Sessions", "CVAD Sessions");
                        item.SetViewPreset("Folders", "CVAD Site");
                        item.SetViewPreset("Computers", "CVAD VDA");
                        item.SetViewPreset("ProcessGroups", "CVAD Applications");
                        item.SetViewPreset("Accounts", "Default");
                    }
                }

                List<cuXDSiteConnectionItem> list2;
                // With pod data, an environment folder named after the first connection is created
                // under the root and replaces folderItem, and the connections added are the ones
                // HZ returns for that folder's guid. Without pods, only the first connection is
                // added, so any others from the dialog are not.
                if (list.Any())
                {
                    folderItem = engine.FolderTree.CreateHZEnvironmentFolder(folderUpdate, cuXDSiteConnectionItem.sName, cuXDSiteConnectionItem.ObjectGuid, folderItem);
                    list2 = HZ(folderItem.ObjectGuid, list);
                }
                else
                {
                    list2 = new List<cuXDSiteConnectionItem>
                    {
                        cuXDSiteConnectionItem
                    };
                }

                foreach (cuXDSiteConnectionItem connection in list2)
                {
                    engine.FolderTree.AddNewConnection(folderUpdate, folderItem, connection);
                }

                // Submitting comes before saving, so a failed submit skips the save. Either
                // failure is shown with its nested exceptions.
                await LE.SubmitChanges(folderUpdate, false);
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new connection.\r\n" + sxDebug.GetRecursiveException(ex), "Add New connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
