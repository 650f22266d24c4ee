/*
 * Connects the packet-upload (historical reporting) activity to the console engine. It subscribes
 * to master changes, uploader-settings updates and simulated logins, and turns the Enable flag on
 * or off, which attaches or detaches the activity. When a cloud session whose license allows
 * uploads is attached, Start builds the whole pipeline once: schema adapter, packet manager,
 * uploader, upload management and activity observer. It registers parts of that pipeline as engine
 * services, and later calls reuse it. The master role and license then decide whether the activity
 * collects data or sits in redundancy mode with abort set. The lock on syncRoot guards this shared
 * state, and the nested provider supplies record snapshots filtered by the enabled table settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.HashFunction.CRC;
using System.Data.HashFunction.xxHash;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using FolderTreeSync;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using log4net;
using License.WS.Shared.DataContracts;
using Newtonsoft.Json.Linq;
using paCommon.Core.Configuration.Interfaces;
using paCommon.Core.Installation;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.HROnDemand;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Provider;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Updates.Helpers;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Updates.Helpers.Interfaces;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Updates.Listener;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Configuration.Client.Utils;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CoreStorage;
using CalnoRix.ZalriVio.Credentials;
using CalnoRix.ZalriVio.Credentials.Encryption;
using CalnoRix.ZalriVio.Credentials.Encryption.Readers;
using CalnoRix.ZalriVio.Entity;
using CalnoRix.ZalriVio.Persistence.File;
using CalnoRix.ZalriVio.Routing.AWS.Client;
using CalnoRix.ZalriVio.Routing.AWS.Client.Endpoints.Ssm;
using CalnoRix.ZalriVio.Routing.AWS.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Perf.Reporting;
using CalnoRix.Security.Sessions;
using CalnoRix.Security.Sessions.Exceptions;
using CalnoRix.Security.Sessions.Impl;
using CalnoRix.Security.Sessions.Utils;
using CalnoRix.Services;
using CalnoRix.Throttling;
using SurroundCore.Net.COP.Services.AutomationState;
using SurroundCore.Net.COP.Services.AutomationState.Client;
using SurroundScripts.Engine.Extensions;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.OrganizationService.Client;
using paClient.Core.Artifactory;
using paConsoleEngine = paCommon.Core.Engine.paEngine<ZalriVio.ConfigurationModels.ConfigurationManager>;
using SessionContext = CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionContext;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Proxies;
using System.Linq;
using Newtonsoft.Json;
using System.ServiceModel;
using ZalriVio.Common.Enums;
using System.Security.Policy;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// One object plays several roles at once: Start passes this instance as consumer or provider
    /// to the schema adapter, uploader, packet manager and observer it builds.
    /// </summary>
    public class HistoricalReportingFactory : IHistoricalReportingFactory, ICloudServicesConsumer, ICOPConfigurationSettingsProvider, IActivityTyped, ISchemaRefresheManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HistoricalReportingFactory));

        /// <summary>
        /// Copies the uploader settings' Enable value. HandleMasterChanged does nothing while it is
        /// false, and it is written only by ApplyUploderSettings and
        /// ApplyUploderSettingOnSessionCreated.
        /// </summary>
        protected bool Enable;

        /// <summary>
        /// Assigned only in the cloud branch of Attach, from the service director. The
        /// encrypt/decrypt members near the end of the class delegate to it.
        /// </summary>
        private IOrganizationEncryptor _orgEnc;
        public IPacketManager PacketManager
        {
            get
            {
                // Stays null until Start has built the activity observer.
                return _batchActivity?.PacketManager;
            }
        }
        private IUpdateSettingsAccordingToSchema _settingsUpdater;

        protected paConsoleEngine _engine;

        /// <summary>
        /// Start fills this with a single Packets entry when it first builds the pipeline.
        /// RefreshSettings walks every entry, so before Start it refreshes nothing.
        /// </summary>
        private Dictionary<ActivityTypes, ActivitySchemaAdapterClient> _activitySchemaAdapters = new Dictionary<ActivityTypes, ActivitySchemaAdapterClient>();

        private IZalriVioActivityCachePerformance _perfmon;

        /// <summary>
        /// Set true whenever the master path starts or resumes the activity, and false when it is
        /// put into redundancy mode.
        /// </summary>
        protected bool collectingDataMode = false;

        /// <summary>
        /// Shared lock for settings application, master changes, schema refresh, Attach and chain
        /// faults. C# locks are re-entrant, so HandleMasterChanged can take it again when called
        /// from inside ApplyUploderSettings or MasterSvc_MasterChanged.
        /// </summary>
        protected object syncRoot = new object();

        private UploaderStats _stats;

        public UploaderStats Stats
        {
            get { return _stats; }
            private set { _stats = value; }
        }

        public bool IsIOPOnprem => GetIsIOPOnprem();

        /// <summary>
        /// Set from the session id in Attach, cleared in Detach, and stamped as RuntimeID on each
        /// update context.
        /// </summary>
        private string _sessionId = string.Empty;
        private SesssionActivityValidator _sessionActivityValidator = new SesssionActivityValidator();
        private ICacheActivitySettings _settings;
        protected ICacheActivity _batchActivity;
        private bool _isMaster;

        private HRUploadManagement _uploadManagement;
        /// <summary>
        /// Stays at DateTime.MinValue until UpdateLatestOrgUploadTime is called.
        /// </summary>
        private DateTime _latestOrgUploadTime = DateTime.MinValue;
        /// <summary>
        /// Holds the ids of the errors this instance put into the engine's monitor buffer, so
        /// ResetErrorStatus removes only those and leaves other errors in place.
        /// </summary>
        private List<Guid> _monitorErrors = new List<Guid>();
        /// <summary>
        /// Event subscriptions happen before the schema settings updater is created. _settings
        /// stays unset until OnSessionCreated calls LoadSettings.
        /// </summary>
        public HistoricalReportingFactory(paConsoleEngine engine)
        {
            _perfmon = null;
            Initialize(engine);
            _settingsUpdater = new SettingsUpdaterAccordingToSchema();
        }

        private void LoadSettings()
        {
            _settings = CacheActivitySettings.ReadSettings();
        }

        public ICacheActivitySettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        public IOrganizationEncryptor OrgEnc { get { return _orgEnc; } }
        
        public ActivityTypes ActivityType => ActivityTypes.Packets;

        public string OrganizationId => _engine.CurrentOrganizationId.ToString(); 

        /// <summary>
        /// For each registered schema adapter, pushes the schema-driven settings into the running
        /// activity, when it exists, and into _settings through the updater. Both receive the
        /// engine's IsMonitor flag.
        /// </summary>
        public void RefreshSettings()
        {
            foreach (var activitySchemaAdapter in _activitySchemaAdapters)
            {
                if (_batchActivity != null)
                {
                    _batchActivity.UpdateSettingsAccordingToSchema(activitySchemaAdapter.Value, _engine.IsMonitor);
                }
                _settingsUpdater.UpdateSettingsAccordingToSchema(activitySchemaAdapter.Value, _settings, _engine.IsMonitor);
            }
        }

        /// <summary>
        /// Copies six cleanup, zip and disk-threshold values from the COP backup-and-zip model into
        /// _settings. Its only caller is LoadCopSpecificConfigurationSettings, and only in on-prem
        /// mode.
        /// </summary>
        private void RefreshBackupAndZipConfigurationModel()
        {
            CopBackupAndZipConfigurationModel backupAndZipConfigurationModel = _engine.ConfigurationManager.CopBackupAndZipConfigurationComponent.Object;
            _settings.MinFilesBeforeClean = backupAndZipConfigurationModel.MinFilesBeforeClean;
            _settings.MinDaysBeforeClean = backupAndZipConfigurationModel.MinDaysBeforeClean;
            _settings.MinMinutesBeforeClean = backupAndZipConfigurationModel.MinMinutesBeforeClean;
            _settings.MinDaysBeforeOldZipFilesDelete = backupAndZipConfigurationModel.MinDaysBeforeOldZipFilesDelete;
            _settings.DiskSpacePercentLowThreshold = backupAndZipConfigurationModel.DiskSpacePercentLowThreshold;
            _settings.BackupAndZipJobIntervalSeconds = backupAndZipConfigurationModel.BackupAndZipJobIntervalSeconds;
        }

        public IZalriVioActivityCachePerformance Perfmon
        {
            get
            {
                // Creates the performance-counter proxy on first access and caches it. The
                // constructor resets the field to null, so creation always waits for first use.
                return _perfmon ?? (_perfmon = PerformanceCountersFactory.CreateInstanceProxy<IZalriVioActivityCachePerformance>());
            }
        }

        /// <summary>
        /// Hooks three engine events: master changes, uploader-settings updates and simulated
        /// logins. All of them end in ApplyUploderSettings or HandleMasterChanged.
        /// </summary>
        private void Initialize(paConsoleEngine engine)
        {
            _engine = engine;
            _engine.MasterSvc.MasterChanged += MasterSvc_MasterChanged;
            _engine.ConfigurationManager.UploaderSettingsComponent.ObjectUpdated += OnUploaderSettingsComponentObjectUpdated;
            _engine.LoginSimulated += OnEngineLoginSimulated;
        }

        /// <summary>
        /// Brings the uploader Enable setting into line with the license. For example, if settings
        /// say Enable=true but ShouldUploadFileByLicense is false, a copy with Enable=false is
        /// applied and the activity is detached. When the two already agree, nothing is re-applied.
        /// </summary>
        private void OnEngineLoginSimulated(object sender, EventArgs e)
        {
            var uploaderSettings = _engine.ConfigurationManager.GetUploaderSettings();
            log.Debug($"HistoricalReportingFactory Engine_LoginSimulated - settings.Enable: {uploaderSettings.Enable} ShouldUploadFileByLicense: {_engine.CurrentSession.SessionContext.ShouldUploadFileByLicense}");
            if (uploaderSettings.Enable != _engine.CurrentSession.SessionContext.ShouldUploadFileByLicense)
            {
                uploaderSettings = uploaderSettings.WithEnableUploaderSettings(_engine.CurrentSession.SessionContext.ShouldUploadFileByLicense);
                ApplyUploderSettings(uploaderSettings);
            }
        }

        private void OnUploaderSettingsComponentObjectUpdated(object sender, EventArgs e)
        {
            ApplyUploderSettings(_engine.ConfigurationManager.UploaderSettingsComponent.Object);
        }

        /// <summary>
        /// Under the lock, sets Enable and attaches or detaches. It then runs HandleMasterChanged
        /// so the running or redundant state of the activity matches the current master role.
        /// </summary>
        private void ApplyUploderSettings(UploaderSettingsModel uploaderSettingsModel)
        {
            log.Debug($"ApplyUploderSettings - Enable {uploaderSettingsModel.Enable}");

            lock (syncRoot)
            {
                if (uploaderSettingsModel.Enable)
                {
                    Enable = true;
                    Attach();
                }
                else
                {
                    Enable = false;
                    Detach();
                }
                HandleMasterChanged();
            }
        }

        /// <summary>
        /// Stores the new master role before re-evaluating, because HandleMasterChanged reads
        /// IsMaster.
        /// </summary>
        protected virtual void MasterSvc_MasterChanged(object sender, MasterChangedEventArgs e)
        {
            lock (syncRoot)
            {
                IsMaster = e.IsMaster;
                HandleMasterChanged();
            }
        }

        /// <summary>
        /// Does nothing while disabled or before Start has built the activity. As master with an
        /// upload license, it resumes a started activity from redundancy or starts a stopped one,
        /// then clears abort. In any other case it puts a started activity into redundancy and sets
        /// abort.
        /// </summary>
        protected virtual void HandleMasterChanged()
        {
            lock (syncRoot)
            {
                if (!Enable)
                    return;
                if (_batchActivity != null)
                {
                    if (IsMaster && _engine.CurrentSession.SessionContext.ShouldUploadFileByLicense)
                    {
                        if (_batchActivity.Started)
                        {
                            _batchActivity.ExitRedundancyMode();
                        }
                        else
                        {
                            _batchActivity.Start();
                        }

                        collectingDataMode = true;
                        _batchActivity.ResetAbort();
                    }
                    else
                    {
                        if (_batchActivity.Started)
                        {
                            _batchActivity.EnterRedundancyMode();
                        }
                        collectingDataMode = false;
                        _batchActivity.SetAbort();
                    }
                }
            }
        }

        /// <summary>
        /// After a schema refresh, settings are re-derived and the activity's chains are
        /// invalidated. If the activity reports that tickets will be recreated, no start or restart
        /// happens here. Otherwise, when the license allows uploads, the activity is started or
        /// restarted.
        /// </summary>
        public void OnSchemaRefreshed()
        {
            lock (syncRoot)
            {
                RefreshSettings();
                 if (_batchActivity != null)
                {
                    bool isRecreateTickets;
                    _batchActivity.InvalidateChains(out isRecreateTickets);

                    if ((!isRecreateTickets) && (_batchActivity != null))
                    {
                        if (_engine.CurrentSession.SessionContext.ShouldUploadFileByLicense)
                        {
                            if (!_batchActivity.Started)
                            {
                                _batchActivity.Start();
                            }
                            else
                            {
                                _batchActivity.Restart();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the activity directly, so it expects Start to have built _batchActivity
        /// already.
        /// </summary>
        public void OnSchemaLoad()
        {
            _batchActivity.OnSchemaLoad();
        }

        /// <summary>
        /// Builds a new package descriptor with a fresh id and binary format. Its start time is the
        /// previous package's end time, which keeps packages contiguous, or the session's current
        /// UTC time for the first package. OrganizationHashTime is fixed at 0, so the AddMinutes
        /// step adds nothing. Without a schema version, ClusterName is null, DBVersion is 1 and
        /// SchemaVersion is Guid.Empty.
        /// </summary>
        public ZalriVioPackageDescriptor NewPackageDescriptor(ActivityTypes activityKind, ZalriVioPackageDescriptor previousPackage, SchemaVersion version)
        {
            var descriptor = new ZalriVioPackageDescriptor();
            descriptor.ActivityKind = activityKind;

            // Integer division: with the default value 2 this gives 30, which is passed as the
            // rounding interval for EndTimeUTC. A returned value of 0 would throw
            // DivideByZeroException.
            var numPerHour = 60 / GetNumOfTicketsPerHour();
            descriptor.OrganizationHashTime = 0;
            descriptor.OrganizationId = _engine.CurrentOrganizationId;
            descriptor.Id = Guid.NewGuid();
            descriptor.Format = ZalriVioPackageFormat.Binary;
            descriptor.StartTimer();
            descriptor.CreateTimeUTC = previousPackage == null ? ZalriVioSession.UtcNow : previousPackage.EndTimeUTC;
            descriptor.EndTimeUTC = RecordUtils.TimeRoundUp(descriptor.CreateTimeUTC, numPerHour).AddMinutes(descriptor.OrganizationHashTime);

            descriptor.LocalPath = ComposeLocalPath(activityKind, descriptor);

            descriptor.ClusterName = version?.ClusterName;
            descriptor.DBVersion = version?.DBVersion ?? 1;
            descriptor.SchemaVersion = version?.Version ?? Guid.Empty;
            return descriptor;
        }

        /// <summary>
        /// Builds "&lt;expanded RootDir&gt;\&lt;orgId&gt;\&lt;descriptorId&gt;". For Streaming the
        /// enum name is added as an extra level, giving
        /// "&lt;root&gt;\&lt;orgId&gt;\Streaming\&lt;descriptorId&gt;". A Packets package therefore
        /// lands inside the folder BuildLocalPackageDirPath returns.
        /// </summary>
        private string ComposeLocalPath(ActivityTypes activityKind, ZalriVioPackageDescriptor descriptor)
        {
            var subFolder = activityKind == ActivityTypes.Streaming ? $"\\{activityKind}" : string.Empty;

            var path = Path.Combine(Environment.ExpandEnvironmentVariables(Settings.RootDir) ?? "", $"{descriptor.OrganizationId}{subFolder}", descriptor.Id.ToString());
            return path;
        }
        /// <summary>
        /// Hashes the UTF-16 bytes of objectId (null is treated as empty) with 64-bit xxHash. It
        /// reads the first 4 bytes as a uint and divides that by the partition width, rounding up.
        /// With 4 partitions the width is ceil(4294967295/4) = 1073741824. A value of 1 gives 1,
        /// uint.MaxValue gives 4, and only 0 gives 0. A count of 0 makes the width infinite, and
        /// Convert.ToUInt32 throws OverflowException.
        /// </summary>
        private int GetStreamingPartitionIndex(string objectId, int streamingPartitionCount)
        {
            var xxHash = xxHashFactory.Instance.Create(new xxHashConfig { HashSizeInBits = 64 });
            var partitionWidth = Convert.ToUInt32(Math.Ceiling(uint.MaxValue / (double)streamingPartitionCount));
            return Convert.ToInt32(Math.Ceiling(BitConverter.ToUInt32(xxHash.ComputeHash(System.Text.Encoding.Unicode.GetBytes(objectId ?? string.Empty)).Hash, 0) / (double)partitionWidth));
        }

        /// <summary>
        /// Returns the uploader info's DefaultPackageInterval when the activity exists and reports
        /// info. Otherwise it returns 2.
        /// </summary>
        public int GetNumOfTicketsPerHour()
        {
            const int DEFAULT_PAKCAGE_INTERVAL = 2;
            if (_batchActivity != null)
            {
                var uploaderInfo = _batchActivity.GetUploaderInfo();

                if (uploaderInfo != null)
                {
                    return uploaderInfo.DefaultPackageInterval;
                }
            }


            return DEFAULT_PAKCAGE_INTERVAL;
        }

        public void OnPackageDescriptorCommitProperties(ZalriVioPackageDescriptor descriptor)
        {
        }

        /// <summary>
        /// Adds the committed byte count to the current session's check-in data. With no current
        /// session the bytes are dropped.
        /// </summary>
        public void UpdateSessionCheckinData(long commitedBytes)
        {
            var currentSession = _engine.CurrentSession;
            if (currentSession != null)
                currentSession.SessionContext.CheckinData.CommitedBytes += commitedBytes;
        }

        /// <summary>
        /// Checks the schedule first and the master role second, so when both fail the reason names
        /// the schedule. Any exception is logged and turned into false, with the exception message
        /// as the reason.
        /// </summary>
        public bool ShouldUpload(ActivityTypes activityType, out string reason)
        {
            reason = null;

            try
            {
                if (!IsInUploadSchedule())
                {
                    reason = "User scheduale settings.";
                    return false;
                }

                log.Debug($"before is master {GetHashCode()}");
                var isMaster = IsMaster;

                if (!isMaster)
                {
                    log.Debug($"after is master {isMaster}");
                    reason = "Master position is held by another.";
                    return false;
                }
            }
            catch (Exception exc)
            {
                log.Error("ShouldUpload :   An error occurred while validate schedule for Uploader Routine.", exc);
                reason = "Exception: " + exc.Message;
                return false;
            }

            return true;
        }

        public virtual bool IsMaster
        {
            get { return _isMaster; }
            protected set { _isMaster = value; }
        }


        /// <summary>
        /// The RuntimeID is the attached session id, or an empty string after Detach or before
        /// Attach.
        /// </summary>
        public ActivityUpdateContext CreateUpdateContext(IActivitySchemaAdapter schemaAdapter)
        {
            return new ActivityUpdateContext(ZalriVioSession.UtcNow, this, schemaAdapter) { RuntimeID = _sessionId };
        }

        /// <summary>
        /// Returns null until Start has built the activity.
        /// </summary>
        public UploaderInfo GetUploaderState()
        {
            if (_batchActivity == null)
                return null;
            return _batchActivity.HRUploaderManagement.GetUploaderInfo();
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            if (_batchActivity == null)
                return;
            _batchActivity.HRUploaderManagement.UpdateAvailableServers(session);
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        /// <summary>
        /// Reloads settings, then stops early if the session does not include the Packets activity.
        /// In that case uploader settings are not applied and Attach is not called on this path.
        /// Failures while installing performance counters are swallowed, so they never block the
        /// session.
        /// </summary>
        public virtual void OnSessionCreated(ZalriVioSession session)
        {
            LoadSettings();
            if (!_sessionActivityValidator.ContainsActivity(session, ActivityType))
            {
                log.Warn($"Current session doesn't contains {ActivityType} activity");
                return;
            }
            // The &= means this line can only switch Enabled off, when the engine is not a
            // monitor. It never switches it on.
            _settings.Enabled &= _engine.IsMonitor;
            if (_settings.Enabled)
            {
                if (_settings.InstallPerfmon)
                {
                    try
                    {
                        if (_settings.InstallPerfmon)
                        {
                            PerformanceCountersFactory.Install<IZalriVioActivityCachePerformance>();
                        }
                    }
                    catch { }
                }
            }

            ApplyUploderSettingOnSessionCreated(session);
        }

        /// <summary>
        /// If no uploader settings come back, Enable keeps its previous value and decides whether
        /// to attach.
        /// </summary>
        private void ApplyUploderSettingOnSessionCreated(ZalriVioSession session)
        {
            var uploaderSettings = _engine.ConfigurationManager.GetUploaderSettings();
            if (uploaderSettings != null)
            {
                Enable = uploaderSettings.Enable;
            }
            if (Enable)
                Attach(session);
        }

        /// <summary>
        /// Reads the engine's current session directly, so it needs one to exist.
        /// </summary>
        private bool GetIsIOPOnprem()
        {
            return (_engine.CurrentSession.IsPrivateCloud
                || CacheActivitySettings.IsDualUploader(true));
        }

        /// <summary>
        /// Detaches without touching Enable, so a later Attach or a settings update can resume the
        /// same activity.
        /// </summary>
        public void OnSessionEnded(ZalriVioSession session)
        {
            Detach();
        }
        public virtual void Attach()
        {
            Attach(ZalriVioSession.Current);
        }
        /// <summary>
        /// Attaches only for cloud login mode with an upload license. Start must run before
        /// RefreshSettings, because Start builds _batchActivity and registers the Packets schema
        /// adapter that RefreshSettings iterates. Only the master then starts or restarts the
        /// activity. A private-cloud session without the license just logs a warning.
        /// </summary>
        protected virtual void Attach(ZalriVioSession session)
        {
            log.Debug($"Attach sessionInitialized={session != null}");
            log.Debug($"Attach session.LoginMode={session?.LoginMode}");
            log.Debug($"Attach SessionContextInitialized={session?.SessionContext != null}");
            log.Debug($"Attach LicenseInitialized={session?.SessionContext?.License != null}");
            log.Debug($"Attach ShouldUploadFileByLicense={session?.SessionContext?.ShouldUploadFileByLicense}");

            if (session?.LoginMode == OnlineStatus.Cloud && session?.SessionContext?.ShouldUploadFileByLicense == true)
            {
                _orgEnc = CalnoRix.Services.ServiceDirector.GetService<IOrganizationEncryptor>();
                _sessionId = session.SessionContext.SessionId.ToString();
                lock (syncRoot)
                {
                    Start(session);
                    RefreshSettings();

                    if (IsMaster)
                    {
                        if (_batchActivity.Started)
                        {
                            _batchActivity.Restart();
                        }
                        else
                        {
                            _batchActivity.Start();
                        }
                        collectingDataMode = true;
                    }
                }
            }
            else if ((_engine.CurrentSession?.IsPrivateCloud ?? false) && session?.SessionContext?.ShouldUploadFileByLicense == false)
            {
                log.Warn("=================================================================================================");
                log.Warn("License.InsightsHistoryDepth = 0      ==> No tickets will be created and no uploads will occur ! ");
                log.Warn("=================================================================================================");
            }
        }

        /// <summary>
        /// Maps an upload mode to the activities it turns on: Dual gives both Streaming and
        /// Packets. Any other mode gives an empty set.
        /// </summary>
        private HashSet<ActivityTypes> GetActiveActivitesByUploadMode(UserManagement.DataContracts.Organization.UploadModes uploadMode)
        {
            var activeActivities = new HashSet<ActivityTypes>();

            switch (uploadMode)
            {
                case UserManagement.DataContracts.Organization.UploadModes.Packets:
                    activeActivities.AddMany(new[] {ActivityTypes.Packets});
                    break;
                case UserManagement.DataContracts.Organization.UploadModes.Streaming:
                    activeActivities.AddMany(new[] {ActivityTypes.Streaming});
                    break;
                case UserManagement.DataContracts.Organization.UploadModes.Dual:
                    activeActivities.AddMany(new[] { ActivityTypes.Streaming, ActivityTypes.Packets });
                    break;
            }

            return activeActivities;
        }

        /// <summary>
        /// On the first call it builds the pipeline in dependency order: format provider, IO
        /// factory, schema provider and adapter, packet manager, uploader, upload management,
        /// snapshot provider and finally the activity observer. It registers the observer-backed
        /// services with the engine. Every call, including the first, forwards session creation to
        /// the activity.
        /// </summary>
        protected virtual void Start(ZalriVioSession session)
        {
            if (_batchActivity == null)
            {
                log.Debug(
                    $"Start() SessionId={session.SessionContext.SessionId} OrganizationId={session.OrganizationContext.Organization.OrganizationId} EnvironmentId={session.OrganizationContext.Organization.EnvironmentId}");

                log.Debug($"Start() Settings=" + JsonConvert.SerializeObject(_settings, Formatting.Indented));
                var systemDirCompLocalDataComperators = new List<IBlackListItemComperator> { new SimpleBlackListItemComperator(), new RegexBlackListItemComperator() };
                var formatProvider = CreateFormatProvider();
                var localPackageDirPath = BuildLocalPackageDirPath(_settings);
                var oldIOProviderFactory = BuildOldIOProviderFactory();

                var retrieveSchemaService = new RetrieveSchemaService(null);
                var schemaProvider = new ZalriVioActivitySchemaProvider(OrganizationId, retrieveSchemaService, null);
                var schemAdapter = new ActivitySchemaAdapterClient(schemaProvider, this, formatProvider);
	            // Dictionary.Add sits inside the build-once branch, so the Packets key is added
	            // only on the first build.
	            _activitySchemaAdapters.Add(ActivityTypes.Packets, schemAdapter);
                var packageManager = CreatePackageManager(oldIOProviderFactory, schemAdapter);

                var uploaderStatusUpdater = new UploaderStatusUpdater(this, new UploaderStatus());
                var hrUploader = new HRUploader(new AmazonS3CredsProvider(), this, uploaderStatusUpdater, schemAdapter, oldIOProviderFactory);
                HRUploaderManagement = new HRUploadManagement(this, packageManager, hrUploader, uploaderStatusUpdater, schemAdapter,
                    retrieveSchemaService, _settings, ActivityTypes.Packets);

                IRecordsSnapshotProvider recordsSnapshotProvider = new RecordsSnapshotProvider(_engine, _settings);

                var batchActivity = new ActivityObserver(this, localPackageDirPath, packageManager,
                    HRUploaderManagement, schemAdapter, recordsSnapshotProvider, _settings, systemDirCompLocalDataComperators);

                _engine.RegisterExternalService(typeof(IHROnDemandService),
                    new HROnDemandService(batchActivity, _settings, this));
                _engine.RegisterExternalService(typeof(CalnoRix.ZalriVio.Client.HistoricalReporting.Services.IUploaderInfo), new UploaderInfoForwarder(HRUploaderManagement));
                _engine.RegisterExternalService(typeof(ICurrentPackageInfo), new CurrentPackageInfoService(batchActivity.PacketManager));
                _engine.RegisterExternalService(typeof(ICurrentChainInfo), new CurrentChainInfoService(batchActivity.PacketManager));
                _engine.RegisterExternalService(typeof(IPackageStorageInfo), new PackageStorageInfoService(batchActivity.PacketManager));

                // Assigned only after everything is built and registered. Its being non-null is
                // the marker that makes later calls skip the build.
                _batchActivity = batchActivity;
            }
            _batchActivity.OnSessionCreated(session);
        }

        /// <summary>
        /// Virtual, so a derived factory can supply another packet manager. The default is a
        /// cluster packet manager for Packets, backed by a package stream set.
        /// </summary>
        protected virtual IPacketManager CreatePackageManager(IIOProviderFactory iOProviderFactory, ActivitySchemaAdapterClient schemAdapter)
        {
            return new ClusterPacketManager(ActivityTypes.Packets, this, new PackageStreamSet(this, iOProviderFactory, schemAdapter), schemAdapter, _settings);
        }

        /// <summary>
        /// Uses the on-prem formatter as the default when the cloud metadata reports a private
        /// cloud or a dual uploader is configured. Three VM columns always get the values-mapping
        /// formatter.
        /// </summary>
        protected ActivityFormatProvider CreateFormatProvider()
        {
            var formatProvider = new ActivityFormatProvider();
            if ((CalnoRix.ZalriVio.Client.Interfaces.Data.CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
                || CacheActivitySettings.IsDualUploader(false))
            {
                var formatter = new ActivityFormatterOnPrem(formatProvider);
                formatProvider.DefaultFormatter = formatter;
            }
            var valuesMappings = new Formatters.ActivityFormatterValuesMapping(formatProvider);
            formatProvider.AddCustomFormatter("VMs", "MemoryStatus", valuesMappings);
            formatProvider.AddCustomFormatter("VMs", "vmToolsState", valuesMappings);
            formatProvider.AddCustomFormatter("VMs", "ToolsVersionState", valuesMappings);
            return formatProvider;
        }

        /// <summary>
        /// Picks the OnPrem IO provider under the same private-cloud or dual-uploader test as
        /// IsIOPOnprem, and the Cloud provider otherwise.
        /// </summary>
        protected virtual IIOProviderFactory BuildOldIOProviderFactory()
        {
            return new IOProviderAbstractFactory(_engine.CurrentSession.IsPrivateCloud || CacheActivitySettings.IsDualUploader(true) ? IOProviderType.OnPrem : IOProviderType.Cloud);
        }

        /// <summary>
        /// Returns "&lt;expanded RootDir&gt;\&lt;orgId&gt;". Path.Combine with a single element
        /// hands back that string unchanged.
        /// </summary>
        private string BuildLocalPackageDirPath(ICacheActivitySettings settings)
        {
            return Path.Combine(new[] { $"{Environment.ExpandEnvironmentVariables(settings.RootDir)}\\{_engine.CurrentOrganizationId}" });
        }



        /// <summary>
        /// Detaches the activity from the current session and clears the runtime id. The activity
        /// object is kept, so a later Start reuses it instead of rebuilding.
        /// </summary>
        public void Detach()
        {
            _batchActivity?.Detach(ZalriVioSession.Current);
            _sessionId = String.Empty;
        }

        /// <summary>
        /// Restarts the activity only if it is running. Before the restart it sets
        /// IsCurrentChainFaultedRestart to the on-prem flag.
        /// </summary>
        public void OnCurrentChainFaulted()
        {
            lock (syncRoot)
            {
                if (_batchActivity.Started)
                {
                    log.Debug($" OnCurrentChainFaulted(): _batchActivity.Restart()  IsIOPOnprem= {IsIOPOnprem}");
                    _batchActivity.IsCurrentChainFaultedRestart = IsIOPOnprem;
                    _batchActivity.Restart();
                }
                else
                {
                    log.Debug(" OnCurrentChainFaulted() NO NEED TO RESTART Activity");
                }
            }
        }

        /// <summary>
        /// Without schedule settings, uploads count as out of schedule, and ShouldUpload then
        /// refuses them.
        /// </summary>
        public bool IsInUploadSchedule()
        {
            var uploaderSettings = _engine.ConfigurationManager.GetUploaderSettings();

            var incidentScheduleComponent = _engine.ConfigurationManager.IncidentScheduleConfigsComponent;

            if (uploaderSettings.ScheduleSettings == null)
            {
                return false;
            }

            return incidentScheduleComponent.IsInSchedule(uploaderSettings.ScheduleSettings.ScheduleId);
        }

        /// <summary>
        /// Falls back to the unknown-schedule name when uploader settings or their schedule are
        /// missing.
        /// </summary>
        public string GetScheduleDisplayName()
        {
            var uploaderSettings = _engine.ConfigurationManager.GetUploaderSettings();

            var incidentScheduleComponent = _engine.ConfigurationManager.IncidentScheduleConfigsComponent;

            if (uploaderSettings?.ScheduleSettings == null)
            {
                return ScheduleElementsManager.UnkownScheduleDisplayName;
            }

            return incidentScheduleComponent.GetScheduleDisplayName(uploaderSettings.ScheduleSettings.ScheduleId);
        }

        /// <summary>
        /// When bandwidth is limited, first wraps the stream in a throttle at the configured limit.
        /// The result is then wrapped by the organization encryptor's decrypting stream, so
        /// throttling sits innermost.
        /// </summary>
        public Stream CreateUploadStream(Stream stream)
        {
            var uploaderSettings = _engine.ConfigurationManager.GetUploaderSettings();
            var argument = uploaderSettings.BandwidthSettings.Limit;
            if (uploaderSettings.BandwidthSettings.IsLimited)
            {
                stream = new ThrottlingStream(stream, argument);
            }

            return GetDecryptoCryptoStream(stream);
        }

        /// <summary>
        /// Without a built activity and its upload management, returns a response with IsSuccess
        /// false instead of calling anything.
        /// </summary>
        public CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason reason)
        {
            if (_batchActivity?.HRUploaderManagement != null)
                return _batchActivity.HRUploaderManagement.ClosePackage(packageDescriptor, reason);
            return new CloseTicketResponse { IsSuccess = false };
        }

        /// <summary>
        /// Returns the default model when no engine is set.
        /// </summary>
        public UploaderSettingsModel GetUploaderSettings()
        {
            if (_engine == null)
                return UploaderSettingsModel.DefaultModel;
            return _engine.ConfigurationManager.GetUploaderSettings();
        }

        public void ForceLog(string msg, EventLogEntryType elType, int eventId)
        {
            if (_engine == null)
                return;
            _engine.ForceLog(msg, elType, eventId, true);
        }

        public DateTime LatestOrgUploadTime { get { return _latestOrgUploadTime; } }

        /// <summary>
        /// Falls back to DateTime.MinValue when the uploader state or its last activity time is
        /// unavailable.
        /// </summary>
        public DateTime LatestUploadTime
        {
            get
            {
                var uploaderState = GetUploaderState();
                return uploaderState?.LastActivityTime ?? DateTime.MinValue;
            }
        }

        /// <summary>
        /// Only reaches a built activity. Called before Start, the updater is neither applied nor
        /// kept, and the factory's own _settingsUpdater stays unchanged.
        /// </summary>
        public void SetSettingsUpdaterAccordingToSchema(IUpdateSettingsAccordingToSchema settingsUpdater)
        {
            if (_batchActivity != null)
            {
                _batchActivity.SettingsUpdater = settingsUpdater;
            }
        }

        public CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.HRUploadManagement HRUploaderManagement
        {
            get { return _uploadManagement; }
            private set { _uploadManagement = value; }
        }

        public void UpdateLatestOrgUploadTime(DateTime uploadSummaryLastUploadTime)
        {
            _latestOrgUploadTime = uploadSummaryLastUploadTime;
        }

        /// <summary>
        /// Returns a fresh, empty status object while no activity exists.
        /// </summary>
        public UploaderStatus UploaderSummary => _batchActivity == null ? new UploaderStatus() : _batchActivity.HRUploaderManagement.UploaderSummary;

        /// <summary>
        /// Adds an error to the engine's monitor buffer, through the ForceLog callback when
        /// event-log reporting is asked for. It records the returned id for later removal and
        /// raises the uploader error flag only when this node is master. Failures are logged and
        /// never rethrown.
        /// </summary>
        public void ReportMonitorStatus(eErrorStatus status, string title, string description, ErrorLevel level, bool reportToEventLog = false, int eventId = 1101,
            EventLogEntryType elType = System.Diagnostics.EventLogEntryType.Error)
        {
            try
            {
                MonitorErrorsBuffer mErrorsBuffer = _engine.MonitorErrorBuffer;

                if (mErrorsBuffer != null)
                {
                    ErrorInfo err = null;

                    if (reportToEventLog)
                    {
                        err = mErrorsBuffer.AddError(status, title, description, level, eventId, elType, ForceLog);
                    }
                    else
                    {
                        err = mErrorsBuffer.AddError(status, title, description, level);
                    }

                    if (err != null)
                        _monitorErrors.Add(err.ID);

                    if (this.IsMaster)
                        _engine.SetMonitorErrorFlag(MonitorErrorFlags.Uploader);
                }
            }
            catch (Exception e)
            {
                var message = $"Error occurred during Report Monitor Status.{sxEventLog.GetExceptionDescription(e, true)}";
                log.ErrorFormat(message);
            }
        }

        /// <summary>
        /// Clears the uploader flag, then removes each tracked id from the buffer and empties the
        /// list. If an exception interrupts the loop, it is logged and the list keeps its ids.
        /// </summary>
        public void ResetErrorStatus()
        {
            try
            {
                _engine.SetMonitorErrorFlag(MonitorErrorFlags.Uploader, false);

                _monitorErrors.ForEach(id => _engine.MonitorErrorBuffer.RemoveByID(id));
                _monitorErrors.Clear();
            }
            catch (Exception e)
            {
                var message =
                    $"Error occurred during Reset Error Status.{sxEventLog.GetExceptionDescription(e, true)}";
                log.ErrorFormat(message);
            }
        }

        public void CleanErrors()
        {
        }
        public Stream GetEncryptoCryptoStream(Stream stream)
        {
            return _orgEnc.GetEncryptoCryptoStream(stream);
        }

        public Stream GetDecryptoCryptoStream(Stream stream)
        {
            return _orgEnc.GetDecryptoCryptoStream(stream);
        }
        public byte[] Decrypt(byte[] data)
        {
            return _orgEnc.Decrypt(data);
        }
        public void StartActivitySession(ZalriVioSession session)
        {
            ApplyUploderSettingOnSessionCreated(session);
        }

        /// <summary>
        /// Copies backup-and-zip values into settings only in on-prem mode. Otherwise it returns
        /// without changing anything.
        /// </summary>
        public void LoadCopSpecificConfigurationSettings()
        {
            if (!IsIOPOnprem)
            {
                return;
            }
            RefreshBackupAndZipConfigurationModel();
        }

        /// <summary>
        /// Reads the engine's records database and folder tree for the activity observer. Records
        /// are filtered by the table settings it was given.
        /// </summary>
        private class RecordsSnapshotProvider : IRecordsSnapshotProvider
        {
            private paConsoleEngine _engine;
            private ICacheActivitySettings _settings;

            public RecordsSnapshotProvider(paConsoleEngine engine, ICacheActivitySettings settings)
            {
                _engine = engine;
                _settings = settings;
            }

            /// <summary>
            /// Walks every table name in the schema. It queries records only for tables whose
            /// settings exist and are enabled, so an empty list means no table is enabled or none
            /// have records.
            /// </summary>
            public IList<paRecord> GetSnapshot()
            {
                var records = new List<paRecord>();
                foreach (var tableName in ZalriVioSchemaFactory.Schema.TableNames)
                {
                    var tableSettings = _settings.GetTableSettings(tableName);
                    if (tableSettings != null && tableSettings.Enabled)
                    {
                        var tableRecords = _engine.GetProvider<IRecordsDB>()
                            .Query(new ResourceDescriptor(tableName, RecordsDBQueryType.Records))
                            .Cast<paRecord>();
                        foreach (var record in tableRecords)
                        {
                            records.Add(record);
                        }
                    }
                }
                return records;
            }

            public IList<ChannelInfo> GetConnectedChannels()
            {
                return _engine.GetProvider<IRecordsDB>()
                    .Query(new ResourceDescriptor(RecordsDBQueryType.Channels))
                    .Cast<ChannelInfo>()
                    .ToList();
            }

            /// <summary>
            /// Returns an empty catalog when the folder tree has no root. Otherwise it adds the
            /// root and every extracted record, keyed by oGuid, so a later record with the same
            /// guid replaces an earlier one.
            /// </summary>
            public Dictionary<Guid, paRepositoryRecord> GetCatalog()
            {
                var rootFolder = _engine.FolderTree.RootFolder;
                if (rootFolder == null)
                {
                    return new Dictionary<Guid, paRepositoryRecord>();
                }

                // Extracts records of the tree-container entity types with Machine and Hosts added
                // to the set.
                var extractedRecords = rootFolder.ExtractRecords(EntityTypes.TreeContainer.With(new[] { eEntityType.Machine, eEntityType.Hosts }));
                var catalog = new Dictionary<Guid, paRepositoryRecord>();
                AddIfTableEnabled(rootFolder, catalog);
                foreach (var record in extractedRecords)
                {
                    AddIfTableEnabled(record, catalog);
                }
                return catalog;
            }

            /// <summary>
            /// Skips records whose entity name has no table settings or a disabled table. The
            /// indexer assignment overwrites instead of throwing on a duplicate guid.
            /// </summary>
            private void AddIfTableEnabled(paRepositoryRecord record, Dictionary<Guid, paRepositoryRecord> catalog)
            {
                var tableSettings = _settings.GetTableSettings(record.EntityName);
                if (tableSettings == null || !tableSettings.Enabled)
                {
                    return;
                }
                catalog[record.oGuid] = record;
            }

            /// <summary>
            /// Forwards to the records database to create a batch observable.
            /// </summary>
            public BatchObservable CreateRecordsDBObservable()
            {
                return _engine.GetProvider<IRecordsDB>().CreateBatchObservable();
            }
        }
    }
}
