using System;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDPublishedApplicationRecord : paXDResourceRecord
    {
        public paXDPublishedApplicationRecord(XDPublishedAppsRecordCreationParam p)
            : base(p)
        {
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.XDPublishedApplications; }
        }

        public override string Identity
        {
            get
            {
                // The property key depends on the connection kind, as chosen by GetNameKey.
                return "publishedApp: " + Convert.ToString(Properties[GetNameKey()].Value);
            }
        }

        public override paRecord GetConnectionRecord()
        {
            // Null when the connection is not a paRecord.
            return Connection as paRecord;
        }

        public override string GetRecordName()
        {
            return Convert.ToString(GetPropertyValue("Name"));
        }

        /// <summary>
        /// Indicates whether a given Citrix Published Application is set to enabled
        /// </summary>
        public bool GetAppEnabled()
        {
            // Many properties are stored as string "Enabled"/"Disabled" so this is used instead of Convert.ToBoolean(..)
            return Convert.ToString(GetPropertyValue("XDApplicationEnabled")) == "Enabled";
        }

        public override string NameColumn
        {
            // Returns null when the name property has no value.
            get { return Properties[GetNameKey()].Value?.ToString(); }
        }

        public override string sFolderPath
        {
            get
            {
                // The getter always derives the path from the connection, never from a value
                // passed to the setter. It is null when the connection returns no paths.
                var folderPaths = this.Connection.GetFolderPaths();
                return folderPaths?.FirstOrDefault();
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public bool IsHorizonApplication()
        {
            return this.Connection.IsHorizon;
        }

        private string GetNameKey()
        {
            // The connection must not be null. Horizon records read "Name", all others read
            // "XDPublishedApplicationPublishedName".
            return this.Connection.IsHorizon
                ? "Name"
                : "XDPublishedApplicationPublishedName";
        }

        /// <summary>
        /// Gets the list of folder paths supporting the record.
        /// Not every record type has the required properties to locate the folders and/or machines it represents in the Records Repository.
        /// Example of records that do have these: Horizon Farm, Horizon Pool
        /// All other types are basically leaf types that can be determined by the sFolderPath.
        /// </summary>
        public override IEnumerable<string> GetFolderPaths()
        {
            var folderPaths = new List<string>();
            // Semicolon-separated delivery group ids. For example, "a;;b" splits into "a" and "b"
            // once empty entries are dropped.
            var deliveryGroupIds = GetPropertyData<string>("XDPubAppsDeliveryGroups");
            // Null and empty both fall back to the single derived folder path.
            if (string.IsNullOrEmpty(deliveryGroupIds))
            {
                // If published application has no associated delivery groups then place it into the virtual AllApplications container
                folderPaths.Add(this.sFolderPath);
                return folderPaths;
            }

            if (!Connection.IsHorizon)
            {
                return GetFolderPathForCitrix(deliveryGroupIds);
            }

            return GetFolderPathsForHorizon(deliveryGroupIds);
        }

        /// <summary>
        /// Gets the list of folder paths supporting the record for Horizon.
        /// </summary>
        public List<string> GetFolderPathsForHorizon(string deliveryGroupIds)
        {
            var folderPaths = new List<string>();
            var deliveryGroupIdsSplit = deliveryGroupIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Find all folders that match appropriate delivery group & appropriate sites
            foreach (var deliveryGroupId in deliveryGroupIdsSplit)
            {
                var connectionFolders = Connection?.Children;
                if (connectionFolders == null)
                    continue;

                foreach (var vCenter in Connection?.Children.Values.OfType<paXDContainer>())
                {
                    foreach (var resourceFolder in vCenter.Children.Values.OfType<paXDResourceFolder>())
                    {
                        var folder = resourceFolder;
                        var pool = GetPropertyData<string>("hzPoolId");
                        var farm = GetPropertyData<string>("hzFarmId");
                        // The pool id wins. The farm id is compared only when the pool id is
                        // empty.
                        var match = String.Equals(String.IsNullOrEmpty(pool) ? farm : pool, deliveryGroupId);
                        if (match)
                        {
                            folderPaths.Add(folder.Path);
                        }
                    }
                }
            }
            return folderPaths;
        }

        /// <summary>
        /// Gets the list of folder paths supporting the record for XenDesktop.
        /// </summary>
        public List<string> GetFolderPathForCitrix(string deliveryGroupIds)
        {
            var folderPaths = new List<string>();
            var deliveryGroupIdsSplit = deliveryGroupIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Find all folders that match appropriate delivery group & appropriate sites
            var vCenter = Connection?.Children.Values.OfType<paXDContainer>().FirstOrDefault(c => c.FolderType == (XDFolderTypes)3);
            if (vCenter != null)
            {
                FillRecursivelyFolderPatternsForCitrix(vCenter, deliveryGroupIdsSplit, folderPaths);
            }
            // The AnythingWithNoDeliveryGroupAssigned folder is not reported by XA in the API
            if (!folderPaths.Any())
            {
                // Always add the field folder of the record:
                // that forces the record to appear in a virtual streaming XenApp when there is not an assigned vCenter folder
                folderPaths.Add(this.sFolderPath);
            }

            return folderPaths;
        }

        /// <summary>
        /// Fill recursively the folder patterns which match the delivery groups ids.
        /// </summary>
        private void FillRecursivelyFolderPatternsForCitrix(paXDContainer container, string[] deliveryGroupIdsSplit, List<string> folderPaths)
        {
            foreach (var folder in container.Children.Values)
            {
                var paXdResourceFolder = folder as paXDResourceFolder;
                if (paXdResourceFolder != null)
                {
                    // A matching folder is added and not searched further.
                    if (deliveryGroupIdsSplit.Contains(paXdResourceFolder.GetObjectGuid()))
                    {
                        folderPaths.Add(paXdResourceFolder.Path);
                        continue;
                    }
                }

                var paXdContainer = folder as paXDContainer;
                if (paXdContainer == null)
                    continue;

                // Only containers of folder type 12 are descended into. Other containers and leaf
                // records are skipped.
                if (paXdContainer.FolderType != (XDFolderTypes)12) continue;

                FillRecursivelyFolderPatternsForCitrix(paXdContainer, deliveryGroupIdsSplit, folderPaths);
            }
        }
    }
}
