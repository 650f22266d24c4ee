/*
 * Polls a Nutanix service through NutanixAPI on a one-shot timer that re-arms itself. Each cycle
 * builds a fresh NutanixAppliance, links its objects, and merges it into the held appliance,
 * recording Add, Update and Delete entries in a change list. Start logs in, creates the timer and
 * runs the first refresh. RefreshData then calls CollectData (parallel fetches), retries while no
 * folders came back, diffs each category, raises RepositoryRefreshed or CollectionError, and
 * re-arms the timer. Start, RefreshData and Dispose all lock on syncRoot, and the polling interval
 * and VM filter flag are read from the local machine registry.
 */
using Microsoft.Win32;
using NutanixAccessor.Records;
using static NutanixAccessor.Records.Enums;
using NutanixDomain;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using static NutanixDomain.NutanixEnums;
using NutanixrAccessor;


namespace NutanixAccessor 
{
    /// <summary>
    /// Owns one API client and one held appliance per instance; public readers (GetAllVMs,
    /// GetHostByUUID and so on) see whatever the latest successful merge left in that appliance.
    /// </summary>
    public class NutanixDataCollector
    {
        /// <summary>
        /// Used for every fetch, for the login in TestConnection and for PostData; disposed by
        /// Dispose.
        /// </summary>
        private NutanixAPI _api;
        /// <summary>
        /// Held state that the getters read and the Upadate* methods overwrite; a category is
        /// replaced only when VerifyIfNeedSync allows it, so categories can hold data from
        /// different cycles.
        /// </summary>
        private NutanixAppliance nutanix;
        /// <summary>
        /// Replaced with a new list at the start of each RefreshData, filled by the diff methods,
        /// and handed to RepositoryRefreshed.
        /// </summary>
        private List<NutanixChanges> _colletionChanges;
        /// <summary>
        /// Sentinel returned when the registry key or value is absent or cannot be read.
        /// </summary>
        private const int registryNotfoundKeyValue = -1;
        /// <summary>
        /// Lower bound in seconds for a registry interval; GetRefreshCollectionTimeInSeconds
        /// rejects smaller values.
        /// </summary>
        private const int minPollingFrequencyInSeconds = 5;
        /// <summary>
        /// Despite its name, this is used as the upper bound (3600 seconds, one hour) for a
        /// registry interval.
        /// </summary>
        private const int collectionFrequencyInSecondsValueFromLocalMachine = 3600;
        private const int defaultCollectionFrequencyInSecondsFromCode = 20; ////20 second refresh interval as the baseline 
        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE for both the interval and the VM filter flag.
        /// </summary>
        private const string registryPath = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Nutanix";
        private const string refreshCollectionTimeInSecondsKey = "DataCollectionInterval";
        private const string enableFilterByCVM = "EnableFilterByCVM";
        /// <summary>
        /// Set by Dispose and cleared by Start when it recreates the timer; RefreshData returns
        /// early while it is set.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// 100000 ms, so one pause of 100 seconds during the folder retry loop.
        /// </summary>
        private const int sleepHavingErrorRefrashingInMilisecond = 100000;

        private string _ip;
        private static readonly log4net.ILog _logger
            = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing delegates for the two events, swapped atomically by the custom accessors below.
        /// </summary>
        private EventHandler<NutanixRepositoryRefreshEventArgs> _repositoryRefreshed;
        private ErrorEventHandler _collectionError;
        /// <summary>
        /// Guards the timer, the disposed flag, the held appliance and the change list; Monitor
        /// locks are reentrant, so Start can call RefreshData while already holding it.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Created with infinite due time and period so it never fires until RefreshData arms it
        /// with Change(interval, Infinite); each tick runs one refresh that re-arms it, so ticks
        /// never overlap.
        /// </summary>
        private System.Threading.Timer _refreshTimer;
        /// <summary>
        /// Computed once in the constructor; a registry change takes effect only for a new
        /// instance.
        /// </summary>
        private TimeSpan _refreshCollectionTime;

        /// <summary>
        /// Lock-free subscribe: the loop reads the current delegate, builds the combined one and
        /// publishes it only if no other thread replaced the field meanwhile, otherwise it retries.
        /// </summary>
        public event EventHandler<NutanixRepositoryRefreshEventArgs> RepositoryRefreshed
        {
            add
            {
                EventHandler<NutanixRepositoryRefreshEventArgs> prevHandler;
                EventHandler<NutanixRepositoryRefreshEventArgs> newHandler;
                do
                {
                    prevHandler = _repositoryRefreshed;
                    // Delegate.Combine returns a new delegate, so prevHandler stays unchanged and
                    // can be compared in CompareExchange.
                    newHandler = (EventHandler<NutanixRepositoryRefreshEventArgs>)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _repositoryRefreshed, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<NutanixRepositoryRefreshEventArgs> prevHandler;
                EventHandler<NutanixRepositoryRefreshEventArgs> newHandler;
                do
                {
                    prevHandler = _repositoryRefreshed;
                    // Delegate.Remove on a handler that was never added returns the same list, so
                    // the swap succeeds with no change.
                    newHandler = (EventHandler<NutanixRepositoryRefreshEventArgs>)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _repositoryRefreshed, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as RepositoryRefreshed, for the error event.
        /// </summary>
        public event ErrorEventHandler CollectionError
        {
            add
            {
                ErrorEventHandler prevHandler;
                ErrorEventHandler newHandler;
                do
                {
                    prevHandler = _collectionError;
                    newHandler = (ErrorEventHandler)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _collectionError, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                ErrorEventHandler prevHandler;
                ErrorEventHandler newHandler;
                do
                {
                    prevHandler = _collectionError;
                    newHandler = (ErrorEventHandler)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _collectionError, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Returns the list of the latest cycle; since RefreshData replaces it, a caller holding an
        /// older reference keeps that cycle's entries.
        /// </summary>
        public List<NutanixChanges> CollectionChanges { get => _colletionChanges; set => _colletionChanges = value; }

        public string IP { get => _ip; set => _ip = value; }

        /// <summary>
        /// Does not contact the service or start polling; nothing runs until Start.
        /// </summary>
        public NutanixDataCollector(string userName, string password, string ip)
        {
            IP = ip;
            _api = new NutanixAPI(userName, password, ip);
            // Example: a registry value of 2 is below 5, so the interval becomes 20 seconds; a
            // value of 600 gives 600 seconds.
            int refreshCollectionTimeInSeconds = GetRefreshCollectionTimeInSeconds();
            _refreshCollectionTime = TimeSpan.FromSeconds(refreshCollectionTimeInSeconds);
            nutanix = new NutanixAppliance();
        }

        /// <summary>
        /// Every flag defaults to true and RefreshData passes none, so each cycle requests all six
        /// categories.
        /// </summary>
        private NutanixAppliance CollectData(
            bool collectData = true
            , bool collectFolders = true
            , bool collectHosts = true
            , bool collectVdisk = true
            , bool collectVMs = true
            , bool collectSnapshots = true)
        {
            //Taking all the requests of data from Nutanix API

            NutanixAppliance nutanixCollectData = new NutanixAppliance();
            List<BaseRecord> nutanixRecords = CreateListNutanixDataApiRequest(
                collectData
                , collectFolders
                , collectHosts
                , collectVdisk
                , collectVMs
                , collectSnapshots);

            // A concurrent bag because Parallel.ForEach adds from several threads; order is lost,
            // which is fine because responses are later picked by type.
            ConcurrentBag<BaseNutanixResponse> nutanixResponses = new ConcurrentBag<BaseNutanixResponse>();

            // Parallel.ForEach returns only after all fetches finish; an exception in any Fetch
            // comes out as an AggregateException, which RefreshData catches.
            ParallelLoopResult doAsync = Parallel.ForEach(nutanixRecords, n =>
            {
                nutanixResponses.Add(n.Fetch(_api));
            });

            this.PopulatedNutanixObjects(nutanixCollectData, nutanixResponses);
            return nutanixCollectData;
        }

        public List<Datastore> GetAllDataStores()
        {
            // Returns a new list copied from the held dictionary, or null if any link in the chain
            // is null.
            return nutanix?.DatastoresData?.Datastore?.Values?.ToList();
        }

        public List<VMachine> GetAllVMs()
        {
            return nutanix?.VMachinesData?.VMachine?.Values?.ToList();
        }

        /// <summary>
        /// Returns null for an empty uuid or one not present in the held hosts.
        /// </summary>
        public Host GetHostByUUID(string uuid)
        {
            Host host = null;
            if (!String.IsNullOrEmpty(uuid))
                nutanix?.HostsData?.Host?.TryGetValue(uuid, out host);

            return host;
        }

        /// <summary>
        /// Each category is keyed by Uuid with ToDictionary, which throws on duplicate or null
        /// keys; LastUpdate is stamped only for non-empty categories, which VerifyIfNeedSync later
        /// relies on.
        /// </summary>
        private void PopulatedNutanixObjects(NutanixAppliance nutanixCollectData, ConcurrentBag<BaseNutanixResponse> requestsResponses)
        {
            //Populating response into Nutanix DTO

            nutanixCollectData.Folder = this.GetResponsesOfType<FolderResponse, Folder>(requestsResponses).ToDictionary(c => c.Uuid, c => c);
            nutanixCollectData.VMachinesData.VMachine = this.GetResponsesOfType<VMsResponse, VMachine>(requestsResponses).ToDictionary(c => c.Uuid, c => c);

            if (nutanixCollectData.VMachinesData.VMachine.Count > 0)
                nutanixCollectData.VMachinesData.LastUpdate = DateTime.UtcNow;

            nutanixCollectData.DatastoresData.Datastore = this.GetResponsesOfType<DatastoreResponse, Datastore>(requestsResponses).ToDictionary(c => c.Uuid, c => c);

            if (nutanixCollectData.DatastoresData.Datastore.Count > 0)
                nutanixCollectData.DatastoresData.LastUpdate = DateTime.UtcNow;

            nutanixCollectData.HostsData.Host = this.GetResponsesOfType<HostResponse, Host>(requestsResponses).ToDictionary(c => c.Uuid, c => c);

            if (nutanixCollectData.HostsData.Host.Count > 0)
                nutanixCollectData.HostsData.LastUpdate = DateTime.UtcNow;

            // Disks with no VmUuid are dropped before keying, so only disks attached to a VM are
            // kept or diffed.
            nutanixCollectData.VDisksData.VDisk = this.GetResponsesOfType<VDiskResponse, VDisk>(requestsResponses).Where(c => !String.IsNullOrEmpty(c.VmUuid)).ToDictionary(c => c.Uuid, c => c);

            if (nutanixCollectData.VDisksData.VDisk.Count > 0)
                nutanixCollectData.VDisksData.LastUpdate = DateTime.UtcNow;

            nutanixCollectData.SnapshotsData.Snapshots = this.GetResponsesOfType<SnapshotsResponse, Snapshots>(requestsResponses)
                .ToDictionary(c => c.Uuid, c => c);

            if (nutanixCollectData.SnapshotsData.Snapshots.Count > 0)
                nutanixCollectData.SnapshotsData.LastUpdate = DateTime.UtcNow;

            // Runs after every dictionary is filled, because linking looks objects up across
            // categories.
            this.AssociateObjectWithOtherObject(nutanixCollectData);
        }

        /// <summary>
        /// Writes fields of the polled objects in place: folder NTP servers onto hosts, datastore
        /// names onto disks, then host, snapshot and disk data onto VMs.
        /// </summary>
        private void AssociateObjectWithOtherObject(NutanixAppliance nutanixCollectData)
        {
            //Here we are associating objects with other objects

            AssociateHostNTPServersWithFolder(nutanixCollectData.Folder, nutanixCollectData.HostsData.Host);
            AssociateDatastoreWithVDisk(nutanixCollectData.VDisksData.VDisk, nutanixCollectData.DatastoresData.Datastore);
            AssociateHostDetailAndVDisksReferencesAndSlapshotsWithVM(nutanixCollectData.VMachinesData.VMachine
                , nutanixCollectData.HostsData.Host
                , nutanixCollectData.SnapshotsData.Snapshots
                , nutanixCollectData.VDisksData.VDisk);
        }

        /// <summary>
        /// Only VMs whose power state is ON are enriched; others keep whatever values their fetched
        /// objects carry.
        /// </summary>
        private void AssociateHostDetailAndVDisksReferencesAndSlapshotsWithVM(
            Dictionary<string, VMachine> vMachine
            , Dictionary<string, Host> hosts
            , Dictionary<string, Snapshots> snap
            , Dictionary<string, VDisk> vdisk)
        {
            IEnumerable<VMachine> turnOnVMs = vMachine.Values.Where(c => c?.VMpowerState == PowerState.ON);

            // One list of disks per VmUuid, so each VM's disks are found with one lookup instead
            // of a scan per VM.
            Dictionary<string, List<VDisk>> groupedVDisks = vdisk.Values
                .GroupBy(c => c.VmUuid)
                .ToDictionary(c => c.Key, c => c.ToList());

            Dictionary<string, List<Snapshots>> groupedSnaps = snap.Values
                .GroupBy(c => c.vm_uuid)
                .ToDictionary(c => c.Key, c => c.ToList());

            foreach (VMachine vm in turnOnVMs)
            {
                if (vm == null)
                    continue;

                if (!String.IsNullOrEmpty(vm.HostUuid))
                {
                    Host host;
                    // Copies CPU model and frequency from the VM's host when the host was fetched
                    // this cycle.
                    if (hosts.TryGetValue(vm.HostUuid, out host))
                    {
                        vm.CPUModel = host.CpuModel;
                        vm.CPUSpeed = host.CpuFrequencyInHz;
                    }
                }

                // Snapshot and disk lookups are keyed by VM uuid, so they are skipped for a VM
                // without one.
                if (String.IsNullOrEmpty(vm.Uuid))
                    continue;

                // True when any snapshot in this poll names the VM in vm_uuid.
                vm.VMSnapshotExists = groupedSnaps.ContainsKey(vm.Uuid);

                List<VDisk> vdisksOnVM;
                // Each metric is the maximum across the VM's disks, taken independently; disks
                // with ReadIOPS 50 and 120 and WriteIOPS 30 and 10 give 120 and 30, possibly from
                // different disks.
                if (groupedVDisks.TryGetValue(vm.Uuid, out vdisksOnVM)
                    && vdisksOnVM.Count > 0 )
                {
                    vm.VdiskReadIOPS = vdisksOnVM.Max(v => v.ReadIOPS);
                    vm.VDiskReadLatency = vdisksOnVM.Max(v => v.ReadLatency);
                    vm.VDiskReadKBps = vdisksOnVM.Max(v => v.ReadRate);
                    vm.VDiskWriteIOPS = vdisksOnVM.Max(v => v.WriteIOPS);
                    vm.VdiskWriteLatency = vdisksOnVM.Max(v => v.WriteLatency);
                    vm.VdiskWriteKBps = vdisksOnVM.Max(v => v.WriteRate);
                }
            }
        }

        /// <summary>
        /// Matches a disk's StorageContainerUuid against datastore keys (their Uuid) and copies the
        /// datastore name onto the disk.
        /// </summary>
        private void AssociateDatastoreWithVDisk(Dictionary<string, VDisk> vdisks, Dictionary<string, Datastore> datastores)
        {
            foreach (VDisk vDisk in vdisks.Values)
            {
                if (vDisk == null)
                    continue;

                if (vDisk.StorageContainerUuid != null)
                {
                    Datastore datastore;
                    if (datastores.TryGetValue(vDisk.StorageContainerUuid, out datastore))
                    {
                        vDisk.DatastoreName = datastore.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Folders are keyed by Uuid, so a host's ClusterUuid is matched to a folder's Uuid and
        /// that folder's NTP servers are copied onto the host.
        /// </summary>
        private void AssociateHostNTPServersWithFolder(Dictionary<string, Folder> folders, Dictionary<string, Host> hosts)
        {
            foreach (var host in hosts.Values)
            {
                if (host == null)
                    continue;

                if (!String.IsNullOrEmpty(host.ClusterUuid))
                {
                    Folder folder;
                    if (folders.TryGetValue(host.ClusterUuid, out folder))
                    {
                        host.NTPServers = folder.NtpServers;
                    }
                }
            }

        }

        /// <summary>
        /// Builds one request record per enabled flag; the records are fetched in parallel by
        /// CollectData.
        /// </summary>
        private List<BaseRecord> CreateListNutanixDataApiRequest(bool collectData,
            bool collectFolders,
            bool collectHosts,
            bool collectVdisk,
            bool collectVMs,
            bool collectSnapshots)
        {
            //Creating a list of requests

            List<BaseRecord> nutanixRecords = new List<BaseRecord>();

            if (collectData)
                nutanixRecords.Add(new DatatoreRecord());
            if (collectFolders)
                nutanixRecords.Add(new FolderRecord());
            if (collectHosts)
                nutanixRecords.Add(new HostRecord());
            if (collectVdisk)
                nutanixRecords.Add(new VdiskRecord());
            if (collectVMs)
            {
                // The registry flag is read again on each cycle, so changing it affects the next
                // poll without restarting.
                bool shouldFilterVMWithName = GetEnableValueFilterByControllVM();
                nutanixRecords.Add(new VMsRecord(shouldFilterVMWithName));
            }
            if (collectSnapshots)
                nutanixRecords.Add(new SnapshotsRecord());

            return nutanixRecords;
        }

        /// <summary>
        /// Returns true only when the registry value converts to a nonzero integer; a missing key
        /// or value gives false, and any read or conversion error is logged and gives false.
        /// </summary>
        private bool GetEnableValueFilterByControllVM()
        {
            try
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    if (registryKey is null)
                        return false;

                    // Example: a DWORD of 0 gives false, 1 or 5 gives true; the default 0 applies
                    // when the value is missing.
                    return Convert.ToBoolean(Convert.ToInt32(registryKey.GetValue(enableFilterByCVM, 0)));
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed during read CVM filter enabled from Registry.", ex);
                return false;
            }
        }

        /// <summary>
        /// Takes only the first response whose runtime type is TSource and returns its entities
        /// when getEntities yields a non-empty TResult array; further responses of that type are
        /// ignored.
        /// </summary>
        private IEnumerable<TResult> GetResponsesOfType<TSource, TResult>(ConcurrentBag<BaseNutanixResponse> requestsResponses)
            where TSource : class
            where TResult : class
        {
            if (requestsResponses == null)
                return Enumerable.Empty<TResult>();

            var anyFirstType = requestsResponses.OfType<TSource>().FirstOrDefault();
            // Null entities, an empty array or an array of another element type all fall through
            // to the empty result.
            if(anyFirstType is BaseNutanixResponse baseNutanixResponse       
                && baseNutanixResponse.getEntities() is TResult[] typeResult 
                && typeResult.Length > 0)
            {
                return typeResult;
            }

            return Enumerable.Empty<TResult>();
        }

        /// <summary>
        /// Performs the login and returns its response; Start checks its StatusCode.
        /// </summary>
        public FolderResponse TestConnection()
        {
            return _api.DoLogin();
        }

        /// <summary>
        /// Passes the action straight to the API client and returns its status code unchanged.
        /// </summary>
        public StatusCode PostData(string entity, string uuid, NutanixAccessor.Records.Enums.Action action, string userName, string password, string domain)
        {
            return _api.PostData(entity, uuid, action, userName, password, domain);
        }

        /// <summary>
        /// Same as Dispose; Start can run again afterwards because it recreates the timer when the
        /// disposed flag is set.
        /// </summary>
        public void Stop()
        {
            this.Dispose();
        }

        /// <summary>
        /// The login must return StatusCode.OK, otherwise Start logs and throws with the text from
        /// GetErrorMessage before any timer exists.
        /// </summary>
        public void Start()
        {
            FolderResponse response = TestConnection();

            if (!VerifyLoginSuccessWasMade(response))
            {
                string errorMessage = GetErrorMessage(response.StatusCode);
                _logger.Error(errorMessage);
                throw new Exception(errorMessage);
            }

            lock (syncRoot)
            {
                // A second Start on a running instance keeps the existing timer and just runs an
                // extra refresh, which re-arms it.
                if (_refreshTimer == null || _isDisposed)
                {
                    _refreshTimer = new System.Threading.Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
                    _isDisposed = false;
                }
                // The first refresh runs synchronously on the caller's thread, so Start returns
                // only after a full cycle, including any retry pauses.
                RefreshData();
            }
        }

        /// <summary>
        /// 401 and 403 are reported as bad credentials; every other status gets the generic
        /// message.
        /// </summary>
        public string GetErrorMessage(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Unauthorized || statusCode == StatusCode.Forbidden)
            {
                return "User name or password is incorrect";
            }
            else
            {
                return "There was an error accessing the service at the supplied address.";
            }
        }

        /// <summary>
        /// Holds syncRoot for the whole cycle, including fetches, retries and the 100 second pause,
        /// so Start, Dispose and a timer tick wait for it.
        /// </summary>
        private void RefreshData()
        {
            lock (syncRoot)
            {
                if (_isDisposed)
                    return;

                // A new list, so events from earlier cycles keep their own change lists.
                this._colletionChanges = new List<NutanixChanges>();
                try
                {
                    NutanixAppliance nutanixCollectData = CollectData();

                    // A true result means that even after the retries no folders came back, and
                    // the cycle is treated as a failure.
                    bool isValidPolled = this.VerifyPolledInformationIsNotInexactState(ref nutanixCollectData);

                    if (isValidPolled)
                        throw new Exception("There was an error accessing the service at the supplied address.");

                    // Merge first, then notify, so handlers see the change list and the held state
                    // from the same cycle.
                    this.UpdateNutanixFromPolledInformation(nutanixCollectData);
                    OnRepositoryRefreshed(new NutanixRepositoryRefreshEventArgs(this._colletionChanges));
                }
                catch (Exception ex)
                {
                    // The error is both logged and raised; held state is untouched when the
                    // failure happens before the merge.
                    _logger.Error("Failed to refresh data. Error: " + ex.Message);
                    this.OnCollectionError(ex);
                }
                finally
                {
                    // Runs after success or failure, so polling keeps going after errors; with a
                    // 20 second interval the next cycle starts 20 seconds after this one ends.
                    if (!_isDisposed && _refreshTimer != null)
                        _refreshTimer.Change((int)_refreshCollectionTime.TotalMilliseconds, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Collects the data again while the polled information has no folders; returns true if it is still invalid.
        /// </summary>
        private bool VerifyPolledInformationIsNotInexactState(ref NutanixAppliance nutanixCollectData)
        {
            // Trace: tryCount 1 and 2 recollect; at 3 it recollects and, if still invalid, sleeps
            // 100 seconds; 4 and 5 recollect; the loop stops at 6, so at most five extra
            // collections and one pause.
            int tryCount = 1;
            while (IsPolledInformationWithInvalidData(nutanixCollectData) && tryCount < 6)
            {
                nutanixCollectData = CollectData();
                if(tryCount % 3 == 0)
                    if (IsPolledInformationWithInvalidData(nutanixCollectData))
                        Thread.Sleep(sleepHavingErrorRefrashingInMilisecond);

                tryCount++;
            }

            return IsPolledInformationWithInvalidData(nutanixCollectData);
        }

        private bool IsPolledInformationWithInvalidData(NutanixAppliance nutanixCollectData)
        {
            // Only an empty folder set counts as invalid; empty VMs, hosts or disks do not.
            return nutanixCollectData.Folder.Count == 0;
        }

        /// <summary>
        /// We create a delta comparing what we have and what we got
        /// </summary>
        private void UpdateNutanixFromPolledInformation(NutanixAppliance nutanixCollectData)
        {
            ///Preserve or Sync - the objects has the LastUpdate to be compare so people will not see 
            ///the items hiden from our property renge
            UpadateVMachination(nutanixCollectData.VMachinesData.VMachine, nutanixCollectData.VMachinesData.LastUpdate);
            // Folders must be diffed before UpdateSnapshotsOnCollectedDataAndCurrent replaces the
            // held folders, or every polled folder would look like an update and none would be
            // reported deleted.
            UpadateDatastorePopulated(nutanixCollectData.DatastoresData.Datastore, nutanixCollectData.DatastoresData.LastUpdate);
            UpadateHostPopulated(nutanixCollectData.HostsData.Host, nutanixCollectData.HostsData.LastUpdate);
            UpadateVDisk(nutanixCollectData.VDisksData.VDisk, nutanixCollectData.VDisksData.LastUpdate);
            CompareFoldersOnCollectedDataAndCurrent(nutanixCollectData.Folder);
            UpdateSnapshotsOnCollectedDataAndCurrent(nutanixCollectData);
        }

        /// <summary>
        /// Folders are diffed every cycle with no freshness check: held keys become Update, new
        /// keys Add, and held keys missing from the poll Delete; the held folders themselves are
        /// replaced later.
        /// </summary>
        private void CompareFoldersOnCollectedDataAndCurrent(Dictionary<string, Folder> folders)
        {
            foreach (var vm in folders)
            {
                if (nutanix.Folder != null)
                {
                    if (nutanix.Folder.ContainsKey(vm.Key))
                    {
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Update));
                        continue; //The item exists and then should not be deleted(there is no serialized property to set complex object)
                    }
                }
                this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Add));
            }
            if (nutanix.Folder != null)
            {
                foreach (var vm in nutanix.Folder)
                {
                    if (!folders.ContainsKey(vm.Key))
                    {
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Delete));
                    }
                }
            }
        }

        /// <summary>
        /// Same diff as folders but only when VerifyIfNeedSync allows it; then the held dictionary
        /// is emptied and refilled in place and its stamp set to now.
        /// </summary>
        private void UpadateVDisk(Dictionary<string, VDisk> vdisks, DateTime collectedDataLastupdate)
        {
            if (VerifyIfNeedSync(collectedDataLastupdate, nutanix.VDisksData.LastUpdate))
            {
                foreach (var vm in vdisks)
                {
                    if (nutanix.VDisksData.VDisk != null)
                    {
                        if (nutanix.VDisksData.VDisk.ContainsKey(vm.Key))
                        {
                            this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Update));
                            continue; //The item exists and then should not be deleted(there is no serialized property to set complex object)
                        }
                    }
                    this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Add));
                }

                if (nutanix.VDisksData.VDisk != null)
                {
                    foreach (var vm in nutanix.VDisksData.VDisk)
                    {
                        if (!vdisks.ContainsKey(vm.Key))
                        {
                            this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Delete));
                        }
                    }
                }

                nutanix.VDisksData.VDisk.Clear();
                foreach (var vm in vdisks)
                {
                    nutanix.VDisksData.VDisk.Add(vm.Key, vm.Value);

                }
                nutanix.VDisksData.LastUpdate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Sync when the polled stamp is set and within two minutes of (or newer than) the held
        /// stamp, or when the held stamp is set and over ten minutes old; example: polled stamped
        /// now, held stamped 20 seconds ago gives now plus 2 minutes, later than the held stamp, so
        /// sync.
        /// </summary>
        private bool VerifyIfNeedSync(DateTime polledDataLastUpdate, DateTime currentPolledStorageLastUpdate)
        {
            return ( polledDataLastUpdate != DateTime.MinValue && polledDataLastUpdate.AddMinutes(2) > currentPolledStorageLastUpdate)
                    || (currentPolledStorageLastUpdate != DateTime.MinValue
                        && currentPolledStorageLastUpdate.AddMinutes(10) < DateTime.UtcNow);
        }

        /// <summary>
        /// Host diff and replace, gated by VerifyIfNeedSync like the other categories.
        /// </summary>
        private void UpadateHostPopulated(Dictionary<string, Host> hosts, DateTime collectedDataLastUpdate)
        {
            if (VerifyIfNeedSync(collectedDataLastUpdate, nutanix.HostsData.LastUpdate))
            {
                foreach (var host in hosts)
                {
                    if (nutanix.HostsData.Host != null && nutanix.HostsData.Host.ContainsKey(host.Key))
                    {
                        this._colletionChanges.Add(new NutanixChanges(host.Value, NutanixChangesType.Update));
                        continue; //The item exists and then should not be deleted(there is no serialized property to set complex object)
                    }
                    else
                        this._colletionChanges.Add(new NutanixChanges(host.Value, NutanixChangesType.Add));
                }

                if (nutanix.HostsData.Host != null)
                {
                    foreach (var vm in nutanix.HostsData.Host)
                    {
                        if (!hosts.ContainsKey(vm.Key))
                        {
                            this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Delete));
                        }
                    }
                }
                nutanix.HostsData.Host.Clear();
                foreach (var vm in hosts)
                {
                    nutanix.HostsData.Host.Add(vm.Key, vm.Value);

                }

                nutanix.HostsData.LastUpdate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Datastore diff and replace, gated by VerifyIfNeedSync like the other categories.
        /// </summary>
        private void UpadateDatastorePopulated(Dictionary<string, Datastore> datastore, DateTime polledDataLastUpdate)
        {
            if (VerifyIfNeedSync(polledDataLastUpdate, nutanix.DatastoresData.LastUpdate))
            {
                foreach (var vm in datastore)
                {
                    if (nutanix.DatastoresData.Datastore != null && nutanix.DatastoresData.Datastore.ContainsKey(vm.Key))
                    {
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Update));
                        continue; //The item exists and then should not be deleted(there is no serialized property to set complex object)
                    }
                    else
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Add));
                }
                if (nutanix.DatastoresData.Datastore != null)
                {
                    foreach (var vm in nutanix.DatastoresData.Datastore)
                    {
                        if (!datastore.ContainsKey(vm.Key))
                        {
                            this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Delete));
                        }
                    }
                }

                nutanix.DatastoresData.Datastore.Clear();
                foreach (var vm in datastore)
                {
                    nutanix.DatastoresData.Datastore.Add(vm.Key, vm.Value);

                }

                nutanix.DatastoresData.LastUpdate = DateTime.UtcNow;
            }

        }

        /// <summary>
        /// VM diff: when the held dictionary is null every polled VM is an Add and no deletes are
        /// recorded; the held contents are then replaced.
        /// </summary>
        private void UpadateVMachination(Dictionary<string, VMachine> nutanixVMs, DateTime collectedDataLastUpdate)
        {
            if (VerifyIfNeedSync(collectedDataLastUpdate, nutanix.VMachinesData.LastUpdate))
            {
                foreach (var vm in nutanixVMs)
                {
                    if (nutanix.VMachinesData.VMachine == null || !nutanix.VMachinesData.VMachine.ContainsKey(vm.Key))
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Add));
                    else
                        this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Update));
                }

                if (nutanix.VMachinesData.VMachine != null)
                {
                    foreach (var vm in nutanix.VMachinesData.VMachine)
                    {
                        if (!nutanixVMs.ContainsKey(vm.Key))
                        {
                            this._colletionChanges.Add(new NutanixChanges(vm.Value, NutanixChangesType.Delete));
                        }
                    }
                }

                nutanix.VMachinesData.VMachine.Clear();
                foreach(var vm in nutanixVMs)
                {
                    nutanix.VMachinesData.VMachine.Add(vm.Key, vm.Value);
                  
                }

                nutanix.VMachinesData.LastUpdate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Held folders are replaced on every cycle; snapshots are replaced only when
        /// VerifyIfNeedSync allows it, and no change entries are recorded for snapshots.
        /// </summary>
        private void UpdateSnapshotsOnCollectedDataAndCurrent(NutanixAppliance nutanixCollectData)
        {
            nutanix.Folder.Clear();

            foreach (var vm in nutanixCollectData.Folder)
            {
                nutanix.Folder.Add(vm.Key, vm.Value);
            }

            if (VerifyIfNeedSync(nutanixCollectData.SnapshotsData.LastUpdate, nutanix.SnapshotsData.LastUpdate))
            {
                nutanix.SnapshotsData.Snapshots.Clear();

                foreach (var vm in nutanixCollectData.SnapshotsData.Snapshots)
                {
                    nutanix.SnapshotsData.Snapshots.Add(vm.Key, vm.Value);
                }

                nutanix.SnapshotsData.LastUpdate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Only OK counts as a successful login; any other status fails Start.
        /// </summary>
        private bool VerifyLoginSuccessWasMade(FolderResponse folderResponse)
        {
            return folderResponse.StatusCode == StatusCode.OK;
        }

        /// <summary>
        /// A registry value is used only if present and between 5 and 3600 inclusive; e.g. 4000 is
        /// rejected and 20 seconds is used.
        /// </summary>
        private int GetRefreshCollectionTimeInSeconds()
        {
            int collectionFrequencyInSeconds = GetCollectionFrequencyInSecondsValueFromLocalMachine();
            if (collectionFrequencyInSeconds != registryNotfoundKeyValue)
            {
                if ((collectionFrequencyInSeconds >= minPollingFrequencyInSeconds)
                    && (collectionFrequencyInSeconds <= collectionFrequencyInSecondsValueFromLocalMachine))
                    return collectionFrequencyInSeconds;
            }

            return defaultCollectionFrequencyInSecondsFromCode;
        }

        /// <summary>
        /// Returns -1 for a missing key, a missing value (the default passed to GetValue) or any
        /// conversion error; errors are swallowed without logging.
        /// </summary>
        private int GetCollectionFrequencyInSecondsValueFromLocalMachine()
        {
            try
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    if (registryKey is null)
                        return registryNotfoundKeyValue;

                    return Convert.ToInt32(
                        registryKey.GetValue(refreshCollectionTimeInSecondsKey, registryNotfoundKeyValue));
                }
            }
            catch (Exception )
            {
                return registryNotfoundKeyValue;
            }

        }

        /// <summary>
        /// Idempotent under syncRoot: disposes the timer and the API client once; the timer field
        /// stays set, so Start relies on the disposed flag to rebuild it.
        /// </summary>
        public void Dispose()
        {
            lock (syncRoot)
            {
                if (_isDisposed)
                    return;  // Already disposed, do nothing 

                _isDisposed = true;

                if (_refreshTimer != null)
                {
                    // A tick already waiting on the lock will see the disposed flag and return
                    // without re-arming.
                    _refreshTimer.Dispose();
                }

                _api?.Dispose();
            }
        }

        /// <summary>
        /// Handlers run on the refreshing thread while syncRoot is still held.
        /// </summary>
        private void OnRepositoryRefreshed(NutanixRepositoryRefreshEventArgs args)
        {
            _repositoryRefreshed(this, args);
        }

        private void OnCollectionError(Exception ex)
        {
            // Wraps the exception in ErrorEventArgs; like the refresh event, it is raised inside
            // the refresh lock.
            _collectionError(this, new ErrorEventArgs(ex));
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; the state argument is not used.
        /// </summary>
        private void OnTimer(Object obj)
        {
            RefreshData();
        }
    }
}
