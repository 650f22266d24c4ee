/*
 * Turns pending configuration changes into audit log entries and later records whether the
 * matching check-in succeeded. AuditConfigurationRequest walks the tree of update requests and
 * builds ActionAuditLogEntry objects. Edits to one object merge into a single entry keyed by its
 * GUID, while each other change gets its own entry. The entries are inserted through the auditing
 * manager, and the batch id and entry count are stored under the request's version number in
 * _auditVersions. AuditConfigurationResponse later removes that record and writes a completion
 * entry, so it logs nothing unless the request for the same version was audited first. AuditSba
 * serializes a script descriptor into Add requests, sends them down the same request path, and
 * then marks the descriptor as audited.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.Configuration.ModelsExtentions;
using CalnoRix.Configuration.ModelExtentions;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using static CalnoRix.ZalriVio.Incidents.Constants;
using System.Linq;
using log4net;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    /// <summary>
    /// This class maintains all Auditing related tasks.
    /// </summary>
    public partial class PublicConfigurationAudit : IPublicConfigurationAudit
    {
        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Auditing.AuditingManager");
        private IAuditingManager _auditManager;
        private readonly ISbaComponent _sbaComponent;
        private ConfigurationMap _configurationMap;
        /// <summary>
        /// Created in the constructor from the public configuration; every old and new value is
        /// turned into audit text through this translator.
        /// </summary>
        private AuditTranslator _auditTranslator;
        /// <summary>
        /// Orders child elements against their owning instance before details are written, so
        /// detail order follows the sorter rather than the tree order.
        /// </summary>
        private AuditElementsSorter _auditElementsSorter;
        /// <summary>
        /// Guards _auditVersions, which is written by request audits and read and removed by
        /// response audits running through RunAudit.
        /// </summary>
        private object _syncRootAuditResponse = new object();
        private Dictionary<object, Tuple<ActionAuditLogEntry, ConfigurationElementInfo>> _auditsToBeModified = new Dictionary<object, Tuple<ActionAuditLogEntry, ConfigurationElementInfo>>();
        /// <summary>
        /// Maps a version number string to the batch id and the number of entries collected for it.
        /// Request audits add to it and response audits remove from it.
        /// </summary>
        private Dictionary<string, Tuple<string, int>> _auditVersions = new Dictionary<string, Tuple<string, int>>();

        public PublicConfigurationAudit(IPublicConfiguration publicConfig, ConfigurationMap configurationMap, IAuditingManager auditingManager, ISbaComponent sbaComponent)
        {
            this._configurationMap = configurationMap;
            this._auditManager = auditingManager;
            this._sbaComponent = sbaComponent;
            this._auditTranslator = new AuditTranslator(publicConfig);
            this._auditElementsSorter = new AuditElementsSorter();
        }


        /// <summary>
        /// For Update the type name replaces the audit name, e.g. Update with type "Rule" gives
        /// "Edit Rule", while Add with audit name "Port" gives "Add Port". For None the prefix is
        /// empty, so the result starts with a space.
        /// </summary>
        private string GetActivityName(UpdateRequestType updateType, string auditName, string typeName)
        {
            string firstPart = getRequestTypeString(updateType);
            if (updateType == UpdateRequestType.Update)
            {
                auditName = typeName;
            }
            return firstPart + " " + auditName;
        }

        /// <summary>
        /// Builds the verb used in entry actions and activity names; None and any unlisted value
        /// give an empty string.
        /// </summary>
        private string getRequestTypeString(UpdateRequestType updateType)
        {
            switch (updateType)
            {
                case UpdateRequestType.None:
                    return "";
                case UpdateRequestType.Remove:
                    return "Remove";
                case UpdateRequestType.Add:
                    return "Add";
                case UpdateRequestType.Update:
                    return "Edit";
                default:
                    return "";
            }

        }

        /// <summary>
        /// Returns true at once if the descriptor is already flagged. Otherwise it audits the
        /// descriptor as a batch of Add requests under activity "Audit SBA", then sets the flag
        /// locally and on the stored root shared script. The audit result is returned whether or
        /// not the root script is found.
        /// </summary>
        public async Task<bool> AuditSba(object sbaDesc)
        {
            var descriptor = sbaDesc as SBADescriptor;
            if (descriptor.IsVersionAudited)
                return true;

            var createArgs = new CreateElementArguments(0);
            createArgs.Name = descriptor.Name;
            createArgs.ParentInfo = null;
            // Pseudo-key lookups use the existing map, while the new element tree is registered in
            // the separate configMap created below.
            createArgs.PsuedoKeyLookup = this._configurationMap;
            createArgs.PropertyAttribute = null;
            createArgs.IsCollectionItem = true;
            ConfigurationMap configMap = new ConfigurationMap();
            ConfigurationElement element = new ModelSerializer(_configurationMap.ModelRevision).CreateElementTree(sbaDesc.GetType(), sbaDesc, configMap, createArgs);
            ApplicationPendingChangesInfo updates = new ApplicationPendingChangesInfo();
            var updateList = new List<ConfigurationElementUpdate>();
            // configMap is passed so that each request's uncommitted info is looked up in the
            // freshly built tree rather than the existing map.
            populateUpdateRequestsFromEinfoTree(element, updateList, configMap);
            updates.UpdateRequests.AddMany(updateList);
            var checkInRequest = new ConfigurationCheckInRequest { Version = 1 };
            var auditResult = this.AuditConfigurationRequest(updates, this._configurationMap, checkInRequest, "Audit SBA");
            // The in-memory flag is set before the batch update is submitted, so a repeat call
            // returns early even while the stored copy is still being written.
            descriptor.IsVersionAudited = true;
            var sbaId = descriptor.RootSBAId;
            var updateBatch = _sbaComponent.InitializeBatchUpdate();
            if (updateBatch.TryGetSharedScript(sbaId, out var rootSBA))
            {
                // The lambda sets the same flag on the stored root script's descriptor, so it
                // persists after SubmitChanges.
                updateBatch.UpdateSharedScript(rootSBA, (sba) => { (sba.SBADescriptor as SBADescriptor).IsVersionAudited = true; });
                await this._sbaComponent.SubmitChanges(updateBatch, true);
            }

            return auditResult;
        }

        /// <summary>
        /// Flattens the tree depth-first, parent before children, into Add requests. For example, a
        /// root with two attribute children yields three requests with the root first.
        /// </summary>
        private void populateUpdateRequestsFromEinfoTree(ConfigurationElement element, List<ConfigurationElementUpdate> updateList, ConfigurationMap map)
        {
            string elementPath = element.Path;
            var uncomittedInfo = map.FindElementByPath(element.Path);
            updateList.Add(new ConfigurationElementUpdate { Element = element, UpdateType = UpdateRequestType.Add, ElementPath = elementPath, UncommitedDataInfo = uncomittedInfo });
            foreach (var child in element.Children.Items)
            {
                populateUpdateRequestsFromEinfoTree(child.Value, updateList, map);
            }
        }

        /// <summary>
        /// Starts with the given info itself and walks ParentElement upward, returning the first
        /// info whose Instance is a T, or null once the chain ends.
        /// </summary>
        private ConfigurationElementInfo findParentElement<T>(ConfigurationElementInfo elementInfo)
        {
            if (elementInfo == null)
            {
                return null;
            }

            if (elementInfo.Instance is T)
            {
                return elementInfo;
            }

            return this.findParentElement<T>(elementInfo.ParentElement);
        }

        /// <summary>
        /// Sorts the node's child nodes by the sorter against the node's own instance and writes
        /// each child into details in that order.
        /// </summary>
        private void populateAuditObject(AuditObjectDetails details, TreeNode<ConfigurationElementUpdate> treeNode, ConfigurationMap map)
        {
            var sortedChildren = this._auditElementsSorter.Sort(treeNode.Nodes, treeNode.Data.UncommitedDataInfo.Instance);
            foreach (var childNode in sortedChildren)
            {
                var childNodeData = childNode.Data;
                this.populateSingleDetail(details, map, childNode, childNodeData);
            }
        }

        /// <summary>
        /// Writes one update node into details. An attribute update records an old-to-new change,
        /// and any other attribute write sets a value if its name is absent. A nested element
        /// becomes a child detail object, while a top-level element is flattened into details.
        /// </summary>
        private void populateSingleDetail(AuditObjectDetails details, ConfigurationMap map, TreeNode<ConfigurationElementUpdate> treeNode, ConfigurationElementUpdate childNodeData)
        {
            AuditObjectDetails childDetails = new AuditObjectDetails();
            childDetails.Path = childNodeData.ElementPath ?? childNodeData.Element?.Path;
            AuditSettings settings = childNodeData.UncommitedDataInfo.AuditSettings;
            // Nodes whose settings disable auditing are still processed when the node's instance
            // is itself an audit element.
            if (!settings.IsShouldAudit)
            {
                bool isAuditElement = treeNode.Data.UncommitedDataInfo.Instance is IConfigurationAuditElement;
                if (!isAuditElement)
                {
                    return;
                }
            }

            if (childNodeData.UncommitedDataInfo.IsAttribute)
            {
                // The value currently held in the map at this path is treated as the past value
                // and translated the same way as the new one.
                var pathElementData = map.FindElementByPath(childNodeData.ElementPath)?.Element?.Data?.ToString();
                var translatedData = this._auditTranslator.TranslateData(childNodeData.UncommitedDataInfo);
                object translatedPastData = null;
                if (childNodeData.UpdateType == UpdateRequestType.Update)
                {
                    translatedPastData = this._auditTranslator.TranslateData(childNodeData.UncommitedDataInfo, pathElementData);
                    // This first check is reference equality. The trimmed string comparison below
                    // also drops changes whose text is equal, e.g. "5 " and "5".
                    if (translatedPastData == translatedData)
                        return;
                    var pastDataString = translatedPastData?.ToString().Trim();
                    var currentDataString = translatedData?.ToString().Trim();
                    if (pastDataString == currentDataString)
                        return;
                    // The change is filed under the owning element's path, so several attribute
                    // edits of one element group together.
                    details.ChangeDetails(childNodeData.UncommitedDataInfo.ParentElement.Path, settings.AuditName, translatedPastData, translatedData);
                }
                else
                {
                    details.SetIfNotExits(settings.AuditName, translatedData);
                }
            }
            else if (childNodeData.UncommitedDataInfo.IsElement)
            {
                // Nodes below the top level get their own nested detail object keyed by audit
                // name; at level 0 the children are merged straight into details.
                if (treeNode.Level > 0)
                {
                    var lvlString = settings.AuditName;
                    string key = lvlString;
                    populateAuditObject(childDetails, treeNode, map);
                    details.AddOrUpdateDetails(childNodeData.ElementPath ?? childNodeData.Element?.Path, childDetails, key);
                }
                else
                {
                    populateAuditObject(details, treeNode, map);
                }
            }
        }

        /// <summary>
        /// Handles the audit for update tasks from ZalriVio.
        /// </summary>
        /// <param name="updates">Pending configuration updates</param>
        /// <param name="map">Configuration map</param>
        /// <param name="request">Check in request</param>
        /// <param name="activityName">UI activity name</param>
        public bool AuditConfigurationRequest(ApplicationPendingChangesInfo updates, ConfigurationMap map, ConfigurationCheckInRequest request, string activityName = "")
        {
            // Set from inside the delegate. The Wait below blocks the caller until the task
            // returned by RunAudit completes, and only then is finalRes read.
            bool finalRes = true;
            Task.Run(() => this._auditManager.RunAudit(async () =>
            {
                // One id per call, shared by every entry in the batch and later by the completion
                // entry for this version.
                var guid = Guid.NewGuid();
                var currentBatchUniqueID = guid.ToString();
                var versionNumber = request.VersionNumber;
                long verNumber = versionNumber;
                var currentVersionNumber = verNumber.ToString();
                // Only the top-level nodes are visited here; deeper nodes are reached through
                // populateSingleDetail and populateAuditObject recursion.
                var tree = updates.UpdateRequests.GetTree();
                // Keyed by object GUID for edits so they merge, and by a fresh GUID for other
                // change kinds.
                var localBatchAudits = new Dictionary<string, ActionAuditLogEntry>();
                foreach (var node in tree.Nodes)
                {
                    var data = node.Data;
                    var auditSettings = node.Data.UncommitedDataInfo.AuditSettings;
                    UpdateRequestType updateType = node.Data.UpdateType;
                    if (auditSettings.IsShouldAudit || node.Data.UncommitedDataInfo.Instance is IConfigurationAuditElement)
                    {
                        ActionAuditLogEntry currentAuditRecord = null;
                        // For an attribute change this is the owning object rather than the
                        // attribute value.
                        var changeInstance = getChangedInstance(data.UncommitedDataInfo);
                        // Nearest audit element at or above the changed node; its instance is used
                        // to create the entry when the changed instance is not one.
                        var isMyInstance = findParentElement<IConfigurationAuditElement>(node.Data.UncommitedDataInfo);
                        var parentInstance = isMyInstance?.Instance as IConfigurationAuditElement;
                        currentAuditRecord = createAuditEntry(request, currentBatchUniqueID, data, updateType, currentAuditRecord, changeInstance, parentInstance);
                        // Without an audit-element ancestor, the node's own info is used for the
                        // detail snapshot and folder lookup.
                        if (isMyInstance == null)
                        {
                            isMyInstance = data.UncommitedDataInfo;
                        }
                        // Null when neither the changed instance nor the nearest ancestor is an
                        // audit element; such nodes produce no entry.
                        if (currentAuditRecord != null)
                        {
                            // A caller-supplied activity overrides the name chosen in
                            // createAuditEntry.
                            if (!string.IsNullOrEmpty(activityName))
                            {
                                currentAuditRecord.Activity = activityName;
                            }
                            var isExtra = auditSettings.IsExtra;
                            if (updateType == UpdateRequestType.Update)
                            {
                                currentAuditRecord = processEditAudit(map, localBatchAudits, node, currentAuditRecord, isMyInstance, updateType, isExtra);
                            }
                            else
                            {
                                processOtherAudits(map, localBatchAudits, node, currentAuditRecord, isExtra);
                            }

                            updateActivityFolderPath(currentAuditRecord, isMyInstance);
                        }
                    }
                }

                // Entries passing shouldAuditEntry are inserted concurrently; a single false
                // insert result makes the method return false.
                var auditResults = await Task.WhenAll(localBatchAudits.Where(x => shouldAuditEntry(x.Value)).Select(kvp => this._auditManager.InsertLogEntry(kvp.Value)));
                if (auditResults.Contains(false))
                {
                    finalRes = false;
                }
                lock (this._syncRootAuditResponse)
                {
                    // Only the first batch per version is recorded, and only if it collected
                    // entries. The stored count includes entries filtered out by shouldAuditEntry.
                    if (localBatchAudits.Count() > 0 && !this._auditVersions.ContainsKey(currentVersionNumber))
                    {
                        this._auditVersions.Add(currentVersionNumber, new Tuple<string, int>(currentBatchUniqueID, localBatchAudits.Count()));
                    }
                }
            })).Wait();

            return finalRes;
        }

        /// <summary>
        /// If the changed instance is an audit element, the entry is built from it with the
        /// request's verb. Otherwise the nearest audit-element parent is used and an activity name
        /// is added. With no parent, the passed-in record, null from the caller, is returned.
        /// </summary>
        private ActionAuditLogEntry createAuditEntry(ConfigurationCheckInRequest request, string currentBatchUniqueID, ConfigurationElementUpdate data, UpdateRequestType updateType, ActionAuditLogEntry currentAuditRecord, object changeInstance, IConfigurationAuditElement parentInstance)
        {
            if (changeInstance is IConfigurationAuditElement)
            {
                currentAuditRecord = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(getRequestTypeString(data.UpdateType), changeInstance as IConfigurationAuditElement, currentBatchUniqueID, request.NtAccount, request.Origin);
            }
            else
            {
                // An attribute takes its display name from its owning element's audit settings.
                var auditName = data.UncommitedDataInfo.IsAttribute ? data.UncommitedDataInfo.ParentElement.AuditSettings.AuditName : data.UncommitedDataInfo.AuditSettings.AuditName;
                if (parentInstance != null)
                {
                    currentAuditRecord = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(getRequestTypeString(updateType), parentInstance, currentBatchUniqueID, request.NtAccount, request.Origin);
                    currentAuditRecord.Activity = this.GetActivityName(data.UpdateType, auditName, parentInstance.Type);
                }
            }

            return currentAuditRecord;
        }

        /// <summary>
        /// Only fills an empty folder path, using the ObjectPath of the nearest cuTreeItem at or
        /// above the given info.
        /// </summary>
        private void updateActivityFolderPath(ActionAuditLogEntry currentAuditRecord, ConfigurationElementInfo isMyInstance)
        {
            if (string.IsNullOrEmpty(currentAuditRecord.ObjectFolderPath))
            {
                var folderInfo = this.findParentElement<cuTreeItem>(isMyInstance);
                if (folderInfo != null)
                {
                    currentAuditRecord.ObjectFolderPath = (folderInfo.Instance as cuTreeItem).ObjectPath;
                }
            }
        }

        /// <summary>
        /// On the first edit of an object, the entry's Details are filled with a snapshot of all
        /// audited children, sorted, and given the element's path. Later edits of the same object
        /// reuse the stored entry, and the changed node is then added to Details or ExtraDetails.
        /// </summary>
        private ActionAuditLogEntry processEditAudit(ConfigurationMap map, Dictionary<string, ActionAuditLogEntry> localBatchAudits, TreeNode<ConfigurationElementUpdate> node, ActionAuditLogEntry currentAuditRecord, ConfigurationElementInfo isMyInstance, UpdateRequestType updateType, bool isExtra)
        {
            if (localBatchAudits.ContainsKey(currentAuditRecord.ObjectGuid))
            {
                currentAuditRecord = localBatchAudits[currentAuditRecord.ObjectGuid];
            }
            else
            {
                var childrenDetails = isMyInstance.GetChildren().Where(x => x.AuditSettings.IsShouldAudit).Select(x => x.Element);
                var sortedChildren = this._auditElementsSorter.Sort(childrenDetails, isMyInstance.Instance);
                populateAuditDetails(map, currentAuditRecord.Details, sortedChildren);
                currentAuditRecord.Details.Path = isMyInstance.Element.Path;
            }

            if (!(updateType == UpdateRequestType.Remove && node.Data.UncommitedDataInfo.Instance is IConfigurationAuditElement))
                this.populateSingleDetail(isExtra ? currentAuditRecord.ExtraDetails : currentAuditRecord.Details, map, node, node.Data);
            // Stored back under the object GUID so the next edit of the same object finds and
            // extends this entry.
            localBatchAudits[currentAuditRecord.ObjectGuid] = currentAuditRecord;
            return currentAuditRecord;
        }

        /// <summary>
        /// Add and remove nodes are never merged; each gets a new random key, so two additions to
        /// one object give two entries.
        /// </summary>
        private void processOtherAudits(ConfigurationMap map, Dictionary<string, ActionAuditLogEntry> localBatchAudits, TreeNode<ConfigurationElementUpdate> node, ActionAuditLogEntry currentAuditRecord, bool isExtra)
        {
            this.populateSingleDetail(isExtra ? currentAuditRecord.ExtraDetails : currentAuditRecord.Details, map, node, node.Data);
            currentAuditRecord.Details = currentAuditRecord.Details;
            localBatchAudits[Guid.NewGuid().ToString()] = currentAuditRecord;
        }

        /// <summary>
        /// Recursively snapshots elements from the current tree, looking each up in the map and
        /// skipping paths that are not found or not audited. Attributes set a value once, and
        /// elements become nested detail objects named by their audit name.
        /// </summary>
        private void populateAuditDetails(ConfigurationMap map, AuditObjectDetails details, IEnumerable<ConfigurationElement> sortedChildren)
        {
            foreach (var childDetails in sortedChildren)
            {
                var uncomittedChildren = map.FindElementByPath(childDetails.Path);
                if (uncomittedChildren == null)
                {
                    continue;
                }

                if (!uncomittedChildren.AuditSettings.IsShouldAudit)
                {
                    continue;
                }

                if (!uncomittedChildren.IsElement)
                {
                    details.SetIfNotExits(uncomittedChildren.AuditSettings.AuditName, this._auditTranslator.TranslateData(uncomittedChildren));
                }
                else
                {
                    var childDetailsObject = new AuditObjectDetails { Path = uncomittedChildren.Element.Path };
                    IEnumerable<ConfigurationElement> sortedChildrenDetails = childDetails.Children.Values;
                    sortedChildrenDetails = this._auditElementsSorter.Sort(sortedChildrenDetails, uncomittedChildren.Instance);
                    populateAuditDetails(map, childDetailsObject, sortedChildrenDetails);
                    details.AddOrUpdateDetails("", childDetailsObject, uncomittedChildren.AuditSettings.AuditName);
                }
            }
        }

        /// <summary>
        /// For an attribute the owning instance is returned, so the entry describes the object
        /// rather than the raw value.
        /// </summary>
        private static object getChangedInstance(ConfigurationElementInfo uncomittedData)
        {
            object result = uncomittedData.Instance;
            if (uncomittedData.IsAttribute)
            {
                result = uncomittedData.InstanceOwner;
            }

            return result;
        }

        /// <summary>
        /// Drops entries whose activity contains "Update" and whose Details are empty; all other
        /// entries are kept.
        /// </summary>
        private bool shouldAuditEntry(AuditEntry logEntry)
        {
            if (logEntry.Activity.Contains("Update") && logEntry.Details.Count() == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Handles the audit for response tasks from Master service.
        /// </summary>
        /// <param name="reponse">Check in response</param>
        /// <param name="request">Check in request</param>
        public void AuditConfigurationResponse(ConfigurationCheckInResponse reponse, ConfigurationCheckInRequest request)
        {
            var runAuditTask = this._auditManager.RunAudit(async () =>
            {
                Tuple<string, int> currentVersionValue = null;
                var versionNumber = request.VersionNumber;
                long verNumber = versionNumber;
                var reqVersionNumber = verNumber.ToString();
                lock (this._syncRootAuditResponse)
                {
                    if (!this._auditVersions.ContainsKey(reqVersionNumber))
                        return;

                    currentVersionValue = this._auditVersions[reqVersionNumber];
                    var removeResult = this._auditVersions.Remove(reqVersionNumber);
                }

                if (currentVersionValue == null)
                    return;

                // Collects the element updates whose status is Error; any such update marks the
                // whole check-in as failed.
                var reponseTime = reponse.ElementUpdates.Where(x => x.Status == UpdateStatus.Error);
                bool successProperty = true;
                string message = string.Empty;
                if (reponseTime.Count() > 0)
                {
                    successProperty = false;
                    message = "One or more error occurred";
                }

                // The batch id ties this completion entry to the entries written by the request
                // audit for the same version.
                var auditEntry = AuditEntryCreator.CreateConfigurationCompleteAuditEntry(currentVersionValue.Item1, message, successProperty, request.NtAccount, request.Origin);
                // The count comes from the request batch, including entries shouldAuditEntry did
                // not insert.
                auditEntry.AuditsCount = currentVersionValue.Item2;
                var auditResult = await this._auditManager.InsertLogEntry(auditEntry);
            });
        }
    }
}
