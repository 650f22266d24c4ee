/*
 * Represents a disk record that sits under a resource group. AssociateToParent sets its folder
 * path and registers it in the group's disk set. Its identity, name and partition source come from
 * its properties and its connection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Session;
using CalnoRix.ZalriVio.Client.State;
using CalnoRix.Globalization.Current;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureDiskRecord : paAzureBaseRecord
    {
        public paAzureDiskRecord(AzureResourceCreationParam param)
            : base(param)
        {
            EntityName = "vDisks";
        }

        public paAzureResourceGroup Parent { get; private set; }

        /// <summary>
        /// The path is stored first in every case. A null parent falls back to the current one.
        /// When the parent is unchanged, the method returns before AddDisk, so repeated calls with
        /// the same group do not add the disk twice.
        /// </summary>
        public void AssociateToParent(string parentPath, paAzureResourceGroup parent)
        {
            sFolderPath = parentPath;
            parent = parent ?? Parent;
            if (parent == Parent)
                return;

            parent.AddDisk(this);
            Parent = parent;
        }

        public override string sFolderPath
        {
            get
            {
                return base.sFolderPath;
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public override string Identity
        {
            get { return Convert.ToString(Properties["vDiskFileName"].Value) + " in " + Convert.ToString(Properties["AZVDResourceGroupName"].Value); }
        }

        public override eEntityType EntityType { get { return eEntityType.AzureDisk; } }
        public override string NameColumn => Properties["sName"]?.Value?.ToString();
        public override string ObjectName => NameColumn;

        /// <summary>
        /// Partitioning is handed to the Connection record.
        /// </summary>
        public override IPartitionAbleRecord PartitionAbleRecord => Connection;
    }
}
