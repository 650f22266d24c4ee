/*
 * Fans folder-size and set-owner requests out to one provider per descriptor, wrapping them in a
 * DashboardOperationRequest. Its SharedData ("ret", "path", "operationRequest", plus "account" for
 * owners) carries a per-descriptor result table to the response and completion handlers.
 * Folder-size work is gated by folderSizeManager: a provider is asked only when the path's size is
 * not yet calculated or was aborted and no operation is already in progress, and its node is
 * marked as calculating before the call. Stop methods loop over an array copied from
 * activeProviders and trace a failing provider without skipping the rest. Nested classes hold
 * search-session bookkeeping and cache entries whose per-provider maps are filled under a
 * per-entry lock.
 */
using libCalnoRixCommon.CalnoRix.Threading;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using CalnoRix.General;
using Dashboards.Shared;
using CalnoRix.FileMasterShared;
using Dashboards.Shared.DashboardOperation;
using System.Diagnostics;
using paCommon.Core;
using paCommon;
using System.Threading;
using CalnoRix.General.Timers;
using CalnoRix.Collections;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        /// <summary>
        /// Holds the providers still searching under one session id; ids come from a static counter
        /// shared by all sessions, so each new session gets the next integer.
        /// </summary>
        private class SearchSession
        {
            /// <summary>
            /// Last id handed out; the constructor pre-increments it under sessionCounterLock, so
            /// the first session gets 1.
            /// </summary>
            static int lastSessionId = 0;
            static object sessionCounterLock = new object();
            /// <summary>
            /// Static, so this one lock guards the provider dictionaries of every session, not only
            /// this instance's.
            /// </summary>
            static object searchLock = new object();

            int sessionIdValue;
            public int SessionId { get { return sessionIdValue; } private set { sessionIdValue = value; } }
            Dictionary<string, IFileSystemProvider> searchingProviders;
            public Dictionary<string, IFileSystemProvider> SearchingProviders { get { return searchingProviders; } private set { searchingProviders = value; } }
            public bool HasSearchingProviders { get { return SearchingProviders.Count > 0; } }
            public SearchSession()
            {
                lock (sessionCounterLock)
                {
                    SessionId = ++lastSessionId;
                }

                SearchingProviders = new Dictionary<string, IFileSystemProvider>();
            }

            /// <summary>
            /// Keyed by Description.UniqueName; if a provider with the same name is already present
            /// the call does nothing, so the first one registered stays.
            /// </summary>
            public void AddSearchingProvider(IFileSystemProvider provider)
            {
                lock (searchLock)
                {
                    if (!SearchingProviders.ContainsKey(provider.Description.UniqueName))
                    { SearchingProviders[provider.Description.UniqueName] = provider; }
                }
            }

            /// <summary>
            /// Removing a key that is not present is a no-op.
            /// </summary>
            public void RemoveSearchingProvider(string key)
            {
                lock (searchLock)
                {
                    if (SearchingProviders.ContainsKey(key))
                    { SearchingProviders.Remove(key); }
                }
            }

            /// <summary>
            /// Copies the providers into a new array under the lock, so callers can iterate it
            /// while other threads add or remove; an empty session yields an empty array, not null.
            /// </summary>
            public IFileSystemProvider[] TakeSearchingProviders()
            {
                IFileSystemProvider[] providers = null;

                lock (searchLock)
                {
                    providers = new IFileSystemProvider[SearchingProviders.Count];
                    SearchingProviders.Values.CopyTo(providers, 0);
                }

                return providers;
            }
        }

        private class SearchTask
        {
            FileSystemSearchRequest request;
            IFileSystemProvider provider;

            public SearchTask(FileSystemSearchRequest searchRequest, IFileSystemProvider searchProvider)
            {
                Request = searchRequest;
                Provider = searchProvider;
            }

            public FileSystemSearchRequest Request { get { return request; } set { request = value; } }
            public IFileSystemProvider Provider { get { return provider; } set { provider = value; } }
        }

        /// <summary>
        /// Cache entry for one file key that gathers a ProviderFileInfo per provider descriptor
        /// into Files.Instances.
        /// </summary>
        private class FileCacheEntry
        {
            string keyText;
            EngineFileInfo fileInfo;
            object filesLock = new object();

            public FileCacheEntry(string key)
            {
                Key = key;
                Files = new EngineFileInfo();
            }

            public string Key { get { return keyText; } set { keyText = value; } }
            public EngineFileInfo Files { get { return fileInfo; } set { fileInfo = value; } }

            /// <summary>
            /// The lock belongs to this entry, so concurrent adds to the same key are serialized
            /// while different keys don't block each other.
            /// </summary>
            public void AddFileInfo(ProviderDescriptor descriptor, ProviderFileInfo info)
            {
                lock (filesLock)
                {
                    Files.Instances.Add(descriptor, info);
                }
            }
        }

        /// <summary>
        /// Cache entry for one folder key; its EngineFolderInfo is built with the FolderSizeManager
        /// passed in.
        /// </summary>
        private class FolderCacheEntry
        {
            string keyText;
            EngineFolderInfo dirInfo;
            object dirsLock = new object();

            public FolderCacheEntry(string key, FolderSizeManager sizeManager)
            {
                Key = key;
                Dirs = new EngineFolderInfo(sizeManager);
            }

            public string Key { get { return keyText; } set { keyText = value; } }
            public EngineFolderInfo Dirs { get { return dirInfo; } set { dirInfo = value; } }

            public void AddFolderInfo(ProviderDescriptor descriptor, ProviderFolderInfo info)
            {
                lock (dirsLock)
                {
                    Dirs.Instances.Add(descriptor, info);
                }
            }
        }

        /// <summary>
        /// Carries the engine and the test delegate into an async callback, so completion can end
        /// the call on the same delegate that began it.
        /// </summary>
        private sealed class TestResultContext
        {
            public FilesEngine engine;
            public Func<ProviderDescriptor, ProviderType, TestFileSystemResults> testDelegate;

            /// <summary>
            /// EndInvoke returns the TestFileSystemResults (or rethrows the test's exception), and
            /// the results are handed to OnTestFileSystemCompleted.
            /// </summary>
            internal void HandleTestCompleted(IAsyncResult result)
            {
                engine.OnTestFileSystemCompleted(testDelegate.EndInvoke(result));
            }
        }

        public DashboardOperationRequest<IFileSystemProvider> GetFolderSizeAsync(string path, ProviderDescriptor[] instances)
        {
            // Seeded with an empty ActionResultValueEx per requested descriptor, so every instance
            // has an entry even if its provider is filtered out or never answers.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (ProviderDescriptor instance in instances)
            { results.Add(instance, new ActionResultValueEx()); }

            List<IFileSystemProvider> providersList = CreateProviders(instances);
            // Drops providers whose size is already calculated and not aborted, so the request is
            // built only with providers that may actually run.
            providersList = FilterPendingProviders(path, providersList);
            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(providersList,
                new OperationCompletedEventHandler(OnRequestCompleted), new ProviderResponseEventHandler(OnFolderSizeResponse));
            request.SharedData["ret"] = results;
            request.SharedData["path"] = path;
            // The request stores itself so completion handlers can reach it from the shared data.
            request.SharedData["operationRequest"] = request;
            RegisterRequest(request, -1);

            // Built from all requested descriptors rather than the filtered providers; each
            // started provider's descriptor must have an entry here.
            Dictionary<ProviderDescriptor, List<string>> excludeLists = BuildExcludeLists(path, instances);
            List<string> startedPaths = new List<string>();
            foreach (IFileSystemProvider provider in providersList)
            {
                if (provider == null)
                { continue; }

                // The filter test is repeated here because FilterPendingProviders returns the list
                // unfiltered if it throws; a provider starts only when its size is missing or
                // aborted and no operation for this request and path is in progress.
                if (!folderSizeManager.IsSizeAlreadyCalulated(provider.Description, path) || folderSizeManager.IsAborted(provider.Description, path))
                {
                    if (!folderSizeManager.IsOperationInProgress(provider.Description, request, path))
                    {
                        // The node is put into its calculating state before the provider call is
                        // issued.
                        folderSizeManager.GetNode(provider.Description, path).StartCaluculating();
                        AsyncOperationRequest<IFileSystemProvider> providerRequest = new AsyncOperationRequest<IFileSystemProvider>(request, provider);
                        providerRequest.ProviderState["instaceDescription"] = provider.Description;
                        // A bare drive path gets a trailing backslash, e.g. "C:" becomes "C:\",
                        // while "C:\data" passes unchanged; the same rule is used by
                        // SetOwnerAsync.
                        FolderSizeRequest sizeRequest = new FolderSizeRequest(path.EndsWith(":") ? path + "\\" : path, excludeLists[provider.Description]);
                        provider.GetFolderSizeAsync(providerRequest, sizeRequest);
                        // Records the provider's absolute form of the path for the started event.
                        startedPaths.Add(provider.GetAbsoulotePathFromRelativePath(path));
                    }
                }
            }

            // The started event fires once, and only if at least one provider was actually
            // started.
            if (startedPaths.Count > 0)
            { OnFolderSizeStarted(new FolderSizeEventArgs(startedPaths, path)); }

            return request;
        }

        /// <summary>
        /// Builds a map keyed by UniqueName (a later provider with the same name replaces an
        /// earlier one), then removes every name whose size is calculated and not aborted. The
        /// result's order follows the dictionary's enumeration, not the input. On any exception the
        /// input list is returned as given.
        /// </summary>
        private List<IFileSystemProvider> FilterPendingProviders(string path, List<IFileSystemProvider> providersList)
        {
            try
            {
                IFileSystemProvider[] snapshot = providersList.ToArray();
                Dictionary<string, IFileSystemProvider> filtered = new Dictionary<string, IFileSystemProvider>();
                foreach (IFileSystemProvider provider in providersList)
                { filtered[((IDashboardProvider)provider).UniqueName] = provider; }

                foreach (IFileSystemProvider provider in snapshot)
                {
                    if (folderSizeManager.IsSizeAlreadyCalulated(provider.Description, path) && !folderSizeManager.IsAborted(provider.Description, path))
                    { filtered.Remove(((IDashboardProvider)provider).UniqueName); }
                }

                providersList = filtered.Values.ToList();
            }
            catch (Exception)
            {
            }

            return providersList;
        }

        /// <summary>
        /// Works on a copied array of activeProviders; an error from one provider is traced and the
        /// remaining providers are still stopped.
        /// </summary>
        public void StopAllProvidersRetrivedSize()
        {
            IFileSystemProvider[] providersArray = new IFileSystemProvider[activeProviders.Values.Count];
            activeProviders.Values.CopyTo(providersArray, 0);
            foreach (IFileSystemProvider provider in providersArray)
            {
                try
                {
                    provider.StopAllRetrivedFolderSize();
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop all provider retrieve size operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        /// <summary>
        /// Unlike the stop-all variant, this also resets each provider's folder-size tree for the
        /// path, and raises FolderSizeStopped once after the loop even if some providers failed.
        /// </summary>
        public void StopProvidersRetrivedSize(string path)
        {
            IFileSystemProvider[] providersArray = new IFileSystemProvider[activeProviders.Values.Count];
            activeProviders.Values.CopyTo(providersArray, 0);
            foreach (IFileSystemProvider provider in providersArray)
            {
                try
                {
                    provider.StopRetrivedFolderSize(path);
                    FolderSizeNode node = folderSizeManager.GetNode(provider.Description, path);
                    ResetNodeStates(node);
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop retrieve folder size operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            OnFolderSizeStopped(new FolderSizeEventArgs() { Path = path });
        }

        /// <summary>
        /// Walks the node and all descendants, setting each to NotCalculated unless it already
        /// reached Calculated, so finished subtrees keep their sizes. Every recursive call has its
        /// own try, so an error inside one child's subtree is traced and its siblings are still
        /// reset. A null node ends that branch.
        /// </summary>
        private void ResetNodeStates(FolderSizeNode node)
        {
            try
            {
                if (node == null)
                { return; }

                if (node.State != FolderSizeNodeState.Calculated)
                { node.State = FolderSizeNodeState.NotCalculated; }

                foreach (FolderSizeNode child in node.Children)
                { ResetNodeStates(child); }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop providers retrived size recursive.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Resets only the node for this descriptor and path, not its children; a null node is
        /// ignored and errors are traced.
        /// </summary>
        public void HandleProviderRetrievedSizeError(ProviderDescriptor desc, string path)
        {
            try
            {
                FolderSizeNode node = folderSizeManager.GetNode(desc, path);
                if (node != null)
                { node.State = FolderSizeNodeState.NotCalculated; }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during retrieve folder size operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Every active provider is asked to stop every operation id in a copied array of the
        /// collection; an exception from one provider skips its remaining ids but not the other
        /// providers. A null collection does nothing.
        /// </summary>
        public void StopProvidersCopyOperation(FileSystemCopyInfoCollection collection)
        {
            if (collection == null)
            { return; }

            IFileSystemProvider[] providersArray = new IFileSystemProvider[activeProviders.Values.Count];
            activeProviders.Values.CopyTo(providersArray, 0);
            foreach (IFileSystemProvider provider in providersArray)
            {
                try
                {
                    foreach (FileSystemCopyInfo info in collection.ToArray())
                    { provider.StopCopyOperation(info.OperationId); }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during copy operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        /// <summary>
        /// One exclude list per descriptor, filled by folderSizeManager.GetExcludeList; if that
        /// throws partway, the lists built so far are returned and later descriptors have no entry.
        /// </summary>
        private Dictionary<ProviderDescriptor, List<string>> BuildExcludeLists(string path, ProviderDescriptor[] providers)
        {
            Dictionary<ProviderDescriptor, List<string>> excludeLists = new Dictionary<ProviderDescriptor, List<string>>();
            try
            {
                foreach (ProviderDescriptor descriptor in providers.ToArray())
                {
                    List<string> excludeList = new List<string>();
                    folderSizeManager.GetExcludeList(descriptor, path, excludeList);
                    excludeLists[descriptor] = excludeList;
                }

                return excludeLists;
            }
            catch (Exception)
            {
                return excludeLists;
            }
        }

        /// <summary>
        /// Stores the provider's ActionResultValue, stamped with the request path, under its
        /// descriptor, replacing the placeholder seeded by SetOwnerAsync; without the "ret" table
        /// the response is dropped.
        /// </summary>
        private void OnSetOwnerProviderResponse(object sender, ProviderResponseEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (results == null)
            { return; }

            ProviderDescriptor descriptor = null;
            string path = Convert.ToString(e.PersistentData.GetSharedData("path"));
            try
            {
                descriptor = provider.Description;
                ActionResultValue value = (ActionResultValue)e.ReturnValue;
                value.Path = path;
                lock (results)
                {
                    results[descriptor] = value;
                }
            }
            catch (Exception ex)
            {
                // Only when the descriptor was read does the message go onto the entry already in
                // the table, which is still the seeded placeholder unless the store had succeeded.
                if (descriptor != null)
                { results[descriptor].ErrorDescription = ex.Message; }

                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set owner operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Puts the request back into pendingRequests by hash code, then raises ActionCompleted
        /// with the full result table and a message such as "Owner was set to: admin on D:\share".
        /// </summary>
        private void OnSetOwnerCompleted(object sender, OperationCompletedEventArgs e)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            DashboardOperationRequest<IFileSystemProvider> request = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[request.GetHashCode()] = request;
            }

            string path = e.PersistentData.GetSharedData("path") as string;
            string account = e.PersistentData.GetSharedData("account") as string;
            OnActionCompleted(new ActionResultArgs(results, "Owner was set to: " + account + " on " + path, account, path, FilesControllerOperationCode.SetOwner));
        }

        /// <summary>
        /// Seeds an ActionResultValue per descriptor, registers one request wired to the set-owner
        /// handlers, records audit fields, then calls SetOwnerAsync on each non-null provider.
        /// </summary>
        public void SetOwnerAsync(string path, string account, bool isFile, ProviderDescriptor[] instances)
        {
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            foreach (ProviderDescriptor instance in instances)
            { results.Add(instance, new ActionResultValue()); }

            List<IFileSystemProvider> providersList = CreateProviders(instances);
            DashboardOperationRequest<IFileSystemProvider> request = new DashboardOperationRequest<IFileSystemProvider>(providersList,
                new OperationCompletedEventHandler(OnSetOwnerCompleted), new ProviderResponseEventHandler(OnSetOwnerProviderResponse));
            request.SharedData["ret"] = results;
            request.SharedData["path"] = path;
            request.SharedData["account"] = account;
            request.SharedData["operationRequest"] = request;
            RegisterRequest(request);

            // The audit action name depends on isFile, and the path is stored under "filePath" for
            // files or "folderPath" for folders.
            request.AuditingData.Add("AuditActionName", isFile ? "Set File Owner" : "Set folder Owner");
            request.AuditingData.Add(isFile ? "filePath" : "folderPath", path);

            foreach (IFileSystemProvider provider in providersList)
            {
                if (provider == null)
                { continue; }

                AsyncOperationRequest<IFileSystemProvider> providerRequest = new AsyncOperationRequest<IFileSystemProvider>(request, provider);
                providerRequest.ProviderState["instaceDescription"] = provider.Description;
                provider.SetOwnerAsync(providerRequest, path.EndsWith(":") ? path + "\\" : path, isFile, account);
            }
        }

        /// <summary>
        /// Waits on each event in turn, so it returns only after every event has been signalled; an
        /// event that is never set blocks it indefinitely.
        /// </summary>
        private void WaitForEvents(AutoResetEvent[] events)
        {
            foreach (AutoResetEvent resetEvent in events)
            { resetEvent.WaitOne(); }
        }

        /// <summary>
        /// Pending requests are cancelled before providers are disposed; each provider is cast to
        /// IDisposable, so one that doesn't implement it makes the cast throw.
        /// </summary>
        public void Dispose()
        {
            CancelPendingRequests();
            foreach (IFileSystemProvider provider in activeProviders.Values)
            { ((IDisposable)provider).Dispose(); }

            activeProviders.Clear();
            backgroundWorker.Dispose();
            providerNames.Clear();
        }

        /// <summary>
        /// The timer is disposed first; requests are copied under the pendingRequests lock and
        /// disposed outside it, so the lock isn't held while each request is disposed.
        /// </summary>
        private void CancelPendingRequests()
        {
            multiTaskTimer.Dispose();
            DashboardOperationRequest<IFileSystemProvider>[] requests;
            lock (pendingRequests)
            {
                requests = pendingRequests.Values.ToArray();
            }

            foreach (DashboardOperationRequest<IFileSystemProvider> request in requests)
            { request.Dispose(); }
        }

        /// <summary>
        /// Delegates to folderSizeManager.Initialize with the given instances.
        /// </summary>
        public void ClearFolderSizeManager(IEnumerable<ProviderDescriptor> instances)
        {
            folderSizeManager.Initialize(instances);
        }
    }
}
