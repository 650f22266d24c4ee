/*
 * Represents a resource group as a non-movable folder that keeps its own sets of machine and disk
 * records. These sets are filled through the internal add and remove methods, such as AddDisk
 * called from the disk record's AssociateToParent. Its parent is an Azure connection set through
 * AssociateToParent, which also supplies the connection ID once set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Session;
using CalnoRix.ZalriVio.Client.State;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Globalization.Current;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureResourceGroup : paFolderRecord, IVolatileFolder
    {
        /// <summary>
        /// This is the remembered connection, kept even when Parent already matches, and read by
        /// GetConnectionId.
        /// </summary>
        private paAzureConnection _connectionParentItem;

        public paAzureResourceGroup(FolderRecordCreationParams param)
            : base(param)
        {
            AzureComputers = new paRecordSet<paAzureMachineRecord>();
            AzureDisks = new paRecordSet<paAzureDiskRecord>();
            IsMovable = false;
        }

        internal void AddComputer(paAzureMachineRecord machine)
        {
            AzureComputers.Add(machine);
        }

        internal void RemoveComputer(paAzureMachineRecord machine)
        {
            paAzureMachineRecord removed = AzureComputers.Remove(machine);
        }

        internal void AddDisk(paAzureDiskRecord disk)
        {
            AzureDisks.Add(disk);
        }

        internal void RemoveDisk(paAzureDiskRecord disk)
        {
            paAzureDiskRecord removed = AzureDisks.Remove(disk);
        }

        /// <summary>
        /// A null argument reuses the stored connection. The field is updated before the early
        /// return, and Parent is assigned only when it differs.
        /// </summary>
        public void AssociateToParent( paAzureConnection connection)
        {
            connection = connection ?? _connectionParentItem;
            _connectionParentItem = connection;

            if (connection == Parent)
                return;

            Parent = connection;
        }

        public override Guid GetConnectionId()
        {
            // Until a connection has been associated, this falls back to the base folder's
            // connection ID.
            if (_connectionParentItem == null)
                return base.GetConnectionId();

            return _connectionParentItem.recordGuid;
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.AzureResourceGroup;
            }
        }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.AzureResourceGroup;
        }


        public paRecordSet<paAzureMachineRecord> AzureComputers { get; private set; }

        public paRecordSet<paAzureDiskRecord> AzureDisks { get; private set; }

        public override bool IsConnected
        {
            get
            {
                RecordProperty property;

                // A missing property gives false; a present one is cast straight to bool.
                return Properties.TryGetValue("IsConnected", out property) &&
                       (bool)property.Value;
            }
        }

        /// <summary>
        /// This returns a new empty list on each call; machines and disks are held in
        /// AzureComputers and AzureDisks.
        /// </summary>
        public override ICollection<paRecord> GetChildrens()
        {
            return new List<paRecord>();
        }



        public string GetParentGuid()
        {
            paFolderRecord parent = Parent;
            // This gives null when there is no parent, otherwise the parent folder's ID.
            return parent == null ? null : parent.ID; 
        }

        public string GetFolderKind()
        {
            return "azureResourceGroup";
        }


        public bool IsStubRecord { get; set; }
    }
}
