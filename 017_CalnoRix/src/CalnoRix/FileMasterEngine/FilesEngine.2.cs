/*
 * Sends folder-tree, create-folder, delete-folder and set-attributes requests to a set of
 * file-system providers and collects what each one returns. Each public entry point builds
 * providers from descriptors and wraps them in one DashboardOperationRequest. That request's
 * SharedData carries the result container, the path and the caller context, and one
 * AsyncOperationRequest goes to each non-null provider. Response handlers store each provider's
 * ActionResultValue in a shared SynchronizedDictionary; completion handlers put the request into
 * pendingRequests, keyed by its hash code, and raise the matching action event. The folder tree is
 * fetched one level at a time, each completion starting the next level, and CheckIdenticalItems
 * flags files whose instances disagree.
 */
namespace CalnoRix.FileMasterEngine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using static System.Extensions;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Dashboards.Shared;

    using global::CalnoRix.Collections;
    using global::CalnoRix.General;
    using global::CalnoRix.FileMasterShared;

    public partial class FilesEngine : IDisposable
    {

        #region Folders (Get\Action)

        #region Folders - Get Sub Folders Tree

        /// <summary>
        /// Completion handler for one level of the tree walk. It reports the level's folders to the
        /// caller's callback and then either starts the next level or ends the walk. It reads the
        /// keys that ProcessFolderTreeLevel stored, so the two methods must agree on them.
        /// </summary>
        private void OnGetFoldersCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Getting user request data.
            string requestedPath = Convert.ToString(e.PersistentData.GetSharedData("path"));

            // Holds the entries gathered for this level, one per folder key, in the dictionary
            // that ProcessFolderTreeLevel created.
            Dictionary<string, FolderCacheEntry> retVal =
                (e.PersistentData.GetSharedData("ret")) as Dictionary<string, FolderCacheEntry>;

            Dictionary<string, EngineFolderInfo> tempfoldersTable = new Dictionary<string, EngineFolderInfo>();
            // Reduces each cache entry to its folder info, keyed by the entry's Key; if two
            // entries share a Key, the later one overwrites the earlier.
            foreach (FolderCacheEntry folderEntry in retVal.Values)
            {
                tempfoldersTable[folderEntry.Key] = folderEntry.Dirs;
            }

            // Generate the return parameters.
            GetFoldersResults returnValue = new GetFoldersResults(requestedPath, tempfoldersTable);
            IFileSystemFoldersRequestCallback callback = e.PersistentData.GetSharedData("userCallback") as IFileSystemFoldersRequestCallback;
            // Without a callback nothing is reported, pendingRequests is not updated and the walk
            // stops here.
            if (callback == null)
            {
                return;
            }

            // The level is reported before the existence check below, so the caller receives the
            // folders of the path that was just queried.
            callback.OnSubFoldersTreeRetrived(returnValue);

            // Getting next request data.
            int residualPosition = (int)(e.PersistentData.GetSharedData("residualPosition"));
            // Starts from the same "path" value as requestedPath; the next level's path is this
            // path plus one segment.
            string nextPath = (string)(e.PersistentData.GetSharedData("path"));
            string[] residualParts = (string[])(e.PersistentData.GetSharedData("residualParts"));
            DashboardOperationRequest<IFileSystemProvider> operationRequest =
                e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;

            // Every completion handler in this file writes to pendingRequests under this same
            // lock.
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            // With residualParts {"b","c"}, position 0 and path "C:\a", the next path is "C:\a\b";
            // once the position reaches 2 the walk ends.
            if (residualPosition < residualParts.Length)
            {
                // Adding the residual part to the request path.
                nextPath += "\\" +
                    residualParts[residualPosition];
                EngineFolderInfo engineFolder = null;
                bool foundFolder = false;
                // The lookup uses the lower-cased path, so it only matches table keys that are
                // lower-case. A folder found with no instances is treated as missing.
                if (tempfoldersTable.TryGetValue(nextPath.ToLower(), out engineFolder))
                {
                    foundFolder = engineFolder != null && engineFolder.Instances.Count > 0;
                }

                // Recurses with only the instances that reported the folder, and moves one segment
                // further.
                if (foundFolder)
                {
                    // Move to the next folder.
                    ProcessFolderTreeLevel(nextPath,
                        residualParts,
                        residualPosition + 1,
                        engineFolder.Instances.Keys.ToArray(),
                        callback);
                }
                else
                {
                    // Existing folder can not be found.
                    callback.OnFoldersTreeRetrived();
                }
            }
            else
            {
                // All residual parts have already been processed.
                callback.OnFoldersTreeRetrived();
            }
        }

        /// <summary>
        /// Splits treePath into the already-known prefix existingKey and the remaining segments.
        /// Example: treePath "C:\a\b\c" with existingKey "C:\a" (length 4) gives residual "b\c",
        /// request path "C:\a" and parts {"b","c"}. treePath must start with existingKey plus one
        /// separator and be longer than that, or Remove throws ArgumentOutOfRangeException.
        /// </summary>
        public void GetFoldersTreeAsync(
            string treePath,
            string existingKey,
            ProviderDescriptor[] ProviderDescriptor,
            IFileSystemFoldersRequestCallback callback)
        {
            string residualPathString = treePath.Remove(0, existingKey.Length + 1);
            // Cuts off the residual part and its leading separator, which leaves the known prefix.
            string requsetPath = treePath.Remove(treePath.Length - residualPathString.Length - 1);
            string[] residualParts = residualPathString.Split(new char[] { '\\' });
            int residualPosition = 0;

            // Operation request.
            ProcessFolderTreeLevel(requsetPath, residualParts, residualPosition, ProviderDescriptor, callback);
        }

        /// <summary>
        /// Queries every provider for the subfolders of one path. It stores the walk state in
        /// SharedData so that OnGetFoldersCompleted can continue with the next segment.
        /// </summary>
        private void ProcessFolderTreeLevel(
            string requestedPath,
            string[] residualParts,
            int residualPosition,
            ProviderDescriptor[] ProviderDescriptor,
            IFileSystemFoldersRequestCallback callback)
        {
            // Initializing return object.
            Dictionary<string, FolderCacheEntry> retVal =
                new Dictionary<string, FolderCacheEntry>();

            List<IFileSystemProvider> providers = CreateProviders(ProviderDescriptor);

            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(
                providers,
                OnGetFoldersCompleted,
                OnFoldersProviderResponse);

            // These keys must match those read in OnGetFoldersCompleted. "operationRequest" stores
            // the request itself so the completion handler can get it back.
            request.SharedData["ret"] = retVal;
            request.SharedData["path"] = requestedPath;
            request.SharedData["userCallback"] = callback;
            request.SharedData["residualParts"] = residualParts;
            request.SharedData["residualPosition"] = residualPosition;
            request.SharedData["operationRequest"] = request;

            // Called after SharedData is complete and before any provider request is sent.
            ReleaseRequest(request);

            // Defining command.
            RequestFilesOrFolders command = new RequestFilesOrFolders();
            command.Path = requestedPath;

            // Sending requests.
            foreach (IFileSystemProvider provider in providers)
            {
                //  Checking for provider.
                if (provider == null)
                {
                    continue;
                }

                AsyncOperationRequest<IFileSystemProvider> singleRequest =
                    new AsyncOperationRequest<IFileSystemProvider>(request,
                        provider);

                // Callback fire events.
                DirectoriesRetrievedEventArgs eventArgs = new DirectoriesRetrievedEventArgs(requestedPath,
                    provider.Description.UniqueName, true, string.Empty);
                // Raises a retrieval event with a success flag and an empty message for each
                // provider, before that provider's request is sent.
                OnDirecoriesRetrived(eventArgs);

                provider.GetFoldersAsync(singleRequest, command);
            }
        }

        #endregion

        #region Files & Folders - Calculate Identical Items

        /// <summary>
        /// For each file, compares each instance with the one before it in enumeration order and
        /// clears the matching Is...Identical flag on any difference. Flags are never set to true
        /// here. Example: sizes 10, 10, 12 — the second matches the first, but the third differs
        /// from the second, so IsFileSizeIdentical becomes false.
        /// </summary>
        private void CheckIdenticalItems(GetFilesResults results)
        {
            try
            {
                foreach (string fileName in results.Files.Keys)
                {
                    // Empty or zero values mean no earlier instance, so the first instance is only
                    // recorded. If an earlier instance has size 0, attributes 0 or an empty SDDL,
                    // the next instance is also not compared on that field.
                    string prevCreationTime = "";
                    string prevModificationTime = "";
                    FileAttributes prevAttributes = (FileAttributes)0;
                    string prevDacl = string.Empty;
                    long prevFileSize = 0;
                    // Times are turned into short date and time text in the "g" format of en-US,
                    // so they only count as different at minute resolution.
                    DateTimeFormatInfo format = new CultureInfo("en-US", false).DateTimeFormat;
                    foreach (ProviderFileInfo info in results.Files[fileName].Instances.Values)
                    {
                        if (!String.IsNullOrEmpty(prevCreationTime))
                        {
                            if (info.Info.CreationTimeUtc.ToLocalTime().ToString(@"g", format) != prevCreationTime)
                            {
                                results.Files[fileName].IsFileCreationTimeIdentical = false;
                            }
                        }

                        if (!String.IsNullOrEmpty(prevModificationTime))
                        {
                            if (info.Info.LastWriteTimeUtc.ToLocalTime().ToString(@"g", format) != prevModificationTime)
                            {
                                results.Files[fileName].IsFileModificationTimeIdentical = false;
                            }
                        }

                        if (prevAttributes != (FileAttributes)0)
                        {
                            if (info.Info.Attributes != prevAttributes)
                            {
                                results.Files[fileName].IsAttributeIdentical = false;
                            }
                        }

                        if (!String.IsNullOrEmpty(prevDacl))
                        {
                            if (info.SDDLSecurity != prevDacl)
                            {
                                results.Files[fileName].IsSddlIdetical = false;
                            }
                        }

                        if (prevFileSize > 0)
                        {
                            if (info.Info.Length != prevFileSize)
                            {
                                results.Files[fileName].IsFileSizeIdentical = false;
                            }
                        }

                        // The current instance becomes the baseline for the next one.
                        prevCreationTime = info.Info.CreationTimeUtc.ToLocalTime().ToString(@"g", format);
                        prevModificationTime = info.Info.LastWriteTimeUtc.ToLocalTime().ToString(@"g", format);
                        prevAttributes = info.Info.Attributes;
                        prevFileSize = info.Info.Length;
                        prevDacl = info.SDDLSecurity;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole check; flags already cleared stay cleared, and the
                // error is logged as a warning.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during calculate identical items.\r\nError: " + sxEventLog.GetExceptionDescription(e, true));
            }
        }

        #endregion

        #region Folders - Create

        #region Folders - Create - Response

        /// <summary>
        /// Stores one provider's create-folder result under its descriptor and stamps it with the
        /// requested path.
        /// </summary>
        private void OnCreateFolderResponse(object sender, ProviderResponseEventArgs e)
        {
            // Getting the operation results.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider;

            // Checking for return value.
            if (retVal == null)
            {
                // Returns when SharedData holds no result dictionary under "ret".
                return;
            }

            // Getting user request data.
            string requestedPath = Convert.ToString(e.PersistentData.GetSharedData("path"));

            ProviderDescriptor instaceDescription = null;

            try
            {
                // Getting the instace description.
                instaceDescription = provider.Description;

                // ReturnValue must be an ActionResultValue; a failed cast ends up in the catch
                // block below.
                ActionResultValue currentRetVal = (ActionResultValue)(e.ReturnValue);
                currentRetVal.Path = requestedPath;

                // Replaces the placeholder that CreateResultDictionary created for this
                // descriptor.
                lock (retVal)
                {
                    retVal[instaceDescription] = currentRetVal;
                }
            }
            catch (Exception ex)
            {
                // Records the exception message on the descriptor's entry, which is still the
                // placeholder if the provider's value was never stored. This is skipped if the
                // failure came before the descriptor was read.
                if (instaceDescription != null)
                {
                    retVal[instaceDescription].ErrorDescription = ex.Message;
                }

                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create folder response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        #endregion

        #region Folders - Create - Operation completed

        /// <summary>
        /// Runs after the providers of a create request; it registers the request and raises one
        /// action event carrying all per-provider results.
        /// </summary>
        private void OnCreateFolderCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Getting operation return value.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            DashboardOperationRequest<IFileSystemProvider> operationRequest =
                e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;

            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            string path = e.PersistentData.GetSharedData("path") as string;

            // The message text is built from the stored path, which is also passed on its own.
            OnFileControllerActionReceived(
                new ActionResultArgs(retVal, @"Created folder " + path, path, string.Empty, FilesControllerOperationCode.CreateFolder));
        }

        #endregion

        /// <summary>
        /// Creates the same folder path through each selected provider instance; the results arrive
        /// in OnCreateFolderResponse and OnCreateFolderCompleted.
        /// </summary>
        public void CreateFolderAsync(string path,
            ProviderDescriptor[] instances)
        {
            // Initializing return object.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                CreateResultDictionary(instances);

            // Initializing shared data.
            List<IFileSystemProvider> providers = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(
                providers,
                OnCreateFolderCompleted,
                OnCreateFolderResponse);

            request.SharedData["ret"] = retVal;
            request.SharedData["path"] = path;
            request.SharedData["operationRequest"] = request;

            // Called after SharedData is filled and before any provider request is sent.
            ReleaseRequest(request);

            // Sending requests.
            foreach (IFileSystemProvider provider in providers)
            {
                //  Checking for provider.
                if (provider == null)
                {
                    continue;
                }

                AsyncOperationRequest<IFileSystemProvider> singleRequest =
                    new AsyncOperationRequest<IFileSystemProvider>(request,
                        provider);

                // Keeps the descriptor in the per-provider state of this single request.
                singleRequest.ProviderState[@"instaceDescription"] = provider.Description;
                // A bare drive such as "C:" becomes "C:\", which names the drive root; without the
                // backslash a Windows path like "C:" refers to the current directory on that
                // drive.
                provider.CreateFolderAsync(singleRequest, path.EndsWith(@":") ? path + @"\" : path);
            }
        }

        /// <summary>
        /// Makes a placeholder result for each descriptor, so each has an entry even if its
        /// provider never responds. Duplicate descriptors share one entry, because the indexer
        /// overwrites.
        /// </summary>
        private SynchronizedDictionary<ProviderDescriptor, ActionResultValue> CreateResultDictionary(ProviderDescriptor[] providers)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (ProviderDescriptor description in providers)
            {
                retVal[description] = new ActionResultValue();
            }

            return retVal;
        }

        #endregion

        #region Folders - Delete

        #region Folders - Delete - Response

        /// <summary>
        /// Same steps as OnCreateFolderResponse: stores the provider's result under its descriptor,
        /// together with the requested path.
        /// </summary>
        private void OnDeleteFolderResponse2(object sender, ProviderResponseEventArgs e)
        {
            // Getting the operation results.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider;

            // Checking for return value.
            if (retVal == null)
            {
                return;
            }

            // Getting user request data.
            string requestedPath = Convert.ToString(e.PersistentData.GetSharedData("path"));

            ProviderDescriptor instaceDescription = null;

            try
            {
                // Getting the instace description.
                instaceDescription = provider.Description;

                // ReturnValue must be an ActionResultValue; a failed cast goes to the catch block.
                ActionResultValue currentRetVal = (ActionResultValue)(e.ReturnValue);
                currentRetVal.Path = requestedPath;

                lock (retVal)
                {
                    retVal[instaceDescription] = currentRetVal;
                }
            }
            catch (Exception ex)
            {
                if (instaceDescription != null)
                {
                    retVal[instaceDescription].ErrorDescription = ex.Message;
                }

                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during delete folder response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        #endregion

        #region Folders - Delete - Operation completed

        /// <summary>
        /// Registers the finished delete request and raises either the multi-item event or the
        /// single-item event.
        /// </summary>
        private void OnDeleteFolderCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Getting operation return value.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            DashboardOperationRequest<IFileSystemProvider> operationRequest =
                e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;

            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            string path = e.PersistentData.GetSharedData("path") as string;
            // isMulti was stored as the text "True" or "False", which Convert.ToBoolean parses
            // back.
            bool isMulti = Convert.ToBoolean(e.PersistentData.GetSharedData(@"isMulti"));
            if (isMulti)
            {
                OnMultiFileControllerActionReceived(
                    new ActionResultArgs(retVal, @"Deleted folder " + path, path, string.Empty, FilesControllerOperationCode.DeleteFolder));
            }
            else
            {
                OnFileControllerActionReceived(
                    new ActionResultArgs(retVal, @"Deleted folder " + path, path, string.Empty, FilesControllerOperationCode.DeleteFolder));
            }
        }

        #endregion

        /// <summary>
        /// Deletes the path through each selected instance. isMulti only decides which event the
        /// completion handler raises.
        /// </summary>
        public void DeleteFolderAsync(string path,
            ProviderDescriptor[] instances, bool isMulti)
        {
            // Initializing return object.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                CreateResultDictionary(instances);

            // Initializing shared data.
            List<IFileSystemProvider> providers = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(
                providers,
                OnDeleteFolderCompleted,
                OnDeleteFolderResponse2);

            request.SharedData["ret"] = retVal;
            request.SharedData["path"] = path;
            // Stored as a string; OnDeleteFolderCompleted turns it back into a bool.
            request.SharedData[@"isMulti"] = isMulti.ToString();
            request.SharedData["operationRequest"] = request;

            ReleaseRequest(request);

            // Sending requests.
            foreach (IFileSystemProvider provider in providers)
            {
                //  Checking for provider.
                if (provider == null)
                {
                    continue;
                }

                AsyncOperationRequest<IFileSystemProvider> singleRequest =
                    new AsyncOperationRequest<IFileSystemProvider>(request,
                        provider);

                singleRequest.ProviderState[@"instaceDescription"] = provider.Description;
                // Drive-only paths get a trailing backslash, the same as in CreateFolderAsync.
                provider.DeleteFolderAsync(singleRequest, path.EndsWith(@":") ? path + @"\" : path);
            }
        }

        #endregion

        #region Folders - SetAttributes

        #region Folders - SetAttributes - Response

        /// <summary>
        /// Stores one provider's set-attributes result under its descriptor, following the same
        /// pattern as the create and delete responses.
        /// </summary>
        private void OnSetAttributesResponse(object sender, ProviderResponseEventArgs e)
        {
            // Getting the operation results.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider;

            // Checking for return value.
            if (retVal == null)
            {
                return;
            }

            // Getting user request data.
            string requestedPath = Convert.ToString(e.PersistentData.GetSharedData("path"));

            ProviderDescriptor instaceDescription = null;

            try
            {
                // Getting the instace description.
                instaceDescription = provider.Description;

                ActionResultValue currentRetVal = (ActionResultValue)(e.ReturnValue);
                currentRetVal.Path = requestedPath;

                lock (retVal)
                {
                    retVal[instaceDescription] = currentRetVal;
                }
            }
            catch (Exception ex)
            {
                if (instaceDescription != null)
                {
                    retVal[instaceDescription].ErrorDescription = ex.Message;
                }

                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during set attribute response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        #endregion

        #region Folders - SetAttributes - Operation completed

        /// <summary>
        /// Registers the finished request and raises the folder or file attributes event, chosen by
        /// the stored isFolder flag. Both events use the SetFileAttributes operation code.
        /// </summary>
        private void OnSetAttributesCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Getting operation return value.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                (e.PersistentData.GetSharedData("ret")) as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            DashboardOperationRequest<IFileSystemProvider> operationRequest =
                e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;

            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            string path = e.PersistentData.GetSharedData("path") as string;
            // isFolder was stored as a bool here, unlike isMulti in DeleteFolderAsync;
            // Convert.ToBoolean handles both.
            bool isFolder = Convert.ToBoolean(e.PersistentData.GetSharedData("isFolder"));
            if (isFolder)
            {
                OnSetFolderAttributesActionReceived(
                    new ActionResultArgs(retVal, @"Set attributes on " + path, path, string.Empty, FilesControllerOperationCode.SetFileAttributes));
            }
            else
            {
                OnSetFileAttributesActionReceived(
                    new ActionResultArgs(retVal, @"Set attributes on " + path, path, string.Empty, FilesControllerOperationCode.SetFileAttributes));
            }
        }

        #endregion

        /// <summary>
        /// Applies the same attributes array to the path on each selected instance and records an
        /// audit description of the change.
        /// </summary>
        public void SetAttributesAsync(string path,
            FileAttributes[] attributes,
            bool isFolder,
            ProviderDescriptor[] instances)
        {
            // Initializing return object.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> retVal =
                new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            // Builds the placeholders inline with Add rather than through CreateResultDictionary.
            foreach (ProviderDescriptor description in instances)
            {
                retVal.Add(description, new ActionResultValue());
            }

            // Initializing shared data.
            List<IFileSystemProvider> providers = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(
                providers,
                OnSetAttributesCompleted,
                OnSetAttributesResponse);

            request.SharedData["ret"] = retVal;
            request.SharedData["path"] = path;
            request.SharedData["isFolder"] = isFolder;
            request.SharedData["operationRequest"] = request;

            ReleaseRequest(request);

            //Sending auditing data.
            if (isFolder)
            {
                request.AuditingData.Add(@"AuditActionName", @"Edit Folder Attributes");
                request.AuditingData.Add(@"folderAttributes", BuildAttributesDescription(attributes, true));
            }
            else
            {
                request.AuditingData.Add(@"fileAttributes", BuildAttributesDescription(attributes, false));
            }

            // Sending requests.
            foreach (IFileSystemProvider provider in providers)
            {
                //  Checking for provider.
                if (provider == null)
                {
                    continue;
                }

                AsyncOperationRequest<IFileSystemProvider> singleRequest =
                    new AsyncOperationRequest<IFileSystemProvider>(request,
                        provider);

                singleRequest.ProviderState[@"instaceDescription"] = provider.Description;
                // The drive-only path handling matches the create and delete operations.
                provider.SetAttributesAsync(singleRequest,
                    path.EndsWith(@":") ? path + @"\" : path,
                    attributes);
            }
        }

        /// <summary>
        /// Turns the attribute list into audit text. Each element is compared for equality with one
        /// flag, so an element that combines flags, such as ReadOnly|Hidden, matches none of them.
        /// Example: {ReadOnly, Hidden} for a file gives "Attributes: Archive=No, ReadOnly=Yes,
        /// Hidden=Yes".
        /// </summary>
        private string BuildAttributesDescription(FileAttributes[] attributes, bool asFolder)
        {
            // Convert the array to bool for being similar to the file op.
            bool hasAttributeArchive = false;
            bool hasAttributeReadOnly = false;
            bool hasAttributeHidden = false;
            foreach (FileAttributes attribute in attributes)
            {
                if (attribute == FileAttributes.Archive)
                {
                    hasAttributeArchive = true;
                }

                if (attribute == FileAttributes.ReadOnly)
                {
                    hasAttributeReadOnly = true;
                }

                if (attribute == FileAttributes.Hidden)
                {
                    hasAttributeHidden = true;
                }
            }

            if (!asFolder)
            {
                return string.Format(
                    "Attributes: Archive={0}, ReadOnly={1}, Hidden={2}",
                    hasAttributeArchive ? "Yes" : "No",
                    hasAttributeReadOnly ? "Yes" : "No",
                    hasAttributeHidden ? "Yes" : "No");
            }
            else
            {
                // For folders only the Hidden state is reported, through ConvertToYesNo.
                return @"Attributes:Hidden:" + hasAttributeHidden.ConvertToYesNo();
            }
        }

        #endregion

        #endregion
    }
}
