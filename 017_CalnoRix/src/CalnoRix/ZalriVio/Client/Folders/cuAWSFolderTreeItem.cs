/*
 * Base for AWS folder nodes. It stores the folder kind as a serialized ushort code behind an enum
 * view and builds each node's path from its parent's path. It also fills in missing view presets.
 * Preset edits go through a BatchFolderUpdate instead of being written directly, and subclasses
 * can change the default preset names.
 */
using System.Xml.Serialization;
using Granit.XPerienceGlobals;
using CalnoRix.ZalriVio.Client.COM;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.Misc;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuAwsFolderTreeItem : cuFolderTreeItem
    {
        public cuAwsFolderTreeItem()
        {
            _eType = eItemType.AwsFolder;
            ActivityValue = "Cloud Folder";
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode { get; set; }

        [XmlIgnore]
        public AWSFolderType FolderType
        {
            get => (AWSFolderType) FolderTypeCode;
            set => FolderTypeCode = (ushort) value;
        }
        /// <summary>
        /// Example: parent Path "Root\AWS" with folder key "Prod" gives "Root\AWS\Prod", while a
        /// root item with no parent gets just "Prod".
        /// </summary>
        internal override void ResolvePath(cuTreeItem parent)
        {
            if (parent != null)
                Path = parent.Path + @"\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }
        /// <summary>
        /// Each default is queued only when it is missing, and each queued edit also sets
        /// OverridePresets. A null ViewPresets is replaced directly on this instance before the
        /// lookup, so ContainsKey never runs on null.
        /// </summary>
        public virtual void DefinePresets(BatchFolderUpdate batchFolderUpdate)
        {
            if (string.IsNullOrEmpty(PresetName))
                batchFolderUpdate.UpdateItem<cuAwsFolderTreeItem>(this, i =>
            {
                i.PresetName = GetDefaultPreset();
                i.OverridePresets = true;
            });
            if (ViewPresets == null)
                ViewPresets = new KeyedConfigurationCollection<ViewPresetName>();

            var hasFoldersPreset = ViewPresets.ContainsKey("Folders");
            if (!hasFoldersPreset)
                batchFolderUpdate.UpdateItem<cuAwsFolderTreeItem>(this, i =>
                {
                    i.SetViewPreset("Folders",GetDefaultFolderPreset());
                    i.OverridePresets = true;
                });
        }
        /// <summary>
        /// Virtual so subclasses can supply their own default name; both defaults here return the
        /// same preset.
        /// </summary>
        protected virtual string GetDefaultPreset()
        {
            return @"AWS Default";
        }
        protected virtual string GetDefaultFolderPreset()
        {
            return @"AWS Default";
        }
        /// <summary>
        /// Protected, so only derived overloads call it; it copies FolderTypeCode after the
        /// cuFolderTreeItem copy.
        /// </summary>
        protected void SynchronizeChanges(cuAwsFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            FolderTypeCode = copy.FolderTypeCode;
        }
    }
}
