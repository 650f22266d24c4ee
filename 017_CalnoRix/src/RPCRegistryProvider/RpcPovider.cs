/*
 * Exposes one machine's registry, opened through the remote registry API, as a provider that
 * reads, writes, copies, moves, renames and deletes keys and values under a single base key, and
 * that can also search under it. The constructor picks the base key from the descriptor:
 * HKEY_LOCAL_MACHINE for a local provider, or one user's subkey of HKEY_USERS for a global one.
 * Every operation resolves its key names relative to that base key. Failures are caught and
 * reported as an ActionResultValue carrying the exception message, or as null for reads. A search
 * runs on a thread pool worker that passes results to subscribers one at a time and pauses after
 * each until FindNext or StopSearch releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dashboards.Shared;
using Microsoft.Win32;
using CalnoRix.General;
using CalnoRix.RegMasterShared;
using System.Threading;
using CalnoRix.Core;

namespace RPCRegistryProvider
{
    /// <summary>
    /// Holds open registry handles in _parentKey and _rootKey until disposed, and Dispose closes
    /// them, so no operation should be called after that.
    /// </summary>
    public class RpcPovider : CalnoRix.RegMasterShared.IRemoteHiveProvider, IDisposable, IDashboardProvider
    {
        /// <summary>
        /// Guards _isDisposed so that concurrent Dispose calls and the finalizer perform the
        /// cleanup only once.
        /// </summary>
        private object _disposeThreadLockObj = new object();

        /// <summary>
        /// Created on the first search and reused by later ones, which copy their settings onto it.
        /// </summary>
        private SxRegistrySearcher _searcher;
        /// <summary>
        /// StartSearch, StopSearch and HandleSearchEnded read and write this under _searchSyncRoot.
        /// While it is true, StartSearch ignores new requests.
        /// </summary>
        private bool _isSearching;
        private bool _isValid;
        private ProviderDescriptor _hiveDescription;

        /// <summary>
        /// Base key that every relative key name in the operations is resolved against. It stays
        /// null if the constructor fails before assigning it.
        /// </summary>
        protected RegistryKey _parentKey;
        /// <summary>
        /// Set only for a global provider. It is the remote HKEY_USERS handle, kept so that
        /// OnDispose can close it along with _parentKey.
        /// </summary>
        protected RegistryKey _rootKey;
        private bool _isDisposed;
        private RegistrySearchRequest _currentSearch;
        private EventHandler<SearchResultFoundEventArgs> _searchResultFound;

        /// <summary>
        /// Starts unsignaled. The search worker blocks on it after each result until FindNext or
        /// StopSearch sets it.
        /// </summary>
        private ManualResetEvent _searchResultFoundHandle = new ManualResetEvent(false);
        private object _searchSyncRoot = new object();




        private EventHandler _disposed;
        private EventHandler<SearchEndedEventArgs> _searchEnded;

        /// <summary>
        /// Opens the hive on the machine named by the descriptor's Name. Any exception, such as
        /// from an unreachable machine, is caught and sets IsValid to false. A descriptor type
        /// other than Local or Global leaves both keys null without throwing.
        /// </summary>
        public RpcPovider(ProviderDescriptor ProviderDescriptor)
            : base()
        {
            try
            {
                // Only the Global branch assigns this, so OnDispose closes a second handle only
                // for a global provider.
                _rootKey = null;
                HiveDescription = ProviderDescriptor;

                switch (ProviderDescriptor.Type)
                {
                    case ProviderType.Local:
                        _parentKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ProviderDescriptor.Name);
                        break;

                    case ProviderType.Global:
                        _rootKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, ProviderDescriptor.Name);
                        // Opened writable because CreateSubKey and DeleteSubKeyTree are called
                        // directly on this handle. If the user's subkey is missing, this returns
                        // null instead of throwing.
                        _parentKey = _rootKey.OpenSubKey(ProviderDescriptor.UserSid, true);
                        break;

                }
            }
            catch
            {
                IsValid = false;
            }
        }

        #region IRemoteHiveProvider Members

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public ProviderDescriptor HiveDescription
        {
            get { return _hiveDescription; }
            private set { _hiveDescription = value; }
        }

        /// <summary>
        /// Opens the key for writing and stores the value with its given kind, replacing any value
        /// of the same name. A missing key yields "can't open" followed by the key name.
        /// </summary>
        public ActionResultValue CreateValue(string keyName, RegMasterRegistryValue val)
        {
            try
            {
                using (RegistryKey keyToWrite = _parentKey.OpenSubKey(keyName, true))
                {
                    if (keyToWrite == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + keyName };

                    keyToWrite.SetValue(val.Name, val.Value, val.Kind);
                    return new ActionResultValue { IsSuccess = true };
                }

            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        public ActionResultValue CopySubKeyTree(string sourceKeyName, string targetParentKeyName,bool isOverwrite)
        {
            try
            {
                // Builds the destination path from the target parent and the name
                // GetKeyNameFromPath returns for the source. With a null or empty target parent,
                // the copy lands directly under the base key.
                var targetFullKeyName = (String.IsNullOrEmpty(targetParentKeyName) ? "" : targetParentKeyName + "\\") + sourceKeyName.GetKeyNameFromPath();

                ActionResultValue res = new ActionResultValue();
                using (RegistryKey sourceKey = _parentKey.OpenSubKey(sourceKeyName))
                {
                    if (sourceKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + sourceKeyName };

                    // CreateSubKey opens the key if it already exists, so copying onto an existing
                    // key merges into it. isOverwrite then decides whether existing values are
                    // replaced.
                    var targetKey = _parentKey.CreateSubKey(targetFullKeyName);
                    if (targetKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't create " + targetFullKeyName };

                    RecurseCopyKey(sourceKey, targetKey,isOverwrite,res);
                }
                res.IsSuccess = true;
                return res;
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        /// <summary>
        /// Copies first, then deletes. If the copy fails, the source is untouched and the copy's
        /// result is returned. If the copy succeeds but the delete fails, both trees remain and the
        /// delete's error is returned.
        /// </summary>
        public ActionResultValue MoveSubKeyTree(string sourceKeyName, string targetParentKeyName,bool isOverwrite)
        {
            try
            {
                var res = CopySubKeyTree(sourceKeyName, targetParentKeyName,isOverwrite);

                if (!res.IsSuccess)
                    return res;

                return DeleteSubKey(sourceKeyName);
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        public ActionResultValue CreateSubKey(string keyName, string newKeyName)
        {
            try
            {
                using (RegistryKey parentKey = _parentKey.OpenSubKey(keyName, true))
                {
                    if (parentKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + keyName };

                    var newKey = parentKey.CreateSubKey(newKeyName);
                    if (newKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't create " + newKeyName };
                    return new ActionResultValue { IsSuccess = true };
                }
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        public ActionResultValue DeleteSubKey(string keyName)
        {
            try
            {
                // Removes the key and everything beneath it. A missing key raises an exception and
                // so ends as a failed result.
                _parentKey.DeleteSubKeyTree(keyName);
                return new ActionResultValue { IsSuccess = true };
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        /// <summary>
        /// An empty name lists the base key's own children. A missing key or any exception returns
        /// null, not an empty array, so callers must handle null.
        /// </summary>
        public string[] GetSubKeysNames(string keyName)
        {
            try
            {
                if (keyName == "")
                    return _parentKey.GetSubKeyNames();


                using (var key = _parentKey.OpenSubKey(keyName))
                    return key == null ? null : key.GetSubKeyNames();
            }
            catch
            {
            }
            return null;
        }

        public RegMasterRegistryValue[] GetValues(string keyName)
        {
            try
            {
                List<RegMasterRegistryValue> values = new List<RegMasterRegistryValue>();

                using (var key = _parentKey.OpenSubKey(keyName))
                {
                    if (key == null)
                        return null;

                    string[] names = key.GetValueNames();
                    foreach (string name in names)
                    {
                        // Names are lowercased here, unlike GetValue, which returns the name as
                        // passed. DoNotExpandEnvironmentNames keeps the %VAR% text of expandable
                        // strings, so they round-trip unchanged when written back.
                        values.Add(new RegMasterRegistryValue { Name = name.ToLowerInvariant(), Value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), Kind = key.GetValueKind(name) });
                    }
                }

                return values.ToArray();
            }
            catch { }
            return null;
        }

        public RegMasterRegistryValue GetValue(string keyName, string valueName)
        {
            try
            {
                // If the key exists but the value does not, GetValueKind throws and the catch
                // returns null, the same result as for a missing key.
                using (var key = _parentKey.OpenSubKey(keyName, true))
                {
                    if (key == null)
                        return null;

                    return new RegMasterRegistryValue { Value = key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), Kind = key.GetValueKind(valueName), Name = valueName };
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Deleting a value that does not exist throws, so that case comes back as a failed result
        /// carrying the exception message.
        /// </summary>
        public ActionResultValue DeleteValue(string keyName, string valueName)
        {
            try
            {
                using (var key = _parentKey.OpenSubKey(keyName, true))
                {
                    if (key == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + keyName };

                    key.DeleteValue(valueName);
                }

                return new ActionResultValue { IsSuccess = true };
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        #endregion

        #region Disposable

        /// <summary>
        /// Releases all resources used by the <see cref="RpcPovider"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases all resources used by the <see cref="RpcPovider"/>.
        /// </summary>
        protected virtual void OnDispose()
        {
            _parentKey.Close();
            if (_rootKey != null)
                _rootKey.Close();
        }

        /// <summary>
        /// The disposing flag is not consulted, so Dispose and the finalizer take the same path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The flag is tested and set inside the lock, while the cleanup runs outside it, so
            // only the first caller performs the cleanup.
            lock (_disposeThreadLockObj)
            {
                // This object has already been disposed, return.
                if (_isDisposed)
                    return;
                else
                    _isDisposed = true;
            }

            // Exceptions from closing the handles are swallowed so that the Disposed event is
            // still raised in the finally block.
            try
            {
                OnDispose();
            }
            catch
            {
            }
            finally
            {
                try
                {
                    if (_disposed != null)
                    {
                        _disposed(this, EventArgs.Empty);
                    }
                }
                catch { }
            }

            // Stops the finalizer from running again on an object that has already been cleaned
            // up.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="RpcPovider"/> class.
        /// </summary>
        ~RpcPovider()
        {
            Dispose(false);
        }
        #endregion Disposable

        /// <summary>
        /// Lists the hive names under the remote machine's HKEY_USERS, dropping any name that
        /// contains ".DEFAULT" or "Classes". Returns null if the machine cannot be reached or any
        /// call fails.
        /// </summary>
        public static string[] GetUsers(string machineName)
        {
            try
            {
                using (var key = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, machineName))
                    return key.GetSubKeyNames().Where(k => (!k.Contains(".DEFAULT") && !k.Contains(@"Classes"))).ToArray();
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Writes each source value to the destination with the same kind, skipping names already
        /// at the destination unless isOverwrite is true. It then creates or opens each subkey and
        /// recurses into it, so the whole tree is copied depth first. The res argument is only
        /// passed down.
        /// </summary>
        private void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey, bool isOverwrite,ActionResultValue res)
        {
            // Copy values
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);

                if (!isOverwrite)
                {
                    if (destinationKey.ValueExists(valueName))
                        continue;
                }
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);

                destinationKey.SetValue(valueName, objValue, valKind);
            }

            // Copy subkeys
            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName);

                RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName);
                RecurseCopyKey(sourceSubKey, destSubKey, isOverwrite,res);
            }
        }

        /// <summary>
        /// Refuses the rename if a direct subkey of the base key already has newName. Otherwise it
        /// creates newName, copies into it with the overload below, deletes the tree at oldName and
        /// reports success. Any exception becomes a failed result, and a failure after the copy
        /// leaves both keys present.
        /// </summary>
        public ActionResultValue RenameKey(string oldName, string newName)
        {
            try
            {
                if (alreadyExist(_parentKey, newName))
                    throw new Exception("Cannot rename registry key. The specified name already exists.");

                using (RegistryKey parentKey = this._parentKey.OpenSubKey(oldName))
                {

                    RegistryKey oldKey = parentKey.OpenSubKey(oldName);

                    RegistryKey newKey = parentKey.CreateSubKey(newName);
                    RecurseCopyKey(oldKey, newKey, oldName, newName);
                }

                this._parentKey.DeleteSubKeyTree(oldName);

                return new ActionResultValue { IsSuccess = true };
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        /// <summary>
        /// Performs the same depth-first copy as the other overload but always overwrites. oldName
        /// and newName are only passed along to the recursive calls.
        /// </summary>
        private void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey, string oldName, string newName)
        {
            // Copy values
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);

                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);

                destinationKey.SetValue(valueName, objValue, valKind);
            }

            // Copy subkeys
            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName);
                RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName);
                RecurseCopyKey(sourceSubKey, destSubKey, oldName, newName);
            }
        }

        /// <summary>
        /// Scans the direct subkey names of keysRoot one by one. String.Compare without options is
        /// case sensitive, so "Run" and "run" count as different names here.
        /// </summary>
        private bool alreadyExist(RegistryKey keysRoot, string newName)
        {
            bool res = false;
            var subKeys = keysRoot.GetSubKeyNames();
            foreach (var key in subKeys)
            {
                if (String.Compare(key, newName) == 0)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Writes the data and kind to newName before deleting oldName, so a failure before the
        /// delete leaves the original value in place.
        /// </summary>
        public ActionResultValue RenameValue(string sourceKey, string oldName, string newName)
        {
            try
            {
                using (RegistryKey parentKey = this._parentKey.OpenSubKey(sourceKey, true))
                {
                    if (parentKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + sourceKey };

                    object valObj = parentKey.GetValue(oldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    RegistryValueKind valKind = parentKey.GetValueKind(oldName);

                    parentKey.SetValue(newName, valObj, valKind);
                    // When the names match, SetValue has just rewritten the value in place.
                    // Deleting it here would remove the only copy.
                    if (String.Compare(oldName, newName) != 0)
                        parentKey.DeleteValue(oldName);
                }

                return new ActionResultValue { IsSuccess = true };

            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }

        }

        /// <summary>
        /// Checks the target key and the overwrite rule before opening the source. With isOverwrite
        /// false, an existing value fails with "Value already exist." and neither key is changed.
        /// The value keeps its name in the target key.
        /// </summary>
        public ActionResultValue CopyValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            try
            {
                RegistryKey targetKey = _parentKey.OpenSubKey(targetParentKeyName, true);
                if (targetKey == null)
                    return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + targetParentKeyName };

                if (!isOverwrite)
                {
                    if(targetKey.ValueExists(valueName))
                        throw new Exception("Value already exist.");

                }

                using (RegistryKey sourceKeyKey = _parentKey.OpenSubKey(sourceKey))
                {
                    if (sourceKeyKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + sourceKey };

                    // A missing source value makes GetValueKind throw, which ends as a failed
                    // result.
                    targetKey.SetValue(valueName, sourceKeyKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), sourceKeyKey.GetValueKind(valueName));
                }
                return new ActionResultValue { IsSuccess = true };
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }

        }

        /// <summary>
        /// Makes the same checks as CopyValue, but opens the source writable so the value can be
        /// removed after it has been written to the target.
        /// </summary>
        public ActionResultValue MoveValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            try
            {
                RegistryKey targetKey = _parentKey.OpenSubKey(targetParentKeyName, true);
                if (targetKey == null)
                    return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + targetParentKeyName };

                if (!isOverwrite)
                {
                    if (targetKey.ValueExists(valueName))
                        throw new Exception("Value already exist.");

                }

                using (RegistryKey sourceKeyKey = _parentKey.OpenSubKey(sourceKey, true))
                {
                    if (sourceKeyKey == null)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = "can't open " + sourceKey };

                    targetKey.SetValue(valueName, sourceKeyKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), sourceKeyKey.GetValueKind(valueName));
                    // Runs only after SetValue has succeeded, so a failed write never loses the
                    // source value.
                    sourceKeyKey.DeleteValue(valueName);
                }
                return new ActionResultValue { IsSuccess = true };
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = e.Message };
            }
        }


        /// <summary>
        /// Under _searchSyncRoot, a request that arrives while a search is running is ignored.
        /// Otherwise the flag is set, the pause handle is reset, and the searcher is created or
        /// reconfigured with the request's options and the base key. The search itself then runs on
        /// a thread pool thread, outside the lock.
        /// </summary>
        public void StartSearch(RegistrySearchRequest request)
        {
            try
            {
                lock (_searchSyncRoot)
                {
                    if (!IsSearching)
                    {

                        InitSearcherObject init = new InitSearcherObject(request);
                        IsSearching = true;
                        _currentSearch = request;
                        _searchResultFoundHandle.Reset();
                        // The first search builds the searcher from the request. Later searches
                        // copy each option onto the existing instance instead.
                        if (_searcher == null)
                        {
                            _searcher = new SxRegistrySearcher(init);
                            _searcher.RootKey = _parentKey;
                        }
                        else
                        {
                            _searcher.IsCaseSensitive = request.IsCaseSensitive;
                            _searcher.IsSearchData = request.IsSearchData;
                            _searcher.IsSearchKeys = request.IsSearchKeys;
                            _searcher.IsSearchValues = request.IsSearchValues;
                            _searcher.IsTermRegEx = request.IsTermRegEx;
                            _searcher.RootKey = _parentKey;
                            _searcher.Term = request.Term;
                        }
                    }
                    else
                        return;
                }

                ThreadPool.QueueUserWorkItem(BeginSearch);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs on the thread pool. Each item from Find is wrapped in event args, given a full path
        /// and passed to SearchResultFound subscribers. The worker then blocks until FindNext or
        /// StopSearch sets the handle, so results arrive one at a time on demand. When Find yields
        /// no more items, SearchEnded is raised.
        /// </summary>
        private void BeginSearch(object state)
        {
            foreach (var item in _searcher.Find())
            {
                SearchResultFoundEventArgs ea = new SearchResultFoundEventArgs();
                ea.SearchResult[0] = item;

                HandleSearchResultFound(ea);

                _searchResultFoundHandle.WaitOne();
                // Resetting right after waking makes the next result wait for another FindNext.
                _searchResultFoundHandle.Reset();
            }

            HandleSearchEnded();
        }

        // Stop Search
        public void StopSearch()
        {
            try
            {
                if (_searcher != null)
                {
                    // Abort runs first. The handle is then set so that a worker blocked after a
                    // result wakes and returns to Find.
                    _searcher.Abort();
                    _searchResultFoundHandle.Set();

                    lock (_searchSyncRoot)
                    {
                        IsSearching = false;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void FindNext()
        {

            // If this is called before the worker reaches its wait, the handle stays set and the
            // next wait returns at once.
            _searchResultFoundHandle.Set();
        }


        /// <summary>
        /// Subscribing uses a compare-exchange loop. The combined delegate is stored only if the
        /// field still holds the delegate it was built from; otherwise the loop retries with the
        /// current value, so concurrent subscribers are not lost and no lock is needed. The
        /// Disposed and SearchEnded accessors use the same pattern.
        /// </summary>
        public event EventHandler<SearchResultFoundEventArgs> SearchResultFound
        {
            add
            {
                EventHandler<SearchResultFoundEventArgs> newEvent;
                EventHandler<SearchResultFoundEventArgs> oldEvent = _searchResultFound;
                EventHandler<SearchResultFoundEventArgs> composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler<SearchResultFoundEventArgs>)Delegate.Combine(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _searchResultFound, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
            remove
            {
                EventHandler<SearchResultFoundEventArgs> newEvent;
                EventHandler<SearchResultFoundEventArgs> oldEvent = _searchResultFound;
                EventHandler<SearchResultFoundEventArgs> composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler<SearchResultFoundEventArgs>)Delegate.Remove(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _searchResultFound, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
        }

        /// <summary>
        /// Turns the searcher's relative path into a full one. A base key under HKEY_USERS is shown
        /// as HKEY_CURRENT_USER plus whatever follows the user segment. For a base key named
        /// HKEY_USERS\X\Software, a result Path of Run becomes HKEY_CURRENT_USER\Software\Run. For
        /// a base key named HKEY_USERS\X, the same result becomes HKEY_CURRENT_USER\Run.
        /// </summary>
        private void HandleSearchResultFound(SearchResultFoundEventArgs e)
        {
            //For a user hive, show the path under HKEY_CURRENT_USER
            var fullname = _parentKey.Name;
            if (_parentKey.Name.Contains("HKEY_USERS"))
            {
                var suffix = recreateHKEYCOMPath(_parentKey.Name);
                fullname = suffix.Length > 0 ? "HKEY_CURRENT_USER" + @"\" + suffix.ToString() : "HKEY_CURRENT_USER";
            }
            // The root key itself comes from the searcher under its full name.
            e.SearchResult[0].Path = e.SearchResult[0].Path == _parentKey.Name ? fullname : fullname + "\\" + e.SearchResult[0].Path;

            // Subscribers run on the search worker thread, which cannot move on until they return.
            if (_searchResultFound != null)
                _searchResultFound(this, e);
        }

        /// <summary>
        /// Drops the first two backslash-separated segments and rejoins the rest.
        /// HKEY_USERS\X\Software\Run gives Software\Run, and a path of two or fewer segments gives
        /// an empty builder.
        /// </summary>
        private StringBuilder recreateHKEYCOMPath(string Path)
        {
            var splited = Path.Split('\\');
            StringBuilder rBuff = new StringBuilder();
            for (int i = 2; i < splited.Length; i++)
            {
                rBuff.Append(splited[i] + "\\");
            }

            // Guards the removal of the trailing separator below, which would throw on an empty
            // builder.
            if (rBuff.Length < 1)
                return rBuff;
            rBuff.Remove(rBuff.Length - 1, 1);
            return rBuff;
        }

        private void HandleSearchEnded()
        {
            // The flag is cleared before SearchEnded is raised, so a handler can start a new
            // search from inside the event.
            lock (_searchSyncRoot)
            {
                IsSearching = false;
            }

            // The args carry the request stored by StartSearch, so subscribers can match the end
            // to their search.
            if (_searchEnded != null)
                _searchEnded(this, new SearchEndedEventArgs(_currentSearch));
        }

        #region IRemoteHiveProvider Members


        /// <summary>
        /// The public setter bypasses _searchSyncRoot, although the class itself changes the value
        /// only under that lock.
        /// </summary>
        public bool IsSearching
        {
            get { return _isSearching; }
            set { _isSearching = value; }
        }

        public event EventHandler Disposed
        {
            add
            {
                EventHandler newEvent;
                EventHandler oldEvent = _disposed;
                EventHandler composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler)Delegate.Combine(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _disposed, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
            remove
            {
                EventHandler newEvent;
                EventHandler oldEvent = _disposed;
                EventHandler composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler)Delegate.Remove(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _disposed, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
        }

        public event EventHandler<SearchEndedEventArgs> SearchEnded
        {
            add
            {
                EventHandler<SearchEndedEventArgs> newEvent;
                EventHandler<SearchEndedEventArgs> oldEvent = _searchEnded;
                EventHandler<SearchEndedEventArgs> composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler<SearchEndedEventArgs>)Delegate.Combine(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _searchEnded, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
            remove
            {
                EventHandler<SearchEndedEventArgs> newEvent;
                EventHandler<SearchEndedEventArgs> oldEvent = _searchEnded;
                EventHandler<SearchEndedEventArgs> composedEvent;
                do
                {
                    newEvent = oldEvent;
                    composedEvent = (EventHandler<SearchEndedEventArgs>)Delegate.Remove(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref _searchEnded, composedEvent, newEvent);
                } while (!ReferenceEquals(oldEvent, newEvent));
            }
        }

        #endregion

        #region IDashboardProvider Members

        /// <summary>
        /// Each Async method runs its operation synchronously on the calling thread. It passes the
        /// result, or null for a failed read, to the request with this provider as the source.
        /// </summary>
        public void GetSubKeysNamesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            request.SetProviderResponse(this, GetSubKeysNames(keyName));
        }

        public void GetValuesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            request.SetProviderResponse(this, GetValues(keyName));
        }

        public void CreateSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string newKeyName)
        {
            request.SetProviderResponse(this, CreateSubKey(keyName, newKeyName));
        }

        public void DeleteSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            request.SetProviderResponse(this, DeleteSubKey(keyName));
        }

        public void CopySubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            request.SetProviderResponse(this, CopySubKeyTree(sourceKey, targetParentKeyName, isOverwrite));
        }

        public void MoveSubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            request.SetProviderResponse(this, MoveSubKeyTree(sourceKey, targetParentKeyName, isOverwrite));

        }

        public void GetValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
        {
            request.SetProviderResponse(this, GetValue(keyName, valueName));

        }

        public void CreateValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, RegMasterRegistryValue val)
        {
            request.SetProviderResponse(this, CreateValue(keyName, val));

        }

        public void DeleteValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
        {
            request.SetProviderResponse(this, DeleteValue(keyName, valueName));

        }

        public void CopyValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            request.SetProviderResponse(this, CopyValue(sourceKey, targetParentKeyName, valueName, isOverwrite));
        }

        public void MoveValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            request.SetProviderResponse(this, MoveValue(sourceKey, targetParentKeyName, valueName, isOverwrite));
        }

        public void RenameKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string oldName, string newName)
        {
            request.SetProviderResponse(this, RenameKey(oldName, newName));
        }

        public void RenameValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string oldName, string newName)
        {
            request.SetProviderResponse(this, RenameValue(sourceKey, oldName, newName));
        }

        #endregion

        #region IRegMasterProvider Members

        /// <summary>
        /// Taken from the descriptor, or empty when there is no descriptor.
        /// </summary>
        public string UniqueName
        {
            get
            {
                if (HiveDescription != null)
                    return HiveDescription.UniqueName;

                return string.Empty;
            }
        }
        #endregion

    }
}
