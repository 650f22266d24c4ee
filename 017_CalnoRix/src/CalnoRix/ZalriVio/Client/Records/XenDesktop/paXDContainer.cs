/*
 * A XenDesktop folder whose kind comes from its tree item and whose connection state depends on
 * that kind. It starts with an empty VDA set that the internal add and remove methods maintain,
 * and it cannot be moved. It adds the folder path to audit details when writing action parameters
 * and decides which records may be moved into it.
 */
using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System.Collections.Generic;
using System.Linq;
using cuXDFolderTreeItem = CalnoRix.ZalriVio.Client.cuXDFolderTreeItem;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDContainer : paFolderRecord, IChildrenProvider
    {

        public paXDContainer(FolderRecordCreationParams param) : base(param)
        {
            VDAs = new paRecordSet<paXDVDARecord>();
            // Containers of this kind are fixed in the tree and cannot be moved by the user.
            IsMovable = false;
        }

        public paRecordSet<paXDVDARecord> VDAs { get; private set; }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.XDDDeliveryGroup;
        }

        public override eEntityType EntityType => eEntityType.XDFolder;

        /// <summary>
        /// Relies on the tree item being a cuXDFolderTreeItem; any other tree item type makes this
        /// cast throw.
        /// </summary>
        public XDFolderTypes FolderType => ((cuXDFolderTreeItem) treeItem).FolderType;

        internal void AddVda(paXDVDARecord vda) { VDAs.Add(vda); }

        internal void RemoveVda(paXDVDARecord vda) { VDAs.Remove(vda); }

        ICollection<paRecord> IChildrenProvider.GetChildrens()
        {
            // Returns a new list, so callers can change it without touching Children.
            return Children.Values.Cast<paRecord>().ToList();
        }

        public override bool IsConnected
        {
            get
            {
                switch (FolderType)
                {
                    case XDFolderTypes.ParentResourceFolder:
                    case XDFolderTypes.ResourceFolder:
                        // Resource folders carry their own "IsConnected" property; if it is
                        // missing, control falls through to the final false.
                        if (Properties.TryGetValue("IsConnected", out var isConnectedProperty))
                        {
                            return (bool)isConnectedProperty.Value;
                        } 
                        break;
                    case XDFolderTypes.SiteConnection:
                        return base.IsConnected;
                    case XDFolderTypes.Cloud:
                    case XDFolderTypes.Connectors:
                    case XDFolderTypes.Controllers:
                    case XDFolderTypes.DDC:
                    case XDFolderTypes.Desktop:
                    case XDFolderTypes.DesktopPool:
                    case XDFolderTypes.Environment:
                    case XDFolderTypes.Server:
                    case XDFolderTypes.ServerApp:
                    case XDFolderTypes.ServerVDIApp: 
                    case XDFolderTypes.SiteFolder:
                        // These grouping folders have no connection of their own and report
                        // connected only when a parent exists and is connected.
                        return Parent is { IsConnected: true };
                }

                // Reached by resource folders without the property and by any folder type not
                // listed above.
                return false;
            }
        }

        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            // The base parameters are written first; the target type is then set to "Folder" and
            // the folder path is added to the auditing details.
            base.WriteActionParameters(Action, oInstruction);

            Action.AuditingInfo.TargetType = "Folder";

            Action.AuditingInfo.Details.Add("folderPath", Path);
        }

        public override string NameColumn => Properties["Name"].Value.ToString();

        public bool IsHorizonEnvironment =>  TreeItemConfiguration is cuHorizonEnvItem;
        
        public override bool CanContainChildren(IEnumerable<paRepositoryRecord>? children)
        {
            // Only an exact paXDContainer can take children here; subclasses such as
            // paXDParentResourceFolder are refused.
            if (this.GetType() != typeof(paXDContainer))
            {
                return false;
            }

            foreach (var child in children)
            {
                // A child that is null, has no parent, or already sits in this container makes the
                // whole set invalid.
                if (child == null || child.Parent == null || child.Parent == this)
                {
                    return false;
                }

                // Only exact paXDContainer folders and site connections may be moved in.
                if ((child.GetType() != typeof(paXDContainer) && child is not paXDSiteConnection))
                {
                    return false;
                }
            }
            // The last check, done by IsContainterIsASubChild on this container and the children,
            // decides the result once every child has passed.
            return !IsContainterIsASubChild(this, children);
        }
    }
}
