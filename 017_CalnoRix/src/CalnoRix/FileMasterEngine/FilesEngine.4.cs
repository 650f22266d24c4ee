/*
 * Starts copy-folder, copy-file and move-file operations on several file system providers at once
 * and collects one result per provider. Each start method fills a result dictionary with one entry
 * per descriptor. It wraps the providers in one request whose shared data holds that dictionary,
 * the paths, the request itself and a collection id, raises a new-collection event, then fills a
 * copy info record for each provider and calls that provider's async method. Response handlers run
 * once per provider and store its returned value in the shared dictionary under its descriptor.
 * Completion handlers put the request into pendingRequests and raise one completed event carrying
 * the whole dictionary.
 */
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.FileMasterShared;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections;
using System.ComponentModel;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        /// <summary>
        /// Copy an asynchronous file system folder to copy
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        /// <param name="overwrite"></param>
        /// <param name="isIgnoreFailure"></param>
        /// <param name="instances"></param>
        public void CopyFolderAsync(string sourcePath,
                string targetPath,
                bool overwrite,
                bool isIgnoreFailure,
                ProviderDescriptor[] instances)
        {
            // Every descriptor gets an empty result up front, so a provider that never responds
            // still has an entry in the completed event and the response handler's catch block has
            // something to write ErrorDescription into.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();

            foreach (ProviderDescriptor providerDescriptor in instances)
                ret.Add(providerDescriptor,
                    new ActionResultValue());

            // The list may hold null providers, which the loop below skips; their descriptors keep
            // the empty result added above.
            var instancesList = CreateProviders(instances);

            // OnCopyFolderCompleted fires once for the whole request; OnCopyFolderResponse fires
            // per provider with that provider as sender.
            var request = new DashboardOperationRequest<IFileSystemProvider>((IEnumerable<IFileSystemProvider>)instancesList,
                new OperationCompletedEventHandler(OnCopyFolderCompleted),
                new ProviderResponseEventHandler(OnCopyFolderResponse));
            request.SharedData["ret"] = ret;
            request.SharedData["sourcePath"] = sourcePath;
            request.SharedData["targetPath"] = targetPath;
            // The request stores itself so the completion handler, which only receives the shared
            // data, can get the request object back and register it in pendingRequests.
            request.SharedData["operationRequest"] = request;
            // Runs before any provider is started, so the request is set up before the first
            // response can arrive.
            this.initRequest(request, -1);

            // Post-increment: if nextCollectionId is 5, this collection gets id 5 and the field
            // moves on to 6.
            FileSystemCopyInfoCollection col = new FileSystemCopyInfoCollection()
            { CollectionId = nextCollectionId++ };
            // The completion handler reads this back and passes it on with the result, or -1 if it
            // is missing or not convertible.
            request.SharedData["collectionId"] = col.CollectionId;

            // The returned dictionary is keyed by each provider's GetHashCode(), which is how the
            // loop finds the record for each provider below.
            var operationsDictionary = col.AddCopyOperations(instancesList);
            int count = 0;
            // Raised before any provider call, so listeners hold the collection before any of its
            // copy records can change.
            Copy_OnNewCollection(new FileCopyInfoCollectionEventArgs() { Collection = col });
            foreach (var provider in instancesList)
            {
                if (provider != null)
                {
                    var asyncRequest = new AsyncOperationRequest<IFileSystemProvider>(request, provider);
                    // Stored under this exact key, spelling included; a reader of ProviderState
                    // must use the same string.
                    asyncRequest.ProviderState["instaceDescription"] = provider.Description;

                    // Lookup by hash code; it must use the same key AddCopyOperations used.
                    FileSystemCopyInfo info = operationsDictionary[provider.GetHashCode()];

                    // False marks a folder copy; the file and move methods set true here.
                    info.IsFile = false;
                    info.Overwrite = overwrite;
                    info.IsIgnoreFailure = isIgnoreFailure;
                    info.CommonType = CommonPathType.None;
                    // A bare drive such as "D:" becomes "D:\" so it names the drive root rather
                    // than the drive's current directory; other paths pass through unchanged.
                    info.RelativeSource = sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath;
                    info.RelativeTarget = targetPath.EndsWith(":") ? targetPath + @"\" : targetPath;
                    // Local providers resolve paths against their BasePath; any other type is
                    // reached through a UNC root built from the provider's name, e.g. "\\srv01".
                    var commonPath = provider.Description.Type == ProviderType.LocalOnly ?
                    provider.Description.BasePath :
                    @"\\" + provider.Description.Name;
                    // For a local provider, Path.Combine returns RelativeSource alone when it is
                    // rooted (e.g. "D:\data"), ignoring BasePath. For a remote one, "\\srv01" +
                    // "\" + "D:\data" becomes "\\srv01\D$\data"; every colon in the combined
                    // string turns into '$', not only the drive's.
                    info.AbsouloteSourcePath =
                      provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeSource) :
                          (commonPath + "\\" + info.RelativeSource).Replace(':', '$');
                    info.AbsouloteTargetPath =
                        provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeTarget) :
                          (commonPath + "\\" + info.RelativeTarget).Replace(':', '$');
                    // Copies the provider's unique name into the record, so an entry in the
                    // collection can be matched to its provider.
                    info.UniqueName = provider.Description.UniqueName;


                    // Passes the same normalized relative paths stored in info, together with the
                    // record itself, so the provider can update it as it works.
                    provider.CopyFolderAsync(asyncRequest,
                        sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath,
                        targetPath.EndsWith(":") ? targetPath + @"\" : targetPath,
                        info);
                    count++;
                }
            }
        }

        /// <summary>
        /// Copy an asynchronous file system file
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        /// <param name="overwrite"></param>
        /// <param name="isIgnoreFailure"></param>
        /// <param name="instances"></param>
        public void CopyFileAsync(string sourcePath,
    string targetPath,
    bool overwrite,
    bool isIgnoreFailure,
    ProviderDescriptor[] instances)
        {
            // Same pre-filled result map as the folder copy: one empty ActionResultValue per
            // descriptor, replaced later by OnCopyFileResponse.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();

            foreach (ProviderDescriptor providerDescriptor in instances)
                ret.Add(providerDescriptor,
                    new ActionResultValue());

            var instancesList = CreateProviders(instances);

            // Wires this request to the file-copy handlers, which report
            // FilesControllerOperationCode.CopyFile when done.
            var request = new DashboardOperationRequest<IFileSystemProvider>((IEnumerable<IFileSystemProvider>)instancesList,
                new OperationCompletedEventHandler(OnCopyFileCompleted),
                new ProviderResponseEventHandler(OnCopyFileResponse));
            request.SharedData["ret"] = ret;
            request.SharedData["sourcePath"] = sourcePath;
            request.SharedData["targetPath"] = targetPath;
            request.SharedData["operationRequest"] = request;
            // The request is set up before the collection is built and before any provider is
            // called, the same order as the folder copy.
            this.initRequest(request, -1);

            FileSystemCopyInfoCollection col = new FileSystemCopyInfoCollection()
            { CollectionId = nextCollectionId++ };
            request.SharedData["collectionId"] = col.CollectionId;

            var operationsDictionary = col.AddCopyOperations(instancesList);
            int count = 0;
            // Listeners get the collection before the loop fills in each record's paths and flags.
            Copy_OnNewCollection(new FileCopyInfoCollectionEventArgs() { Collection = col });
            foreach (var provider in instancesList)
            {
                if (provider != null)
                {
                    var asyncRequest = new AsyncOperationRequest<IFileSystemProvider>(request, provider);
                    asyncRequest.ProviderState["instaceDescription"] = provider.Description;

                    FileSystemCopyInfo info = operationsDictionary[provider.GetHashCode()];

                    // True marks a single-file copy, unlike the folder variant.
                    info.IsFile = true;
                    info.Overwrite = overwrite;
                    info.IsIgnoreFailure = isIgnoreFailure;
                    info.CommonType = CommonPathType.None;
                    // Trailing-colon fix for a bare drive, as in the folder copy; "E:" becomes
                    // "E:\".
                    info.RelativeSource = sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath;
                    info.RelativeTarget = targetPath.EndsWith(":") ? targetPath + @"\" : targetPath;
                    var commonPath = provider.Description.Type == ProviderType.LocalOnly ?
                    provider.Description.BasePath :
                    @"\\" + provider.Description.Name;
                    // Remote example: Name "host2" and RelativeSource "C:\a.txt" give
                    // "\\host2\C$\a.txt"; locally the result is Path.Combine(BasePath,
                    // "C:\a.txt").
                    info.AbsouloteSourcePath =
                      provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeSource) :
                          (commonPath + "\\" + info.RelativeSource).Replace(':', '$');
                    info.AbsouloteTargetPath =
                        provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeTarget) :
                          (commonPath + "\\" + info.RelativeTarget).Replace(':', '$');
                    info.UniqueName = provider.Description.UniqueName;


                    // Unlike the folder copy this calls the provider's file method, but hands over
                    // the same normalized paths and record.
                    provider.CopyFileAsync(asyncRequest,
                        sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath,
                        targetPath.EndsWith(":") ? targetPath + @"\" : targetPath,
                        info);
                    count++;
                }
            }
        }

        void OnCopyFileResponse(object sender, ProviderResponseEventArgs e)
        {
            // If the shared data has no "ret" entry of this type, the handler does nothing at all.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null)
                return;
            // Convert.ToString turns a missing entry (null) into an empty string, so Path is never
            // null.
            string targetPath = Convert.ToString(e.PersistentData.GetSharedData("targetPath"));
            ProviderDescriptor desc = null;

            try
            {
                // If sender is not an IFileSystemProvider, this throws before desc is set, so the
                // catch block only logs.
                desc = provider.Description;
                // Throws InvalidCastException when ReturnValue is not an ActionResultValue; desc
                // is already set then, so the pre-filled entry gets the error message.
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                // The result records the target path, which is the place the file now exists.
                value.Path = targetPath;
                lock (ret)
                {
                    // Replaces the pre-filled entry for this descriptor with the provider's own
                    // result object.
                    ret[desc] = value;
                }
            }
            catch (Exception ex)
            {
                // Only possible once desc is known; it writes onto whatever entry the dictionary
                // holds for that descriptor.
                if (desc != null)
                    ret[desc].ErrorDescription = ex.Message;
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during copy file response.\r\nError: "
                    + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        void OnCopyFileCompleted(object sender, OperationCompletedEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var req = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            // Stores the request under its hash code, overwriting any entry already there for that
            // key.
            lock (pendingRequests)
                pendingRequests[req.GetHashCode()] = req;
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;

            // Reads back the id stored by CopyFileAsync.
            var col = e.PersistentData.GetSharedData("collectionId");
            int collectionId;

            if (col != null)
            {
                try
                {
                    // A boxed int such as 7 yields 7; a value that cannot convert, such as "abc",
                    // throws and falls back to -1 below.
                    collectionId = Convert.ToInt32(col);
                }
                catch
                {
                    collectionId = -1;
                }
            }
            else
                collectionId = -1;

            // Raises one completion event carrying every provider's entry from ret, the message,
            // both paths, the operation code and the collection id.
            Copy_OnOperationCompleted(new ActionResultArgs(ret,
                    $"Copied file from {sourcePath} To: {targetPath}",
                    sourcePath,
                    targetPath,
                    FilesControllerOperationCode.CopyFile,
                    collectionId));
        }

        /// <summary>
        /// Move an asynchronous file 
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        /// <param name="overwrite"></param>
        /// <param name="isIgnoreFailure"></param>
        /// <param name="instances"></param>
        public void MoveFileAsync(string sourcePath,
string targetPath,
bool overwrite,
bool isIgnoreFailure,
ProviderDescriptor[] instances)
        {
            // One empty result per descriptor, filled in later by OnMoveFileResponse.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();

            foreach (ProviderDescriptor providerDescriptor in instances)
                ret.Add(providerDescriptor,
                    new ActionResultValue());

            var instancesList = CreateProviders(instances);
            // Uses the move handlers, but the copy record and collection below are built exactly
            // as for a file copy.
            var request = new DashboardOperationRequest<IFileSystemProvider>((IEnumerable<IFileSystemProvider>)instancesList,
                new OperationCompletedEventHandler(OnMoveFileCompleted),
                new ProviderResponseEventHandler(OnMoveFileResponse));
            request.SharedData["ret"] = ret;
            request.SharedData["sourcePath"] = sourcePath;
            request.SharedData["targetPath"] = targetPath;
            request.SharedData["operationRequest"] = request;
            this.initRequest(request, -1);

            FileSystemCopyInfoCollection col = new FileSystemCopyInfoCollection()
            { CollectionId = nextCollectionId++ };
            request.SharedData["collectionId"] = col.CollectionId; //use this on registered event handler for details
            // A move is tracked through the same copy collection type as a copy; AddCopyOperations
            // keys it by provider hash code.
            var operationsDictionary = col.AddCopyOperations(instancesList);
            int count = 0;
            // The new collection is announced before the loop below fills any of its records.
            Copy_OnNewCollection(new FileCopyInfoCollectionEventArgs() { Collection = col });
            foreach (var provider in instancesList)
            {
                if (provider != null)
                {
                    var asyncRequest = new AsyncOperationRequest<IFileSystemProvider>(request, provider);
                    asyncRequest.ProviderState["instaceDescription"] = provider.Description;

                    FileSystemCopyInfo info = operationsDictionary[provider.GetHashCode()];

                    // A move handles a single file, so IsFile is true as in the file copy.
                    info.IsFile = true;
                    info.Overwrite = overwrite;
                    info.IsIgnoreFailure = isIgnoreFailure;
                    info.CommonType = CommonPathType.None;
                    // "F:" becomes "F:\"; any path not ending in a colon is kept as given.
                    info.RelativeSource = sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath;
                    info.RelativeTarget = targetPath.EndsWith(":") ? targetPath + @"\" : targetPath;
                    var commonPath = provider.Description.Type == ProviderType.LocalOnly ?
                    provider.Description.BasePath :
                    @"\\" + provider.Description.Name;
                    // For a remote provider, "\\" + Name + "\" + RelativeSource, then every ':'
                    // becomes '$', e.g. "\\n1\F$\x.log".
                    info.AbsouloteSourcePath =
                      provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeSource) :
                          (commonPath + "\\" + info.RelativeSource).Replace(':', '$');
                    info.AbsouloteTargetPath =
                        provider.Description.Type == ProviderType.LocalOnly ?
                          Path.Combine(commonPath, info.RelativeTarget) :
                          (commonPath + "\\" + info.RelativeTarget).Replace(':', '$');
                    info.UniqueName = provider.Description.UniqueName;


                    // The provider's move call gets the same normalized paths and record as a copy
                    // would.
                    provider.MoveFileAsync(asyncRequest,
                        sourcePath.EndsWith(":") ? sourcePath + @"\" : sourcePath,
                        targetPath.EndsWith(":") ? targetPath + @"\" : targetPath,
                        info);
                    count++;
                }
            }
        }

        void OnMoveFileResponse(object sender, ProviderResponseEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null)
                return;
            // Unlike the copy response, the move response records the source path.
            string sourcePath = Convert.ToString(e.PersistentData.GetSharedData("sourcePath"));
            ProviderDescriptor desc = null;

            try
            {
                desc = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                // Each provider's result gets the source path, the location the file was moved
                // from.
                value.Path = sourcePath;
                lock (ret)
                {
                    // The lock keeps concurrent provider responses from writing to ret at the same
                    // time.
                    ret[desc] = value;
                }
            }
            catch (Exception ex)
            {
                if (desc != null)
                    ret[desc].ErrorDescription = ex.Message;
                // The error is logged as a warning only; the exception does not reach the caller.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during move file response.\r\nError: "
                    + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        void OnMoveFileCompleted(object sender, OperationCompletedEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var req = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            // Same registration as the copy completion, keyed by the request's hash code.
            lock (pendingRequests)
                pendingRequests[req.GetHashCode()] = req;
            string sourcePath = e.PersistentData.GetSharedData("sourcePath") as string;
            string targetPath = e.PersistentData.GetSharedData("targetPath") as string;
            // Missing or unconvertible ids fall back to -1 below.
            var col = e.PersistentData.GetSharedData("collectionId");
            int collectionId;

            if (col != null)
            {
                try
                {
                    collectionId = Convert.ToInt32(col);
                }
                catch
                {
                    collectionId = -1;
                }
            }
            else
                collectionId = -1;

            // A move is reported through the same Copy_OnOperationCompleted event, told apart by
            // FilesControllerOperationCode.MoveFile.
            Copy_OnOperationCompleted(new ActionResultArgs(ret,
                    $"Moved file from {sourcePath} To: {targetPath}",
                    sourcePath,
                    targetPath,
                    FilesControllerOperationCode.MoveFile,
                    collectionId));
        }

        #region DeleteFile

        void OnDeleteFileResponse(object sender, ProviderResponseEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null)
                return;
            // Delete has a single "path" entry in shared data instead of a source and target pair;
            // if it is missing, Path becomes an empty string.
            string path = Convert.ToString(e.PersistentData.GetSharedData("path"));
            ProviderDescriptor desc = null;

            try
            {
                desc = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = path;
                lock (ret)
                {
                    // Stores the provider's result in place of the pre-filled entry for its
                    // descriptor.
                    ret[desc] = value;
                }
            }
            catch (Exception ex)
            {
                if (desc != null)
                    ret[desc].ErrorDescription = ex.Message;
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during delete file response.\r\nError: "
                    + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Contains no await, so the body runs to the end on the thread that raises the completed
        /// event.
        /// </summary>
        private async void OnOperationCompletedAsync(object sender, OperationCompletedEventArgs e)
        {

            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var req = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            // Same registration in pendingRequests as the copy and move completions.
            lock (pendingRequests)
                pendingRequests[req.GetHashCode()] = req;
            // Cast with as, so a missing or non-string value gives null here, unlike the response
            // handler's empty string.
            string path = e.PersistentData.GetSharedData("path") as string;
            var col = e.PersistentData.GetSharedData("collectionId");
            int collectionId;

            if (col != null)
            {
                try
                {
                    collectionId = Convert.ToInt32(col);
                }
                catch
                {
                    collectionId = -1;
                }
            }
            else
                collectionId = -1;

            // A delete has no target, so an empty string is passed in the target position.
            Copy_OnOperationCompleted(new ActionResultArgs(ret,
                    $"Deleted file: {path}",
                    path,
                    "",
                    FilesControllerOperationCode.DeleteFile,
                    collectionId));
        }
        #endregion

        #region DistributeFile

        void OnDistributeResponse(object sender, ProviderResponseEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null)
                return;
            // Distribute results record the "relativeTargetPath" entry; a missing entry gives an
            // empty string.
            string relativeTargetPath = Convert.ToString(e.PersistentData.GetSharedData("relativeTargetPath"));
            ProviderDescriptor desc = null;

            try
            {
                desc = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                // Each provider's result carries the relative target path, not an absolute one.
                value.Path = relativeTargetPath;
                lock (ret)
                {
                    ret[desc] = value;
                }
            }
            catch (Exception ex)
            {
                // Only once desc is known can the error message be stored on that descriptor's
                // entry; otherwise the error is only logged.
                if (desc != null)
                    ret[desc].ErrorDescription = ex.Message;
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during distribute response.\r\nError: "
                    + sxEventLog.GetExceptionDescription(ex, true));
            }
        }
        #endregion
    }
}
