/*
 * Models a delivery-group folder that sits under a site connection and cannot be moved. Its name
 * and object GUID are read from stored properties, and its parent GUID comes from the tree
 * parent's ID. It can be flagged as a stub record, and its site connection can be assigned only
 * from within the same assembly after construction.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using global::ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Database;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDParentResourceFolder : paXDContainer, IVolatileFolder
    {
        private paXDSiteConnection _xenDesktopConnection;
        private bool _isStubRecord;

        public paXDParentResourceFolder(FolderRecordCreationParams param) : base(param)
        {
            // Set in the constructor so the folder is fixed in place from creation.
            this.IsMovable = false;
        }

        public paXDSiteConnection XenDesktopConnection
        {
            get { return this._xenDesktopConnection; }
            internal set { this._xenDesktopConnection = value; }
        }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            // Reports the generic folder entity type; GetFolderType is what marks it as a
            // delivery-group folder.
            get { return eEntityType.Folder; }
        }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.XDRFolder;
        }

        override public string GetRecordName()
        {
            return Convert.ToString(GetPropertyValue("Name"));
        }

        /// <summary>
        /// Gets the object guid. Defined by interface
        /// </summary>
        public string GetObjectGuid()
        {
            return Convert.ToString(GetPropertyValue("ObjectGuid"));
        }

        public string GetParentGuid()
        {
            // Returns null for a folder that has no parent.
            return Parent?.ID;
        }

        /// <summary>
        /// deliveryGroupFolder
        /// </summary>
        public string GetFolderKind()
        {
            // A fixed kind string, the same for every instance.
            return "deliveryGroupFolder";
        }

        public bool IsStubRecord
        {
            set
            {
                _isStubRecord = value;
            }
            get
            {
                return _isStubRecord;
            }
        }
    }
}
