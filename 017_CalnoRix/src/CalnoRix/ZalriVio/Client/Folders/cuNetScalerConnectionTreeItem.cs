/*
 * Holds the settings of one NetScaler connection in the folder tree. These are addresses,
 * protocol, user and key-chain id, each marked with config attributes so it is stored and, where
 * the attribute says so, audited. Url, CredsPreferenceId and AccountName are read-only views over
 * ServiceIP and UserName. GetConnectionAlternatives turns the ConnectVia collection into a list
 * sorted by priority. ResolveConnectionItem finds the owning connection from a configuration
 * update event. SynchronizeChanges copies another instance's settings onto this one.
 */
using System;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Sections;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Config.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuNetScalerConnectionTreeItem : cuNetScalerFolderTreeItem, IExtensionConfiguration
    {
        public cuNetScalerConnectionTreeItem()
        {
            // The base constructor runs first, so these values replace the folder-level item type
            // and activity value.
            _eType = eItemType.NetScalerConnection;
            // This is the raw value behind NetScalerFolderType.
            nsFolderType = 6;
            ActivityValue = "Netscaler";
        
        }

        [CalnoRix.Configuration.ConfigAttribute(Category = "NetScalerConnection")]
        public string ServiceIP { get; set; }

        [CalnoRix.Configuration.ConfigAttribute(Category = "NetScalerConnection")]
        public string ManagementIP { get; set; }

        [CalnoRix.Configuration.ConfigAttribute(Category = "NetScalerConnection")]
        public string Protocol { get; set; }

        [CalnoRix.Configuration.ConfigAttribute(Category = "NetScalerConnection")]
        public string UserName { get; set; }

        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false, Category = "NetScalerConnection")]
        public string RunActionUserID { get; set; }

        /// <summary>
        /// The persisted raw code. NetScalerFolderType is an XmlIgnore typed view that casts to and
        /// from it.
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false)]
        public UInt16 nsFolderType { get; set; }

        [XmlIgnore]
        public ExtensionTypes NetScalerFolderType
        {
            get => (ExtensionTypes)nsFolderType;
            set => nsFolderType = (UInt16)value;
        }

        [ConfigElement(AuditName = "DataCollector", Category = "NetScalerConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<HypervisorConnectViaSettings> ConnectVia { get; set; }

        /// <summary>
        /// Built from ServiceIP, not ManagementIP. CredsPreferenceId takes the same value, so
        /// changing ServiceIP also changes which credentials preference is looked up.
        /// </summary>
        public string Url
        {
            get { return ServiceIP; }
        }

        public string CredsPreferenceId
        {
            get { return Url; }
        }

        public string AccountName
        {
            get { return UserName; }
        }

        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false, Category = "KeyChainConnectionPreferences")]
        public string KeyChainId { get; set; }

        /// <summary>
        /// Always returns a new list, and never null. When ConnectVia is null the list is empty.
        /// </summary>
        public List<HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            var result = new List<HypervisorConnectViaSettings>();
            if (ConnectVia != null)
            {
                result.AddRange(ConnectVia.Values);

                // List.Sort is not stable, so two entries with equal priority may come back in
                // either order.
                result.Sort(HypervisorConnectViaSettings.CompereByPriority);
            }

            return result;
        }

        /// <summary>
        /// Covers three event shapes. For a collection change, the parent element is used. When the
        /// connection itself changed, it is used directly. When a ConnectVia entry changed, the
        /// method goes up two levels to the owning instance. Any other shape gives null.
        /// </summary>
        internal static cuNetScalerConnectionTreeItem ResolveConnectionItem(ConfigurationElementUpdateEventArgs args)
        {
            try
            {
                return args.IsCollection ? args.ParentElementObject as cuNetScalerConnectionTreeItem
                     : args.ElementObject is cuNetScalerConnectionTreeItem ? ((cuNetScalerConnectionTreeItem)args.ElementObject)
                     : args.ElementObject is HypervisorConnectViaSettings ? args.ParentElementInfo.ParentElement.Instance as cuNetScalerConnectionTreeItem
                     : null;

            }
            catch
            {
                // Any exception, for example a missing parent element info, is reported as null
                // rather than thrown.
                return null;
            }
        }

        public void SynchronizeChanges(cuNetScalerConnectionTreeItem copy)
        {
            // Resolves to the cuNetScalerFolderTreeItem overload, which copies FolderTypeCode and
            // LastChangeSet before the connection fields.
            base.SynchronizeChanges(copy);
            ServiceIP = copy.ServiceIP;
            ManagementIP = copy.ManagementIP;
            Protocol = copy.Protocol;
            UserName = copy.UserName;
            RunActionUserID = copy.RunActionUserID;

            // ConnectVia is merged with the incoming collection rather than replaced. nsFolderType
            // is not among the fields copied here.
            ConnectVia = ChangesetMerger.MergeHypervisorConnectSettings(ConnectVia, copy.ConnectVia);
            KeyChainId = copy.KeyChainId;
        }
    }
}
