/*
 * Fans a folder move, folder rename or file rename out to several file-system providers at once,
 * and gathers each provider's answer into one result set for the GUI. It also holds the response
 * and completion handlers for copying a folder. Each public method first fills a synchronized
 * dictionary with an empty ActionResultValue per descriptor. It then wraps the created providers
 * in a DashboardOperationRequest bound to a response handler and a completion handler, stores its
 * state in SharedData, attaches the request and calls each non-null provider. Response handlers
 * run once per provider reply and overwrite that provider's entry under a lock. Completion
 * handlers record the request in pendingRequests and raise an ActionResultArgs event: move and
 * copy use FireCopyOperationPropertyChanged with a copy-info collection id, and the renames use
 * FirePropertyChanged.
 */
using System;
using System.IO;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.FileMasterShared;
using CalnoRix.General;

namespace CalnoRix.FileMasterEngine {
    public partial class FilesEngine : IDisposable {
        #region Public Members

        #region Move Folder Async

        /// <summary>
        /// Moves a folder on every selected provider and tracks each provider's move as a copy-info
        /// entry. The overwrite and failure flags are set on each entry. Results arrive later
        /// through OnMoveFolderResponse and OnMoveFolderCompleted.
        /// </summary>
        public void MoveFolderAsync(string sourcePath, string targetPath,bool overwrite, bool isIgnoreFailure, ProviderDescriptor[] instances)
        {
            
            // One entry per requested descriptor is created before any provider is called. A
            // provider that never answers therefore still has an empty ActionResultValue in the
            // final result, and the response handler's error path has an entry to write into.
            var ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var provider in instances)
                ret.Add(provider, new ActionResultValue());
            // The loop below skips null entries, so a descriptor whose provider comes back null
            // keeps only its pre-filled result.
            var instaces = CreateProviders(instances);

            var operationRequest = new DashboardOperationRequest<IFileSystemProvider>(instaces,
                                                                                      OnMoveFolderCompleted,
                                                                                      OnMoveFolderResponse);
            // The handlers read these values back by key through GetSharedData, so the key strings
            // here must match those used in OnMoveFolderResponse and OnMoveFolderCompleted.
            operationRequest.SharedData["ret"] = ret;
            operationRequest.SharedData["sourcePath"] = sourcePath;
            operationRequest.SharedData["targetPath"] = targetPath;
            // The request stores itself so that the completion handler, which only receives event
            // args, can get it back and register it in pendingRequests.
            operationRequest.SharedData["operationRequest"] = operationRequest;

            AttachOperationRequest(operationRequest, -1);
            // Post-increment: the collection takes the current counter value and the counter
            // advances by one. For example, if nextCollectionId is 5, this collection gets id 5
            // and the counter moves to 6.
            var fileSystemCopyInfoCollection = new FileSystemCopyInfoCollection { CollectionId = nextCollectionId++ };
           
            operationRequest.SharedData["collectionId"] = fileSystemCopyInfoCollection.CollectionId;
            // copyInfoMap is keyed by each provider's GetHashCode(), which is how the loop below
            // finds the entry for a given instance.
            var copyInfoMap = fileSystemCopyInfoCollection.AddCopyOperations(instaces);
            // Listeners receive the collection before the loop below fills in each entry's paths
            // and flags.
            FirePropertyChanged(new FileCopyInfoCollectionEventArgs { Collection = fileSystemCopyInfoCollection });
            foreach (var instance in instaces)
            {
                if (instance!=null)
                {
                    var req = new AsyncOperationRequest<IFileSystemProvider>(operationRequest, instance);
                    req.ProviderState["instaceDescription"] = instance.Description;
                    var copyInfo = copyInfoMap[instance.GetHashCode()];
                    copyInfo.IsFile = false;
                    copyInfo.Overwrite = overwrite;
                    copyInfo.IsIgnoreFailure = isIgnoreFailure;
                    copyInfo.CommonType = CommonPathType.RelativeDriveToAbsolute;
                    // A path ending in ':' gets a backslash appended so a bare drive means its
                    // root. For example, "D:" becomes "D:\", while "D:\Data" is left as it is.
                    copyInfo.RelativeSource = sourcePath.EndsWith(":") ? sourcePath + "\\" : sourcePath;
                    copyInfo.RelativeTarget = targetPath.EndsWith(":") ? targetPath + "\\" : targetPath;
                    // Recovery providers use their BasePath as the root. All others get a UNC
                    // prefix built from the provider name, e.g. Name "srv01" gives "\\srv01".
                    string computerName = instance.Description.Type == ProviderType.Recovery
                                              ? instance.Description.BasePath
                                              : @"\\" + instance.Description.Name;
                    // For non-recovery providers the colon becomes '$' to form an administrative
                    // share path. For example, "\\srv01" + "\" + "C:\Data" gives "\\srv01\C:\Data"
                    // and then "\\srv01\C$\Data". Recovery providers join BasePath and the
                    // relative path with Path.Combine and keep the colon.
                    copyInfo.AbsouloteSourcePath = instance.Description.Type == ProviderType.Recovery
                                                       ? Path.Combine(computerName, copyInfo.RelativeSource)
                                                       : (computerName + @"\" + copyInfo.RelativeSource).Replace(':', '$');
                    // The target path is built by the same rule as the source path above.
                    copyInfo.AbsouloteTargetPath = instance.Description.Type == ProviderType.Recovery
                                                       ? Path.Combine(computerName, copyInfo.RelativeTarget)
                                                       : (computerName + @"\" + copyInfo.RelativeTarget).Replace(':', '$');
                    copyInfo.UniqueName = instance.Description.UniqueName;

                    // The trailing-backslash rule is applied again to the arguments. The copyInfo
                    // passed here is this provider's entry in the collection announced above.
                    instance.MoveFolderAsync(req,sourcePath.EndsWith(":") ? 
                        sourcePath + "\\" : sourcePath, 
                        targetPath.EndsWith(":") ? targetPath + "\\" : targetPath, 
                        copyInfo);
                }
            }
        }

        /// <summary>
        /// Called once per provider reply. It stores that provider's ActionResultValue in the
        /// shared dictionary under its descriptor, replacing the pre-filled empty value.
        /// </summary>
        private void OnMoveFolderResponse(object sender, ProviderResponseEventArgs e)
        {
            //Here we gather the responses from the providers and reflect them to the "pseudo async"

            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider; //here we can already use the provider

            if (ret == null)
                return;

            // The variable holds the target path, so Path on every move result is the destination,
            // e.g. "D:\Archive".
            string sourcePath = Convert.ToString(e.PersistentData.GetSharedData("targetPath")); // GUI wants back the destination path.
            ProviderDescriptor descriptor = null;
            try
            {
                descriptor = provider.Description;
                // ReturnValue must be an ActionResultValue. Any other type throws
                // InvalidCastException, which lands in the catch with descriptor already set.
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = sourcePath;
                // The lock is taken on the dictionary itself, so replies arriving concurrently
                // write one at a time.
                lock (ret)
                {
                    ret[descriptor] = value;
                }
            }
            catch (Exception ex)
            {
                // descriptor is still null only when reading provider.Description failed, for
                // example when sender is not an IFileSystemProvider, and then only the warning is
                // traced. Otherwise the exception message is set on the entry stored for that
                // descriptor.
                if (descriptor != null)
                {
                    ret[descriptor].ErrorDescription = ex.Message;
                }
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                                   "Unexpected error occurred during move folder response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        /// <summary>
        /// Runs once the whole move has completed. It collects the shared state and hands the full
        /// per-provider result set to FireCopyOperationPropertyChanged.
        /// </summary>
        private void OnMoveFolderCompleted(object sender, OperationCompletedEventArgs e)
        {
            //The entire move operation is completed we are converting the result into what the GUI is good at.
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            // pendingRequests is locked while the request is stored under its GetHashCode() key.
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;
            var coll = e.PersistentData.GetSharedData("collectionId");
            // Falls back to -1 when no id was stored or the stored value cannot be converted. For
            // example, a boxed int 5 yields 5, while the string "abc" makes Convert.ToInt32 throw
            // and yields -1.
            int collectionId;
            if (coll == null)
                collectionId = -1;
            else
            {
                try
                {
                    collectionId = Convert.ToInt32(coll);
                }
                catch
                {
                    collectionId = -1;
                }
            }
            // The message is built from the original paths, e.g. "Moved folder from C:\Data To:
            // D:\Archive".
            FireCopyOperationPropertyChanged(new ActionResultArgs(ret, "Moved folder from " + sourcePath + " To: " + targetPath, sourcePath, targetPath, FilesControllerOperationCode.MoveFolder, collectionId));
        }


        #endregion


        #region Rename Folder

        /// <summary>
        /// Renames a folder on every selected provider using the same fan-out as MoveFolderAsync.
        /// It creates no copy-info collection, so there are no progress entries or collection id.
        /// </summary>
        public void RenameFolderAsync(string sourcePath, string targetPath, ProviderDescriptor[] instances)
        {
            
            var ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var provider in instances)
                ret.Add(provider, new ActionResultValue());
            var instaces = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> operationRequest = new DashboardOperationRequest<IFileSystemProvider>(instaces,
                                                                                      OnRenameFolderCompleted,
                                                                                      OnRenameFolderResponse);
            operationRequest.SharedData["ret"] = ret;
            operationRequest.SharedData["sourcePath"] = sourcePath;
            operationRequest.SharedData["targetPath"] = targetPath;
            operationRequest.SharedData["operationRequest"] = operationRequest;

            AttachOperationRequest(operationRequest);


            foreach (var instance in instaces)
            {
                if (instance != null)
                {
                    AsyncOperationRequest<IFileSystemProvider> req = new AsyncOperationRequest<IFileSystemProvider>(operationRequest, instance);
                    req.ProviderState["instaceDescription"] = instance.Description;
                    // A bare drive such as "C:" is sent as "C:\". SharedData keeps the paths
                    // exactly as given.
                    instance.RenameFolderAsync(req, sourcePath.EndsWith(":") ? 
                        sourcePath + "\\" : sourcePath, 
                        targetPath.EndsWith(":") ? targetPath + "\\" : targetPath);
                }
            }
        }

        /// <summary>
        /// Stores each provider's reply the way OnMoveFolderResponse does, but sets Path to the
        /// source path rather than the target.
        /// </summary>
        private void OnRenameFolderResponse(object sender, ProviderResponseEventArgs e)
        {
            //Here we gather the responses from the providers and reflect them to the "pseudo async"

            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var provider = sender as IFileSystemProvider; //here we can already use the provider

            if (ret == null)
                return;

            string sourcePath = Convert.ToString(e.PersistentData.GetSharedData("sourcePath"));
            ProviderDescriptor descriptor = null;
            try
            {
                descriptor = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = sourcePath; //it is important to pass in here the source path, in case of error user should see it
                lock (ret)
                {
                    ret[descriptor] = value;
                }
            }
            catch (Exception ex)
            {
                if (descriptor != null)
                {
                    ret[descriptor].ErrorDescription = ex.Message;
                }
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                                   "Unexpected error occurred during rename folder response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        /// <summary>
        /// Registers the request and raises the result through FirePropertyChanged. No collection
        /// id is passed, since renames create no copy-info collection.
        /// </summary>
        private void OnRenameFolderCompleted(object sender, OperationCompletedEventArgs e)
        {
            //The entire rename operation is completed we are converting the result into what the GUI is good at.
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;


            // The message reads, for example, "Renamed folder from C:\Old To: C:\New".
            FirePropertyChanged(new ActionResultArgs(ret, "Renamed folder from " + sourcePath + " To: " + targetPath, sourcePath, targetPath, FilesControllerOperationCode.RenameFolder));
        }


        #endregion

        #region Rename File

        /// <summary>
        /// Renames a single file on every selected provider. The flow matches RenameFolderAsync,
        /// and the results are tagged FilesControllerOperationCode.RenameFile.
        /// </summary>
        public void RenameFileAsync(string sourcePath, string targetPath, ProviderDescriptor[] instances)
        {
            
            var ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var provider in instances)
                ret.Add(provider, new ActionResultValue());
            var instaces = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> operationRequest = new DashboardOperationRequest<IFileSystemProvider>(instaces,
                                                                                      OnRenameFileCompleted,
                                                                                      OnRenameFileResponse);
            operationRequest.SharedData["ret"] = ret;
            operationRequest.SharedData["sourcePath"] = sourcePath;
            operationRequest.SharedData["targetPath"] = targetPath;
            operationRequest.SharedData["operationRequest"] = operationRequest;

            AttachOperationRequest(operationRequest);


            foreach (var instance in instaces)
            {
                if (instance != null)
                {
                    AsyncOperationRequest<IFileSystemProvider> req = new AsyncOperationRequest<IFileSystemProvider>(operationRequest, instance);
                    req.ProviderState["instaceDescription"] = instance.Description;
                    instance.RenameFileAsync(req, sourcePath.EndsWith(":") ? 
                        sourcePath + "\\" : sourcePath, 
                        targetPath.EndsWith(":") ? targetPath + "\\" : targetPath);
                }
            }
        }

        /// <summary>
        /// Handles each provider's reply the same way as the rename-folder response handler.
        /// </summary>
        private void OnRenameFileResponse(object sender, ProviderResponseEventArgs e)
        {
            //Here we gather the responses from the providers and reflect them to the "pseudo async"

            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var provider = sender as IFileSystemProvider; //here we can already use the provider

            if (ret == null)
                return;

            // The source path is used here, as in OnRenameFolderResponse, so an error points at
            // the original file name.
            string sourcePath = Convert.ToString(e.PersistentData.GetSharedData("sourcePath"));
            ProviderDescriptor descriptor = null;
            try
            {
                descriptor = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = sourcePath;
                lock (ret)
                {
                    ret[descriptor] = value;
                }
            }
            catch (Exception ex)
            {
                if (descriptor != null)
                {
                    ret[descriptor].ErrorDescription = ex.Message;
                }
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                                   "Unexpected error occurred during rename file response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        /// <summary>
        /// Completion for file renames, following the same steps as OnRenameFolderCompleted.
        /// </summary>
        private void OnRenameFileCompleted(object sender, OperationCompletedEventArgs e)
        {
            //The entire rename operation is completed we are converting the result into what the GUI is good at.
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;


            // The message reads, for example, "Renamed file from C:\a.txt To: C:\b.txt".
            FirePropertyChanged(new ActionResultArgs(ret, "Renamed file from " + sourcePath + " To: " + targetPath, sourcePath, targetPath, FilesControllerOperationCode.RenameFile));
        }


        #endregion

        #region CopyFolder

        /// <summary>
        /// Response handler for folder copies. Like OnMoveFolderResponse, it stores each provider's
        /// result with Path set to the value stored under "targetPath".
        /// </summary>
        private void OnCopyFolderResponse(object sender, ProviderResponseEventArgs e)
        {
            //Here we gather the responses from the providers and reflect them to the "pseudo async"

            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider; //here we can already use the provider

            if (ret == null)
                return;

            // The variable holds the target path, which becomes Path on every copy result.
            string sourcePath = Convert.ToString(e.PersistentData.GetSharedData("targetPath")); // GUI wants back the destination path.
            ProviderDescriptor descriptor = null;
            try
            {
                descriptor = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = sourcePath;
                lock (ret)
                {
                    ret[descriptor] = value;
                }
            }
            catch (Exception ex)
            {
                if (descriptor != null)
                {
                    ret[descriptor].ErrorDescription = ex.Message;
                }
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                                   "Unexpected error occurred during copy folder response.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Completion for folder copies. It reads the same shared keys as OnMoveFolderCompleted, so
        /// a copy request must store "ret", "operationRequest", "sourcePath" and "targetPath", and
        /// may store "collectionId".
        /// </summary>
        private void OnCopyFolderCompleted(object sender, OperationCompletedEventArgs e)
        {
            //The entire copy operation is completed we are converting the result into what the GUI is good at.
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;
            // Same fallback as in OnMoveFolderCompleted: a missing or unconvertible id becomes -1.
            var coll = e.PersistentData.GetSharedData("collectionId");
            int collectionId;
            if (coll == null)
                collectionId = -1;
            else
            {
                try
                {
                    collectionId = Convert.ToInt32(coll);
                }
                catch
                {
                    collectionId = -1;
                }
            }
            // The result is tagged CopyFolder and carries the collection id, so it can be matched
            // to the copy-info collection announced when the operation started.
            FireCopyOperationPropertyChanged(new ActionResultArgs(ret, "Copied folder from " + sourcePath + " To: " + targetPath, sourcePath, targetPath, FilesControllerOperationCode.CopyFolder, collectionId));
        }

        #endregion
        #endregion

    }
}
