/*
 * Fetches file and folder listings from the file system providers of several machines, merges them
 * by name, and runs one search at a time across those providers. Providers are cached per machine
 * in activeProviders by GetProvider, which also subscribes the engine to each new provider's
 * folder size, search result and search end events. GetFilesAsync and GetFoldersAsync build one
 * DashboardOperationRequest that carries a shared "ret" dictionary, the path and the request
 * itself. Each provider's response callback merges its items into "ret" under a lower-cased key,
 * and the completion callback turns "ret" into a result and records the request in
 * pendingRequests. A search needs FindFirstAsync to create the SearchSession before FindFirst
 * runs, and OnSearchEnded signals the end once no provider of that session is still searching.
 */
#region using
using libCalnoRixCommon.CalnoRix.Threading;
using Dashboards.Shared;
using Dashboards.Shared.ProtocolBuffers;
using CalnoRix.SyslogNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalnoRix.General;
using CalnoRix.General.Timers;
using CalnoRix.FileMasterShared;
using CalnoRix.Launcher.ZalriVio;
using static CalnoRix.FileMasterShared.FilesProvider;
using ZalriVio.Common.Contracts.ConfigurationShell;
using CalnoRix.FileMasterShared._local;

#endregion 

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        #region fields

        /// <summary>
        /// The provider of each machine, kept once created until it is cleared or the engine is
        /// disposed.
        /// </summary>
        private readonly Dictionary<ProviderDescriptor, IFileSystemProvider> activeProviders = new Dictionary<ProviderDescriptor, IFileSystemProvider>();

        /// <summary>
        /// The operation requests, each under its hash code; those still here are cancelled when
        /// the engine is disposed.
        /// </summary>
        private readonly Dictionary<int, DashboardOperationRequest<IFileSystemProvider>> pendingRequests = new Dictionary<int, DashboardOperationRequest<IFileSystemProvider>>();

        /// <summary>
        /// The search under way, with the providers still searching; null before the first search.
        /// </summary>
        private SearchSession currentSearch;

        /// <summary>
        /// The audit group id of each machine in a delete, so the start and completion entries of
        /// one machine fall into the same group.
        /// </summary>
        private readonly Dictionary<ProviderDescriptor, string> providerNames = new Dictionary<ProviderDescriptor, string>();

        /// <summary>
        /// The engine's timer, disposed first when pending requests are cancelled so it stops
        /// running tasks.
        /// </summary>
        private readonly MultiTaskTimer multiTaskTimer = new MultiTaskTimer();

        #endregion

        #region public methods

        /// <summary>
        /// Empties the provider cache under its lock but does not dispose the providers, so the
        /// next GetProvider call for any machine creates and subscribes a new provider.
        /// </summary>
        public void ClearProvidersWithoutDispose()
        {
            lock (activeProviders)
            {
                activeProviders.Clear();
            }
        }

        /// <summary>
        /// This method is used to clear a provider from local cache.
        /// </summary>
        public void ClearProviderUnavailable(ProviderDescriptor ProviderDescriptor)
        {
            // A machine with no cached provider is left alone; otherwise its provider is disposed
            // before removal, so the next GetProvider call for that machine builds a fresh one.
            if (activeProviders.ContainsKey(ProviderDescriptor))
            {
                activeProviders[ProviderDescriptor].Dispose();
                bool isRemove = activeProviders.Remove(ProviderDescriptor);
            }
        }


        #region Folder Size

        /// <summary>
        /// Subscribed to each new provider's SizeRetrived in GetProvider; it applies nothing itself
        /// and only queues the update.
        /// </summary>
        private void OnFolderSizeRetrieved(object sender, FolderSizeRetrivedEventArgs e)
        {
            QueueFolderSizeUpdate(e);
        }

        private void QueueFolderSizeUpdate(FolderSizeRetrivedEventArgs e)
        {
            // The update is queued as an ApplyFolderSize call with the event arguments, and
            // backgroundWorker runs it later rather than on the thread that raised the event.
            Action<FolderSizeRetrivedEventArgs> resultHandlerDelegate = new Action<FolderSizeRetrivedEventArgs>(ApplyFolderSize);
            backgroundWorker.Add(resultHandlerDelegate, e);
        }

        /// <summary>
        /// Records the size reported for the folder's relative path on the reporting machine in the
        /// folder size manager.
        /// </summary>
        private void ApplyFolderSize(FolderSizeRetrivedEventArgs e)
        {
            folderSizeManager.SetFolderSize(e.Descriptor, e.FolderRelativePath, e.Size);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Get all providers enabled.
        /// </summary>
        /// <param name="instances">List of instance tags.</param>
        /// <returns>List of involved providers.</returns>
        private List<IFileSystemProvider> CreateProviders(ProviderDescriptor[] instances)
        {
            // Descriptors already marked Disposed are skipped, so a machine that failed here once
            // is left out of later calls while that flag stays set.
            List<IFileSystemProvider> providers = new List<IFileSystemProvider>();

            foreach (ProviderDescriptor pd in instances)
            {
                try
                {
                    if (!pd.Disposed)
                    {
                        providers.Add(GetProvider(pd));
                    }
                }
                catch (Exception ex)
                {
                    // On failure the descriptor is flagged, ProviderUnavailable is raised with the
                    // exception and the error is logged at debug level; the loop goes on with the
                    // other machines, so the returned list can be shorter than instances, or
                    // empty.
                    pd.Disposed = true;
                    OnProviderUnavailable(new ProviderUnavailableEventArgs(pd) { InnerException = ex });
                    string message = string.Format("Failed to get provider for instance {0}.\r\n{1}", pd.UniqueName, sxEventLog.GetExceptionDescription(ex, true));
                    log.Debug(message);
                }
            }

            return providers;
        }

        /// <summary>
        /// The provider of the machine, taken from the local cache or made by the providers'
        /// factory and cached. A new provider reports its folder sizes and search results to the
        /// engine.
        /// </summary>
        private IFileSystemProvider GetProvider(ProviderDescriptor descriptor)
        {
            // The lock makes lookup and creation one step, so two callers asking for the same
            // machine get the same provider and its events are subscribed once.
            lock (activeProviders)
            {
                IFileSystemProvider provider;
                if (!activeProviders.TryGetValue(descriptor, out provider))
                {
                    // Only a newly created provider is subscribed to the three events; a cached
                    // provider is returned as it is.
                    provider = Provider.Create(descriptor);
                    provider.SizeRetrived += OnFolderSizeRetrieved;
                    provider.SearchResultFound += OnSearchResultFound;
                    provider.SearchEnded += OnSearchEnded;
                    activeProviders[descriptor] = provider;
                }

                return provider;
            }
        }

        #endregion

        /// <summary>
        /// Sets the impersonation object on the shared provider factory that GetProvider uses
        /// through Provider.Create.
        /// </summary>
        public void SetProviderFactoryImpersonationObject(ImpersonationObject _impersonationObject)
        {
            CalnoRix.FileMasterShared.FilesProvider.Provider.SetProviderFactoryImpersonationObject(_impersonationObject);
        }

        public ImpersonationObject GetProviderFactoryImpersonationObject()
        {
            return CalnoRix.FileMasterShared.FilesProvider.Provider.GetProviderFactoryImpersonationObject();
        }

        /// <summary>
        /// Stops the search of the provider that raised the event.
        /// </summary>
        private void OnProviderSearchEnded(object sender, EventArgs e)
        {
            (sender as IFileSystemProvider).StopSearch();
        }

        /// <summary>
        /// An end event is ignored when no search has started or when its session id differs from
        /// the current one. Otherwise the provider is removed by unique name, and
        /// searchEndedHandler fires when none is left.
        /// </summary>
        private void OnSearchEnded(object sender, SearchEndedEventArgs e)
        {
            IFileSystemProvider fileSystemSearchProvider = sender as IFileSystemProvider;
            if (currentSearch != null)
            {
                if (currentSearch.SessionId != e.SearchSessionId)
                    return;

                currentSearch.RemoveSearchingProvider(fileSystemSearchProvider.Description.UniqueName);

                if (!currentSearch.HasSearchingProviders && searchEndedHandler != null)
                    searchEndedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the provider's results into a new list and forwards them, with the provider's
        /// description, to searchItemFoundHandler when one is set.
        /// </summary>
        private void OnSearchResultFound(object sender, SearchResultFoundEventArgs e)
        {
            List<string> normalSearchResults = new List<string>();

            foreach (string item in e.SearchResult)
            {
                normalSearchResults.Add(item);
            }

            if (searchItemFoundHandler != null)
                searchItemFoundHandler(this, new SearchItemFoundEventArgs(normalSearchResults, e.Description));
        }

        /// <summary>
        /// Keeps one of each exactly equal path by using the path as a dictionary key; the
        /// comparison is case-sensitive, so ["a.txt", "b.txt", "a.txt"] gives two items, but
        /// "A.txt" and "a.txt" both stay. The order of the returned list is the dictionary's
        /// enumeration order.
        /// </summary>
        private List<string> RemoveDuplicates(List<string> results)
        {
            Dictionary<string, string> uniqueResults = new Dictionary<string, string>();

            foreach (string filePath in results)
            {
                uniqueResults[filePath] = filePath;
            }

            return uniqueResults.Values.ToList();
        }

        /// <summary>
        /// Starts a fresh SearchSession before searching, because FindFirst reads
        /// currentSearch.SessionId. Called before any session exists, FindFirst throws there, and
        /// its outer catch swallows the error, so no search starts.
        /// </summary>
        public void FindFirstAsync(string path, SearchTerm searchTerm, ManualResetEvent userStopedSearchEvent)
        {
            currentSearch = new SearchSession();

            FindFirst(path, searchTerm, userStopedSearchEvent);
        }

        /// <summary>
        /// True while the current session still holds searching providers; false before the first
        /// search.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                if (currentSearch != null)
                    return currentSearch.HasSearchingProviders;

                return false;
            }
        }

        /// <summary>
        /// Builds one request stamped with the session id, registers a provider per descriptor and
        /// then starts each of them. searchFailedHandler fires when every descriptor failed to give
        /// a provider, which includes an empty Descriptors array since 0 equals 0. It also fires
        /// when every StartSearch call threw. Example: with 3 descriptors and 1 GetProvider
        /// failure, 1 is not 3, so the 2 providers are started; if both throw, 2 equals
        /// providers.Count and the search is reported failed.
        /// </summary>
        public void FindFirst(string path, SearchTerm searchTerm, ManualResetEvent userStopedSearchEvent)
        {
            try
            {
                searchRequest = BuildSearchRequest(searchTerm, path);

                searchRequest.SearchSessionId = currentSearch.SessionId;

                List<IFileSystemProvider> providers = new List<IFileSystemProvider>();

                int errorCounter = 0;
                foreach (var instance in searchTerm.Descriptors)
                {
                    try
                    {
                        IFileSystemProvider provider = GetProvider(instance);
                        providers.Add(provider);
                        currentSearch.AddSearchingProvider(provider);
                    }
                    catch (Exception)
                    {
                        errorCounter += 1;
                    }
                }

                if (errorCounter == searchTerm.Descriptors.Length)
                {
                    if (searchFailedHandler != null)
                        searchFailedHandler(this, EventArgs.Empty);
                    return;
                }

                // Reset so the second check counts only StartSearch failures, compared against the
                // providers actually obtained.
                errorCounter = 0;
                foreach (var fileSystemSearchProvider in providers)
                {
                    try
                    {
                        fileSystemSearchProvider.StartSearch(searchRequest);
                    }
                    catch (Exception)
                    {
                        errorCounter += 1;
                    }
                }

                if (errorCounter == providers.Count)
                {
                    if (searchFailedHandler != null)
                        searchFailedHandler(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A bare drive such as "C:" gets a backslash appended to become "C:\", and any other path
        /// passes unchanged.
        /// </summary>
        private FileSystemSearchRequest BuildSearchRequest(SearchTerm searchTerm, string path)
        {
            return new FileSystemSearchRequest
            {
                Term = searchTerm.Term,
                Path = (path.EndsWith(":") ? path + "\\" : path)
            };
        }

        /// <summary>
        /// Asks each provider the session hands out through TakeSearchingProviders for its next
        /// result; does nothing before the first search.
        /// </summary>
        public void FindNext()
        {
            if (currentSearch == null)
                return;

            foreach (IFileSystemProvider fileSystemSearchProvider in currentSearch.TakeSearchingProviders())
                fileSystemSearchProvider.FindNext();
        }

        /// <summary>
        /// Returns the request built by the latest FindFirst call.
        /// </summary>
        public FileSystemSearchRequest GetSearchRequest()
        {
            return searchRequest;
        }

        /// <summary>
        /// Stops each provider the session hands out. A stop error is traced and the loop goes on.
        /// Each provider is also dropped from the cache, so the next GetProvider call for that
        /// machine creates a new one. At the end the session's list of searching providers is
        /// cleared.
        /// </summary>
        public void StopProvidersSearch()
        {
            if (currentSearch == null)
                return;

            foreach (IFileSystemProvider fileSystemSearchProvider in currentSearch.TakeSearchingProviders())
            {
                try
                {
                    fileSystemSearchProvider.StopSearch();
                }
                catch (Exception err)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during FileSystem operation.\r\n" + "Error: " + sxDebug.GetRecursiveException(err));
                }

                lock (activeProviders)
                {
                    bool isRemove = activeProviders.Remove(fileSystemSearchProvider.Description);
                }
            }

            currentSearch.SearchingProviders.Clear();
        }

        /// <summary>
        /// Completion callback of the request built in GetFilesAsync. It reads the merged "ret"
        /// dictionary and the path from the shared data and copies each entry's per-machine files
        /// under the entry's key. It records the request in pendingRequests under its hash code,
        /// then calls CheckIdenticalItems and raises the files-by-instance event.
        /// </summary>
        void OnFilesOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            Dictionary<string, FileCacheEntry> ret = e.PersistentData.GetSharedData("ret") as Dictionary<string, FileCacheEntry>;
            string path = e.PersistentData.GetSharedData("path") as string;
            GetFilesResults getFilesResult = new GetFilesResults();
            getFilesResult.DirectoryName = path;

            foreach (FileCacheEntry fe in ret.Values)
            {
                getFilesResult.Files[fe.Key] = fe.Files;
            }

            DashboardOperationRequest<IFileSystemProvider> dor = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[dor.GetHashCode()] = dor;
            }
            CheckIdenticalItems(getFilesResult);
            OnFilesByInstanceRetrieved(getFilesResult);
        }

        /// <summary>
        /// Per-provider callback of GetFilesAsync, which returns at once without an event when
        /// "ret" is missing. Files are merged under their lower-cased name, so "Readme.TXT" from
        /// one machine and "readme.txt" from another share one entry, whose name keeps the first
        /// spelling added. A null array still reports success with nothing added. An aborted fetch
        /// reports failure with an empty path, and any other error reports failure with its
        /// message.
        /// </summary>
        void OnFilesProviderResponse(object sender, ProviderResponseEventArgs e)
        {
            Dictionary<string, FileCacheEntry> ret = e.PersistentData.GetSharedData("ret") as Dictionary<string, FileCacheEntry>;
            string path = e.PersistentData.GetSharedData("path") as string;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null)
            {
                return;
            }

            ProviderFileInfo[] _files = null;
            ProviderDescriptor pDesc = null;
            try
            {
                pDesc = provider.Description;
                _files = (ProviderFileInfo[])e.ReturnValue;
                if (_files != null)
                {
                    for (int i = 0; i < _files.Length; i++)
                    {
                        ProviderFileInfo pfi = _files[i];
                        string fileName = pfi.Info.Name;
                        string fileNameKey = fileName.ToLower();
                        FileCacheEntry fileInfoByInstance;
                        // The lock on "ret" guards the check-and-add on the dictionary shared by
                        // all providers of this request.
                        lock (ret)
                        {
                            if (!ret.TryGetValue(fileNameKey, out fileInfoByInstance))
                            {
                                fileInfoByInstance = new FileCacheEntry(fileName);
                                ret[fileNameKey] = fileInfoByInstance;
                            }
                        }

                        fileInfoByInstance.AddFileInfo(pDesc, pfi);
                    }
                }
                OnFilesRetrieved(new FilesRetrievedEventArgs(path, pDesc.UniqueName, true));
            }
            catch (ProviderAbortedFetchFilesOrFoldersException)
            {
                _files = null;
                OnFilesRetrieved(new FilesRetrievedEventArgs("", pDesc != null ? pDesc.UniqueName : "", false, "Provider aborted fetch files"));
            }
            catch (Exception ex)
            {
                _files = null;
                OnFilesRetrieved(new FilesRetrievedEventArgs(path, pDesc != null ? pDesc.UniqueName : "", false, ex.Message));
            }
        }

        /// <summary>
        /// Looks for an existing key equal to fileName ignoring case. Example: with the key
        /// "Report.doc", "REPORT.DOC" returns true with "Report.doc" as the output. With no match
        /// it returns false and the output stays fileName.
        /// </summary>
        private bool TryGetMatchingFileName(GetFilesResults getFilesResult, string fileName, out string IdenticalFileName)
        {
            IdenticalFileName = fileName;
            foreach (string key in getFilesResult.Files.Keys)
            {
                if (string.Compare(key, fileName, true) == 0)
                {
                    IdenticalFileName = key;
                    return true;
                }
            }

            return false;
        }


        #region Files Operations
        /// <summary>
        /// The shared path is the first instance's relative folder path under parent, or "" when
        /// parent is null or instances is empty. Each provider is then asked for its own relative
        /// path from parent.Instances. If anything throws, the error is traced and a request over
        /// the same instances is returned already disposed.
        /// </summary>
        public DashboardOperationRequest<IFileSystemProvider> GetFilesAsync(EngineFolderInfo parent, ProviderDescriptor[] instances)
        {
            try
            {
                string path = ((parent != null ? (instances.Length > 0 ? parent.Instances[instances[0]].RelativeFolderPath : "") : ""));

                Dictionary<string, FileCacheEntry> ret = new Dictionary<string, FileCacheEntry>();
                List<IFileSystemProvider> providers = CreateProviders(instances);

                DashboardOperationRequest<IFileSystemProvider> dor = new DashboardOperationRequest<IFileSystemProvider>(providers, OnFilesOperationCompleted, OnFilesProviderResponse);
                dor.SharedData["ret"] = ret;
                dor.SharedData["path"] = path;
                // The request stores itself because the completion callback only gets
                // PersistentData and needs it to record the request in pendingRequests.
                dor.SharedData["operationRequest"] = dor;

                AddOperationRequest(dor);

                foreach (IFileSystemProvider provider in providers)
                {
                    if (provider != null)
                    {
                        RequestFilesOrFolders request = new RequestFilesOrFolders();
                        request.IsAborted = false;
                        request.Path = (parent == null ? "" : parent.Instances[provider.Description].RelativeFolderPath);

                        AsyncOperationRequest<IFileSystemProvider> aor = new AsyncOperationRequest<IFileSystemProvider>(dor, provider);
                        aor.ProviderState["instaceDescription"] = provider.Description;
                        // FilesRetrieving is raised per machine just before its fetch starts, with
                        // the shared path and that machine's unique name.
                        OnFilesRetrieving(new FilesRetrievedEventArgs(path, provider.Description.UniqueName, true));
                        provider.GetFilesAsync(aor, request);
                    }
                }

                return dor;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during retrieve files operation.\r\n" + "Error: " + sxEventLog.GetExceptionDescription(ex, true));
                DashboardOperationRequest<IFileSystemProvider> dor = new DashboardOperationRequest<IFileSystemProvider>(CreateProviders(instances), this.OnFilesOperationCompleted, this.OnFilesProviderResponse);
                dor.Dispose();

                return dor;
            }
        }

        #region Folders Operations
        /// <summary>
        /// Per-provider callback of GetFoldersAsync. It merges folders under their lower-cased
        /// relative path and asks the size manager for each folder's node on that machine before
        /// adding the folder info. Success is reported only when the returned array is not null.
        /// </summary>
        void OnFoldersProviderResponse(object sender, ProviderResponseEventArgs e)
        {
            Dictionary<string, FolderCacheEntry> ret = e.PersistentData.GetSharedData("ret") as Dictionary<string, FolderCacheEntry>;
            string path = e.PersistentData.GetSharedData("path") as string;

            IFileSystemProvider provider = sender as IFileSystemProvider;
            if (ret == null) return;

            ProviderFolderInfo[] _folders = null;
            try
            {
                _folders = (ProviderFolderInfo[])e.ReturnValue;
                ProviderDescriptor pDesc = provider.Description;

                if (_folders != null)
                {
                    for (int i = 0; i < _folders.Length; i++)
                    {
                        ProviderFolderInfo pfi = _folders[i];
                        string fileNameKey = pfi.RelativeFolderPath.ToLower();
                        FolderCacheEntry fileInfoByInstance;
                        lock (ret)
                        {
                            if (!ret.TryGetValue(fileNameKey, out fileInfoByInstance))
                            {
                                fileInfoByInstance = new FolderCacheEntry(pfi.RelativeFolderPath, folderSizeManager);
                                ret[fileNameKey] = fileInfoByInstance;
                            }
                        }
                        folderSizeManager.GetNode(pDesc, pfi.RelativeFolderPath);
                        fileInfoByInstance.AddFolderInfo(pDesc, pfi);
                    }
                    OnDirectriesRetrieved(new DirectoriesRetrievedEventArgs(path, pDesc.UniqueName, true));
                }
            }
            catch (ProviderAbortedFetchFilesOrFoldersException)
            {
                e.ReturnValue = null;
                _folders = null;
                OnDirectriesRetrieved(new DirectoriesRetrievedEventArgs("", provider == null ? "" : provider.Description.UniqueName, false, "Provider aborted fetch folders."));
            }
            catch (ProviderUnavailableException ex)
            {
                _folders = null;
                e.ReturnValue = null;
                // isCache comes from GetFoldersAsync. When it is false, an unreachable machine
                // raises ProviderUnavailable; when it is true, the failure is only reported as a
                // failed folder retrieval.
                if (!(bool)e.PersistentData.GetSharedData("isCache"))
                {
                    OnProviderUnavailable(new ProviderUnavailableEventArgs(provider.Description) { InnerException = new Exception("Connection is not available.", ex)});
                }
                else
                {
                    OnDirectriesRetrieved(new DirectoriesRetrievedEventArgs(path, provider.Description.UniqueName, false, "Provider unavailable."));   
                }
            }
            catch (Exception ex)
            {
                // A local provider failing at the root path ("") is also reported unavailable, and
                // every error then reports a failed folder retrieval with its message.
                if (provider != null && provider.Description != null &&
                        provider.Description.Type == ProviderType.Local &&
                        string.IsNullOrEmpty(path))
                {
                    OnProviderUnavailable(new ProviderUnavailableEventArgs(provider.Description) { InnerException = new Exception("Connection is not available.", ex) });
                }

                e.ReturnValue = null;
                _folders = null;
                OnDirectriesRetrieved(new DirectoriesRetrievedEventArgs(path, provider == null ? "" : provider.Description.UniqueName, false, ex.Message));
            }
        }


        /// <summary>
        /// Completion callback of GetFoldersAsync. It maps each merged entry's key to its folder
        /// info, records the request in pendingRequests and passes the result on. Convert.ToString
        /// turns a missing path into "".
        /// </summary>
        void OnFoldersOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            Dictionary<string, FolderCacheEntry> ret = e.PersistentData.GetSharedData("ret") as Dictionary<string, FolderCacheEntry>;
            Dictionary<string, EngineFolderInfo> getFoldersResult = new Dictionary<string, EngineFolderInfo>();
            foreach (FolderCacheEntry di in ret.Values)
            {
                getFoldersResult[di.Key] = di.Dirs;
            }

            DashboardOperationRequest<IFileSystemProvider> dor = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                pendingRequests[dor.GetHashCode()] = dor;
            }

            GetFoldersResults _getFoldersResult = new GetFoldersResults(Convert.ToString(e.PersistentData.GetSharedData("path")), getFoldersResult);
            GetFoldersAsync_InvokeSyncSuccessful(_getFoldersResult);
        }

        #endregion

        /// <summary>
        /// Works like GetFilesAsync but returns nothing. isCache is stored for the response
        /// callback, and errors are only logged.
        /// </summary>
        public void GetFoldersAsync(EngineFolderInfo parent, bool isCache, ProviderDescriptor[] instances)
        {
            try
            {
                string path =  ((parent != null ? (instances.Length > 0 ? parent.Instances[instances[0]].RelativeFolderPath : "") : ""));

                Dictionary<string, FolderCacheEntry> ret = new Dictionary<string, FolderCacheEntry>();
                List<IFileSystemProvider> providers = CreateProviders(instances);

                DashboardOperationRequest<IFileSystemProvider> dor = new DashboardOperationRequest<IFileSystemProvider>(providers, OnFoldersOperationCompleted, OnFoldersProviderResponse);
                dor.SharedData["ret"] = ret;
                dor.SharedData["path"] = path;
                dor.SharedData["isCache"] = isCache;
                dor.SharedData["operationRequest"] = dor;

                AddOperationRequest(dor);

                // The backslash is appended after the path was stored in the shared data, so "C:"
                // stays in "ret"'s request data while the events and the empty result below carry
                // "C:\".
                if (!String.IsNullOrEmpty(path) && path.EndsWith(":"))
                {
                    path = path + "\\";
                }
                
                // With no provider, all of them skipped or failed, an empty result is delivered
                // right away and the request is recorded, instead of waiting on provider
                // responses.
                if (providers.Count == 0)
                {
                    Dictionary<string, EngineFolderInfo> getFoldersResult = new Dictionary<string, EngineFolderInfo>();
                  
                    lock (pendingRequests)
                    {
                        pendingRequests[dor.GetHashCode()] = dor;
                    }
                    GetFoldersResults _getFoldersResult = new GetFoldersResults(path, getFoldersResult);
                    GetFoldersAsync_InvokeSyncSuccessful(_getFoldersResult);
                }


                foreach (IFileSystemProvider provider in providers)
                {
                    if (provider != null)
                    {
                        RequestFilesOrFolders request = new RequestFilesOrFolders();
                        request.Path = (parent == null ? "" : parent.Instances[provider.Description].RelativeFolderPath);

                        AsyncOperationRequest<IFileSystemProvider> aor = new AsyncOperationRequest<IFileSystemProvider>(dor, provider);
                        aor.ProviderState["instaceDescription"] = provider.Description;
                        OnDirectriesRetrieving(new DirectoriesRetrievedEventArgs(path, provider.Description.UniqueName, true));
                        provider.GetFoldersAsync(aor, request);
                    }
                }

            }
            catch (Exception ex)
            {
                string exceptionMessage = string.Format("Error occurred while getting folders on file system controller engine.\r\nError: {0}", ex.Message);

                log.ErrorFormat(exceptionMessage);
            }
        }

        #endregion
        #endregion
    }
}
