/*
 * A delivery-group folder that sits under a XenDesktop site connection, cannot be moved, and
 * reports itself as the "deliveryGroupFolder" kind. Its name and object GUID are read from
 * property data and its parent GUID from the parent record's ID.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Agent.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDParentResourceFolder : paXDContainer, IVolatileFolder
    {
        public paXDParentResourceFolder(FolderRecordCreationParams param) : base(param)
        {
            IsMovable = false;
        }

        /// <summary>
        /// Only code in the same assembly can set this.
        /// </summary>
        public paXDSiteConnection XenDesktopConnection { get; internal set; }


        public override eEntityType EntityType => eEntityType.paXDParentResourceFolder;

        protected override eFolderType GetFolderType() { return eFolderType.XDDDeliveryGroup; }

        public override string GetRecordName()
        {
            return Convert.ToString(GetPropertyData("Name"));
        }
        public string GetObjectGuid()
        {
            return Convert.ToString(GetPropertyData("ObjectGuid"));
        }
        
        public string GetParentGuid()
        {
            // Null when the folder has no parent.
            return Parent?.ID;
        }

        public string GetFolderKind()
        {
            return "deliveryGroupFolder";
        }

        /// <summary>
        /// Set from outside this class; nothing here reads it.
        /// </summary>
        public bool IsStubRecord { get; set; }
    }
}
