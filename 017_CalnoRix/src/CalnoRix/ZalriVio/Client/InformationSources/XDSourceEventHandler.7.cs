/*
 * Finds containers under the site connection by folder type, builds creation parameters for
 * Horizon UAG, resource and resource-folder records and passes them to recordsDb, and reports
 * application-instance events. Container lookups scan only the site connection's direct children.
 * Horizon extension types pick Horizon-specific folder types, and other types pick the generic
 * ones. Each record-creation helper stamps the site connection's oGuid as the information source
 * id before calling CreateRecord. Application-instance events all go through
 * ReportAppInstanceEvent, which hands appInstancesReporter a deferred builder of name/value pairs.
 */
using System;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.HorizonUag;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Console;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {


        /// <summary>
        /// For Horizon, fCreate selects the farms folder when true and the VDI resources folder
        /// when false. Every other extension type uses the generic Resources folder, whatever
        /// fCreate is.
        /// </summary>
        private paXDContainer FindContainerForExtension(ExtensionSourceChannelState state, ExtensionTypes type, bool fCreate, out String strDebugInfo)
        {
            if (type == ExtensionTypes.Horizon)
            {
                var resourceType = fCreate ? XDFolderTypes.ResourcesFarmsHorizon : XDFolderTypes.ResourcesVdiHorizon;
                return FindContainerByFolderType(state, resourceType, out strDebugInfo);
            }
            else
            {
                return FindContainerByFolderType(state, XDFolderTypes.Resources, out strDebugInfo);
            }
        }

        private paXDContainer FindRootFolder(ExtensionSourceChannelState state, paXDSiteConnection siteConnection)
        {
            string strInfo;
            var diagnosticsFolder = FindContainerByFolderType(state, XDFolderTypes.Diagnostics, out strInfo);
            // Without a Diagnostics container the site connection itself serves as the parent. The
            // lookup's debug text is discarded.
            return diagnosticsFolder ?? siteConnection;
        }

        private HorizonUagRecord CreateHorizonUagRecord(ExtensionSourceChannelState state, ZalriVioRecordData record, paXDSiteConnection siteConnection)
        {
            // The direct casts require recordsDb to return UAG-specific params and records for
            // this data, or they throw InvalidCastException.
            var parms = (HorizonUagCreationParams)recordsDb.CreateCreationParams(record);
            parms.InformationSourceId = siteConnection.oGuid;
            parms.ParentFolder = FindRootFolder(state, siteConnection);
            return (HorizonUagRecord)recordsDb.CreateRecord(parms);
        }

        private HorizonUagNicRecord CreateHorizonUagNicRecord(ExtensionSourceChannelState state, ZalriVioRecordData record, paXDSiteConnection siteConnection)
        {
            // Same steps as CreateHorizonUagRecord, with the NIC-specific params and record types.
            var parms = (HorizonUagNicCreationParams)recordsDb.CreateCreationParams(record);
            parms.InformationSourceId = siteConnection.oGuid;
            parms.ParentFolder = FindRootFolder(state, siteConnection);
            return (HorizonUagNicRecord)recordsDb.CreateRecord(parms);
        }

        private paXDContainer FindResourceFolderByName(ExtensionSourceChannelState state, string farmId)
        {
            // Requires the channel's connection to be a site connection that has a farms
            // container. Resource folders are matched by FarmId, and the result is null when no
            // folder matches.
            var containers = (state.ExtensionConnection as paXDSiteConnection).Children.Values.OfType<paXDContainer>();
            var farmsContainer = containers.FirstOrDefault(c => c.FolderType == XDFolderTypes.ResourcesFarmsHorizon);
            return farmsContainer.Children.Values.OfType<paXDResourceFolder>().FirstOrDefault(folder => folder.FarmId == farmId);
        }

        private paXDContainer FindContainerByExtensionType(ExtensionSourceChannelState state, ExtensionTypes type, out String strDebugInfo)
        {
            if (type == ExtensionTypes.Horizon)
            {
                // Horizon sessions go to their own container, and every other extension type uses
                // the generic Sessions container.
                return FindContainerByFolderType(state, XDFolderTypes.SessionsHorizon, out strDebugInfo);
            }
            else
            {
                return FindContainerByFolderType(state, XDFolderTypes.Sessions, out strDebugInfo);
            }
        }

        private static paXDContainer FindContainerByFolderType(ExtensionSourceChannelState state, XDFolderTypes folderType, out String strDebugInfo)
        {
            // The scan is linear and the first container of the requested type wins. If the
            // connection is not a site connection, no child is examined and the result stays null.
            paXDContainer result = null;
            strDebugInfo = string.Empty;
            var site = state.ExtensionConnection as paXDSiteConnection;
            if (site != null)
            {
                strDebugInfo += string.Format("site.Children.Values.Count={0}\n", site.Children.Values.Count);
                foreach (var child in site.Children.Values)
                {
                    // The text describes every child examined, so it explains a lookup that finds
                    // nothing.
                    strDebugInfo += "child.sName=" + child?.sName
                        + "\nchild.Path=" + child?.Path
                        + "\nchild.sFolderPath=" + child?.sFolderPath
                        + "\n" + string.Format("child.EntityType={0}\n", child?.EntityType);

                    var container = child as paXDContainer;
                    if (container != null && container.FolderType == folderType)
                    {
                        result = container;
                        // Clearing the text on a match means a non-empty strDebugInfo signals
                        // failure. For example, with three non-matching children it ends with the
                        // count line, three child blocks, the site line and the not-found message.
                        strDebugInfo = string.Empty;
                        break;
                    }
                }
            }

            if (result == null)
            {
                strDebugInfo += string.Format("site={0}\n", site);
                strDebugInfo += string.Format("Can not find container by type '{0}'", folderType);
            }

            return result;
        }

        private paXDResourceRecord CreateResourceRecord(paXDSiteConnection paXDSiteConnection, ZalriVioRecordData record, paXDContainer parentTreeItem, Action<XDResourceCreationParam> contextInit = null)
        {
            var creationParams = recordsDb.CreateCreationParams(record) as XDResourceCreationParam;
            // as XDResourceCreationParam might return null in case "record" param is null.
            creationParams.EnsureNotNull("XD resource creation param was not initialized correctly.");
            creationParams.Connection = paXDSiteConnection;
            creationParams.InformationSourceId = paXDSiteConnection.oGuid;
            // contextInit runs after Connection and InformationSourceId are set, so it can read or
            // override them.
            if (contextInit != null)
            {
                contextInit(creationParams);
            }
            var resourceRecord = recordsDb.CreateRecord(creationParams) as paXDResourceRecord;
            // When the created record is not a paXDResourceRecord, null is returned and no parent
            // association is made.
            if (resourceRecord == null)
            {
                return resourceRecord;
            }
            resourceRecord.AssociateToParent(parentTreeItem);

            return resourceRecord;
        }

        paRecord CreateResourceFolderRecord(paXDContainer parentTreeItem, paXDSiteConnection paXDSiteConnection, ZalriVioRecordData record, Action<XDResourceFolderCreationParam> contextInit = null)
        {
            var creationParams = recordsDb.CreateCreationParams(record) as XDResourceFolderCreationParam;
            // The tree item is built from the parent before contextInit runs, so the callback sees
            // it and may replace it.
            creationParams.TreeItem = BuildFolderTreeItem2(creationParams, parentTreeItem);
            // as XDResourceFolderCreationParam might return null in case "record" param is null.
            creationParams.EnsureNotNull("XD resource creation param was not initialized correctly.");
            creationParams.InformationSourceId = paXDSiteConnection.oGuid;
            creationParams.Connection = paXDSiteConnection;
            if (contextInit != null)
            {
                contextInit(creationParams);
            }

            return recordsDb.CreateRecord(creationParams);
        }

        // Creates a tree item for a given data (using other record factory, but something similar).
        cuXDFolderTreeItem BuildFolderTreeItem2(FolderRecordCreationParams data, paXDContainer parentTreeItem)
        {

            // The folder type follows from the parent's type. A folder under the VDI resources
            // container becomes a pool, one under the farms container becomes a farm, and one
            // under a farm becomes its RDS servers folder. Any other parent yields a standard
            // folder.
            var folderType = XDFolderTypes.Standard;
            switch (parentTreeItem.FolderType)
            {
                case XDFolderTypes.ResourcesVdiHorizon:
                    folderType = XDFolderTypes.PoolVdiHorizon;
                    break;
                case XDFolderTypes.ResourcesFarmsHorizon:
                    folderType = XDFolderTypes.FarmRdsHorizon;
                    break;
                case XDFolderTypes.FarmRdsHorizon:
                    folderType = XDFolderTypes.ResourcesRdsHorizon;
                    break;
                default:
                    folderType = XDFolderTypes.Standard;
                    break;
            }


            var result = new cuXDFolderTreeItem { FolderType = folderType, };

            // The Name property is optional. If it is absent, sName keeps its default.
            var values = data.Data.GetPropertiesIndex();
            result.ObjectGuid = data.Data.RecordId;

            object name;
            if (values.TryGetValue("Name", out name))
            {
                result.sName = Convert.ToString(name);
            }

            // The parent's configured ObjectGuid links the new item into the tree. The path is the
            // parent's path, a backslash, and this item's folder key.
            result.ParentGuid = parentTreeItem.TreeItemConfiguration.ObjectGuid;
            result.Path = parentTreeItem.Path + "\\" + result.GetFolderKey();

            // Only RDS server folders receive the fixed set of Horizon view presets and have
            // OverridePresets set.
            if (folderType == XDFolderTypes.ResourcesRdsHorizon)
            {
                result.PresetName = "Horizon RDS Servers";
                result.SetViewPreset("Sessions", "Horizon Sessions");
                result.SetViewPreset("Folders", "Horizon RDS Pools");
                result.SetViewPreset("Computers", "Horizon RDS Servers");
                result.SetViewPreset("ProcessGroups", "Horizon Applications");
                result.SetViewPreset("Accounts", "Default");
                result.OverridePresets = true;
            }

            return result;
        }

        void OnAppInstanceRecordCreated(paXDApplicationInstanceRecord record)
        {
            // The record's creation-date getter is passed as the end-date getter.
            ReportAppInstanceEvent("AppInstanceRecordCreated", record, record.GetCreationDate);
        }

        void HandleAppInstanceEndDate(ExtensionSourceChannelState state, ZalriVioRecordData recordData)
        {
            DateTime endDate;
            // Only a DateTime value triggers a report. A missing property or a value of another
            // type returns without reporting.
            var value = recordData.GetPropertyValueOrDefault("xdInstanceEndDate", null);
            if (value is DateTime)
            {
                endDate = (DateTime)value;
            }
            else
            {
                return;
            }

            // The record is looked up in the channel state by the data's RecordId.
            var appInstanceRecord = state.GetRecord<paXDApplicationInstanceRecord>(recordData.RecordId);
            ReportAppInstanceEvent("AppInstanceEndDateUpdated", appInstanceRecord, () => endDate);
        }

        void OnAppInstanceRemoved(paXDApplicationInstanceRecord record, ZalriVioRecordData recordData)
        {
            // The end date comes from the removal data and is null when the property is absent.
            ReportAppInstanceEvent("AppInstanceRecordRemoved", record, () => recordData.GetPropertyValueOrDefault("xdInstanceEndDate", (DateTime?)null));
        }

        void ReportAppInstanceEvent(string eventName, paXDApplicationInstanceRecord record, Func<DateTime?> endDateGetter)
        {
            // The payload is built in a lambda, so the record is read only when the reporter
            // invokes it. Dates use the "o" round-trip format, and a null date gives a null value.
            appInstancesReporter.ReportEvent(eventName, () => new Tuple<String, Object>[]
            {
                new Tuple<string, object>("pod", record.Pod),
                new Tuple<string, object>("hostedApplication", record.HostedApplication),
                new Tuple<string, object>("sessionID", record.SessionID),
                new Tuple<string, object>("sessionType", record.SessionType),
                new Tuple<string, object>("startDate", record.GetCreationDate()?.ToString("o")),
                new Tuple<string, object>("endDate", endDateGetter()?.ToString("o")),
                new Tuple<string, object>("uniqueID", record.UniqueID),
            });
        }

        bool IsHzPodMatch(RecordEvent arg)
        {
            string hzPod = arg.Data.GetPropertyValueOrDefault("hzPod", null)?.ToString();
            // string.Compare treats two nulls as equal. So a missing hzPod matches when Channel or
            // its identity is null, and does not match when an identity exists.
            return string.Compare(hzPod, Channel?.Connection.Identity) == 0;
        }
    }
}
