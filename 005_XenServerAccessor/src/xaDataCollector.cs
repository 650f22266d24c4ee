/*
 * Keeps a live view of a XenServer pool for monitoring and runs power operations on its VMs and
 * hosts through the XenAPI library. Start parses Url with ExtractTypeConnCol and logs in through
 * Connection, which follows HOST_IS_SLAVE replies to the pool master and falls back to http when
 * the scheme is not fixed. It then fills the shared XARepository, checks the pool against PoolId
 * and arms two one-shot timers. TimerCallback refreshes the records and derived lookup tables;
 * RRDTimerCallback pulls performance samples from each host. Each callback re-arms its own timer
 * while isTimerRunning is set, with stateEvent keeping arming and Dispose apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Net;
using log4net;
using XenAPI;
using System.IO;
using CalnoRix.Common;

namespace XenServerAccessor
{
    public partial class xaDataCollector
    {
        /// <summary>
        /// Used when a web-level connection failure is turned into a collection exception.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Settings and enums

        /// <summary>
        /// Binary multiples: GIGA is 1024^3 = 1073741824 bytes.
        /// </summary>
        public static readonly long GIGA = 1024L * 1024L * 1024L;
        public static readonly long MEGA = 1024L * 1024L;
        public static readonly long KILO = 1024;

        public static Guid guidNameSpace = new Guid("7364262C-4433-433C-B67B-6422C833A105");

        /// <summary>
        /// Matched against ErrorDescription[0] of a XenAPI Failure in Connection;
        /// ErrorDescription[1] then holds the address to retry.
        /// </summary>
        public const string SLAVE_ERROR = "HOST_IS_SLAVE";
        /// <summary>
        /// Keys under which the derived lookup tables are stored with repository.SetAdditionalData
        /// on each refresh.
        /// </summary>
        public const string HOST2SR = "host2sr";
        public const string HOST2PBD = "host2pbd";
        public const string VM2VBD = "vm2vbd";
        public const string PBD2SR = "pbd2sr";
        public const string SRshortID2LongID = "SRshortID2LongID";
        public const string SRlongID2shortID = "SRlongID2shortID";

        /// <summary>
        /// Parsed by ExtractTypeConnCol into hostAddress, port and connectionProtocol; it is not
        /// read directly when connecting.
        /// </summary>
        private string url;
        private string user;
        private SecureString password;
        /// <summary>
        /// May differ from the Url host once a slave redirect has been followed, and later logins
        /// start from the new value.
        /// </summary>
        private string hostAddress;
        private int port;
        /// <summary>
        /// In seconds; multiplied by 1000 each time the refresh timer is armed, so a change applies
        /// at the next arming.
        /// </summary>
        private int interval;
        private int perfDataInterval;
        private int rrdSampleInterval;
        /// <summary>
        /// Running uptime total that UptimeHelper advances together with stopWatch on each refresh.
        /// </summary>
        private double totalUptimeInSec;
        private Stopwatch stopWatch;
        private readonly XARepository repository;
        private readonly Timer timer;
        private readonly Timer perfDataRetrieverTimer;
        /// <summary>
        /// Cleared by Stop before the timers are disarmed, so a callback already in flight does not
        /// re-arm its timer or raise RRD events.
        /// </summary>
        private bool isTimerRunning;
        /// <summary>
        /// Serialises logins with ApplyConnectionParameters, so a session is never opened while the
        /// URL or credentials are half replaced.
        /// </summary>
        private readonly object connectionLock;
        private bool hasDisposeBeenCalled;
        /// <summary>
        /// Taken around every timer Change and Dispose; Change on a disposed Timer throws
        /// ObjectDisposedException.
        /// </summary>
        private readonly object stateEvent;
        /// <summary>
        /// Uptime seconds per VM UUID, passed to the VM wrappers on each refresh and pruned when a
        /// VM disappears.
        /// </summary>
        private Dictionary<string, double> vmUptimes;
        /// <summary>
        /// Last skewed RRD end time seen per host address; guarded by its own lock.
        /// </summary>
        private readonly Dictionary<string, DateTime> rrdUpdateTimestamp;
        /// <summary>
        /// One reader per host address, reused across samples and dropped when the host no longer
        /// appears in the pool.
        /// </summary>
        private readonly Dictionary<string, RRDUpdateReader> rrdReaders;
        /// <summary>
        /// AutoDetect is the only value that allows TryConnect to fall back from https to http.
        /// </summary>
        private ConnectionProtocol connectionProtocol;
        private readonly bool allowSelfSignedCertificate;

        /// <summary>
        /// The pool UUID associated with the connection url
        /// </summary>
        public string PoolId
        {
            // Start compares this with the first pool record's uuid, ignoring case, and fails when
            // they differ.
            get { return repository.PoolId; }
            set { repository.PoolId = value; }
        }

        /// <summary>
        /// The connection URL which specifies the host address, and optionally port.
        /// http:// or https:// must be specified to ensure the correct protocol is used
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// The user name used for connecting and authenticating to the host.
        /// </summary>
        public string User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// The password used for connecting and authenticating to the host.
        /// </summary>
        public SecureString Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// The host address as it resolved at the last successful connection attempt
        /// </summary>
        public string HostAddress
        {
            get { return hostAddress; }
            private set { hostAddress = value; }
        }

        /// <summary>
        /// The host port as it resolved at the last successful connection attempt
        /// </summary>
        public int Port
        {
            get { return port; }
            private set { port = value; }
        }

        /// <summary>
        /// Indicates whether the specified address is part of the pool
        /// </summary>
        /// <param name="address">The address to test</param>
        /// <returns>true if <paramref name="address"/> is part of the pool otherwise false</returns>
        public bool IsPoolHost(string address)
        {
            // The set is replaced on each performance sample with the addresses of the hosts then
            // in the repository, compared without regard to case; before the first sample it is
            // empty.
            return poolHosts.Contains(address);
        }

        /// <summary>
        /// The time interval in which XenServer data repository will be updated. Zero will disable periodic refresh.
        /// </summary>
        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        /// <summary>
        /// The time interval in which performance metrics will be updated. Zero will disable periodic refresh.
        /// </summary>
        public int PerformanceDataInterval
        {
            get { return perfDataInterval; }
            set { perfDataInterval = value; }
        }

        /// <summary>
        /// The sampling interval of performance metrics in seconds
        /// </summary>
        public int RRDSampleInterval
        {
            get { return rrdSampleInterval; }
            set { rrdSampleInterval = value; }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Helper function to allow the using pattern for logging out of the current session on the client
        /// </summary>
        private class SessionDisposer : IDisposable
        {
            /// <summary>
            /// The client connected to the host
            /// </summary>
            public Session Session1;

            /// <summary>
            /// Wraps an open session so a using block logs it out on exit.
            /// </summary>
            public SessionDisposer(Session session)
            {
                Session1 = session;
            }

            public void Dispose()
            {
                try
                {
                    // Exceptions from logout are swallowed so that an exception from the body of
                    // the using block is not replaced.
                    Session1.logout();
                }
                catch
                {
                    // don't let the Dispose function throw exceptions.
                    // This is especially important when called within the context
                    // of the "using" statement
                }
            }
        }

        /// <summary>
        /// Both timers are created with infinite due time and period, so nothing runs until Start
        /// arms them; intervals and the self-signed certificate setting come from the meta
        /// configuration.
        /// </summary>
        public xaDataCollector()
        {
            connectionLock = new object();
            stateEvent = new object();
            rrdUpdateTimestamp = new Dictionary<string, DateTime>();

            rrdReaders = new Dictionary<string, RRDUpdateReader>();
            StringComparer ignoreCase = StringComparer.OrdinalIgnoreCase;
            poolHosts = new HashSet<string>(ignoreCase);
            this.repository = new XARepository();

            XenServerAccessorMetaConfig config = XenServerAccessorMetaConfig.GetMetaConfig();

            this.interval = config.Interval;
            this.perfDataInterval = config.PerformanceDataInterval;
            this.rrdSampleInterval = config.RRDSampleInterval;
            this.allowSelfSignedCertificate = config.AllowSelfSignedCertificate;
            this.timer = new Timer(TimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            this.perfDataRetrieverTimer = new Timer(RRDTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            vmUptimes = new Dictionary<string, double>();
            totalUptimeInSec = 0.0;
            this.stopWatch = new Stopwatch();
        }

        #endregion

        /// <summary>
        /// starts monitoring of the host.
        /// </summary>
        public void Start()
        {
            // Must run before Connection, since it sets HostAddress, Port and the protocol from
            // Url.
            ExtractTypeConnCol();
            // Empty credentials make Connection use the stored User and Password.
            using (SessionDisposer disp = Connection(string.Empty, string.Empty))
            {
                PopulateRepository(disp.Session1);
            }
            Pool[] pools = this.repository.GetCollection<Pool>();
            if (pools == null || pools.Length == 0)
            {
                throw new XenServerDataCollectionException("Failed to find pool record", XenServerErrorType.Url);
            }
            // A pool with a different UUID means the URL now leads to another pool, so collection
            // is refused before any timer is armed.
            if (string.Compare(pools[0].uuid, this.PoolId, true) != 0)
            {
                throw new XenServerDataCollectionException(string.Format("The URL '{0}' refers to a different pool than the one initially configured. Pool found '{1}' (master {2})", this.Url, pools[0].name_label, HostAddress), XenServerErrorType.Url);
            }
            if (this.Interval > 0)
            {
                lock (stateEvent)
                {
                    if (!hasDisposeBeenCalled)
                    {
                        // One-shot timer: the period is infinite and TimerCallback re-arms it, so
                        // refreshes never overlap.
                        timer.Change(this.Interval * 1000, Timeout.Infinite);
                    }
                }
            }
            // Set only after arming; the first refresh waits a full Interval, and the direct RRD
            // call below needs the flag set or it returns at once.
            isTimerRunning = true;
            try
            {
                // Takes the first performance sample synchronously; its finally block arms the
                // performance timer and raises the event only when PerformanceDataInterval is
                // above zero.
                RRDTimerCallback(null);
            }
            catch
            {
                //ignore any timer exceptions since data may not be available
            }
        }

        #region Properties and events

        /// <summary>
        /// Raised when a performance metrics update has been received
        /// </summary>
        public event EventHandler<XenServerRRDUpdatesEventArgs> RRDUpdatesSampled;
        private void NotifyNewReadings(XenServerRRDUpdatesEventArgs eventArgs)
        {
            // The handler list is copied before the null check so an unsubscribe on another thread
            // cannot turn it null between check and call.
            EventHandler<XenServerRRDUpdatesEventArgs> sampled = RRDUpdatesSampled;
            if (sampled != null) sampled(this, eventArgs);
        }

        /// <summary>
        /// Indicates that the repository has been refresh with new information
        /// </summary>
        public event EventHandler<XenServerRepositoryRefreshEventArgs> RepositoryRefreshed;
        private void NotifyRepositoryRefreshed(XenServerRepositoryRefreshEventArgs eventArgs)
        {
            EventHandler<XenServerRepositoryRefreshEventArgs> refreshed = RepositoryRefreshed;
            if (refreshed == null) return;
            refreshed(this, eventArgs);
        }

        /// <summary>
        /// Raised when a handled error occurred in DataCollector thread.
        /// </summary>
        public event ErrorEventHandler CollectionError;
        /// <summary>
        /// Refresh failures from the timer thread are reported here instead of being thrown, since
        /// an unhandled exception on a timer thread ends the process.
        /// </summary>
        private void NotifyCollectionError(Exception e)
        {
            ErrorEventHandler err = CollectionError;
            if (err == null) return;
            err(this, new ErrorEventArgs(e));
        }




        /// <summary>
        /// Raised when a time skew between a host and the collector machine has been discovered
        /// </summary>
        public event EventHandler<HostRRDTimeskewDiscovered> HostTimeskewDiscovered;

        private void OnHostTimeskewDiscovered(HostRRDTimeskewDiscovered e)
        {
            EventHandler<HostRRDTimeskewDiscovered> skewed = HostTimeskewDiscovered;
            if (skewed != null)
                skewed(this, e);
        }        

        #endregion

        /// <summary>
        /// Stop the data collection
        /// </summary>
        public void Stop()
        {
            // Cleared before taking the lock, so a callback finishing now skips re-arming even if
            // it runs before the timers are disarmed.
            isTimerRunning = false;
            lock (stateEvent)
            {
                // After Dispose the timers are gone and Change would throw.
                if (hasDisposeBeenCalled)
                    return;

                //cancel both timers and do not wait on any callback
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                perfDataRetrieverTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Release all resources that has been allocated
        /// </summary>
        public void Dispose()
        {
            // Safe to call twice; the flag is set under the same lock the callbacks take before
            // re-arming, so none re-arms a disposed timer.
            lock (stateEvent)
            {
                if (hasDisposeBeenCalled)
                {
                    return;
                }

                hasDisposeBeenCalled = true;

                //dispose of each timer
                timer.Dispose();
                perfDataRetrieverTimer.Dispose();

                // The password is disposed here; a later login with stored credentials gets an
                // empty string from EncryptionUtils_Unprotect.
                if (Password != null)
                {
                    Password.Dispose();
                    Password = null;
                }
            }
        }

        /// <summary>
        /// Tests the connectivity with remote host using the passed parameters
        /// </summary>
        /// <returns>The remote host informatio</returns>
        public XenServerPoolInfo TestConnection()
        {
            // Opens and logs out its own session and leaves the repository and timers untouched.
            XenServerPoolInfo ret = new XenServerPoolInfo();
            ExtractTypeConnCol();
            using (SessionDisposer disp = Connection(string.Empty, string.Empty))
            {
                Dictionary<XenRef<Pool>, Pool> poolColl = Pool.get_all_records(disp.Session1);
                if (poolColl.Count == 0)
                {
                    throw new XenServerDataCollectionException("Failed to obtain pool at the specified address.", XenServerErrorType.Url);
                }
                Pool pool = null;
                // Takes whichever pool record the dictionary yields first.
                foreach (Pool poolInstance in poolColl.Values)
                {
                    pool = poolInstance;
                    break;
                }
                ret.UUID = pool.uuid;
                ret.Name = pool.name_label;
                ret.Description = pool.name_description;
                ret.Master = pool.master;
                // An unnamed pool is reported by its master's host name; if that is empty too, the
                // URL is treated as unusable.
                if (string.IsNullOrEmpty(ret.Name))
                {
                    ret.Name = Host.get_hostname(disp.Session1, pool.master);
                    if (string.IsNullOrEmpty(ret.Name))
                    {
                        throw new XenServerDataCollectionException("Failed to obtain pool information. The pools' name and its master name are empty.", XenServerErrorType.Url);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Updates connection parameters.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="user"></param>
        /// <param name="passwd"></param>
        public void ApplyConnectionParameters(string url, string user, SecureString passwd)
        {
            // Held while the fields are replaced so no login in Login reads a mix of old and new
            // values.
            lock (connectionLock)
            {
                //update members
                this.Url = url;
                // Re-derives HostAddress, Port and protocol from the new URL, discarding any
                // master address learned from a redirect.
                ExtractTypeConnCol();
                this.User = user;
                // The previous SecureString is disposed and the passed one is kept, so the caller
                // must not dispose it afterwards.
                if (this.Password != null)
                    this.Password.Dispose();
                this.Password = passwd;
            }
        }

        /// <summary>
        /// Verifies that XenServer API library has valid dependencies (i.e. XenServer SDK's XenServer.dll library is installed).
        /// </summary>
        /// <returns>True if valid, otherwise false</returns>
        public static bool HasDLLS()
        {
            Type xenAPIVMType = typeof(XenAPI.VM);
            return xenAPIVMType != null;
        }
        /// <summary>
        /// Each VM action pairs the operation that must appear in the VM's allowed operations with
        /// the XenAPI call that performs it.
        /// </summary>
        public void ShutdownVM(string UUID, string userName, string password)
        {
            // Get the operation string
            vm_operations op = vm_operations.clean_shutdown;
            //Get a connection to the host
            ConnectToServer(UUID, op, VM.clean_shutdown, userName, password);
        }


        public void Poweroff(string UUID, string userName, string password)
        {
            ConnectToServer(UUID, vm_operations.hard_shutdown, VM.hard_shutdown, userName, password);
        }


        public void Reset(string UUID, string userName, string password)
        {
            ConnectToServer(UUID, vm_operations.hard_reboot, VM.hard_reboot, userName, password);
        }


        public void Poweron(string UUID, string userName, string password)
        {
            // VM.start needs two extra flags, so it goes through a wrapper that matches the
            // two-argument delegate.
            ConnectToServer(UUID, vm_operations.start, new VMObjectDelegate(InvokeActionOnVM_start), userName, password);
        }



        public void Restart(string UUID, string userName, string password)
        {
            ConnectToServer(UUID, vm_operations.clean_reboot, VM.clean_reboot, userName, password);
        }

        /// <summary>
        /// HandleServer looks up the host by UUID and runs the call without checking allowed
        /// operations.
        /// </summary>
        public void Disable(string UUID, string userName, string password)
        {
            HandleServer(UUID, host_allowed_operations.apply_updates, Host.disable, userName, password);
        }
        public void Enable(string UUID, string userName, string password)
        {
            HandleServer(UUID, host_allowed_operations.apply_updates, Host.enable, userName, password);
        }
        private delegate void HostObjectDelegate(Session session, string opaqueRef);



        /// <summary>
        /// A delegate to represent VM operation (except for VM start).
        /// </summary>
        /// <param name="session">A xen server session</param>
        /// <param name="opaqueRef">A VM's opaque reference</param>
        private delegate void VMObjectDelegate(Session session, string opaqueRef);


        /// <summary>
        /// Opens its own session with the given credentials, or with the stored ones when either is
        /// empty, and logs it out when done.
        /// </summary>
        private void ConnectToServer(string UUID, vm_operations vMOp, VMObjectDelegate vMOpDelegate, string userName, string password)
        {

            if (userName.StartsWith(@".\"))
                userName = userName.Substring(2);
            using (SessionDisposer disp = Connection(userName, password))
            {
                // Find the machine in question
                XenRef<VM> machine = VM.get_by_uuid(disp.Session1, UUID);
                if (machine == null)
                {
                    // Machine isn't here
                    throw new ArgumentException(string.Format("Could not find VM with UUID of '{0}'", UUID));
                }

                // Check the allowed operations for that VM, making sure we can do it
                List<vm_operations> allowedOperations = VM.get_allowed_operations(disp.Session1, machine);
                // The operation is refused here when the VM does not list it, so the host call is
                // never attempted.
                if (!allowedOperations.Contains(vMOp))
                {
                    // Requested operation not allowed
                    throw new InvalidOperationException("The requested operation is not allowed.");
                }
                // This should allow us to avoid stopping the collection thread.
                vMOpDelegate(disp.Session1, machine.opaque_ref);
            }
        }

        private void HandleServer(string UUID, host_allowed_operations hostOP, HostObjectDelegate serverOpdelegate, string userName, string password)
        {

            using (SessionDisposer disp = Connection(userName, password))
            {
                // Find the host in question
                XenRef<Host> server = Host.get_by_uuid(disp.Session1, UUID);
                if (server == null)
                {
                    // host isn't here
                    throw new ArgumentException(string.Format("Could not find Host with UUID of '{0}'", UUID));
                }

                // This should allow us to avoid stopping the collection thread.
                serverOpdelegate(disp.Session1, server.opaque_ref);
            }
        }

        /// <summary>
        /// Starts the VM not paused (start_paused false) and with force set to true.
        /// </summary>
        private void InvokeActionOnVM_start(Session session, string opaqueRef)
        {
            VM.start(session, opaqueRef, false, true);
        }


        /// <summary>
        /// Tests the ability of the client to open concurrent sessions
        /// </summary>
        /// <returns></returns>
        public XARepository TestConcurrentSessions()
        {
            ExtractTypeConnCol();
            // A local repository that hides the field, so the collector's own records are not
            // changed by this test.
            XARepository repository = new XARepository();
            using (SessionDisposer disp = Connection(string.Empty, string.Empty))
            {
                Session session = disp.Session1;

                // Ten record types are synced one after another over the same session; the sync
                // results are not used, only the filled repository is returned.
                SyncResult<Host> results1 = repository.Sync<Host>(Host.get_all_records, session);
                SyncResult<Host_metrics> results2 = repository.Sync<Host_metrics>(Host_metrics.get_all_records, session);
                SyncResult<VIF> results3 = repository.Sync<VIF>(VIF.get_all_records, session);
                SyncResult<VM_guest_metrics> results4 = repository.Sync<VM_guest_metrics>(VM_guest_metrics.get_all_records, session);
                SyncResult<VM_metrics> results5 = repository.Sync<VM_metrics>(VM_metrics.get_all_records, session);
                SyncResult<Pool> results6 = repository.Sync<Pool>(Pool.get_all_records, session);
                SyncResult<PBD> results7 = repository.Sync<PBD>(PBD.get_all_records, session);
                SyncResult<SR> results8 = repository.Sync<SR>(SR.get_all_records, session);
                SyncResult<VBD> results9 = repository.Sync<VBD>(VBD.get_all_records, session);
                SyncResult<VM> results10 = repository.Sync<VM>(VM.get_all_records, session);

                return repository;
            }
        }


        public Dictionary<XenRef<SR>, SR> get_all_validSRs(Session session)
        {
            Dictionary<XenRef<SR>, SR> all=  SR.get_all_records(session);
            Dictionary<XenRef<SR>, SR> found = new Dictionary<XenRef<SR>, SR>();
            foreach (KeyValuePair<XenRef<SR>, SR> record in all)
            {
                // ISO and udev SRs are left out, so a pool with one "lvm" SR and one "iso" SR
                // yields only the lvm one.
                if (record.Value.type != "udev" && record.Value.type != "iso")
                {
                    found.Add(record.Key, record.Value);
                }
            }
            return found;
        }
        public Dictionary<XenRef<PBD>, PBD> get_all_validPBDs(Session session)
        {
            Dictionary<XenRef<PBD>, PBD> all = PBD.get_all_records(session);
            Dictionary<XenRef<PBD>, PBD> found = new Dictionary<XenRef<PBD>, PBD>();
            foreach (KeyValuePair<XenRef<PBD>, PBD> record in all)
            {
                // Looks the SR up in the repository rather than the server, so it depends on SRs
                // having been synced first; a PBD whose SR was filtered out or is unknown is
                // dropped.
                SR sr = repository.FindObjectByXenRef<SR>(record.Value.SR);
                if (sr != null && sr.type != "udev" && sr.type != "iso")
                {
                    found.Add(record.Key, record.Value);
                }
            }
            return found;
        }
        public Dictionary<XenRef<VBD>, VBD> get_all_validVBDs(Session session)
        {
            Dictionary<XenRef<VBD>, VBD> all = VBD.get_all_records(session);
            Dictionary<XenRef<VBD>, VBD> found = new Dictionary<XenRef<VBD>, VBD>();
            foreach (KeyValuePair<XenRef<VBD>, VBD> record in all)
            {
                // Keeps only disk VBDs; CD and other device types are skipped, as are null
                // records.
                if(record.Value != null && record.Value.type == XenAPI.vbd_type.Disk)
                {
                    found.Add(record.Key, record.Value);
                }
            }
            return found;
        }
        /// <summary>
        /// Retrieve all necessary xenServer records to perform monitoring.
        /// </summary>
        /// <param name="Session1"></param>
        private void PopulateRepository(Session Session1)
        {
            try
            {
                XenServerRepositoryRefreshEventArgs refreshResults = new XenServerRepositoryRefreshEventArgs();
                // These five types are synced only to keep the repository current; their results
                // are not reported as added or removed items.
                SyncResult<Host_metrics> results2 = repository.Sync<Host_metrics>(Host_metrics.get_all_records, Session1);
                SyncResult<VIF> results3 = repository.Sync<VIF>(VIF.get_all_records, Session1);
                SyncResult<VM_guest_metrics> results4 = repository.Sync<VM_guest_metrics>(VM_guest_metrics.get_all_records, Session1);
                SyncResult<VM_metrics> results5 = repository.Sync<VM_metrics>(VM_metrics.get_all_records, Session1);
                repository.Sync<VDI>(VDI.get_all_records, Session1);

                //new objects
                refreshResults.SyncResult.AddSyncResult<Host>(repository.Sync<Host>(Host.get_all_records, Session1), CreateHostWrapper);
                refreshResults.SyncResult.AddSyncResult<VM>(repository.Sync<VM>(VM.get_all_records, Session1), CreateVMWrapper);
                refreshResults.SyncResult.AddSyncResult<Pool>(repository.Sync<Pool>(Pool.get_all_records, Session1), CreatePoolWrapper);
                // SR must be synced before PBD, because get_all_validPBDs filters PBDs by SRs
                // already in the repository.
                refreshResults.SyncResult.AddSyncResult<SR>(repository.Sync<SR>(get_all_validSRs, Session1), CreateSRWrapper);
                refreshResults.SyncResult.AddSyncResult<PBD>(repository.Sync<PBD>(get_all_validPBDs, Session1), CreatePBDWrapper);
                refreshResults.SyncResult.AddSyncResult<VBD>(repository.Sync<VBD>(get_all_validVBDs, Session1), CreateVBDWrapper);
                //now that all record have been populated, it is safe to populate host/VM association
                CreateHost2VMDictionary();
                //host to SR relationship
                CreateHost2SRDictionary();
                //host to PBD
                CreateHost2PBDDictionary();
                //create PBD2SRRef
                CreatePBD2SRDictionary();
                CreateSRAbbrevDicts();
                //VM to VBD dictionaty
                CreateVM2VBDDictionary();
                // Must follow the syncs, since it reads the deleted and existing items they
                // produced.
                CalculateVMUptime(refreshResults);
                // Called inside the try, so an exception from a RepositoryRefreshed handler is
                // also wrapped as a QueryView error.
                NotifyRepositoryRefreshed(refreshResults);
            }
            catch (Exception e)
            {
                // Any failure, including an invalid SR UUID or a handler exception, surfaces as
                // one QueryView error with the cause as inner exception.
                throw new XenServerDataCollectionException("An error occurred while refreshing records view.", e, XenServerErrorType.QueryView);
            }
        }

        /// <summary>
        /// Maps the short ID of each SR (the first group of its UUID) to its full UUID and back.
        /// </summary>
        private void CreateSRAbbrevDicts()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            Dictionary<string, string> dictR = new Dictionary<string,string>();
            Dictionary<string, string> dictG = new Dictionary<string, string>();
            SR[] c = repository.GetCollection<SR>();
            foreach (SR sr in c)
            {
                // Parsing and reformatting with "D" gives the lower-case hyphenated form, so an SR
                // UUID written in capitals still yields lower-case keys.
                Guid g = new Guid(sr.uuid);
                string gs = g.ToString("D");
                int hyphen = gs.IndexOf('-');
                if (hyphen > 0)
                {
                    // The short ID is the first eight hex digits; two SRs sharing them leave only
                    // the last one in the short-to-long table.
                    string abbrev = gs.Substring(0, hyphen);
                    dict[abbrev] = gs;
                    dictR[gs] = abbrev;
                }
            }
            repository.SetAdditionalData(xaDataCollector.SRshortID2LongID, dict);
            repository.SetAdditionalData(xaDataCollector.SRlongID2shortID, dictR);
        }
        private const int DEFPORT = 443;
        private const int DEFPORTHTTP = 80;
        /// <summary>
        /// Host UUID to the SRs reachable through that host's PBDs; PBDs whose host is not in the
        /// repository are skipped.
        /// </summary>
        private void CreateHost2SRDictionary()
        {
            Dictionary<string, List<SR>> host2srs = new Dictionary<string, List<SR>>();
            PBD[] pbds = repository.GetCollection<PBD>();
            foreach (PBD pbd in pbds)
            {
                Host host = repository.FindObjectByXenRef<Host>(pbd.host);
                SR sr = repository.FindObjectByXenRef<SR>(pbd.SR);
                if (host != null)
                {
                    List<SR> srs;
                    if (!host2srs.TryGetValue(host.uuid, out srs))
                    {
                        srs = new List<SR>();
                        host2srs[host.uuid] = srs;
                    }
                    srs.Add(sr);
                }
            }
            repository.SetAdditionalData(HOST2SR, host2srs);
        }

        /// <summary>
        /// Host UUID to the UUIDs of that host's PBDs, skipping PBDs whose host is unknown.
        /// </summary>
        private void CreateHost2PBDDictionary()
        {
            Dictionary<string, List<string>> host2pbds = new Dictionary<string, List<string>>();
            PBD[] pbds = repository.GetCollection<PBD>();
            foreach (PBD pbd in pbds)
            {
                Host host = repository.FindObjectByXenRef<Host>(pbd.host);
                if (host != null)
                {
                    List<string> hpbds;
                    if (!host2pbds.TryGetValue(host.uuid, out hpbds))
                    {
                        hpbds = new List<string>();
                        host2pbds[host.uuid] = hpbds;
                    }
                    hpbds.Add(pbd.uuid);
                }
            }
            repository.SetAdditionalData(HOST2PBD, host2pbds);
        }

        private void CalculateVMUptime(XenServerRepositoryRefreshEventArgs refreshResults)
        {
            // Seconds elapsed since the previous refresh, from UptimeHelper using the shared
            // stopwatch and running total.
            int elaspedTimeSec = UptimeHelper.GetIntervalSeconds(this.stopWatch, ref this.totalUptimeInSec);
            // Uptime entries of removed VMs are dropped so the table does not keep departed UUIDs.
            foreach (IXenRecordWrapper record in refreshResults.SyncResult.DeletedItems)
            {
                if (record is xaVMWrapper)
                {
                    if (this.vmUptimes.ContainsKey(record.CuUUID))
                    {
                        this.vmUptimes.Remove(record.CuUUID);
                    }
                }
            }
            foreach (IXenRecordWrapper record in refreshResults.SyncResult.ExistingItems)
            {
                if (record is xaVMWrapper)
                {
                    // Each VM wrapper updates its own entry in vmUptimes using the elapsed
                    // seconds.
                    record.UpdateUptimeInSeconds(vmUptimes, elaspedTimeSec);
                }
            }
        }

        /// <summary>
        /// VM UUID to a list of two-element arrays holding each VBD's UUID and device name.
        /// </summary>
        private void CreateVM2VBDDictionary()
        {
            Dictionary<string, List<string[]>> vm2vbds = new Dictionary<string, List<string[]>>();
            VBD[] vbds = repository.GetCollection<VBD>();
            foreach (VBD vbd in vbds)
            {
                VM vm = repository.FindObjectByXenRef<VM>(vbd.VM);
                if (vm != null)
                {
                    List<string[]> vbdss;
                    if (!vm2vbds.TryGetValue(vm.uuid, out vbdss))
                    {
                        vbdss = new List<string[]>();
                        vm2vbds[vm.uuid] = vbdss;
                    }
                    vbdss.Add(new string[]{ vbd.uuid, vbd.device});
                }
            }
            repository.SetAdditionalData(xaDataCollector.VM2VBD, vm2vbds);
        }
        /// <summary>
        /// PBD UUID to the UUID of the SR it attaches; PBDs whose SR is not in the repository are
        /// left out.
        /// </summary>
        private void CreatePBD2SRDictionary()
        {
            Dictionary<string, string> PBD2SRDict = new Dictionary<string, string>();
            PBD[] pbds = repository.GetCollection<PBD>();
            foreach(PBD pbd in pbds)
            {
                SR sr = repository.FindObjectByXenRef<SR>(pbd.SR);
                if(sr != null)
                {
                    PBD2SRDict[pbd.uuid] = sr.uuid;
                }
            }
            repository.SetAdditionalData(PBD2SR, PBD2SRDict);
        }

        /// <summary>
        /// Create Host <> VM List association. This results in VMs being keyed by their host in Data Collector.
        /// </summary>
        private void CreateHost2VMDictionary()
        {
            Dictionary<string, List<VM>> host2Vms = new Dictionary<string, List<VM>>();
            VM[] vms = repository.GetCollection<VM>();
            foreach (VM vm in vms)
            {
                // A running VM is grouped under the host it is resident on; a halted one under its
                // affinity host, and a VM with neither is left out.
                Host host = repository.FindObjectByXenRef<Host>(vm.resident_on);
                if (host == null)
                {
                    //VM is off, now use affinity
                    host = repository.FindObjectByXenRef<Host>(vm.affinity);
                }
                if (host != null)
                {
                    List<VM> vms2;
                    if (!host2Vms.TryGetValue(host.uuid, out vms2))
                    {
                        vms2 = new List<VM>();
                        host2Vms[host.uuid] = vms2;
                    }
                    vms2.Add(vm);
                }
            }
            // Stored under a literal key, not one of the class constants.
            repository.SetAdditionalData("host2vm", host2Vms);
        }

        /// <summary>
        /// Start retrieving XenServer data. This is the implementation of the timer's TimerCallback delegate.
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            try
            {
                // Runs on a timer thread with the stored credentials, repeating the master lookup
                // if the pool master has moved.
                using (SessionDisposer disp = Connection(string.Empty, string.Empty))
                {
                    PopulateRepository(disp.Session1);
                }
            }
            catch (Exception e)
            {
                // Failures go to CollectionError handlers and the timer keeps running.
                NotifyCollectionError(e);
            }
            finally
            {
                // Re-armed in finally so a failed refresh still schedules the next one; a zero
                // Interval leaves the timer stopped.
                if (isTimerRunning)
                {
                    if (this.Interval > 0)
                    {
                        lock (stateEvent)
                        {
                            if (!hasDisposeBeenCalled)
                            {
                                timer.Change(this.Interval * 1000, Timeout.Infinite);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Start retrieving performance information from XenServer. This is the implementation of the perfDataRetrieverTimer's TimerCallback delegate.
        /// </summary>
        /// <param name="state"></param>
        private void RRDTimerCallback(object state)
        {
            // Also guards the direct call from Start; after Stop, nothing is sampled or sent.
            if (!this.isTimerRunning)
            {
                return;
            }
            XenServerRRDUpdatesEventArgs reading = new XenServerRRDUpdatesEventArgs();
            reading.Repository = this.repository;
            reading.RRDSampleInterval = this.RRDSampleInterval;
            try
            {
                // Hosts come from the repository as of the last refresh, so pool changes reach
                // sampling only after a refresh.
                Host[] hosts = this.repository.GetCollection<Host>();
                HashSet<string> seenAddresses = new HashSet<string>(StringComparer.OrdinalIgnoreCase); ;
                foreach (Host host in hosts)
                {
                    // Addresses are collected case-insensitively and become poolHosts once every
                    // host has been tried.
                    bool newHost = seenAddresses.Add(host.address);
                    try
                    {
                        DateTime dt;
                        double delta;
                        RRD_Updates updates;
                        //we use the last couple of samples to ensure have at least a single data sample
                        dt = DateTime.Now.Subtract(TimeSpan.FromSeconds(this.RRDSampleInterval * 2));
                        updates = GetPerformanceData(dt, host.address);
                        //the timestamp of RRD readings was inaccurate in some pre-releases of XenServer 5.6
                        //if there is a time skew we'll pick up only the read the last fetched reading rather than all the previous readings
                        //because the rrd-update will return a new reading even if one already exists at that timestamp
                        if (updates.SamplesCount == 0)
                        {
                            // No samples with an end time before the start means the host clock is
                            // behind the collector's.
                            if (updates.End < updates.Start && updates.End != DateTime.MinValue)
                            {
                                // Reports and re-fetches only once per distinct end time per host,
                                // not on every pass while the skew persists.
                                if (!SeenRRDUpdateTimestamp(host.address, updates.End))
                                {
                                    HostRRDTimeskewDiscovered skew = new HostRRDTimeskewDiscovered();
                                    skew.Host = host.address;
                                    // With Start 12:00:10 and End 12:00:00, delta is -10 and the
                                    // reported skew is 10 seconds.
                                    delta = updates.End.Subtract(updates.Start).TotalSeconds;
                                    skew.TimeSkewInSeconds = -1d * delta;
                                    // Re-fetches from one sample interval before the host's own
                                    // end time, so samples from the lagging clock are returned.
                                    updates = GetPerformanceData(updates.End.AddSeconds(-1 * this.RRDSampleInterval), host.address);
                                    skew.ReturnedSamples = updates.SamplesCount;
                                    OnHostTimeskewDiscovered(skew);
                                }
                            }
                        }
                        reading.RRDUpdates.Add(updates);
                    }
                    catch (Exception e)
                    {
                        // A failing host adds a warning and sampling goes on with the other hosts.
                        reading.Warnings.Add(
                            new Exception(string.Format("Error while collecting rrd updates from host {0}", host.address), e));
                    }
                }
                this.poolHosts = seenAddresses;
                // The key list is copied first because entries are removed from the dictionary
                // during the loop.
                var knownHosts = this.rrdReaders.Keys.ToList();
                foreach (var knownHost in knownHosts)
                {
                    if (!seenAddresses.Contains(knownHost))
                    {
                        this.rrdReaders.Remove(knownHost);
                    }
                }
            }
            catch (Exception e)
            {
                // Only a failure outside the per-host loop, such as reading the repository, sets
                // the exception on the event arguments.
                reading.Exception = new XenServerDataCollectionException("Failed to collect rrd updates information", e, XenServerErrorType.QueryPerfMetrics);
            }
            finally
            {
                if (isTimerRunning)
                {
                    if (this.PerformanceDataInterval > 0)
                    {
                        // Readings, warnings and any exception are delivered only while running
                        // and with a positive PerformanceDataInterval; otherwise no event is
                        // raised and the timer stays off.
                        NotifyNewReadings(reading);
                        lock (stateEvent)
                        {
                            if (!hasDisposeBeenCalled)
                            {

                            // Re-armed as a one-shot timer, so samples never overlap.
                            var dummy = this.perfDataRetrieverTimer.Change(this.PerformanceDataInterval * 1000, Timeout.Infinite);
                            }
                        }
                    }
                }
            }
        }

        private bool SeenRRDUpdateTimestamp(string host, DateTime time)
        {
            // Locks the dictionary itself, so the timer thread and the direct call from Start do
            // not update it together.
            lock (this.rrdUpdateTimestamp)
            {
                DateTime dt;
                // Returns true only when the time equals the last one recorded for that host; any
                // other time replaces it and returns false.
                if (this.rrdUpdateTimestamp.TryGetValue(host, out dt)) 
                {
                    if (dt == time)
                    {
                        return true;
                    }
                }
                this.rrdUpdateTimestamp[host] = time;
                return false;
            }
        }

        private RRD_Updates GetPerformanceData(DateTime startTime, string host)
        {
            RRDUpdateReader rrd;
            // Readers are keyed by the host's own address, not the master's, so each host is
            // queried directly.
            if (!this.rrdReaders.TryGetValue(host, out rrd))
            {
                rrd = new RRDUpdateReader(host, this.allowSelfSignedCertificate);
                this.rrdReaders[host] = rrd;
            }

            // Start time and credentials are set on every call, so new connection parameters take
            // effect on the next sample.
            rrd.StartTime = startTime;
            rrd.Credentials.UserName = this.User;
            rrd.Credentials.Password = EncryptionUtils_Unprotect(this.Password);
            
            return rrd.Get();
        }

        #region xaWrapper creators
        /// <summary>
        /// Factories handed to AddSyncResult; each wraps a record together with the shared
        /// repository.
        /// </summary>
        private IXenRecordWrapper CreateHostWrapper(Host host)
        {
            return new xaHostWrapper(host, this.repository);
        }

        private IXenRecordWrapper CreateVMWrapper(VM vm)
        {
            return new xaVMWrapper(vm, this.repository);
        }
        
        private IXenRecordWrapper CreateSRWrapper(XenAPI.SR sr)
        {
            return new xaSRWrapper(sr, this.repository);
        }
        private IXenRecordWrapper CreatePBDWrapper(XenAPI.PBD pbd)
        {
            return new xaPBDWrapper(pbd, this.repository);
        }
        private IXenRecordWrapper CreateVBDWrapper(XenAPI.VBD pbd)
        {
            return new xaVBDWrapper(pbd, this.repository);
        }
        /// <summary>
        /// Wrap the pool record in a wrapper class
        /// </summary>
        /// <param name="pool">The records to wrap</param>
        /// <returns>The wrapper</returns>
        public IXenRecordWrapper CreatePoolWrapper(XenAPI.Pool pool)
        {
            return new xaPoolWrapper(pool, this.repository);
        }
        #endregion

        /// <summary>
        /// Unscramble a secure string
        /// </summary>
        /// <param name="pwd">The secure string to unscramble</param>
        /// <returns>A plain BSTR</returns>
        private static string EncryptionUtils_Unprotect(SecureString pwd)
        {
            // Converts through an unmanaged BSTR, copies it into a managed string and frees the
            // BSTR in finally; any failure, such as a null SecureString, yields an empty string.
            IntPtr p = IntPtr.Zero;
            string s = string.Empty;
            try
            {
                p = Marshal.SecureStringToBSTR(pwd);
                s = Marshal.PtrToStringBSTR(p);
            }
            catch { }
            finally
            {
                if (p != IntPtr.Zero)
                {
                    Marshal.FreeBSTR(p);
                }
            }
            return s;
        }

        private SessionDisposer Connection(string userName, string password)
        {
            // Each connection chain starts with a fresh table of tried addresses, compared without
            // regard to case.
            return Connection(new Hashtable(StringComparer.InvariantCultureIgnoreCase), userName, password);
        }

        /// <summary>
        /// Opens a session on the currently resolved host address and port
        /// </summary>
        private SessionDisposer Login(string userName, string password)
        {
            // The session is built from the address and port set by ExtractTypeConnCol or by a
            // redirect or protocol fallback.
            Session ret = new Session(HostAddress, Port);
            lock (connectionLock)
            {
                // Login runs under connectionLock so it cannot overlap ApplyConnectionParameters
                // replacing the URL or credentials.
                ret.login_with_password(userName, password, API_Version.API_1_3);
            }
            return new SessionDisposer(ret);
        }
        private static bool IsSecureFail(Exception ex)
        {
            // Connect, secure-channel and trust failures are the cases that may succeed over plain
            // http.
            WebException webException = ex as WebException;
            if (webException != null)
            {
                return (webException.Status == WebExceptionStatus.ConnectFailure ||
                    webException.Status == WebExceptionStatus.SecureChannelFailure ||
                    webException.Status == WebExceptionStatus.TrustFailure);
            }
            return false;
        }
        /// <summary>
        /// Logs in at the current address and records it as attempted. When the URL named no
        /// scheme and the host refuses https, the login is tried once more over http.
        /// </summary>
        private SessionDisposer TryConnect(Hashtable previousAddressesAttempted, string userName, string password)
        {
            // The address is recorded before the attempt so a later redirect back to it is caught
            // as a loop.
            previousAddressesAttempted[HostAddress] = null;
            try
            {
                return Login(userName, password);
            }
            catch (Exception ex)
            {
                if (this.connectionProtocol != ConnectionProtocol.AutoDetect || !IsSecureFail(ex))
                    throw;
                // Protocol and port stay switched to http for later logins until
                // ExtractTypeConnCol or a redirect resets them.
                this.connectionProtocol = ConnectionProtocol.Http;
                Port = DEFPORTHTTP;
                // A second failure over http is not caught here and reaches Connection.
                return Login(userName, password);
            }
        }

        private SessionDisposer Connection(Hashtable previousAddressesAttempted, string userName, string password)
        {
            try
            {
                // If either the user name or password is empty, both stored values are used
                // instead.
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                {
                    return TryConnect(previousAddressesAttempted, this.User, EncryptionUtils_Unprotect(this.Password));
                }
                else
                {
                    return TryConnect(previousAddressesAttempted, userName, password);
                }
            }
            catch (Failure ex)
            {
                // A slave answers login with HOST_IS_SLAVE and the master's address, which is then
                // tried instead.
                if (ex.ErrorDescription[0] == SLAVE_ERROR)
                {
                    string newHostname = ex.ErrorDescription[1];
                    if ((string.Compare(newHostname, HostAddress, true) != 0))
                    {
                        if (!String.IsNullOrEmpty(newHostname))
                        {
                            // Coming back to an address already tried means the redirects form a
                            // cycle, and the tried addresses are reported.
                            if (previousAddressesAttempted.ContainsKey(newHostname))
                            {
                                ThrowAddressLoopException(previousAddressesAttempted, newHostname);
                            }
                            //new address, try again
                            HostAddress = newHostname;
                            // The new master is tried with auto-detection on port 443, whatever
                            // protocol the old address used.
                            this.connectionProtocol = ConnectionProtocol.AutoDetect;
                            Port = DEFPORT;
                            // Recurses with the same table; an exception from the recursive call
                            // leaves this catch block unhandled by the sibling clauses below.
                            return this.Connection(previousAddressesAttempted, userName, password);
                        }
                    }
                    //Here if same host or empty host name was retrieved in error
                    throw new XenServerDataCollectionException(ex.Message, XenServerErrorType.Login);
                }
                else
                {
                    throw new XenServerDataCollectionException(ex.Message, XenServerErrorType.Login);
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.KeepAliveFailure)
                {
                    // The status value itself is stored as a key to mark that one retry was made;
                    // StringComparer falls back to ordinary equality for such non-string keys.
                    if (!previousAddressesAttempted.ContainsKey(ex.Status))
                    {
                        previousAddressesAttempted.Remove(HostAddress);
                        previousAddressesAttempted.Add(ex.Status, null);
                        return this.Connection(previousAddressesAttempted, userName, password);
                    }
                }
                // Other web failures, or a second keep-alive failure, are logged and reported as
                // URL errors.
                log.Error(string.Format("Failed to establish connection to {0}. Error: {1}", HostAddress, ex));
                throw new XenServerDataCollectionException(string.Format("Failed to establish connection to {0}", HostAddress), ex, XenServerErrorType.Url);
            }
            catch (Exception ex)
            {
                throw new XenServerDataCollectionException(string.Format("Failed to establish connection to {0}", HostAddress), ex, XenServerErrorType.Url);
            }

        }

        private static void ThrowAddressLoopException(Hashtable previousAddressesAttempted, string currentAddress)
        {
            StringBuilder msg = new StringBuilder();
            msg.AppendFormat("Failed to locate the pool master.").AppendLine();
            msg.AppendLine("Connection attempts were made through the following addresses:");
            // Only string keys are listed, which leaves out the WebExceptionStatus marker that
            // Connection may add.
            foreach (object address in previousAddressesAttempted.Keys)
            {
                if (address is String)
                {
                    msg.AppendFormat("{0}\r\n", address);
                }
            }
            throw new XenServerDataCollectionException(msg.ToString(), XenServerErrorType.Login);
        }




        private void ExtractTypeConnCol()
        {
            try
            {
                // A string with no scheme at all is rejected by Uri and reported as a URL error
                // below.
                Uri poolUri = new Uri(this.Url);
                this.HostAddress = poolUri.Host;
                // check if scheme specified
                if(poolUri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
                {
                    this.connectionProtocol = ConnectionProtocol.Https;
                    // An https URL without a port uses 443; Uri supplies that default for https
                    // itself, and the check covers a port of -1.
                    this.Port = poolUri.Port > 0 ? poolUri.Port : DEFPORT;
                }
                else if (poolUri.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase))
                {
                    this.connectionProtocol = ConnectionProtocol.Http;
                    this.Port = poolUri.Port > 0 ? poolUri.Port : DEFPORTHTTP;
                }
                else
                {
                    // Any other scheme allows TryConnect to fall back to http; Uri gives -1 for
                    // such a URL without a port, so 443 is used.
                    this.connectionProtocol = ConnectionProtocol.AutoDetect;
                    this.Port = poolUri.Port > 0 ? poolUri.Port : DEFPORT;
                }
            }
            catch (Exception ex)
            {
                throw new XenServerDataCollectionException("Error while parsing connection URL", ex, XenServerErrorType.Url);
            }
        }

        /// <summary>
        /// Replaced wholesale by RRDTimerCallback and read by IsPoolHost on other threads; volatile
        /// makes the new set visible at once.
        /// </summary>
        private volatile HashSet<string> poolHosts;
    }
}
