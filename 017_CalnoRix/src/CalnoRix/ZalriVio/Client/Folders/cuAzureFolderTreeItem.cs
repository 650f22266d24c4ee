/*
 * Abstract base for Azure folder nodes. It keeps the folder kind as a ushort code behind an enum
 * view and resolves paths the same way as the AWS folders. It hands preset setup to PresetApplier,
 * using a definition that each subclass must provide.
 */
using System.Xml.Serialization;
using Granit.XPerienceGlobals;
using CalnoRix.ZalriVio.Client.COM;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.Misc;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public abstract class cuAzureFolderTreeItem : cuFolderTreeItem
    {
        protected cuAzureFolderTreeItem()
        {
            _eType = eItemType.AzureConnection;
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode { get; set; }

        /// <summary>
        /// XmlIgnore keeps only FolderTypeCode serialized; the casts do not validate the code
        /// against the enum.
        /// </summary>
        [XmlIgnore]
        public AzureFolderType FolderType
        {
            get => (AzureFolderType)FolderTypeCode;
            set => FolderTypeCode = (ushort)value;
        }

        /// <summary>
        /// Each concrete subclass supplies the preset table; being XmlIgnore, it is never
        /// serialized.
        /// </summary>
        [XmlIgnore]
        protected abstract PresetsDefinitionBase<AzureFolderType> PresetsDefinition { get; }

        internal override void ResolvePath(cuTreeItem parent)
        {
            if (parent != null)
                Path = parent.Path + @"\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }
        /// <summary>
        /// PresetApplier receives the folder type so it can choose presets from the subclass
        /// definition through batchFolderUpdate.
        /// </summary>
        public void DefinePresets(BatchFolderUpdate batchFolderUpdate)
        {
            PresetApplier.ApplyPresets(batchFolderUpdate, this, PresetsDefinition, FolderType);
        }

        /// <summary>
        /// Copies FolderTypeCode after the base folder copy; derived classes call it from their own
        /// synchronization.
        /// </summary>
        protected void SynchronizeChanges(cuAzureFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            FolderTypeCode = copy.FolderTypeCode;
        }
    }
}
