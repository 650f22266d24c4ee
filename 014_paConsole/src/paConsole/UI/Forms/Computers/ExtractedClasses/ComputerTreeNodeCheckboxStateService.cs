/*
 * Decides whether a tree node shows a checkbox in the current edit mode. It picks one of two
 * decider objects by mode and asks it about the repository record held in the node's Tag. The
 * auto-connect decider shows checkboxes for most XenDesktop containers, for Azure resource groups
 * and for three folder entity types. The cloud-sync decider hides checkboxes only for Azure
 * connection and XenDesktop site records.
 */
using paConsole.UI.TreeViews;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System;
using System.Windows.Forms;

namespace paConsole.UI.Forms.Computers.ExtractedClasses
{
    /// <summary>
    /// Applies checkbox visibility based on the current context.
    /// For example, if the user is configuring auto-connect of machines, it will hide the checkboxes for elements in the tree that should not be configurable.
    /// </summary>
    internal class ComputerTreeNodeCheckboxStateService
    {
        /// <summary>
        /// Both deciders are created once in the constructor and reused for every node, and
        /// GetDecider chooses between them.
        /// </summary>
        private readonly IShowCheckboxDecider autoConnectDecider;
        private readonly IShowCheckboxDecider cloudSyncCheckboxDecider;

        public ComputerTreeNodeCheckboxStateService()
        {
            this.autoConnectDecider = new AutoConnectShowCheckboxDecider();
            this.cloudSyncCheckboxDecider = new CloudSyncShowCheckboxDecider();
        }

        public bool ShowCheckbox(TreeNode treeNode, ComputerTreeEditModes mode)
        {
            // An unsupported mode throws here, before the node's record is read.
            var pickCriteria = GetDecider(mode);

            // The decision rests on the record stored in the node's Tag, not on the TreeNode
            // itself.
            var repositoryRecord = treeNode.Tag as paRepositoryRecord;

            var show = pickCriteria.ShowCheckbox(repositoryRecord);

            // The specific type changes the inherited behavior. Changing this will have a cascading effect.
            repositoryRecord.CheckboxDisplayed = !show;
            return show;
        }

        private IShowCheckboxDecider GetDecider(ComputerTreeEditModes mode)
        {
            switch (mode)
            {
                case ComputerTreeEditModes.ShowAutoConnect:
                    return autoConnectDecider;

                case ComputerTreeEditModes.EnableSynchronization:
                    return cloudSyncCheckboxDecider;

                // Any mode other than the two listed throws, so a new mode needs its own case and
                // decider here.
                default:
                    throw new Exception($"Mode '{mode}' is not supported by TreeNodeCheckboxStateService.");
            }
        }
    }

    internal class AutoConnectShowCheckboxDecider : IShowCheckboxDecider
    {
        public bool ShowCheckbox(paRepositoryRecord repositoryRecord)
        {
            // The XenDesktop container check runs first, so a container never reaches the
            // entity-type test at the end.
            if (repositoryRecord is paXDContainer xenDesktopContainer)
            {
                return ShouldShowMachineCheckbox(xenDesktopContainer);
            }
            else if (repositoryRecord is paAzureResourceGroup)
            {
                return true;
            }

            // Example: a record that is neither an XD container nor an Azure resource group, with
            // EntityType vSan, returns true; any entity type other than these three returns false.
            return repositoryRecord.EntityType == eEntityType.HRFolder ||
                repositoryRecord.EntityType == eEntityType.XDRFolder || repositoryRecord.EntityType == eEntityType.vSan;
        }

        private bool ShouldShowMachineCheckbox(paXDContainer xenDesktopContainer)
        {
            // Each flag matches one EntityType and FolderType pair. For example, XDSite with
            // FolderType Pod counts as a zone and gets no checkbox, while XDSite with a folder
            // type other than Pod or Site keeps its checkbox.
            var isCatalog = xenDesktopContainer.EntityType == eEntityType.XDFolder && xenDesktopContainer.FolderType == ZalriVio.Common.Enums.XDFolderTypes.Container;

            var isZone = xenDesktopContainer.EntityType == eEntityType.XDSite &&
                                 xenDesktopContainer.FolderType == ZalriVio.Common.Enums.XDFolderTypes.Pod;

            var isSite = xenDesktopContainer.EntityType == eEntityType.XDSite && xenDesktopContainer.FolderType == ZalriVio.Common.Enums.XDFolderTypes.Site; //Cloud mode

            return !isCatalog && !isZone && !isSite;
        }
    }

    internal class CloudSyncShowCheckboxDecider : IShowCheckboxDecider
    {
        private readonly EntityTypeSet showCheckBoxEntityTypes = EntityTypeSet.For(eEntityType.AzureConnection, eEntityType.XDSite);

        /// <summary>
        /// Returns false for AzureConnection and XDSite records and true for every other entity
        /// type.
        /// </summary>
        public bool ShowCheckbox(paRepositoryRecord repositoryRecord) => !showCheckBoxEntityTypes.Contains(repositoryRecord.EntityType);
    }
}
