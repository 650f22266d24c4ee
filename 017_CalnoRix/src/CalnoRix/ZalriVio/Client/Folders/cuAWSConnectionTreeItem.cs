/*
 * Models one cloud connection node in the folder tree. It holds region, endpoint, access key,
 * account and change-set values as configuration-attributed properties, plus a keyed collection of
 * data-collector routes. Callers read those routes in priority order through
 * GetConnectionAlternatives. GetConnectionFromEvent maps a configuration update event back to the
 * connection that owns the changed element. SynchronizeChanges first runs the AWS folder base
 * copy, then overwrites this instance's own values from another copy.
 */
using System;
using System.Xml.Serialization;
using Granit.XPerienceGlobals;
using CalnoRix.ZalriVio.Client.COM;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.Misc;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Core.Auditing;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuAwsConnectionTreeItem : cuAwsFolderTreeItem, IExtensionConfiguration
    {
        /// <summary>
        /// Runs after the base constructor, so the _eType and ActivityValue set here replace the
        /// folder values that cuAwsFolderTreeItem just assigned.
        /// </summary>
        public cuAwsConnectionTreeItem()
        {
            _eType = eItemType.AwsConnection;
            AwsFolderType = 5;
            ActivityValue = "Cloud Connection";
        }

        [ConfigAttribute(Category = "AwsConnection")]
        public string RegionDisplayName { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AwsConnection")]
        public string ServiceUrl { get; set; }

        [ConfigAttribute(Category = "AwsConnection")]
        public string AccessKey { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AwsConnection")]
        public int RegionIndex { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AwsConnection")]
        public string AccountName { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AwsConnection")]
        public string RunActionUserID { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet { get; set; }

        [ConfigAttribute(AuditName = "Aws Connection Type", Category = "AwsConnection")]
        public int AwsConnectionType { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ExtensionTypes>), AuditName = "Type")]
        public ushort AwsFolderType { get; set; }

        /// <summary>
        /// Typed view over AwsFolderType; XmlIgnore keeps only the numeric code serialized, and the
        /// casts do no range check, so unknown codes pass through unchanged.
        /// </summary>
        [XmlIgnore]
        public ExtensionTypes awsFoldertype
        {
            get => (ExtensionTypes)AwsFolderType;
            set => AwsFolderType = (ushort)value;
        }

        [ConfigElement(AuditName = "DataCollector", Category = "AWSConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<HypervisorConnectViaSettings> ConnectVia { get; set; }

        /// <summary>
        /// Builds a fresh list on every call, so sorting never reorders ConnectVia itself; a null
        /// ConnectVia yields an empty list rather than null.
        /// </summary>
        public List<HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            var ConnectionAlternatives = new List<HypervisorConnectViaSettings>();

            if (ConnectVia != null)
            {
                ConnectionAlternatives.AddRange(ConnectVia.Values);
                ConnectionAlternatives.Sort(HypervisorConnectViaSettings.CompereByPriority);
            }
            return ConnectionAlternatives;
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "KeyChainConnectionPreferences")]
        public string KeyChainId { get; set; }

        /// <summary>
        /// Url and CredsPreferenceId both resolve to ServiceUrl, so changing the endpoint also
        /// changes the credentials preference key.
        /// </summary>
        public string Url => ServiceUrl;

        public string CredsPreferenceId => Url;

        /// <summary>
        /// Collection events resolve to the parent element object. An event for the connection
        /// itself returns that object. A ConnectVia settings element resolves two levels up,
        /// through ParentElementInfo.ParentElement.Instance. Any other element, or any exception
        /// such as a null parent chain, returns null, so callers must handle null.
        /// </summary>
        internal static cuAwsConnectionTreeItem GetConnectionFromEvent(ConfigurationElementUpdateEventArgs e)
        {
            try
            {
                if (e.IsCollection)
                    return e.ParentElementObject as cuAwsConnectionTreeItem;

                object serviceConfiguration = e.ElementObject;

                if (serviceConfiguration is cuAwsConnectionTreeItem)
                {
                    return (cuAwsConnectionTreeItem)serviceConfiguration;
                }

                if (serviceConfiguration is HypervisorConnectViaSettings)
                {
                    return e.ParentElementInfo.ParentElement.Instance as cuAwsConnectionTreeItem;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Base fields are copied first. ConnectVia is merged through ChangesetMerger instead of
        /// being replaced, which keeps this instance's collection reconciled with the copy's
        /// entries.
        /// </summary>
        public void SynchronizeChanges(cuAwsConnectionTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            RegionDisplayName = copy.RegionDisplayName;
            ServiceUrl = copy.ServiceUrl;
            AccessKey = copy.AccessKey;
            RegionIndex = copy.RegionIndex;
            AccountName = copy.AccountName;
            RunActionUserID = copy.RunActionUserID;
            LastChangeSet = copy.LastChangeSet;
            ConnectVia = ChangesetMerger.MergeHypervisorConnectSettings(ConnectVia, copy.ConnectVia);
            KeyChainId = copy.KeyChainId;
        }
    }
}
