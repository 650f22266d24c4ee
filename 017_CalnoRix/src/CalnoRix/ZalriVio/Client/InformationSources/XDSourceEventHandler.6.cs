/*
 * Builds and places the repository records that one site connection's incoming data produces:
 * folder chains taken from backslash-separated full names, resource, published-app, site-user,
 * connection-failure and Citrix-connection records, and Horizon site and pod properties. Record
 * creation goes through recordsDb, which turns each ZalriVioRecordData into typed creation
 * parameters; these methods fill in the connection, its GUID as information source and the parent
 * folder before creating the record. Parent folders are resolved from the channel state first,
 * then from repositoryTree, then from DefaultSite. Records collected in a batch are keyed by ID,
 * and later duplicates are logged instead of added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.Common.Enums;
using static System.Extensions;
using System.IO;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        #region Private Methods

        /// <summary>
        /// Returns only the folders created in this call, so the caller gets the new tree items and
        /// not the ones already present. Example: xdFullName "Sales\EU\Desktops" makes
        /// EnsureFolderPath walk or create "Sales" and "EU" under the site, and the last part
        /// becomes the resource folder under "EU". A missing or empty xdFullName splits into one
        /// empty part, so no intermediate folder is made and the resource folder sits directly
        /// under the site.
        /// </summary>
        private IEnumerable<cuFolderTreeItem> GetFolderTreeItems(paXDContainer site, paXDSiteConnection cnn, ZalriVioRecordData data)
        {
            var cleanFolders = new List<cuFolderTreeItem>();
            var xdFullName = data.GetPropertyValueOrDefault("xdFullName", null)?.ToString() ?? string.Empty;
            var xdFullNameParts = xdFullName.Split(new[] { "\\" }, StringSplitOptions.None);
            var mostSpecific = EnsureFolderPath(xdFullNameParts, site, cnn, cleanFolders);
            // The resource folder's Parent is set by hand after creation, the same way
            // EnsureFolderPath links each new intermediate folder.
            var folder = CreateResourceFolderRecord(mostSpecific, cnn, data, null) as paXDResourceFolder;
            folder.Parent = mostSpecific;
            cleanFolders.Add(folder.TreeItemConfiguration as cuFolderTreeItem);

            return cleanFolders;
        }

        private static string BuildRecordId(string name)
        {
            // The ID comes from GuidUtils.CreateByName with the Citrix namespace, using the folder
            // path as the name.
            return GuidUtils.CreateByName(GuidUtils.CitrixNamespace, name).ToString();
        }

        /// <summary>
        /// Every part except the last is a folder level. Each level first looks for an existing
        /// child of the current container by name, ignoring case, and creates a folder only when
        /// none is found. The container for the deepest level is returned, or the site itself when
        /// there are fewer than two parts.
        /// </summary>
        private paXDContainer EnsureFolderPath(string[] xdFullNameParts, paXDContainer site, paXDSiteConnection cnn, List<cuFolderTreeItem> cleanFolders)
        {
            var result = site;

            if (xdFullNameParts.Length > 1)
            {
                foreach (var xdFullNamePart in xdFullNameParts.Take(xdFullNameParts.Length - 1))
                {
                    var subSolution = result.Children.Values.FirstOrDefault(x => string.Equals(x.sName, xdFullNamePart, StringComparison.CurrentCultureIgnoreCase)) as paXDContainer;
                    if (subSolution == null)
                    {
                        // The part is lowercased before it goes into the path that feeds the
                        // record ID. Parts that differ only in case therefore give the same ID,
                        // matching the case-insensitive lookup above.
                        var path = Path.Combine(result.Path, xdFullNamePart.ToLower());
                        var folderData = new ZalriVioRecordData()
                        {
                            RecordId = BuildRecordId(path),
                            TableName = "Folders"
                        };
                        // The original casing is kept for the display name. BuildFolderTreeItem
                        // reads it back from the "Name" property.
                        folderData.AddOrUpdateProperty("Name", xdFullNamePart);
                        subSolution = CreateFolderRecord(result, cnn, folderData) as paXDContainer;
                        subSolution.Parent = result;
                        cleanFolders.Add(subSolution.TreeItemConfiguration as cuFolderTreeItem);
                    }
                   
                    // The next part is looked up under this folder, so the loop walks down one
                    // level per part.
                    result = subSolution;
                }
            }
            return result;
        }

        /// <summary>
        /// The tree item is built from the creation parameters before the record exists, because
        /// its ObjectGuid comes from the data's RecordId and its path from the parent container.
        /// </summary>
        private paRecord CreateFolderRecord(paXDContainer parent, paXDSiteConnection cnn, ZalriVioRecordData data)
        {
            var param = recordsDb.CreateCreationParams(data) as FolderRecordCreationParams;
            param.TreeItem = BuildFolderTreeItem(param, parent);
            param.EnsureNotNull("XD resource creation param was not initialized correctly.");
            param.InformationSourceId = cnn.oGuid;
            return this.recordsDb.CreateRecord(param);
        }

        private cuXDFolderTreeItem BuildFolderTreeItem(FolderRecordCreationParams folderParam, paXDContainer parent)
        {
            // When there is no "Name" property, sName keeps whatever value the new tree item
            // starts with.
            var properties = folderParam.Data.GetPropertiesIndex();
            var folder = new cuXDDevliveryGroupTreeItem()
            {
                FolderType = XDFolderTypes.XA6SiteGroupDeliveryGroups,
                ObjectGuid = folderParam.Data.RecordId,
                ParentGuid = parent.TreeItemConfiguration.ObjectGuid,
                OverridePresets = true,
                PresetName = "CVAD VDA Server"
            };
            folder.sName = properties.TryGetValue("Name", out var propertyValue) ?
               Convert.ToString(propertyValue) : folder.sName;

            // The path is the parent's path plus this folder's key, joined by a backslash. Folders
            // nested through EnsureFolderPath thus carry their full chain.
            folder.Path = $"{parent.Path}\\{folder.GetFolderKey()}";
            // Each call maps a view name to the preset used for that view under this folder.
            folder.SetViewPreset("Sessions", "CVAD Sessions");
            folder.SetViewPreset("Folders", "CVAD Delivery Group");
            folder.SetViewPreset("Computers", "CVAD VDA");
            folder.SetViewPreset("ProcessGroups", "CVAD Applications");
            return folder;
        }

        /// <summary>
        /// Horizon connections write "hzSite" from the connection's own property, and other
        /// connections write "xdSiteName" from the configuration name. An empty or null value
        /// writes nothing, so any value already in the data stays.
        /// </summary>
        private void AddSiteNameProperty(paXDSiteConnection cnn, ZalriVioRecordData data)
        {
            if (cnn.IsHorizon)
            {
                var value = cnn.GetPropertyData<string>("hzSite");
                if (!string.IsNullOrEmpty(value))
                {
                    data.AddOrUpdateProperty("hzSite", value);
                }
            }
            else
            {
                var value = cnn.XDConfiguration.sName;
                if (!string.IsNullOrEmpty(value))
                {
                    data.AddOrUpdateProperty("xdSiteName", value);
                }
            }
        }

        /// <summary>
        /// Only the first record seen for an ID goes into newRecords, the channel state and the
        /// transaction. A later record with the same ID is only logged, and the first one is kept.
        /// ignoreIfExists is passed straight to the transaction.
        /// </summary>
        private static void AddResourceRecord(IDBTransaction transaction, ExtensionSourceChannelState state, bool ignoreIfExists, IDictionary<string, paXDResourceRecord> newRecords, paXDResourceRecord record, paRepositoryRecord site)
        {
            paXDResourceRecord existsRecord;
            if (!newRecords.TryGetValue(record.ID, out existsRecord))
            {
                newRecords.Add(record.ID, record);
                state.AppendRecord(record);
                transaction.AddRecord(record, ignoreIfExists);
                return;
            }
            log.Error($"Record: {record.ObjectName} has an ID conflict with Record: {existsRecord.ObjectName}." +
                         $"The duplicated ID is: {record.ID} Site Name: {site?.sName} Site path: {site?.Path}");
        }

        private static void UpdateHorizonSiteProperties(IDBTransaction dBTransaction, paXDSiteConnection connection, string pod, string site)
        {
            // Nothing is written when the connection has no children. FirstOrDefault on the
            // dictionary then yields a pair whose Value is null.
            if (connection.Children.FirstOrDefault().Value == null)
                return;

            // The update targets the connection's own record by entity name and ID. Both
            // properties are written even when pod or site is null.
            var data = new ZalriVioRecordData(connection.EntityName, connection.ID);
            data.AddOrUpdateProperty("hzSite", site);
            data.AddOrUpdateProperty("hzPod", pod);

            dBTransaction.Update(data);
            if (pod != null)
                UpdateHorizonPodProperty(dBTransaction, connection, pod);
        }

        /// <summary>
        /// Skipped for the standard Horizon configuration. Otherwise the first child container that
        /// has a delivery group gets the pod, but only when its "hzPod" is blank, so a pod already
        /// stored there is kept.
        /// </summary>
        private static void UpdateHorizonPodProperty(IDBTransaction dBTransaction, paXDSiteConnection connection, string pod)
        {
            if (connection.XDConfiguration.IsHorizonStandard)
                return;

            var defaultXDContainer = connection.Children.Values.OfType<paXDContainer>().FirstOrDefault(x => x.oDeliveryGroup != null);
            if (defaultXDContainer != null)
            {
                var value = defaultXDContainer.GetPropertyValueOrDefault("hzPod");
                if (string.IsNullOrWhiteSpace((string)value))
                {
                    var data = new ZalriVioRecordData(defaultXDContainer.EntityName, defaultXDContainer.ID);
                    data.AddOrUpdateProperty("hzPod", pod);
                    dBTransaction.Update(data);
                }
            }
        }

        /// <summary>
        /// Horizon sources read the folder name from the pool-name property, and all other source
        /// types from the delivery-group full name.
        /// </summary>
        private static string GetFolderNamePropertyName(ExtensionTypes xdSourceType)
        {
            return xdSourceType == ExtensionTypes.CitrixHorizonSource ? "hzPoolNameForFolderPath" : "xdDeliveryGroupFullName";
        }

        /// <summary>
        /// Resolves to the same two property names as GetFolderNamePropertyName, for the same
        /// source types.
        /// </summary>
        private static string GetFolderKeyPropertyName(ExtensionTypes xdSourceType)
        {
            return xdSourceType == ExtensionTypes.CitrixHorizonSource ? "hzPoolNameForFolderPath" : "xdDeliveryGroupFullName";
        }

        private static string GetPropertyString(ZalriVioRecordData data, string key)
        {
            return Convert.ToString(data.Properties.GetPropertyValue(key));
        }

        private static string GetPropertyText(ZalriVioRecordData data, string key)
        {
            return Convert.ToString(data.Properties.GetPropertyValue(key));
        }

        /// <summary>
        /// bool.TryParse sets the output to false when parsing fails. A missing "HzIsFarm" property
        /// or any text other than true or false, in any case, therefore reads as false.
        /// </summary>
        private static bool ReadHorizonFarmFlag(ZalriVioRecordData data)
        {
            bool value;
            var result = bool.TryParse(Convert.ToString(data.Properties.GetPropertyValue("HzIsFarm")), out value);
            return value;
        }

        public bool IsRdsDesktopPool(ZalriVioRecordData data)
        {
            // The comparison is case-sensitive, so the pool type must read exactly "Remote Desktop
            // Services".
            return string.Equals(Convert.ToString(data.Properties.GetPropertyValue("hzPoolType")), "Remote Desktop Services", StringComparison.InvariantCulture);
        }

        public bool IsRdsServer(ZalriVioRecordData data)
        {
            return string.Equals(Convert.ToString(data.Properties.GetPropertyValue("hzSource")), "Remote Desktop Services", StringComparison.InvariantCulture);
        }

        /// <summary>
        /// As in ReadHorizonFarmFlag, a missing or non-boolean value gives false.
        /// </summary>
        public bool IsRdsSession(ZalriVioRecordData data)
        {
            bool value;
            var result = bool.TryParse(Convert.ToString(data.Properties.GetPropertyValue("IsRdsSession")), out value);
            return value;
        }

        public bool IsRdsApplication(ZalriVioRecordData data)
        {
            bool value;
            var result = bool.TryParse(Convert.ToString(data.Properties.GetPropertyValue("IsRdsApplication")), out value);
            return value;
        }

        /// <summary>
        /// Each Create method follows the same steps: recordsDb picks the creation parameter type
        /// from the data, the cast is checked non-null, the connection and its GUID as information
        /// source are set, and the record is created. Here the result is returned as
        /// paXDResourceRecord, so a record of another type comes back as null.
        /// </summary>
        private paRecord CreatePublishedAppsRecord(ZalriVioRecordData data, paXDSiteConnection cnn)
        {
            var param = recordsDb.CreateCreationParams(data) as XDPublishedAppsRecordCreationParam;
            param.EnsureNotNull("XD resource creation param was not initialized correctly.");
            param.Connection = cnn;
            param.InformationSourceId = cnn.oGuid;
            return recordsDb.CreateRecord(param) as paXDResourceRecord;
        }

        private paRecord CreatePublishedAppsInstance(ZalriVioRecordData data, paXDSiteConnection cnn)
        {
            var param = recordsDb.CreateCreationParams(data) as XDPublishedAppsInstance;
            param.EnsureNotNull("XD resource creation param was not initialized correctly.");
            param.Connection = cnn;
            param.InformationSourceId = cnn.oGuid;
            return recordsDb.CreateRecord(param) as paXDResourceRecord;
        }

        private paRecord CreateSiteUserRecord(ZalriVioRecordData data, paXDSiteConnection cnn, paXDContainer site)
        {
            var param = recordsDb.CreateCreationParams(data) as XDSiteUserRecordCreationParam;
            param.EnsureNotNull("XD resource creation param was not initialized correctly.");
            param.Connection = cnn;
            param.InformationSourceId = cnn.oGuid;
            // Only a record that is a paXDSiteUserRecord is attached to the site. For any other
            // result, AssociateToParent is skipped and null is returned.
            var record = recordsDb.CreateRecord(param) as paXDSiteUserRecord;
            record?.AssociateToParent(site);
            return record;
        }

        private paRecord CreateConnectionFailureLog(ZalriVioRecordData data, paXDSiteConnection cnn, ExtensionSourceChannelState state)
        {
            var param = recordsDb.CreateCreationParams(data) as ConnectionFailureLogRecordCreationParam;
            param.EnsureNotNull("XD resource creation param was not initialized correctly.");
            param.InformationSourceId = cnn.oGuid;
            // The parent from the delivery-group lookup is always listed in FolderPaths. When the
            // computer named by "MachineDnsName" sits in a repository folder, that folder is added
            // second and becomes the parent. Example: default parent path A and machine folder
            // path B give FolderPaths [A, B] with parent B, while no machine folder gives [A] with
            // parent A.
            var defaultParent = GetDesktopGroupFolder(data, state);
            
            var folderPaths = new List<string> { defaultParent.Path };

            if (TryFindMachineFolderByDnsName(data, out var managementPartitionFolder))
            {
                folderPaths.Add(managementPartitionFolder.Path);
                param.ParentFolder = managementPartitionFolder;
            }
            else
            {
                param.ParentFolder = defaultParent;
            }

            param.FolderPaths = folderPaths;

            return this.recordsDb.CreateRecord(param) as ConnectionFailureLogRecord;
        }

        private paRecord CreateCitrixConnectionRecord(ZalriVioRecordData data, paXDSiteConnection cnn, ExtensionSourceChannelState state)
        {
            var param = recordsDb.CreateCreationParams(data) as CitrixConnectionRecordCreationParam;
            param.EnsureNotNull("CitrixConnection resource creation param was not initialized correctly.");
            param.InformationSourceId = cnn.oGuid;
            // Resolution follows the same steps as CreateConnectionFailureLog, with the same
            // "MachineId", "DesktopGroupId" and "MachineDnsName" properties.
            var defaultParent = GetDesktopGroupFolderFromRecord(data, state);

            var folderPaths = new List<string> { defaultParent.Path };

            if (TryFindMachineFolder(data, out var managementPartitionFolder))
            {
                folderPaths.Add(managementPartitionFolder.Path);
                param.ParentFolder = managementPartitionFolder;
            }
            else
            {
                param.ParentFolder = defaultParent;
            }

            param.FolderPaths = folderPaths;

            return this.recordsDb.CreateRecord(param) as CitrixConnectionRecord;
        }

        private bool TryFindMachineFolderByDnsName(ZalriVioRecordData data, out paFolderRecord folderRecord)
        {
            return TryFindFolderByComputerProperty(data, out folderRecord, "MachineDnsName");
        }

        private bool TryFindMachineFolder(ZalriVioRecordData data, out paFolderRecord folderRecord)
        {
            return TryFindFolderByComputerProperty(data, out folderRecord, "MachineDnsName");
        }

        private bool TryFindMachineFolderByName(ZalriVioRecordData data, out paFolderRecord folderRecord)
        {
            return TryFindFolderByComputerProperty(data, out folderRecord, "MachineName");
        }

        /// <summary>
        /// A missing or non-string property is looked up as an empty name. The result is true only
        /// when a computer is found and its parent GUID resolves to a folder record in
        /// repositoryTree.
        /// </summary>
        private bool TryFindFolderByComputerProperty(ZalriVioRecordData data, out paFolderRecord folderRecord, string key)
        {
            folderRecord = null;
            var machineId = (data.Properties.GetPropertyValue(key) as string) ?? String.Empty;
            var computer = computersComponent.TryGetComputerByName(machineId);
            if (computer != null)
            {
                folderRecord = repositoryTree.FindRecordByGuid(computer.ParentGuid) as paFolderRecord;
            }

            return folderRecord != null;
        }

        private paFolderRecord GetDesktopGroupFolder(ZalriVioRecordData data, ExtensionSourceChannelState state)
        {
            return ResolveParentFolder(data, state, "MachineId", "DesktopGroupId");
        }

        private paFolderRecord GetDesktopGroupFolderFromRecord(ZalriVioRecordData data, ExtensionSourceChannelState state)
        {
            return ResolveParentFolder(data, state, "MachineId", "DesktopGroupId");
        }

        private paFolderRecord GetDeliveryGroupFolder(ZalriVioRecordData data, ExtensionSourceChannelState state)
        {
            return ResolveParentFolder(data, state, "MachineId", "DeliveryGroupId");
        }

        /// <summary>
        /// The folder is chosen in three steps. First comes the parent of the VDA record stored in
        /// the channel state under the machine ID. Next comes the repository folder whose GUID is
        /// the group ID. Last comes DefaultSite. Example: data with a MachineId whose VDA is not in
        /// the state yet, but with a DesktopGroupId, resolves through repositoryTree.
        /// </summary>
        private paFolderRecord ResolveParentFolder(ZalriVioRecordData data, ExtensionSourceChannelState state, string machineOrVdaKey, string vdaParentKey)
        {
            var machineId = data.Properties.GetPropertyValue(machineOrVdaKey) as string;
            if (!string.IsNullOrEmpty(machineId))
            {
                // Only records already in the channel state count, so VDAs must be added earlier
                // in the same channel for this step to find them.
                var vda = state.GetRecord<paXDVDARecord>(machineId);
                if (vda?.Parent != null)
                    return vda.Parent;
            }

            var desktopGroupId = data.Properties.GetPropertyValue(vdaParentKey) as string;

            if (!string.IsNullOrEmpty(desktopGroupId))
            {
                var parent = repositoryTree.FindRecordByGuid(desktopGroupId) as paFolderRecord;
                if (parent != null)
                    return parent;
            }

            // Used when neither property is present or neither lookup finds a folder.
            return DefaultSite;
        }

        #endregion

    }
}
