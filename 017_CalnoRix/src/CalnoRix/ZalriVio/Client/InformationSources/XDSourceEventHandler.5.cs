/*
 * Turns updates from an extension source channel into typed records and adds them to a database
 * transaction. HandleRegistrationChange compares the registration state in the stored VDA record
 * with the incoming update. On a Registered/Unregistered transition it builds an event through
 * CreateBaseEventRecord, picks a parent folder for it and adds the result to the transaction.
 * AddRecordsToDb sorts each incoming record by table name, resolves a parent container from the
 * repository tree or the channel state, stamps path and site properties, then creates the record,
 * appends it to the channel state and adds it to the transaction. ResolveSessionFolderPath and
 * TryFindFolderPath search the container tree by folder ID to build VDA paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.HorizonUag;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        #region Handler callbacks

        /// <summary>
        /// If VDA is switched to Registered state, generate BrokerRegistrationEvent.
        /// If VDA switched back to unregistered state, 
        /// generate BrokerDeregistrationEvent
        /// </summary>
        /// <param name="args"></param>
        /// <param name="currentUpdate"></param>
        /// <param name="dbTransaction"></param>
        private void HandleRegistrationChange(ExtensionSourceChannelState args, ZalriVioRecordData currentUpdate, IDBTransaction dbTransaction)
        {
            // The update's record ID is used to look up the version of the same VDA that the
            // channel state already holds.
            var recordId = currentUpdate.RecordId;
            // Get the previous record
            var prevRecord = args.GetRecord<paXDVDARecord>(recordId);

            // With no stored version there is nothing to compare against, so no transition can be
            // detected and no event is produced.
            if (prevRecord == null)
            {
                return;
            }

            // A missing or unparseable state string on either side becomes Unknown, which matches
            // neither branch below, so such an update produces no event.
            var previousState = ParseRegistrationState(prevRecord.GetPropertyData<string>("XDeskDeskState"));
            var newState = ParseRegistrationState(currentUpdate.Properties.GetPropertyValue("XDeskDeskState") as string);

            ZalriVioRecordData hardRegistrationEvent;
            // Only the two real flips produce events. For example, Unknown to Registered or
            // Registered to Registered reaches the final else and returns.
            if (previousState == XenDesktopAccessor.e_xdRegStates.Unregistered && newState == XenDesktopAccessor.e_xdRegStates.Registered)
            {
                log.VerboseFormat("VDA '{0}' switched to Registered state, creating BrokerRegistrationEvent", prevRecord.GuestHostName);
                // The registration event takes the IP address from the new update rather than the
                // stored record, because the update carries the address of the latest
                // registration.
                hardRegistrationEvent = CreateWorkerRegistrationEvent(prevRecord, currentUpdate);
            }
            else if (previousState == XenDesktopAccessor.e_xdRegStates.Registered && newState == XenDesktopAccessor.e_xdRegStates.Unregistered)
            {
                log.VerboseFormat("VDA '{0}' switched to Unregistered state, creating BrokerDeregistrationEvent", prevRecord.GuestHostName);
                // The deregistration event is built from the stored record only, since the update
                // describes a machine that is no longer registered.
                hardRegistrationEvent = CreateWorkerDeregistrationEvent(prevRecord);
            }
            else
            {
                return;
            }

            // The creation parameters come from the record's table name, which
            // CreateBaseEventRecord sets. The cast expects the registration-failure parameter type
            // for that table.
            var recordCreationParams = (RegistrationFailureEventRecordCreationParam)recordsDb.CreateCreationParams(hardRegistrationEvent);

            // A machine folder matched by name is preferred as the parent. Otherwise the event is
            // filed under the delivery group folder resolved from the channel state.
            if (TryFindMachineFolderByName(hardRegistrationEvent, out var siblingFolder))
            {
                recordCreationParams.ParentFolder = siblingFolder;
            }
            else
            {
                recordCreationParams.ParentFolder = GetDeliveryGroupFolder(hardRegistrationEvent, args);
            }

            var registrationFailureEventRecord = (RegistrationFailureEventRecord)recordsDb.CreateRecord(recordCreationParams);

            // Passes false for the same flag that AddRecordsToDb forwards as publishImmediately.
            dbTransaction.AddRecord(registrationFailureEventRecord, false);
        }

        /// <summary>
        /// Gets the enum value of the state provided in <paramref name="stateString"/>
        /// </summary>
        /// <param name="stateString">the name of the state,as written in  <see cref="XenDesktopAccessor.e_xdRegStates"/></param>
        /// <returns>the value of the state. If empty, or invalid, returns <see cref="XenDesktopAccessor.e_xdRegStates.None"/></returns>
        private static XenDesktopAccessor.e_xdRegStates ParseRegistrationState(string stateString)
        {
            // This TryParse overload is case-sensitive and returns false for null or empty input.
            // A numeric string parses to that number even when no named state has it.
            if (!Enum.TryParse(stateString, out XenDesktopAccessor.e_xdRegStates state))
            {
                return XenDesktopAccessor.e_xdRegStates.Unknown;
            }

            return state;
        }

        /// <summary>
        /// Creates a BrokerRegistrationEvent based on oldVda and newVda
        /// </summary>
        /// <param name="oldVda"></param>
        /// <param name="newVda"></param>
        /// <returns></returns>
        private ZalriVioRecordData CreateWorkerRegistrationEvent(paXDVDARecord oldVda, ZalriVioRecordData newVda)
        {
            // Registration and deregistration events share every base property. They differ only
            // in EventID, EventGroup and the IP fields set here.
            var hardRegistrationEvent = CreateBaseEventRecord(oldVda);

            // EventID 11 marks registration here and 12 marks deregistration in
            // CreateWorkerDeregistrationEvent.
            hardRegistrationEvent.AddOrUpdateProperty("EventID", 11);
            hardRegistrationEvent.AddOrUpdateProperty("EventGroup", "WorkerHardRegistration");

            //Latest registration IP address
            var iPAddress = newVda.Properties.GetPropertyValue("sIPAddresses") as string;
            // The same address goes to both MachineIP and VDAIP. The as-cast leaves both null when
            // the update holds no string value.
            hardRegistrationEvent.AddOrUpdateProperty("MachineIP", iPAddress);
            hardRegistrationEvent.AddOrUpdateProperty("VDAIP", iPAddress);
            return hardRegistrationEvent;
        }

        /// <summary>
        /// Creates a BrokerDeregistrationEvent based on oldVda
        /// </summary>
        /// <param name="oldVda"></param>
        /// <returns></returns>
        private ZalriVioRecordData CreateWorkerDeregistrationEvent(paXDVDARecord oldVda)
        {
            ZalriVioRecordData hardRegistrationFailureEvent = CreateBaseEventRecord(oldVda);

            hardRegistrationFailureEvent.AddOrUpdateProperty("EventID", 12);
            hardRegistrationFailureEvent.AddOrUpdateProperty("EventGroup", "WorkerDeregistration");

            // Only MachineIP is set, from the stored record. VDAIP stays unset on deregistration
            // events.
            hardRegistrationFailureEvent.AddOrUpdateProperty("MachineIP", oldVda.GetPropertyData<string>("sIPAddresses"));
            return hardRegistrationFailureEvent;
        }

        /// <summary>
        /// Creates the base RegistrationFailureEvents ZalriVioData according to <paramref name="vda"/>
        /// </summary>
        /// <param name="vda"></param>
        /// <returns></returns>
        private ZalriVioRecordData CreateBaseEventRecord(paXDVDARecord vda)
        {
            //Creation time, used in recording time and insertion time
            DateTime createTime = clock.UtcNow;

            //Name of delivery controller
            string faultDC = vda.GetPropertyData<string>("xdDeliveryControll");

            //Code of deregistration reason, used to convert into string.
            ZalriVioSchema.CitrixDeregistrationReasonCode deregistrationReasonCode = (ZalriVioSchema.CitrixDeregistrationReasonCode)vda.GetPropertyData<int>("xdLastDeregisteredCode");
            // The numeric deregistration reason is kept as both a readable string and the enum
            // code, which is stored as DeregistrationReasonCode further down.
            string deregistrationReasonString = DeregistrationReasonHelper.ConvertDeregistrationReason(deregistrationReasonCode);

            // A fresh GUID in "D" format gives every event its own record ID, so repeated
            // transitions of one VDA add new events instead of replacing earlier ones.
            ZalriVioRecordData newData = new ZalriVioRecordData("RegistrationFailureEvents", Guid.NewGuid().ToString("D"));
            // Enrichment runs before the explicit properties below, so any of them that share a
            // name are written after it.
            XenDesktopRecordEnricher.EnrichFromXenDesktopRecord(newData, vda);

            // MachineId is the VDA's ID, while MachineType and MachineName describe the delivery
            // controller read from the VDA's properties.
            newData.AddOrUpdateProperty("MachineId", vda.ID);
            newData.AddOrUpdateProperty("MachineType", ZalriVioSchema.MachineType.DeliveryController);
            newData.AddOrUpdateProperty("MachineName", faultDC);

            // The same createTime is reused for InsertionTimeUTC, so the recording time and the
            // insertion time of an event are always equal.
            newData.AddOrUpdateProperty("EventRecordingTimeUTC", createTime);
            newData.AddOrUpdateProperty("SourceName", "ObviNex");
            newData.AddOrUpdateProperty("ProviderName", null);
            newData.AddOrUpdateProperty("Level", null);
            newData.AddOrUpdateProperty("RenderedMessage", null);
            newData.AddOrUpdateProperty("Details", string.Empty);
            newData.AddOrUpdateProperty("EventCategory", "VDARegistration");
            newData.AddOrUpdateProperty("DeliveryController", faultDC);
            newData.AddOrUpdateProperty("DeliveryControllerIP", null);
            newData.AddOrUpdateProperty("VDAName", vda.GetPropertyData<string>("GuestHostName"));
            newData.AddOrUpdateProperty("EventPayload", null);
            newData.AddOrUpdateProperty("InsertionTimeUTC", createTime);
            newData.AddOrUpdateProperty("DeregistrationReason", deregistrationReasonString);
            newData.AddOrUpdateProperty("FaultState", vda.GetPropertyData<string>("xdFaultReason"));
            // The stored integer is cast straight to the enum, so a value with no named member is
            // stored as that raw number.
            newData.AddOrUpdateProperty("FaultStateCode", (ZalriVioSchema.CitrixMachineFaultStateCode)vda.GetPropertyData<int>("xdFaultState"));
            newData.AddOrUpdateProperty("DeregistrationReasonCode", deregistrationReasonCode);
            newData.AddOrUpdateProperty("DDCVersion", null);

            newData.AddOrUpdateProperty("SourceType", "ObviNex API");
            return newData;
        }
        #endregion

        #region Go from currentUpdate to VDA record 

        /// <summary>
        /// Looks up the VDA that hosts a session through the session's xdMachineId.
        /// Convert.ToString turns a missing value into an empty string before the lookup.
        /// </summary>
        private paXDVDARecord FindVdaRecordForSession(ExtensionSourceChannelState args,
            ZalriVioRecordData currentUpdate)
        {
            string vdaID = Convert.ToString(currentUpdate.Properties.GetPropertyValue("xdMachineId"));

            return args.GetRecord<paXDVDARecord>(vdaID);
        }
        #endregion

        /// <summary>
        /// Processes a batch record by record and chooses the handling by table name. Each case
        /// resolves a parent container, writes path properties onto the incoming data, creates the
        /// typed record and adds it to the channel state and the transaction, passing
        /// publishImmediately along.
        /// </summary>
        private void AddRecordsToDb(IDBTransaction dbTransaction,
            ExtensionSourceChannelState args,
            IEnumerable<ZalriVioRecordData> records,
            bool publishImmediately = false)
        {
            string containerName;
            // Only site connections are handled. For any other connection type the method returns
            // before touching a single record.
            var extension = args.ExtensionConnection as paXDSiteConnection;
            if (extension == null)
            {
                return;
            }
            
            // The site's folder type decides which folder property names are read and which
            // container the lookups return.
            ExtensionTypes contextType = extension.XDConfiguration.eXDFolderTypes;

            // One cache serves the whole batch and is handed to each AddResourceRecord call.
            var vdaHierarchyCache = new Dictionary<string, paXDResourceRecord>();
            // Declared once for the batch and reassigned by the cases that build folder paths.
            string hierarchyPath = null;
            foreach (ZalriVioRecordData arecord in records)
            {
                // Each record has its own try block, so a failure is logged and the loop moves on
                // to the next record.
                try
                {
                    // We don't need structure from the site folder.
                    if (arecord.TableName.Equals("XD_Site"))
                    {
                        continue;
                    }

                    // Every record except XD_Site gets the site GUID and the site name, including
                    // table names that no case handles and that are therefore not stored.
                    arecord.AddOrUpdateProperty("XDSiteGuid", extension.RecordId.RecordGuid.ToString());

                    AddSiteNameProperty(extension, arecord);

                    paXDContainer parCont = null;
                    paXDResourceRecord containingVDA = null;

                    switch (arecord.TableName)
                    {
                        case "XD_Brokers":
                        case "CloudConnector":
                            // Brokers and cloud connectors go under the container for the site's
                            // folder type. When there is none they hang directly off the
                            // connection.
                            parCont = FindContainerByExtensionType(args, contextType, out containerName)
                                      ?? extension; // If no folder - register broker on the extension itself

                            hierarchyPath = parCont.Path;
                            arecord.AddOrUpdateProperty("xdBrokerFolderPath", hierarchyPath);

                            containingVDA = CreateResourceRecord(extension, arecord, parCont, null);

                            AddResourceRecord(dbTransaction, args, publishImmediately, vdaHierarchyCache, containingVDA, parCont);
                            break;

                        case "XD_VDA":
                            string folderNameProperty = GetFolderNamePropertyName(contextType);
                            string vdaFolderName = GetPropertyString(arecord, folderNameProperty);

                            // RDS servers are placed under their farm folder, found by hzFarmId.
                            // All other VDAs are placed under the container for the site's folder
                            // type.
                            parCont = IsRdsServer(arecord)
                                          ? FindResourceFolderByName(args, GetPropertyText(arecord, "hzFarmId"))
                                          : FindContainerForExtension(args, contextType, false, out containerName);

                            // For XDMachine folders the path is found by searching the container
                            // tree for the update's xdVirtualParent ID. Otherwise the folder name
                            // is appended, e.g. container "Site\Groups" with folder name "G1"
                            // gives "Site\Groups\G1".
                            hierarchyPath = contextType == ExtensionTypes.XDMachine
                                                ? ResolveSessionFolderPath(parCont, arecord)
                                                : parCont.Path + "\\" + vdaFolderName;

                            // If the path does not resolve to a container in the repository tree,
                            // the VDA is attached to the connection itself.
                            parCont = repositoryTree.FindRecordByPath(hierarchyPath) as paXDContainer ?? extension;

                            if (extension.IsHorizon)
                            {
                                var hzSiteID = (string)extension.GetPropertyData("hzPod");
                                var hzSiteName = (string)extension.GetPropertyData("hzSite");
                                var isSiteNameNullOrEmpty = string.IsNullOrWhiteSpace(hzSiteName);
                                var isSiteIDNullOrEmpty = string.IsNullOrWhiteSpace(hzSiteID);
                                // Horizon site properties are refreshed when either the pod ID or
                                // the site name is blank.
                                if (isSiteNameNullOrEmpty || isSiteIDNullOrEmpty)
                                {
                                    UpdateHorizonSiteProperties(dbTransaction, extension, hzSiteID, hzSiteName);
                                }
                            }

                            arecord.AddOrUpdateProperty("xdVDAFolderPath", hierarchyPath);
                            // DeliveryGroupId is the resolved container's ID, which is the
                            // connection's own ID when the fallback applied.
                            arecord.AddOrUpdateProperty("DeliveryGroupId", parCont.ID);

                            // The as-cast yields null when the created record is not a VDA record.
                            containingVDA = CreateResourceRecord(extension, arecord, parCont, null) as paXDVDARecord;

                            AddResourceRecord(dbTransaction, args, publishImmediately, vdaHierarchyCache, containingVDA, parCont);
                            break;

                        case "XD_Sessions":
                            // check if this session has a VDA
                            containingVDA = FindVdaRecordForSession(args, arecord);

                            if (containingVDA != null)
                            {
                                string folderKeyProperty = GetFolderKeyPropertyName(contextType);

                                string sessionFolderName = GetPropertyString(arecord, folderKeyProperty);
                                parCont = IsRdsSession(arecord)
                                              ? FindResourceFolderByName(args, GetPropertyText(arecord, "hzFarmId"))
                                              : FindContainerForExtension(args, contextType, false, out containerName);

                                // Sessions always get the container path plus the folder-key
                                // value, with no XDMachine special case, e.g. "Site\Groups" and
                                // "G1" give "Site\Groups\G1".
                                hierarchyPath = String.Format("{0}\\{1}", parCont.Path, sessionFolderName);

                                parCont = repositoryTree.FindRecordByPath(hierarchyPath) as paXDContainer ?? extension;
                            }

                            arecord.AddOrUpdateProperty("xdFolderPath", hierarchyPath);
                            arecord.AddOrUpdateProperty("xdVirtualParent", parCont.ID);

                            var sessionRecord = CreateResourceRecord(extension, arecord, parCont, null) as paXDSessionRecord;
                            args.AppendRecord(sessionRecord);

                            dbTransaction.AddRecord(sessionRecord, publishImmediately);
                            break;

                        case "XD_DeliveryGroups":
                            // parCont is the container class of the resource records stored in the deliveryGroup
                            var isHorizonFarm = ReadHorizonFarmFlag(arecord);
                            // For delivery groups the Horizon farm flag is passed to the container
                            // lookup. RDS desktop pools use their farm folder instead.
                            parCont = IsRdsDesktopPool(arecord)
                                          ? FindResourceFolderByName(args, GetPropertyText(arecord, "hzFarmId"))
                                          : FindContainerForExtension(args, contextType, isHorizonFarm, out containerName);

                            // The lookup may return null. The folder path and folder type are then
                            // skipped, and the null container is passed on to GetFolderTreeItems.
                            if (parCont != null)
                            {
                                arecord.AddOrUpdateProperty("xdFolderPath", parCont.Path);

                                // The update carries only xdFolderType, keyed by the container's
                                // entity name and ID, and is applied to the container in memory.
                                var update = new ZalriVioRecordData(parCont.EntityName, parCont.ID);
                                update.AddOrUpdateProperty("xdFolderType", parCont.FolderType);

                                parCont.Update(update);
                            }

                            arecord.AddOrUpdateProperty("SourceName", args.CurrentAlternative.DisplayName);
                            var childFolders = GetFolderTreeItems(parCont, extension, arecord);
                            var folders = repositoryTree.CreateVolatileFolders<cuFolderTreeItem>(childFolders, dbTransaction, true);

                            // The lock on deliveryGroupIds serializes these additions with any
                            // other code that locks the same collection.
                            lock (deliveryGroupIds)
                            {
                                foreach (paXDContainer folder in folders.Cast<paXDContainer>())
                                {
                                    deliveryGroupIds.Add(folder.ID);

                                    args.AppendRecord(folder);

                                    // xdFolderType is overwritten on each pass, so every resource
                                    // folder is updated with the delivery group data together with
                                    // its own folder type.
                                    arecord.AddOrUpdateProperty("xdFolderType", folder.FolderType);

                                    // Only resource folders get the delivery group properties and
                                    // a link back to the site connection. Other containers are
                                    // recorded and appended only.
                                    if (folder is paXDResourceFolder resourceFolder)
                                    {
                                        folder.Update(arecord);
                                        resourceFolder.XenDesktopConnection = extension;
                                    }
                                }
                            }

                            break;

                        case "XD_SiteUsers":
                            parCont = FindContainerForExtension(args, contextType, false, out containerName);
                            arecord.AddOrUpdateProperty("xdSiteNameUser", extension.sName);

                            var siteUserRecord = CreateSiteUserRecord(arecord, extension, parCont) as paXDSiteUserRecord;

                            args.AppendRecord(siteUserRecord);
                            dbTransaction.AddRecord(siteUserRecord, publishImmediately);
                            break;

                        case "XD_Applications":
                            string appFolderPath;
                            // RDS applications take their farm folder's path. All other
                            // applications use the site connection's path.
                            if (IsRdsApplication(arecord))
                            {
                                var farmId = GetPropertyText(arecord, "hzFarmId");
                                appFolderPath = FindResourceFolderByName(args, farmId).Path;
                            }
                            else
                            {
                                appFolderPath = extension.Path;
                            }

                            arecord.AddOrUpdateProperty("XDSiteFolderPath", appFolderPath);

                            var appRecord = CreatePublishedAppsRecord(arecord, extension) as paXDPublishedApplicationRecord;

                            args.AppendRecord(appRecord);
                            dbTransaction.AddRecord(appRecord, publishImmediately);
                            break;

                        case "XD_Application_Instances":
                            arecord.AddOrUpdateProperty("xdInstanceFolderPath", extension.Path);

                            // A missing end date becomes DateTime.MinValue before IsUnsetDate
                            // checks it.
                            DateTime xdInstanceEndDate = (DateTime?)arecord.GetPropertyValueOrDefault("xdInstanceEndDate", null) ?? DateTime.MinValue;
                            if (!IsUnsetDate(xdInstanceEndDate))
                            {
                                // When an end date is set, it is copied to the buffered field and
                                // the stable-since time is stamped with DateTime.UtcNow rather
                                // than the injected clock.
                                arecord.AddOrUpdateProperty("xdInstanceBufferedEndDate", xdInstanceEndDate);
                                arecord.AddOrUpdateProperty("xdInstanceEndDateStableSince", DateTime.UtcNow);
                            }

                            var appInstanceRecord = CreatePublishedAppsInstance(arecord, extension) as paXDApplicationInstanceRecord;

                            args.AppendRecord(appInstanceRecord);

                            dbTransaction.AddRecord(appInstanceRecord, publishImmediately);
                            // Called only after the instance has been appended and added to the
                            // transaction.
                            OnAppInstanceRecordCreated(appInstanceRecord);
                            break;

                        case "CitrixConnectionFailureLog":
                            // Failure logs from this path are marked as coming from the API and as
                            // not yet correlated with the security log.
                            arecord.AddOrUpdateProperty("Source", "API");
                            arecord.AddOrUpdateProperty("IsSecurityLogCorrelated", false);
                            var clientAddress = arecord.Properties.GetPropertyValue("ClientAddress") as string;
                            // The branch name is resolved only when a client address is present.
                            // Otherwise BranchName is left as it came.
                            if (!string.IsNullOrEmpty(clientAddress))
                            {
                                var branchName = BranchMappingService.ResolveBranchName(clientAddress);
                                arecord.AddOrUpdateProperty("BranchName", branchName);
                            }

                            var desktopGroupId = arecord.Properties.GetPropertyValue("DesktopGroupId") as string;
                            if (!string.IsNullOrEmpty(desktopGroupId))
                            {
                                var delGroup = args.GetRecord<paXDResourceFolder>(desktopGroupId);
                                if (delGroup != null)
                                {
                                    arecord.AddOrUpdateProperty("DesktopGroupName", delGroup.sName);
                                    var failureDate = (DateTime)arecord.Properties.GetPropertyValue("FailureDate");
                                    var cvadLastConnectionFailureTime = delGroup.GetPropertyData<DateTime>("CVADLastConnectionFailureTime");
                                    // The group's last failure time only moves forward. With 10:00
                                    // stored, a failure at 09:55 changes nothing, while one at
                                    // 10:05 updates it.
                                    if (failureDate > cvadLastConnectionFailureTime)
                                    {
                                        var udpate = new ZalriVioRecordData(delGroup.EntityName, delGroup.ID);
                                        udpate.AddOrUpdateProperty("CVADLastConnectionFailureTime", failureDate);
                                        // The group update goes into the same transaction as the
                                        // failure record.
                                        dbTransaction.Update(udpate);
                                    }
                                }
                            }

                            var connectionFailureRecord = CreateConnectionFailureLog(arecord, extension, args) as ConnectionFailureLogRecord;
                            args.AppendRecord(connectionFailureRecord);
                            dbTransaction.AddRecord(connectionFailureRecord, publishImmediately);
                            break;

                        case "CitrixConnectionAttempts":
                            // Reuses the desktopGroupId variable declared in the previous case,
                            // because all cases of a switch share one scope.
                            desktopGroupId = arecord.Properties.GetPropertyValue("DesktopGroupId") as string;
                            if (!string.IsNullOrEmpty(desktopGroupId))
                            {
                                var delGroup = args.GetRecord<paXDResourceFolder>(desktopGroupId);
                                if (delGroup != null)
                                {
                                    arecord.AddOrUpdateProperty("DesktopGroupName", delGroup.sName);
                                }
                            }

                            var citrixConnectionRecord = CreateCitrixConnectionRecord(arecord, extension, args) as CitrixConnectionRecord;
                            // When the factory returns no connection record, nothing is appended
                            // or added for this attempt.
                            if (citrixConnectionRecord == null)
                            {
                                break;
                            }
                            args.AppendRecord(citrixConnectionRecord);
                            dbTransaction.AddRecord(citrixConnectionRecord, publishImmediately);
                            break;

                        case "UAGs":
                            HorizonUagRecord uag = CreateHorizonUagRecord(args, arecord, extension);
                            args.AppendRecord(uag);
                            dbTransaction.AddRecord(uag, publishImmediately);
                            break;

                        case "UAG_NICs":
                            HorizonUagNicRecord nic = CreateHorizonUagNicRecord(args, arecord, extension);
                            args.AppendRecord(nic);
                            dbTransaction.AddRecord(nic, publishImmediately);
                            break;
                    }
                }

                catch (Exception ex)
                {
                    // The table name is logged with the exception. The rest of the batch
                    // continues.
                    log.Error($"XDSourceEventHandler - Failed to AddToDB - {arecord.TableName} ", ex);
                }
            }
        }

        /// <summary>
        /// With no xdVirtualParent the container's own path is used. Otherwise the path is whatever
        /// TryFindFolderPath finds, which is an empty string when no folder in the tree has that
        /// ID.
        /// </summary>
        private string ResolveSessionFolderPath(paXDContainer container, ZalriVioRecordData currentUpdate)
        {
            string virtualParentId = Convert.ToString(currentUpdate.Properties.GetPropertyValue("xdVirtualParent"));
            if (string.IsNullOrEmpty(virtualParentId))
            {
                return container.Path;
            }

            TryFindFolderPath(container, virtualParentId, out string folderPath);
            return folderPath;
        }

        /// <summary>
        /// Searches depth-first from the container for a folder whose ID matches, ignoring case,
        /// and returns its path. Children that are not containers are passed on as null and are
        /// skipped.
        /// </summary>
        private bool TryFindFolderPath(paXDContainer container, string folderId, out string folderPath)
        {
            // The out value is set before any return, so every path that returns false, including
            // a null container, leaves it empty.
            folderPath = string.Empty;
            if (container == null)
            {
                return false;
            }

            if (string.Equals(container.ID, folderId, StringComparison.OrdinalIgnoreCase))
            {
                folderPath = container.Path;
                return true;
            }

            // Children are tried in order and the first match wins. A failed branch resets
            // folderPath to empty, so only a successful search leaves a value.
            foreach (var child in container.Children.Values)
            {
                if (TryFindFolderPath(child as paXDContainer, folderId, out folderPath))
                {
                    return true;
                }
            }

            return false;
        }
    }

}
