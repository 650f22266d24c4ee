/*
 * Starts asynchronous file operations that run across several providers at once: distributing one
 * source to many providers, gathering from many providers into one target, and setting NTFS
 * permissions. It also handles each provider's response and the final completion of these
 * operations. Each start method seeds a result dictionary with one blank entry per descriptor and
 * builds a DashboardOperationRequest carrying a completion callback and a response callback. It
 * stores its state in SharedData under string keys, registers the request as pending, and then
 * hands one AsyncOperationRequest to every non-null provider. Response handlers read "ret" back
 * and replace that provider's entry, while completion handlers read the same keys, write the
 * request into pendingRequests and raise a result event. The key names written by the start
 * methods must therefore match the ones the callbacks read.
 */
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.FileMasterShared;
using System;
using System.Collections.Generic;

using CalnoRix.ZalriVio.Instructions.Core.Actions;
using Dashboards.Shared;
using CalnoRix.FileMasterShared.FilesHandler;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        /// <summary>
        /// Completion callback for DistributeAsync; every value it reads comes from the SharedData
        /// keys that DistributeAsync wrote before fanning out.
        /// </summary>
        void OnDistributeCompleted(object mySender, OperationCompletedEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                // The indexer inserts or replaces, so a request that is already present under its
                // hash code is overwritten rather than added twice.
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string source = e.PersistentData.GetSharedData("absoluteSourcePath") as string;
            string target = e.PersistentData.GetSharedData("relativeTargetPath") as string;

            object collection = e.PersistentData.GetSharedData("collectionId");

            int id;

            // A missing or non-numeric collection id falls back to -1. For example, a boxed int 7
            // yields 7, while null or an unconvertible object yields -1.
            if (collection == null)
            {
                id = -1;
            }
            else
            {
                try
                {
                    id = Convert.ToInt32(collection);
                }
                catch
                {
                    id = -1;
                }
            }

            OnActionResult(
                 new ActionResultArgs(ret, "Distributed file from " + source + " To: " + target, source, target, FilesControllerOperationCode.DistributeFile, id));
        }

        /// <summary>
        /// Copies one source to the same relative target on every provider in instances and tracks
        /// each copy as one FileSystemCopyInfo in a new collection.
        /// </summary>
        public void DistributeAsync(string absoluteSourcePath, string relativeTargetPath, DistributeGatherAttributes attributes, ProviderDescriptor[] instances)
        {
            // Every descriptor gets a blank result up front, so a provider that never responds
            // still has an entry when OnDistributeCompleted reports "ret".
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> values = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var instance in instances)
            {
                values.Add(instance, new ActionResultValue());
            }

            // toUse may hold null entries, which is why the loop below checks each provider before
            // using it.
            List<IFileSystemProvider> toUse = CreateProviders(instances);

            // OnDistributeCompleted fires once for the whole request, while OnDistributeResponse
            // is called per provider.
            DashboardOperationRequest<IFileSystemProvider> opRequest = new DashboardOperationRequest<IFileSystemProvider>(toUse, OnDistributeCompleted, OnDistributeResponse);
            opRequest.SharedData["ret"] = values;
            opRequest.SharedData["absoluteSourcePath"] = absoluteSourcePath;
            opRequest.SharedData["relativeTargetPath"] = relativeTargetPath;
            opRequest.SharedData["operationRequest"] = opRequest;

            // The request is registered as pending before any provider is started, so a provider
            // that answers quickly still finds it registered.
            AddPendingOperation(opRequest, -1);

            //----Create file operation request

            FileSystemCopyInfoCollection _collection = new FileSystemCopyInfoCollection() { CollectionId = nextCollectionId++ };

            // Post-increment means this collection takes the current nextCollectionId and the next
            // operation gets the value one higher; the completion handler turns this id back into
            // an int.
            opRequest.SharedData["collectionId"] = _collection.CollectionId;

            // The returned map is keyed by provider hash code, and the loop looks up each
            // provider's info with instance.GetHashCode().
            Dictionary<int, FileSystemCopyInfo> infos = _collection.AddCopyOperations(toUse);

            // Listeners learn about the collection before any copy starts; the per-provider fields
            // are filled in afterwards on the same info objects.
            RaiseFilesOperationsCollectionChanged(new FileCopyInfoCollectionEventArgs() { Collection = _collection });
            foreach (IFileSystemProvider instance in toUse)
            {
                if (instance != null)
                {
                    AsyncOperationRequest<IFileSystemProvider> opRequestProvider = new AsyncOperationRequest<IFileSystemProvider>(opRequest, instance);
                    opRequestProvider.ProviderState["instaceDescription"] = instance.Description;

                    // Each info is filled from the shared attributes and then passed to the
                    // provider along with the paths.
                    var info = infos[instance.GetHashCode()];

                    info.IsFile = attributes.IsFile;
                    info.Overwrite = attributes.Overwrite;
                    info.IsIgnoreFailure = attributes.IsIgnoreFailure;
                    info.OnlyNewer = attributes.OnlyNewer;
                    info.IsLimited = attributes.IsLimited;
                    info.BandwidthLimit = attributes.BandwidthLimit;
                    info.CommonType = CommonPathType.Source;
                    // A simulator provider maps paths under its BasePath; any other provider is
                    // addressed as a UNC root "\\" plus its Name.
                    string modifiedPathMapding = instance.Description.Type == ProviderType.OnPremiseProviderSimulator ? instance.Description.BasePath : (@"\\" + instance.Description.Name);

                    info.AbsouloteSourcePath = absoluteSourcePath;
                    // A drive-only target such as "D:" becomes "D:\", so the path refers to the
                    // drive root rather than the drive's current directory.
                    info.RelativeTarget = relativeTargetPath.EndsWith(":") ? relativeTargetPath + "\\" : relativeTargetPath;
                    // For a non-simulator named Srv with target "D:\Data", the string
                    // "\\Srv\D:\Data" becomes "\\Srv\D$\Data" once ':' is replaced with '$'. For a
                    // simulator, Path.Combine joins BasePath with the target, and a rooted target
                    // replaces BasePath entirely.
                    info.AbsouloteTargetPath = instance.Description.Type == ProviderType.OnPremiseProviderSimulator ? System.IO.Path.Combine(modifiedPathMapding, info.RelativeTarget) : (modifiedPathMapding + "\\" + info.RelativeTarget).Replace(':', '$');
                    info.UniqueName = instance.Description.UniqueName;

                    info.UseLastFolderNamePath = attributes.UseLastFolderNamePath;
                    // Both paths get the same drive-root normalization before the provider
                    // receives them.
                    instance.DistributeAsync(opRequestProvider, absoluteSourcePath.EndsWith(":") ? absoluteSourcePath + "\\" : absoluteSourcePath, relativeTargetPath.EndsWith(":") ? relativeTargetPath + "\\" : relativeTargetPath, info);

                }

            }
        }

        /// <summary>
        /// Per-provider response for a gather; it overwrites the provider's seeded entry in "ret"
        /// with the returned value.
        /// </summary>
        void OnGatherResponse(object mySender, ProviderResponseEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider sender = (mySender as IFileSystemProvider);


            if (ret == null)
            {
                return;
            }

            string path = string.Empty;

            ProviderDescriptor desc = null;

            try
            {
                desc = sender.Description;
                // Any ReturnValue that is not an ActionResultValue makes this cast throw, and the
                // catch then records the error.
                ActionResultValue outputValue = (ActionResultValue)e.ReturnValue;

                // path is always empty here, so every gather result is stored with an empty Path.
                outputValue.Path = path;
                lock (ret)
                {
                    ret[desc] = outputValue;
                }


            }
            catch (Exception ex)
            {
                // desc stays null when reading sender.Description failed, and in that case the
                // error is only traced. Otherwise the message goes onto whatever entry "ret" holds
                // for that descriptor.
                if (desc != null)
                {
                    ret[desc].ErrorDescription = ex.Message;
                }

                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during gather response.\r\nError: { CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true)}");
            }
        }

        /// <summary>
        /// Completion callback for GatherAsync; it reads the gather-specific keys
        /// "relativeSourcePath" and "absoluteTargetPath" instead of the distribute ones.
        /// </summary>
        void OnGatherCompleted(object mySender, OperationCompletedEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            string source = e.PersistentData.GetSharedData("relativeSourcePath") as string;
            string target = e.PersistentData.GetSharedData("absoluteTargetPath") as string;

            object collection = e.PersistentData.GetSharedData("collectionId");

            int id;

            if (collection == null)
            {
                id = -1;
            }
            else
            {
                try
                {
                    id = Convert.ToInt32(collection);
                }
                catch
                {
                    id = -1;
                }
            }


            // Reported with the GatherFile code, using the same collection id fallback of -1 as
            // distribute.
            OnActionResult(new ActionResultArgs(ret, "Gathered file from " + source + " To: " + target, source, target, FilesControllerOperationCode.GatherFile, id));
        }

        /// <summary>
        /// Gather file from many providers to target 
        /// </summary>
        /// <param name="relativeSourcePath">Path to take file from</param>
        /// <param name="absoluteTargetPath">Folder to put gathered files in</param>
        /// <param name="attributes">attributes to set on files copied</param>
        /// <param name="instances">Providers to take the file from</param>
        public void GatherAsync(string relativeSourcePath, string absoluteTargetPath, DistributeGatherAttributes attributes, ProviderDescriptor[] instances)
        {
            // Seeded with one blank result per descriptor, as in DistributeAsync, so
            // OnGatherCompleted always has an entry for each descriptor.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> values = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var instance in instances)
            {
                values.Add(instance, new ActionResultValue());
            }

            List<IFileSystemProvider> toUse = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> opRequest = new DashboardOperationRequest<IFileSystemProvider>(toUse, OnGatherCompleted, OnGatherResponse);
            opRequest.SharedData["ret"] = values;
            opRequest.SharedData["relativeSourcePath"] = relativeSourcePath;
            opRequest.SharedData["absoluteTargetPath"] = absoluteTargetPath;
            opRequest.SharedData["operationRequest"] = opRequest;


            AddPendingOperation(opRequest, -1);

            //----Create file operation request
            FileSystemCopyInfoCollection _collection = new FileSystemCopyInfoCollection() { CollectionId = nextCollectionId++ };

            opRequest.SharedData["collectionId"] = _collection.CollectionId;

            Dictionary<int, FileSystemCopyInfo> infos = _collection.AddCopyOperations(toUse);

            // IsGather is set before the changed event is raised, so listeners already see the
            // collection marked as a gather.
            _collection.IsGather = true;
            RaiseFilesOperationsCollectionChanged(new FileCopyInfoCollectionEventArgs() { Collection = _collection });

            // A file gather records an action name and "fromFile"; a folder gather records only
            // "fromFolder".
            if(attributes.IsFile)
            {
                opRequest.AuditingData.Add("AuditActionName", "Gather File"); 
                opRequest.AuditingData.Add("fromFile", relativeSourcePath);
            }
            else
            {
                opRequest.AuditingData.Add("fromFolder", relativeSourcePath);
            }

            foreach (IFileSystemProvider instance in toUse)
            {
                if (instance != null)
                {
                    AsyncOperationRequest<IFileSystemProvider> opRequestProvider = new AsyncOperationRequest<IFileSystemProvider>(opRequest, instance);
                    opRequestProvider.ProviderState["instaceDescription"] = instance.Description;

                    GatherRequest request = new GatherRequest();
                    request.absoluteTargetPath = absoluteTargetPath;
                    request.relativeSourcePath = relativeSourcePath;
                    // For example, UniqueName "SRV\SQL" gives "_SRV_SQL": backslashes become
                    // underscores and colons are dropped.
                    request.sourceIdentifier = "_" + instance.Description.UniqueName.Replace("\\", "_").Replace(":", "");
                    request.Info = infos[instance.GetHashCode()];

                    // Only simulator providers are flagged IsConsole; the flag is never reset here
                    // for other providers.
                    if (instance.Description.Type == ProviderType.OnPremiseProviderSimulator)
                    {
                        request.Info.IsConsole = true;
                    }

                    request.Info.IsFile = attributes.IsFile;
                    request.Info.Overwrite = attributes.Overwrite;
                    request.Info.IsIgnoreFailure = attributes.IsIgnoreFailure;
                    request.Info.BandwidthLimit = attributes.BandwidthLimit;
                    request.Info.OnlyNewer = attributes.OnlyNewer;
                    request.Info.IsLimited = attributes.IsLimited;
                    // CommonType is Target here because all providers share one target folder,
                    // whereas distribute shares one source.
                    request.Info.CommonType = CommonPathType.Target;
                    request.Info.IsGather = true;
                    request.Info.AbsouloteTargetPath = absoluteTargetPath;
                    string modifiedPathMapding = instance.Description.Type == ProviderType.OnPremiseProviderSimulator ? instance.Description.BasePath : (@"\\" + instance.Description.Name);
                    // The same mapping as distribute, applied to the source: on a non-simulator
                    // Srv, "C:\Logs" becomes "\\Srv\C$\Logs".
                    request.Info.AbsouloteSourcePath = instance.Description.Type == ProviderType.OnPremiseProviderSimulator ? System.IO.Path.Combine(modifiedPathMapding, relativeSourcePath) : (modifiedPathMapding + @"\" + relativeSourcePath).Replace(':', '$');
                    request.Info.RelativeSource = relativeSourcePath;
                    request.Info.UniqueName = instance.Description.UniqueName;

                    instance.GatherAsync(opRequestProvider, request);
                }

            }
        }

        /// <summary>
        /// Per-provider response handler, wired to SetPermissionAsync; it stores the provider's
        /// ActionResultValueEx under its descriptor.
        /// </summary>
        void OnDeleteFolderResponse(object mySender, ProviderResponseEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;

            IFileSystemProvider sender = (mySender as IFileSystemProvider);


            if (ret == null)
            {
                return;
            }

            ProviderDescriptor desc = null;
            // Convert.ToString turns a missing "path" into an empty string instead of null.
            string response = Convert.ToString(e.PersistentData.GetSharedData("path"));

            try
            {
                desc = sender.Description;
                // Only an ActionResultValueEx is accepted; OnSetPermissionCompleted later relies
                // on this type to pull migrate results.
                ActionResultValueEx value = (ActionResultValueEx)e.ReturnValue;
                value.Path = response;

                lock (ret)
                {
                    ret[desc] = value;
                }
            }
            catch (Exception ex)
            {
                if (desc != null)
                {
                    ret[desc].ErrorDescription = ex.Message;
                }

                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during delete folder response.\r\nError: { CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true)}");
            }
        }

        /// <summary>
        /// Completion callback for SetPermissionAsync; an id other than -1 marks a migrate-ACL
        /// operation that also needs its own completed event.
        /// </summary>
        void OnSetPermissionCompleted(object mySender, OperationCompletedEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string path = e.PersistentData.GetSharedData("path") as string;
            // The unboxing cast depends on SetPermissionAsync always writing "id", either a
            // counter value or -1.
            int id = (int)e.PersistentData.GetSharedData("id");
            if (id != -1)
            {
                Dictionary<ProviderDescriptor, CalnoRix.NTFSPermissions.ResultsMultiMigrate> results = new Dictionary<ProviderDescriptor, CalnoRix.NTFSPermissions.ResultsMultiMigrate>();
                foreach (var desc in ret.Keys)
                {
                    // Entries still holding the seeded plain ActionResultValue are skipped, so
                    // providers that never answered are absent from results; a Value of another
                    // type becomes null.
                    if (ret[desc] is ActionResultValueEx retObj)
                    {
                        results[desc] = retObj.Value as CalnoRix.NTFSPermissions.ResultsMultiMigrate;
                    }
                }
                OnOperationForMigrateAclCompleted(new FileSystemMigrateAclEventArgs() { Id = id, ResultMulti = results });
            }
            // Raised for every permission operation, migrate or not, with the path as target and
            // an empty source.
            OnPermissionActionResult(new ActionResultArgs(ret, "Permission was set to: " + path, string.Empty, path, FilesControllerOperationCode.Permissions));
        }

        /// <summary>
        /// Applies one NTFSPermissionSet to every provider. The same info object is passed to each
        /// provider and to the migrate-started event.
        /// </summary>
        public void SetPermissionAsync(CalnoRix.NTFSPermissions.NTFSPermissionSet info, ProviderDescriptor[] instances, AuditingInformationBag audit)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> values = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (var instance in instances)
            {
                values.Add(instance, new ActionResultValue());
            }

            List<IFileSystemProvider> toUse = CreateProviders(instances);

            DashboardOperationRequest<IFileSystemProvider> opRequest = new DashboardOperationRequest<IFileSystemProvider>(toUse, OnSetPermissionCompleted, OnDeleteFolderResponse);
            opRequest.SharedData["ret"] = values;
            // "path" is captured before the drive-root normalization in the loop, so completion
            // reports the path as given, for example "D:" rather than "D:\".
            opRequest.SharedData["path"] = info.Path;
            opRequest.SharedData["operationRequest"] = opRequest;
            opRequest.AuditingData = audit;

            // Unlike distribute and gather, this call passes no second argument.
            AddPendingOperation(opRequest);

            // OperationType 4 selects the migrate flow, which gets a fresh id and a started event
            // whose Instances and Permission.Path StopProvidersMigrateOperation later uses.
            if (info.OperationType == 4)
            {
                // Post-increment, so the first migrate uses the counter's current value.
                int id = migrateIdCounter++;
                opRequest.SharedData["id"] = id;
                OnOperationForMigrateAclStarted(new FileSystemMigrateAclEventArgs() { Permission = info, Id = id, Instances = instances });

            }
            else
            {
                opRequest.SharedData["id"] = -1;
            }

            foreach (IFileSystemProvider instance in toUse)
            {
                if (instance != null)
                {
                    AsyncOperationRequest<IFileSystemProvider> opRequestProvider = new AsyncOperationRequest<IFileSystemProvider>(opRequest, instance);
                    opRequestProvider.AuditingData = audit;
                    opRequestProvider.ProviderState["instaceDescription"] = instance.Description;
                    // This runs inside the loop but only changes the path once: after "D:" becomes
                    // "D:\", later iterations leave it as is.
                    info.Path = info.Path.EndsWith(":") ? info.Path + "\\" : info.Path;
                    instance.SetPermissionAsync(opRequestProvider, info);
                }
            }
        }

        /// <summary>
        /// Asks each provider listed in a migrate's event args to stop the migrate for that
        /// permission path.
        /// </summary>
        public void StopProvidersMigrateOperation(FileSystemMigrateAclEventArgs e)
        {
            if (e == null)
                return;

            foreach (ProviderDescriptor desc in e.Instances)
            {
                IFileSystemProvider fp = null;

                // Only descriptors still present in activeProviders are stopped; others are passed
                // over without notice.
                if (activeProviders.TryGetValue(desc, out fp))
                {
                    try
                    {
                        fp.StopMigrateOperation(e.Permission.Path);

                    }
                    catch (Exception ex)
                    {
                        // A failing provider is logged and the loop goes on, so one error does not
                        // prevent stopping the rest.
                        CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during migrate operation.\r\nError: " + CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
                    }
                }

            }
        }

        /// <summary>
        /// Per-provider folder size response; it stores the result, raises a finished event and
        /// queues a size update.
        /// </summary>
        void OnFolderSizeResponse(object mySender, ProviderResponseEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;


            IFileSystemProvider sender = (mySender as IFileSystemProvider);


            if (ret == null)
            {
                return;
            }

            string path = Convert.ToString(e.PersistentData.GetSharedData("path"));
            ProviderDescriptor desc = null;
            try
            {
                desc = sender.Description;
                ActionResultValueEx value = (ActionResultValueEx)e.ReturnValue;
                value.Path = path;

                // A failed result is thrown as an exception so that success and failure each have
                // exactly one handling path, the catch below.
                if (!value.IsSuccess)
                {
                    throw new Exception(value.ErrorDescription);
                }

                lock (ret)
                {
                    ret[desc] = value;
                }

                // The finished event carries both the relative path and the absolute path that the
                // provider resolves for it.
                OnFolderSizeFinished(new FolderSizeEventArgs() { Path = path, AbsoulotePath = sender.GetAbsoulotePathFromRelativePath(path) });
                // The size is taken from value.Value through Convert.ToInt64, and no
                // FolderSizeRequest is attached.
                QueueFolderSizeUpdate(new FolderSizeRetrivedEventArgs((FolderSizeRequest)null, path, Convert.ToInt64(value.Value), desc));
            }
            catch (Exception ex)
            {
                // On failure the seeded entry is not replaced, so it keeps its object and only
                // gets the error message and path written onto it.
                if (desc != null)
                {
                    ret[desc].ErrorDescription = ex.Message;
                    ret[desc].Path = path;
                    HandleProviderRetrievedSizeError(desc, path);
                }

                // Raised whether or not the descriptor was known, with IsError set and the
                // exception message.
                OnFolderSizeFinished(new FolderSizeEventArgs() { Path = path, AbsoulotePath = sender.GetAbsoulotePathFromRelativePath(path), IsError = true, Message = ex.Message });
            }
        }

        /// <summary>
        /// Generic completion callback; it re-registers the request and reports "ret" under the
        /// StopFile code.
        /// </summary>
        void OnRequestCompleted(object mySender, OperationCompletedEventArgs e)
        {
            var ret = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }

            // No message, source or target is known at this point, so all three are empty strings.
            OnRequestActionResult(new ActionResultArgs(ret, string.Empty, string.Empty, string.Empty, FilesControllerOperationCode.StopFile));
        }
    }
}
