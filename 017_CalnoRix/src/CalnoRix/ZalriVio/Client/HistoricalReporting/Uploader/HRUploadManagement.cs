/*
 * Manages the monitor's link to a historical-reporting upload service and drives package upload
 * through it. Start connects to the first provider from HRUploaderServiceDescriptor that passes
 * CheckConnection, or falls back to HRUploaderOfflineService. ApplyServiceProvider records that
 * choice, reports connectivity, and arms a 60-second timer that keeps looking for a better
 * provider. Background jobs run UploadRoutine, which feeds queued packages to the IHRUploder, and
 * CheckService, which refreshes UploaderInfo every 30 seconds; the uploader's response events
 * return to handlers that delete packages, reorder them or drop chains. On-premises private-cloud
 * setups also get a job that zips aged ticket files and trims old zips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.IO;
using System.IO.Compression;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using System.Diagnostics;

using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.General;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Runspaces;
using paEventLog = CalnoRix.ZalriVio.Common.paEventLog;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    /// <summary>
    /// Sits between the package queue (IPacketManager), the upload engine (IHRUploder) and the
    /// remote upload service. It owns the choice of service, the latest server-side UploaderInfo
    /// and the scheduling of the background jobs. State is shared across threads: the routine job,
    /// the status-check job, the preferred-service timer and uploader callbacks all touch it.
    /// _prefferedServiceGuard serialises service selection and the started flag. _syncRoot
    /// serialises the upload gating check.
    /// </summary>
    public class HRUploadManagement : HRUploadManagementBase
      ,IHRUploaderManagement, ICloudServicesConsumer, IUploaderInfo

    {
        #region Members

        /// <summary>
        /// Receives copies of Info, DB name, identifier and the current service whenever this class
        /// changes them, so schema retrieval always targets the same service and database as the
        /// uploads.
        /// </summary>
        private readonly IRetrieveSchemaService _retrieveSchemaService;
        /// <summary>
        /// Holds the connection status and upload summary that the rest of the monitor reads.
        /// Setting its Status to Disconnected is what stops both the upload routine and the
        /// periodic status check.
        /// </summary>
        private readonly IUploaderStatusUpdater _statusUpdater;
        /// <summary>
        /// Periodic job that runs CheckService on the connection-validator runspace. It is
        /// scheduled by Start and suspended by Stop.
        /// </summary>
        private ActionJob _checkStatusJob;
        /// <summary>
        /// Periodic job that runs UploadRoutine on its own runspace. UploadRoutine suspends it
        /// while it drains the queue, so two drains never overlap.
        /// </summary>
        private ActionJob _uploadRoutineJob;
        /// <summary>
        /// Repeat period of the upload routine. It is initialised from settings, and the public
        /// setter enforces a minimum of 3 seconds.
        /// </summary>
        private int _routineJobIntervalInSeconds;
        /// <summary>
        /// Runspace that runs the status-check job, kept apart from the upload runspace so that a
        /// slow upload does not delay status checks.
        /// </summary>
        private BackgroundWorkerRunspace _connectionValidatorRunspace;
        private BackgroundWorkerRunspace _hrUploaderRunspace;
        /// <summary>
        /// Created and disposed, but no job is created on it in the code shown here.
        /// </summary>
        private BackgroundWorkerRunspace _prefferedUploaderServiceRunspace;
        /// <summary>
        /// Exists only while the on-premises backup job is active. It is set back to null when the
        /// service goes offline, so the job can be rebuilt.
        /// </summary>
        private BackgroundWorkerRunspace _backupAndZipOldTicketsRunspace;
        
        /// <summary>
        /// Backing field for _HRUploaderService. Prefer the property, whose setter also pushes the
        /// service into the uploader.
        /// </summary>
        protected IUploaderService __HRUploaderService;

        /// <summary>
        /// This object contains a list of available HR Uploader providers that were announced by the centralized configuration service.
        /// The structure will be updated upon both connection change to the configuration service, and when a HR Uploader provider is added or removed from the configuration.
        /// Per each available service, this object will hold the preference of the service per endpoint. This will allow the Monitor to select the a HR Uploader in the network closest to the Monitor.
        /// </summary>
        private HRUploaderServiceDescriptor _serviceDescriptor;

        /// <summary>
        /// Last UploaderInfo accepted from the service. It gates uploads in ShouldInvokeRoutine and
        /// supplies the server-side sequence position used by ShouldUploadPackage.
        /// </summary>
        private UploaderInfo _uploaderInfo;

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Wires the collaborators together but connects nothing. Connection starts with
        /// BeginInitServiceDescriptor and Start. The base class always receives
        /// ActivityTypes.Packets.
        /// </summary>
        public HRUploadManagement(IHistoricalReportingFactory factory,
            IPacketManager packetManager,
            IHRUploder hRUploder,
            IUploaderStatusUpdater uploaderStatusUpdater,
            ActivitySchemaAdapterClient schemaAdapterClient,
            IRetrieveSchemaService retrieveSchemaService,
            ICacheActivitySettings settings,
            ActivityTypes activityType = ActivityTypes.Packets)
            : base(factory, packetManager, schemaAdapterClient, settings, hRUploder, LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType),ActivityTypes.Packets)
        {
            // Only the status updater is checked here. Status, UploaderSummary and CheckService
            // all dereference it without further checks.
            if (uploaderStatusUpdater == null)
            {
                throw new ArgumentNullException("uploaderStatusUpdater");
            }

            //COP specific 
            if (IsIOPOnPrem)
            {
                // Logs the on-premises flag only. This constructor does no other on-premises work;
                // the backup job is set up later, when a private-cloud service is applied.
                _log.Debug((string.Format("HRUploadManagement: _isIOPOnPrem = {0} ", IsIOPOnPrem)));
            }


            this._statusUpdater = uploaderStatusUpdater;
            this._retrieveSchemaService = retrieveSchemaService;


            // The upload routine gets a dedicated runspace, so a long upload cannot hold up the
            // status check or the backup job.
            _hrUploaderRunspace = CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("HRUploaderWorkerRunspace");
            _uploadRoutineJob = _hrUploaderRunspace.Create(UploadRoutine);

            _connectionValidatorRunspace = CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("HRUploaderConnectionValidatorRunspace");
            _prefferedUploaderServiceRunspace = CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("HRUploaderPrefferdServerRunspace");
            // The routine interval read here skips the 3-second floor that the
            // RoutineJobIntervalInSeconds setter applies.
            this._routineJobIntervalInSeconds = this._settings.RoutineJonInterval;
            // The status check interval is fixed at 30 seconds, while the routine interval comes
            // from settings.
            this._checkStatusIntervalInSeconds = 30;
            this._checkStatusJob = this._connectionValidatorRunspace.Create(this.CheckService);

            this._prefferedServiceGuard = new object();
            // The timer is created disarmed (Infinite due time and period).
            // StartAlternativeServiceCheck arms it and StopAlternativeServiceCheck disarms it.
            this._prefferedServiceTimer = new Timer(this.InvalidateBestServiceTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            this._uploader = hRUploder;
            // Each uploader event is routed to a handler in this class. Handlers therefore run on
            // whatever thread the uploader raises them on, usually inside RunUploadRoutine on the
            // routine runspace.
            this._uploader.SwitchToOffline += this.OnSwitchToOfflineInUploaderCore;
            this._uploader.AfterCreateTicketResponse += this.OnCreateTicketResponse;
            this._uploader.AfterResumeResponse += this.OnResumePackageResponse;
            this._uploader.AfterUploadPackageFragmentReponse += this.OnFragmentUploadResponse;
            this._uploader.ChangePackageStatus += this.OnChangePackageStatus;
            this._uploader.FileNotFound += this.OnFileNotFound;
            this._uploader.StorageAccessDenied += this.OnStorageAccessDenied;
            // _syncRoot guards only the gating check in ShouldInvokeRoutine, not service
            // switching.
            this._syncRoot = new object();
            this._packageManager = packetManager;
        }
        #endregion

        #region Statistics and Contracts

        public IUploaderStatusUpdater StatusUpdater
        {
            // Exposed so that IUploaderInfo consumers see the same updater instance this class
            // writes its connection status to.
            get { return _statusUpdater; }
        }

        public override UploaderStatus UploaderSummary
        {
            // Delegates to the status updater, so the summary object is shared rather than held
            // here.
            get { return StatusUpdater.UploaderSummary; }
        }

        #endregion

        #region BackupAndZip feature (COP)
        /// <summary>
        /// COP Specific.
        /// cleans folder (OnP this path can be local so we need to initiate backup and cleanup routine on this monitor machine)
        /// Suspend() is called first so that the job only runs on the schedule that is set afterwards.
        /// The settings used are:
        ///    BackupAndZipJobIntervalSeconds
        ///    MinFilesBeforeClean
        ///    MinDaysBeforeClean
        ///    MinMinutesBeforeClean
        ///    BackupFolderForCleanedFiles
        ///    MinDaysBeforeOldZipFilesDelete
        ///    DiskSpacePercentLowThreshold
        /// </summary>
        /// <param name="service"></param>
        public void InitiateBackupAndZipJobForCOP(IUploaderService service)
        {
            // Does nothing unless the monitor runs on-premises. Off-premises ticket storage is not
            // local, so there is nothing to back up here.
            if (IsIOPOnPrem)
            {
                _log.Debug("InitiateBackupAndZipJobForCOP()  START");
                // The flag makes setup run once. SetOnpremCertificateChecks sets it back to true
                // when the service drops to offline, so the next online application builds the job
                // again.
                if (_isCOPBackupZipJobInstanceUndefined)
                {
                    _isCOPBackupZipJobInstanceUndefined = false;
                    _log.Debug(string.Format("InitiateBackupAndZipJobForCOP() ==> isJobInstanceUndefined = {0}", _isCOPBackupZipJobInstanceUndefined));
                    // GetUploaderInfo can trigger a service check when no info is cached yet, so
                    // this may block on a network call.
                    SetSourceTicketsPathCOP();

                    _factory.LoadCopSpecificConfigurationSettings();

                    // A path starting with two backslashes is a UNC share, such as a share on
                    // another server. Those are cleaned elsewhere, so no local job is started.
                    if (IsTicketsPathShared())
                    {
                        _log.Debug("InitiateBackupAndZipJobForCOP()  NOT STARTING JOB. The Tickets path is not local, it is the regular shared folder '" + _sourceTicketsPathCOP + "'");
                    }
                    else
                    {

                        // Returns an empty string when the service is not a private-cloud service
                        // or gives no path. Directory.CreateDirectory rejects an empty path, so
                        // that case fails the existence check below and triggers the fallback.
                        _settings.BackupFolderForCleanedFiles = GetBackupFolderPathSettings(service);

                        if (!EnsureDirectoryExists(_settings.BackupFolderForCleanedFiles))
                        {
                            _log.Error("InitiateBackupAndZipJobForCOP() could not find nor create the BackupFolderForCleanedFiles directory '" + _settings.BackupFolderForCleanedFiles + "'");
                            _log.Error("InitiateBackupAndZipJobForCOP() setting path BackupFolderForCleanedFiles to default value 'C:\\ZalriVio\\Backups'");
                            // The fallback folder is fixed in code, so backups still go somewhere
                            // when the service does not give a path.
                            _settings.BackupFolderForCleanedFiles = "C:\\ZalriVio\\Backups";
                            // Re-reads the ticket path so that it matches the latest UploaderInfo
                            // before the job is scheduled.
                            SetSourceTicketsPathCOP();

                            // A second failure to create a folder leaves no job scheduled. The
                            // flag stays false, so this method will not retry until the service
                            // goes offline and comes back.
                            if (!EnsureDirectoryExists(_settings.BackupFolderForCleanedFiles))
                            {
                                _log.Debug("InitiateBackupAndZipJobForCOP()  NOT STARTING JOB. The BackupFolderForCleanedFiles folder '" + _settings.BackupFolderForCleanedFiles + "' could not be created !");
                                _log.Debug("InitiateBackupAndZipJobForCOP()  DONE");
                                return;
                            }
                        }

                        // The interval is copied into a field because RepeatExecution below needs
                        // it and the log line reports the value actually used.
                        _routinebackupAndZipJobIntervalInSeconds = _settings.BackupAndZipJobIntervalSeconds;
                        _log.Debug("InitiateBackupAndZipJobForCOP() ==>  Adjusted values " +
                        string.Format("BackupAndZipJobIntervalSeconds = {0} ", _routinebackupAndZipJobIntervalInSeconds) +
                        string.Format("MinFilesBeforeClean = {0} ", _settings.MinFilesBeforeClean) +
                        string.Format("MinDaysBeforeClean = {0} ", _settings.MinDaysBeforeClean) +
                        string.Format("MinMinutesBeforeClean = {0} ", _settings.MinMinutesBeforeClean) +
                        string.Format("MinDaysBeforeOldZipFilesDelete = {0} ", _settings.MinDaysBeforeOldZipFilesDelete) +
                        string.Format("DiskSpacePercentLowThreshold = {0} ", _settings.DiskSpacePercentLowThreshold) +
                        "SourcePath = '" + _sourceTicketsPathCOP + "' BackupFolderForCleanedFiles = '" + _settings.BackupFolderForCleanedFiles + "'");

                        // The runspace and job are created only after the folder checks pass, so
                        // an aborted setup leaves _backupAndZipOldTicketsRunspace as it was.
                        _backupAndZipOldTicketsRunspace = CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("HRUploaderBackupAndZipOldTicketsWorkerRunspace");
                        this._backupAndZipOldTicketsJob = this._backupAndZipOldTicketsRunspace.Create(this.BackupAndZipOldTicketsRoutine);
                        this._backupAndZipOldTicketsJob.Suspend();
                        // Schedules a 300-second initial delay and a repeat period taken from the
                        // settings. For example, an interval of 3600 gives a first run about five
                        // minutes after this call and then one run per hour.
                        var i = this._backupAndZipOldTicketsJob.StartIn(TimeSpan.FromSeconds(300)).RepeatExecution(TimeSpan.FromSeconds(_routinebackupAndZipJobIntervalInSeconds));
                        var j = _backupAndZipOldTicketsJob.Begin();
                    }
                }
                _log.Debug("InitiateBackupAndZipJobForCOP()  DONE");
            }
        }

        /// <summary>
        /// Off-premises it always returns empty. On-premises it returns the service-provided
        /// folder, or empty when the service cannot give one, and the caller turns empty into the
        /// fallback folder.
        /// </summary>
        private string GetBackupFolderPathSettings(IUploaderService service)
        {
            if (!IsIOPOnPrem)
            {
                return string.Empty;
            }

            string retVal = string.Empty;
            _log.Debug("GetBackFolderPathSettings ENTER");
            string serviceRetrievedFolder = GetBackupFolderPathSettingsFromService(service);
            if (!string.IsNullOrEmpty(serviceRetrievedFolder))
            {
                _log.Debug("GetBackFolderPathSettings(): SUCCESSFUL, retrieved through service.");
                retVal = serviceRetrievedFolder;
            }
            else
            {
                _log.Debug("GetBackFolderPathSettings(): FAILED, could not retrieve through service.");
            }

            _log.Debug("GetBackFolderPathSettings(): Settings.BackupFolderForCleanedFiles == '" + retVal + "'");
            return retVal;
        }

        /// <summary>
        /// Only a service implementing IPrivateCloudUploaderService can report a backup folder. A
        /// null service or any other service type yields an empty string.
        /// </summary>
        string GetBackupFolderPathSettingsFromService(IUploaderService service)
        {
            string backupFolderPath = string.Empty;
            if (service != null)
            {
                if (service is IPrivateCloudUploaderService)
                {
                    backupFolderPath = ((IPrivateCloudUploaderService)service).GetBackupAndZipFolderPath();
                    _log.Debug("GetBackupAndZipFolderPath() for COP private cloud = " + backupFolderPath + " ");
                }
                else
                {
                    _log.Debug("GetBackupAndZipFolderPath() FAILED ==>  IPrivateCloudUploaderService == NULL !");
                }
            }
            else
            {
                _log.Debug("GetBackupAndZipFolderPath() FAILED ==>  IClusterUploaderService == NULL !");
            }

            return backupFolderPath;
        }

        /// <summary>
        /// Example: "\\host\Tickets" counts as shared, while "D:\Tickets" does not and so starts
        /// the local backup job.
        /// </summary>
        private bool IsTicketsPathShared()
        {
            return _sourceTicketsPathCOP.StartsWith(@"\\");
        }

        /// <summary>
        /// The source folder for zipping is whatever TicketPath the upload service reports, not a
        /// local setting.
        /// </summary>
        private void SetSourceTicketsPathCOP()
        {
            UploaderInfo newInfo = GetUploaderInfo();
            _log.Debug(string.Format("InitiateBackupAndZipJobForCOP() ==>  UploaderInfo = {0}", newInfo));
            _sourceTicketsPathCOP = newInfo.TicketPath;
        }
        private void OnStorageAccessDenied(object sender, EventArgs e)
        {
            // Lost storage access detaches the whole historical-reporting factory rather than
            // retrying this package.
            _factory.Detach();
        }
        private void OnFileNotFound(object sender, FileNotFoundEventArgs e)
        {
            // A missing input file makes the rest of that chain unusable, so the whole chain is
            // dropped, not just the package.
            _packageManager.RemoveFaultChain(e.Descriptor.ChainId);
        }

        /// <summary>
        /// Status changes requested by the uploader are stored through the package manager, which
        /// owns the on-disk descriptors.
        /// </summary>
        private void OnChangePackageStatus(object sender, ChangePackageStatusEventArgs e)
        {
            _packageManager.ChangePackageStatus(e.Descriptor, e.State);
        }

        private void OnFragmentUploadResponse(object sender, AfterUploadPackageFragmentReponseEventArgs e)
        {
            // Unpacks the event arguments into the typed handler, which counts the bytes and
            // handles error codes.
            OnUploadPackageFragmentResponse(e.Length, e.Descriptor, e.File, e.Response);
        }

        private void OnResumePackageResponse(object sender, AfterResumeResponseEventArgs e)
        {
            // Unpacks the event arguments into the typed resume handler.
            OnResumeUploadResponse(e.Descriptor, e.Response);
        }

        private void OnCreateTicketResponse(object sender, AfterCreateTicketResponseEventAgs e)
        {
            // The handler may set IsSuccess and OtherDescriptor on the arguments, which the
            // uploader reads after the event returns.
            OnInternalCreateTicketResponse(e);
        }

        /// <summary>
        /// The uploader core reads ReplacedService and TryAgain back from the event arguments after
        /// the event. Both must be written before returning, or the core keeps the old values.
        /// </summary>
        private void OnSwitchToOfflineInUploaderCore(object sender, SwitchToOfflineEventArgs e)
        {
            bool tryAgain;
            e.ReplacedService = ResolveUnavailableService(e.Exp, e.InvocationTime, out tryAgain);
            e.TryAgain = tryAgain;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reading returns the backing field. Writing also hands a non-null service to the
        /// uploader, so both always use the same service. Assigning null clears only this side; the
        /// uploader keeps its previous service.
        /// </summary>
        protected IUploaderService _HRUploaderService
        {
            get
            {
                return this.__HRUploaderService;
            }
            set
            {
                this.__HRUploaderService = value;
                if (this.__HRUploaderService != null)
                {
                    if (this._uploader != null)
                    {
                        this._uploader.ApplyService(this.__HRUploaderService);
                    }
                }
            }
        }
        /// <summary>
        /// This is the local schema version.
        /// The schema version is read from a version control file, and passed along with the insights info, to 
        /// ensure the loader and activity data in the same version.
        /// </summary>
        private IActivitySchemaAdapter _SchemaAdapter
        {
            // Returns the schema adapter client passed to the base class. Its SchemaVersion goes
            // into every connection check request.
            get { return _schemaAdapterClient; }
        }

        /// <summary>
        /// Uploader info that will be retrieved by the check status.
        /// This properties is described about upload parameters and some service settings.
        /// </summary>
        public UploaderInfo Info
        {
            get
            {
                return this._uploaderInfo;
            }
            // Each assignment runs, in order: a schema reset check against the server's schema
            // version, adoption of the server's default package interval, and a copy to the schema
            // service. Callers that pass unvalidated server data go through HandleUploaderInfo
            // first.
            protected set
            {
                // The stack trace is logged because Info is set from several threads: the status
                // check, connection probes and uploader callbacks.
                _log.Debug(string.Format("Updating UploaderInfo with LastActivityTime={0}\n{1}", value.LastActivityTime, Environment.StackTrace));
                this._uploaderInfo = value;
                NotifyLocalSchemaWithExpectedSchemaInfo();
                CheckForDefaultPackageIntervalChanges();
                this._retrieveSchemaService.Info = this._uploaderInfo;
            }
        }

        /// <summary>
        /// Adopts the server's DefaultPackageInterval only while the user override still equals
        /// CacheActivitySettings.DefaultPacketTimeInMinutes. Example: settings hold 15, the server
        /// says 30 and the user left the default, so MaxPacketTimeInMinutes becomes 30. Any other
        /// user value keeps 15.
        /// </summary>
        private void CheckForDefaultPackageIntervalChanges()
        {
            if (this._settings.MaxPacketTimeInMinutes != _uploaderInfo.DefaultPackageInterval)
            {
                if (this._settings.UserOverridesSettings.MaxPacketTimeInMinutes == CacheActivitySettings.DefaultPacketTimeInMinutes)
                {
                    this._settings.MaxPacketTimeInMinutes = this._uploaderInfo.DefaultPackageInterval;
                }
            }
        }

        /// <summary>
        /// Routine job interval in seconds.
        /// </summary>
        public int RoutineJobIntervalInSeconds
        {
            get
            {
                return this._routineJobIntervalInSeconds;
            }
            set
            {
                // The equality test runs before clamping. With the current value at 3, assigning 1
                // returns early and leaves the job untouched.
                if (this._routineJobIntervalInSeconds == value)
                {
                    return;
                }
                //This is for self protection.
                //This will make sure that invalid job interval will not casue performance issue on loader and monitor.
                if (value < 3)
                {
                    // Example: assigning 0 or -5 stores 3, so the routine can never be rescheduled
                    // more often than every 3 seconds.
                    value = 3;
                }
                //Update the interval.
                this._routineJobIntervalInSeconds = value;
                if (this._uploadRoutineJob != null)
                {
                    // Changes only the repeat period of the existing job. The next run time
                    // already scheduled is not reset here.
                    this._uploadRoutineJob.RepeatExecution(TimeSpan.FromSeconds(this._routineJobIntervalInSeconds));
                }
            }
        }

        public string DBFriendlyName
        {
            get
            {
                // Throws instead of returning empty, because every request needs a DB name. Code
                // that can run without a session, such as ValidateConnectionString, reads
                // _dBConnectionName directly.
                if (string.IsNullOrEmpty(_dBConnectionName))
                {
                    throw new DBNameIsNullException("SQL Data Base name is empty.");
                }
                return this._dBConnectionName;
            }
            set
            {
                // The value is stored here and copied to the schema service, so both send the same
                // DB name. OnSessionEnded sets it to empty, and the getter throws after that.
                this._retrieveSchemaService.DBConnectionName = this._dBConnectionName = value;
            }
        }

        public bool IsCloudService
        {
            get
            {
                return _HRUploaderService != null ? !(_HRUploaderService is HRUploaderOfflineService) : false;
            }
        }

        public Calnorix.ZalriVio.Master.Client.Identifier Identifier
        {
            get
            {
                return this._identifier;
            }
            set
            {
                // Kept in step with the schema service for the same reason as DBFriendlyName.
                this._retrieveSchemaService.Identifier = _identifier = value;
            }
        }

        public HRUploaderServiceConnectionStatus Status
        {
            get
            {
                // Read from the shared updater, so a status set by ReportAvailableInformation or
                // Stop shows up here at once.
                return StatusUpdater.Status;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Invokes the starting process to initialize the available HR Uploader services (cloud data update service).
        /// if retrieving available services fails, user will use offline HR Uploader service.
        /// </summary>
        public override void BeginInitServiceDescriptor(ZalriVioSession session)
        {
            // With uploads disabled, no identifier, DB name or descriptor is set up, and the base
            // call is skipped as well.
            if (!_settings.Enabled)
            {
                return;
            }
            IZalriVioCloudServicesDirector cloudDirector = CloudDirector.Director;
            // The identifier must exist before the base call, because connection checks and
            // uploads send it in every request.
            this.Identifier = cloudDirector.CreateClientIdentifier(session);
            SetIdentifier();
            _log.Debug(string.Format("identifier monitorid:{0}", Identifier.MonitorId));
            var uploaderSettings = _factory.GetUploaderSettings();
            // Setting DBFriendlyName also updates the schema service. An empty result makes later
            // connection checks fail in ValidateConnectionString.
            this.DBFriendlyName = cloudDirector.GetOrganizationDBConnection(session);

            string clusterName = cloudDirector.GetOrganizationClusterName(session);

            // An empty cluster name keeps the value already stored, so a session without one does
            // not erase a known cluster.
            if (!string.IsNullOrEmpty(clusterName))
            {
                _dbSchemaClusterName = clusterName;
            }

            base.BeginInitServiceDescriptor(session);
        }

        protected override void Start(object state)
        {
            try
            {

                // The started flag is checked and set under the same lock that Stop uses, so a
                // repeated Start is a no-op until Stop clears it.
                lock (this._prefferedServiceGuard)
                {
                    if (this._started)
                    {
                        return;
                    }
                    this._started = true;
                }

                // Each job is suspended, given its schedule and begun, then stays suspended until
                // the Resume calls further down. This way neither job runs before a service has
                // been chosen.
                this._uploadRoutineJob.Suspend();
                //Routine will run only if all services are ready and the upload is enabled.
                var job = this._uploadRoutineJob.StartIn(TimeSpan.FromSeconds(this._routineJobIntervalInSeconds)).RepeatExecution(TimeSpan.FromSeconds(this._routineJobIntervalInSeconds));
                _log.Debug(string.Format("_uploadRoutineJob will start in {0} seconds", this._routineJobIntervalInSeconds));
                var beginJob = _uploadRoutineJob.Begin();

                this._checkStatusJob.Suspend();
                //Status check should run always in order to know when the service is online again.
                var checkStatusRoutine = this._checkStatusJob.StartIn(TimeSpan.FromSeconds(this._checkStatusIntervalInSeconds)).RepeatExecution(TimeSpan.FromSeconds(this._checkStatusIntervalInSeconds));
                var beginProcess = _checkStatusJob.Begin();

                //CreateUploaderService
                var session = state as ZalriVioSession;
                if (this._serviceDescriptor == null)
                {
                    // The descriptor is built from the session only on the first Start. Later
                    // Starts reuse it, and UpdateAvailableServers keeps it current.
                    this._serviceDescriptor = new HRUploaderServiceDescriptor(session);
                }

                HRUploaderServiceProvider serviceProvider = null;
                IUploaderService service = null;
                string serviceError = string.Empty;
                if (!this._serviceDescriptor.OfflineMode)
                {
                    _log.Debug("Creating HRUploaders service.");

                    // Providers are tried in the order GetServices yields them, and the first one
                    // whose connection check passes wins. Each failed candidate is disposed inside
                    // TryCreateService.
                    foreach (var provider in this._serviceDescriptor.GetServices())
                    {
                        var currentProvider = provider;
                        if (this.TryCreateService(currentProvider, out service, out serviceError))
                        {
                            serviceProvider = currentProvider;
                            break;
                        }
                    }

                    if (service == null)
                    {
                        // When every provider fails, the offline service is applied. That sets the
                        // status to Disconnected and, if the descriptor does not rate it best,
                        // starts the 60-second search for a better service.
                        service = new HRUploaderOfflineService();
                    }
                    this.ApplyServiceProvider(serviceProvider, service);
                }
                else
                {
                    // In offline mode no service is applied here, so _HRUploaderService keeps
                    // whatever it held before.
                    _log.Debug("Loading Offline HRUploaders mode.");
                }

                //Resume Jobs
                if (this._uploadRoutineJob != null)
                {
                    this._uploadRoutineJob.Resume();
                }

                if (this._checkStatusJob != null)
                {
                    this._checkStatusJob.Resume();
                }

                if (_backupAndZipOldTicketsJob != null)
                {
                    // The backup job is resumed only if it was already created by an earlier
                    // online application of a private-cloud service.
                    this._backupAndZipOldTicketsJob.Resume();
                }

                // Clears the abort flag that Stop set, so ShouldInvokeRoutine and
                // ShouldUploadPackage can proceed again.
                this.ResetAbort();

            }
            catch (Exception e)
            {
                // Any failure is only logged. _started stays true, so calling Start again returns
                // at once until Stop runs.
                _log.Error("An error occurred while connecting to HRUploader services. ", e);
            }
        }

        public override void Stop()
        {
            // Mirrors the guard in Start. Only the first Stop after a Start does any work.
            lock (this._prefferedServiceGuard)
            {
                if (!this._started)
                {
                    return;
                }
                this._started = false;
            }

            // The status is set to Disconnected before the jobs are suspended, so a job already
            // running sees Disconnected and ends at its next gating check.
            StatusUpdater.Status = HRUploaderServiceConnectionStatus.Disconnected;

            if (this._uploadRoutineJob != null)
            {
                this._uploadRoutineJob.Suspend();
            }
            if (this._checkStatusJob != null)
            {
                this._checkStatusJob.Suspend();
            }
            if (this._backupAndZipOldTicketsJob != null)
            {
                this._backupAndZipOldTicketsJob.Suspend();
            }
            // Disarms the preferred-service search so it cannot apply a new service while stopped.
            this._prefferedServiceTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // Sets the abort flag that UploadRoutine and ShouldUploadPackage check between
            // packages.
            SetAbort();
        }

        /// <summary>
        /// Each runspace is disposed in its own try block, so a failure in one does not skip the
        /// others. This does not call Stop, and the preferred-service timer is left as it is.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_prefferedUploaderServiceRunspace != null)
                {
                    _prefferedUploaderServiceRunspace.Dispose();
                }
            }
            catch
            {
            }
            try
            {
                if (_hrUploaderRunspace != null)
                {
                    _hrUploaderRunspace.Dispose();
                }
            }
            catch
            {
            }
            try
            {
                if (_connectionValidatorRunspace != null)
                {
                    _connectionValidatorRunspace.Dispose();
                }
            }
            catch
            {
            }
            try
            {
                if (_backupAndZipOldTicketsRunspace != null)
                {
                    _backupAndZipOldTicketsRunspace.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called when a service call fails. It classifies the error, logs it and builds event
        /// arguments. Then it either keeps the current client, when TryAgain is set, or switches to
        /// the offline service. It returns the service the caller should use from now on.
        /// </summary>
        private IUploaderService ResolveUnavailableService(Exception exp, DateTime invocationTime, out bool tryAgain)
        {

            tryAgain = false;
            // Example: a SocketException maps to reason SocketError. CheckService wraps its error
            // in a plain Exception, which falls through to reason Unknown.
            CalnoRix.Configuration.Exceptions.ServiceUnavailableException availableException = GetAvailableException(exp);

            _log.ErrorFormat("HR Uploader server is unavailable.\r\nAvailability issue {0} - {4}\r\nOperation Timout: {1}\r\nExecution Time: {2}\r\nService Uri: {3}\r\nMethod: {5}",
                availableException.Reason, availableException.Timeout, availableException.ExecutionTime, availableException.Url, availableException.Message, availableException.MethodName);

            HRUploaderServiceUnavailableEventArgs e = new HRUploaderServiceUnavailableEventArgs(availableException, this._serviceDescriptor);
            e.InvocationTime = invocationTime;
            e.FailureTime = DateTime.UtcNow;
            // Frame 1 is the method that called this one, so FailedMethod names the caller, for
            // example CheckService or OnSwitchToOfflineInUploaderCore.
            StackFrame frame = new StackFrame(1);
            e.FailedMethod = frame.GetMethod().Name;
            IUploaderService httpClient = _HRUploaderService;

            // The outgoing message size is recorded only when the client tracks SOAP sizes. It is
            // included in the event-log details as Message Size.
            if (httpClient != null && httpClient is CalnoRix.WebServices.ITrackSoapMessageSize)
            {
                e.EnvelopSize = ((CalnoRix.WebServices.ITrackSoapMessageSize)httpClient).LastOutgoingMessageSize;

            }
            // TryAgain is read straight after construction, so its value comes from
            // HRUploaderServiceUnavailableEventArgs itself. Nothing in this method changes it.
            tryAgain = e.TryAgain;
            if (e.TryAgain)
            {
                return httpClient;

            }

            // After this call _HRUploaderService is the offline service, as long as a descriptor
            // exists. That is why the property is read again instead of returning httpClient.
            OnServiceUnavailable(e);
            return _HRUploaderService;
        }

        /// <summary>
        /// Rethrows the exception so the catch clauses can sort it by type. Socket, missing
        /// endpoint and faulted channel errors each get their own reason. An existing
        /// ServiceUnavailableException is returned as it is, and anything else gets reason Unknown.
        /// </summary>
        private CalnoRix.Configuration.Exceptions.ServiceUnavailableException GetAvailableException(Exception e)
        {
            try
            {
                throw e;
            }
            catch (SocketException sex)
            {
                return new CalnoRix.Configuration.Exceptions.ServiceUnavailableException(
                    "Uploader service is unavailable.", sex, CalnoRix.Configuration.Exceptions.ServiceUnavailableReason.SocketError);
            }
            catch (EndpointNotFoundException eenfex)
            {
                return new CalnoRix.Configuration.Exceptions.ServiceUnavailableException(
                    "Uploader service is unavailable.", eenfex, CalnoRix.Configuration.Exceptions.ServiceUnavailableReason.NoEndpoint);
            }
            catch (CommunicationObjectFaultedException coex)
            {
                return new CalnoRix.Configuration.Exceptions.ServiceUnavailableException(
                    "Uploader service is unavailable.", coex, CalnoRix.Configuration.Exceptions.ServiceUnavailableReason.FaultedChannel);
            }
            catch (ServiceUnavailableException)
            {
                // Only an exception that is already of this type reaches this clause, so the cast
                // cannot yield null.
                return e as ServiceUnavailableException;
            }
            catch (Exception ex)
            {
                return new ServiceUnavailableException(
                    "Uploader service is unavailable.", ex, ServiceUnavailableReason.Unknown);
            }
        }

        private void OnServiceUnavailable(HRUploaderServiceUnavailableEventArgs e)
        {
            // Without a descriptor, no service switch is possible, so the failure has no effect
            // here.
            if (this._serviceDescriptor == null)
            {
                return;
            }

            // A null provider together with the offline service tells the descriptor that no real
            // provider is in use.
            this.ApplyServiceProvider(null, new HRUploaderOfflineService(), e);
        }

        /// <summary>
        /// Writes one factory event-log entry (id 1001) for each service change. An offline switch
        /// or a non-best replacement is a Warning with the failure details added. Getting the best
        /// service back is Information without details.
        /// </summary>
        private void ReportConnectivityStateChange(HRUploaderServiceUnavailableEventArgs e, bool isBestService, bool isOfflineMode)
        {
            HRUploaderServiceDescriptor serviceDescriptor = e.Descriptor;
            StringBuilder report = new StringBuilder();
            EventLogEntryType type = EventLogEntryType.Warning;
            try
            {
                bool logDetails = false;
                if (isOfflineMode)
                {
                    logDetails = true;
                    report.AppendLine("ZalriVio HR Uploader Server is disconnected. Switching to offline mode.");
                    _log.Warn(report.ToString());
                }
                else if (!isBestService)
                {
                    logDetails = true;
                    // Inside this branch isOfflineMode is already false, so the message is always
                    // appended.
                    if (!isOfflineMode)
                    {
                        report.AppendLine("ZalriVio HR Uploader service was replaced due to connection problems.");
                    }
                    _log.Warn(report.ToString());
                }
                else
                {
                    if (!isOfflineMode)
                    {
                        type = EventLogEntryType.Information;
                        report.AppendLine("Preferred ZalriVio HR Uploader service connection was restored.");
                        _log.Info(report.ToString());
                    }
                    else
                    {
                        return;
                    }
                }

                if (logDetails)
                {
                    // Example line: "Uploader service is unavailable. Availability reason -
                    // NoEndpoint,Message Size: 0".
                    report.AppendLine(string.Format("{0} Availability reason - {1},Message Size: {2}", e.ExceptionDetails.Message, e.ExceptionDetails.Reason, e.EnvelopSize));
                }
                string factoryOutput = report.ToString();
                this._factory.ForceLog(factoryOutput, type, 1001);
            }
            catch (Exception ex)
            {
                this._log.Error("An error occurred while reporting configuration service changes.", ex);
            }
        }

        /// <summary>
        /// The single place where the active service changes, used by Start, the failure path and
        /// the preferred-service timer. Everything runs under _prefferedServiceGuard, so a timer
        /// switch and a failure switch cannot interleave.
        /// </summary>
        public void ApplyServiceProvider(HRUploaderServiceProvider serviceProvider, IUploaderService service, HRUploaderServiceUnavailableEventArgs e = null)
        {
            lock (this._prefferedServiceGuard)
            {
                var availabilityData = this._serviceDescriptor;
                if (availabilityData == null)
                {
                    return;
                }

                if (e == null)
                {
                    // Callers without a failure get placeholder arguments, so the descriptor and
                    // the reports always receive a non-null object.
                    e = new HRUploaderServiceUnavailableEventArgs(new ServiceUnavailableException(), availabilityData);
                }

                // The descriptor is updated first, because the IsBestHRUploaderService value read
                // next reflects this new choice.
                availabilityData.ApplyServiceProvider(serviceProvider, service, e);

                var isBestService = availabilityData.IsBestHRUploaderService;
                var isOfflineMode = service is HRUploaderOfflineService;
                this._log.DebugFormat("Applying new upload service - {0}. Best service? {1}", service, isBestService);
                this.ReportConnectivityStateChange(e, isBestService, isOfflineMode);
                // Sets Connected or Disconnected on the status updater before the service field
                // changes. Status checks that read both under this lock see them in step.
                this.ReportAvailableInformation(isOfflineMode);

                // One assignment feeds both the schema service and the uploader, through the
                // property setter.
                this._retrieveSchemaService.HRUploaderService = this._HRUploaderService = service;
                if (isBestService)
                {
                    // With the best service in place, the preferred-service search stops and the
                    // on-premises backup handling is updated. Any other service keeps the
                    // 60-second search running.
                    this.StopAlternativeServiceCheck();
                    SetOnpremCertificateChecks(service, isOfflineMode);
                    return;
                }

                this.StartAlternativeServiceCheck();
            }
        }

        /// <summary>
        /// Acts only for private-cloud services. Going offline tears down the backup runspace and
        /// allows a rebuild later. Going online sets up the backup job if it is not already set up.
        /// </summary>
        private void SetOnpremCertificateChecks(IUploaderService service, bool isOfflineMode)
        {

            if (service is IPrivateCloudUploaderService)
            {
                if (isOfflineMode)
                {
                    try
                    {
                        if (_backupAndZipOldTicketsRunspace != null)
                        {
                            // Disposal errors are ignored, because the reference is dropped and
                            // the flag is reset anyway.
                            _backupAndZipOldTicketsRunspace.Dispose();
                        }
                    }
                    catch
                    {
                    }

                    _backupAndZipOldTicketsRunspace = null;
                    _isCOPBackupZipJobInstanceUndefined = true;
                }
                else
                {
                    InitiateBackupAndZipJobForCOP(service);
                }
            }
        }
        private void StartAlternativeServiceCheck()
        {
            this._log.DebugFormat("Start alternative service timer.");

            // The first search runs 60 seconds after arming and then every 60 seconds, until
            // StopAlternativeServiceCheck or Stop.
            this._prefferedServiceTimer.Change(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60));
        }

        private void StopAlternativeServiceCheck()
        {
            this._log.DebugFormat("Stop alternative service timer.");

            this._prefferedServiceTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Offline means Disconnected status, a ServiceErrors count and a monitor error (1101) when
        /// uploads are enabled in settings. Online means Connected status and cleared factory
        /// errors.
        /// </summary>
        private void ReportAvailableInformation(bool isOfflineMode)
        {
            if (isOfflineMode)
            {
                bool isOnprem = _factory.IsIOPOnprem;
                bool iopAllowed = ZalriVioSessionProvider.Provider.CurrentSession.SessionContext.License.IOPAllowed;
                // An on-premises install without an IOP licence is treated as a free edition.
                // Going offline there is expected, so no error is raised and the status is left
                // unchanged.
                bool isFreeEdition = isOnprem && !iopAllowed;
                if (isFreeEdition)
                {
                    return;
                }
                this._factory.Stats.ServiceErrors++;

                StatusUpdater.Status = HRUploaderServiceConnectionStatus.Disconnected;

                var settings = _factory.GetUploaderSettings();
                if (settings != null)
                {
                    if (settings.Enable)
                    {
                        // Reported only when the uploader settings exist and are enabled, so a
                        // disabled uploader does not raise disconnection alarms.
                        this._factory.ReportMonitorStatus(
                            eErrorStatus.General,
                            "Uploader service connection status",
                            "Uploader service is disconnected",
                            ErrorLevel.Error,
                            false,
                            1101,
                            EventLogEntryType.Error);
                    }
                }
            }
            else
            {
                StatusUpdater.Status = HRUploaderServiceConnectionStatus.Connected;
                this._factory.ResetErrorStatus();
            }


            _log.DebugFormat("Connectivity status was changed to {0}", StatusUpdater.Status);
        }

        /// <summary>
        /// Runs on the timer thread, and GetUploaderInfo also calls it directly. It looks for a
        /// provider better than the current one and applies the first that connects.
        /// </summary>
        private void InvalidateBestServiceTimerCallback(object o)
        {
            {
                lock (this._prefferedServiceGuard)
                {
                    // A reentry flag under the guard makes overlapping ticks, or a tick during a
                    // direct call, return immediately instead of probing twice.
                    if (this.checkingPrefferedService)
                    {
                        this._log.DebugFormat("Already checking for preffered service. Aborting.");
                        return;
                    }
                    this.checkingPrefferedService = true;
                }
                try
                {
                    List<HRUploaderServiceProvider> betterServices;
                    lock (this._prefferedServiceGuard)
                    {
                        // With no descriptor, or with the best service already active, the timer
                        // is disarmed and nothing is probed. The finally block still clears the
                        // flag.
                        if (this._serviceDescriptor == null || this._serviceDescriptor.IsBestHRUploaderService)
                        {
                            this.StopAlternativeServiceCheck();
                            this._log.DebugFormat("The current upload service is the optimal. Alternative service search is being aborted.");
                            return;
                        }

                        // The candidate list is taken under the lock, but the slow connection
                        // probes below run outside it, so they do not block ApplyServiceProvider
                        // or Stop.
                        betterServices = this._serviceDescriptor.FindBetterServices();
                    }

                    IUploaderService service = null;
                    string serviceError;
                    foreach (var serviceProvider in betterServices)
                    {
                        if (this.TryCreateService(serviceProvider, out service, out serviceError))
                        {
                            // ApplyServiceProvider takes the lock again. It may stop the timer
                            // when the new service is the best, or keep it running when it is only
                            // better.
                            this.ApplyServiceProvider(serviceProvider, service);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Cleared on every exit, including the early return and swallowed exceptions,
                    // so the next tick can search again.
                    this.checkingPrefferedService = false;
                }
            }

        }

        /// <summary>
        /// Builds a service from the provider and keeps it only if a live connection check passes.
        /// A failing service is disposed and the out value is set to null. A null provider or a
        /// missing descriptor returns false before any probe.
        /// </summary>
        bool TryCreateService(HRUploaderServiceProvider serviceProvider, out IUploaderService service, out string error)
        {
            service = null;
            error = string.Empty;

            if (serviceProvider == null)
            {
                return false;
            }

            service = serviceProvider.CreateService(_packageManager);

            if (_serviceDescriptor == null)
            {
                return false;
            }

            // A successful probe also sets Info from the response, before the caller has applied
            // this service.
            if (this.CheckConnection(service, out error))
            {
                return true;
            }

            try
            {
                // Disposal is attempted only for services that implement IDisposable, and its
                // errors are ignored.
                if (service is IDisposable)
                {
                    ((IDisposable)service).Dispose();
                }
            }
            catch (Exception)
            {
                //Nothing to do with the exception.
            }

            service = null;
            return false;
        }

        /// <summary>
        /// Simple helper method to check the connection of the given service
        /// </summary>
        /// <param name="givenConnection"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public virtual bool CheckConnection(IUploaderService givenConnection, out string err)
        {
            // Returns true only when the service answers with IsSuccess. A null response gives
            // false with an empty err, and any exception, including the error responses turned
            // into exceptions below, gives false with err set to its message.
            err = string.Empty;

            try
            {
                // Without a DB name there is nothing valid to send, so the request is never built.
                if (!this.ValidateConnectionString())
                {
                    return false;
                }

                UploaderBaseRequest request = new UploaderBaseRequest()
                {
                    Identifier = MasterWS2MasterBrokerConverter.Convert2MasterWSType(this._identifier),
                    DBFriendlyName = this.DBFriendlyName,
                    ClusterName = _dbSchemaClusterName,
                    Version = this._SchemaAdapter.SchemaVersion
                };

                UploaderBaseResponse response = givenConnection.CheckConnection(request);
                if (response == null)
                {
                    return false;
                }
                if (!response.IsSuccess)
                {
                    if (!string.IsNullOrEmpty(response.ErrorDescription))
                    {
                        // Throwing here sends error responses through the same catch as transport
                        // failures, so err always holds a readable message.
                        throw new HRUploaderResponseException(response.ErrorDescription, response.ErrorCode);
                    }
                    else
                    {
                        throw new HRUploaderResponseException("HRUploaders response came back with error but no details.", response.ErrorCode);
                    }
                }
                // Storing Info is a side effect: it can reset the local schema and change the
                // packet interval.
                this.Info = response.UploaderInfo;
                return true;
            }
            catch (Exception e)
            {
                err = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Resets the local schema adapter when it disagrees with the server. That happens when the
        /// local version exists and differs from UploaderInfo.SchemaVersion, or when a dual
        /// uploader is configured and the local version is empty. Streaming activity and a missing
        /// UploaderInfo are skipped.
        /// </summary>
        private void NotifyLocalSchemaWithExpectedSchemaInfo()
        {
            if (this._uploaderInfo == null || this._activityType == ActivityTypes.Streaming)
            {
                return;
            }
            if (((this._SchemaAdapter.SchemaVersion != null && !this._SchemaAdapter.SchemaVersion.Equals(this._uploaderInfo.SchemaVersion)) ||
                (CacheActivitySettings.IsDualUploader(true) && this._SchemaAdapter.SchemaVersion != null && this._SchemaAdapter.SchemaVersion.IsEmpty())))
            {
                this._SchemaAdapter.Reset();
            }
        }

        #endregion

        #region INTERNAL METHODS
        /// <summary>
        /// One backup pass: zip aged tickets from the source folder into the backup folder, then
        /// delete zips that are too old, then delete the oldest zips while disk space is low.
        /// </summary>
        void BackupAndZipOldTicketsRoutine()
        {
            string targetPath = _settings.BackupFolderForCleanedFiles;
            // SourcePath is read in the properties '_sourceTicketsPathCOP'
            _log.Debug("HRBackupAndZipOldTicketsRoutine START sourceTicketsPath = '" + _sourceTicketsPathCOP +"' backupPath = '" + targetPath +"'.");
            // Zipping comes first, so tickets removed in this pass are already safe in a zip
            // before any cleanup in the backup folder.
            PerformBackupAndZip(targetPath);
            PerformDeleteOldDataFromTargetPath(targetPath);

            _log.Debug("HRBackupAndZipOldTicketsRoutine DONE");
        }

        private void PerformDeleteOldDataFromTargetPath(string targetPath)
        {
            // Age-based deletion runs before the disk-space check, so files removed for age
            // already count as freed space.
            PerformDeleteOldZipFiles(targetPath);
            PerformEnsureFreeDiskspace(targetPath);
        }

        private void PerformEnsureFreeDiskspace(string targetPath)
        {
            try
            {
                // Exceptions, including the DriveInfo and GetFiles failures thrown inside, are
                // logged here and end the pass without being propagated.
                FreeUpDiskSpace(targetPath);
            }
            catch (Exception e)
            {
                _log.Error("PerformEnsureFreeDiskspace failed on targetPath '" + targetPath + "' ). Exception: ",e);
            }
        }

        /// <summary>
        /// Deletes the oldest top-level zip in targetPath, one per pass of the loop, until free
        /// space on that drive reaches DiskSpacePercentLowThreshold or no zips remain. Deleted
        /// names are collected and reported in one event at the end.
        /// </summary>
        private void FreeUpDiskSpace(string targetPath)
        {
            bool spaceIsFreeEnough = false;
            string pathRoot = System.IO.Path.GetPathRoot(new FileInfo(targetPath).FullName);
            // Example: "D:\Backups" has root "D:\", giving "D". A UNC root starts with a
            // backslash, which DriveInfo rejects, so the catch below throws.
            string drive_letter = pathRoot?[0].ToString();
            List<string>logFilePathNames = new List<string>();
            while(!spaceIsFreeEnough)
            {
                // Checked before measuring disk space, so an empty folder ends the loop even while
                // the disk stays below the threshold.
                if (FolderContainsNoZipFiles(targetPath))
                {
                    string fullmsg = "FreeUpDiskSpace: stopped deleting. No zip files found or left in '" + targetPath + "' !";
                    _log.Debug(fullmsg);
                    break;
                }

                DriveInfo drive1 = null;
                try
                {
                    drive1 = new DriveInfo(drive_letter);
                }
                catch
                {
                    throw new Exception("Failed to construct a DriveInfo object.");
                }
                // Example: 20 GB free of 200 GB gives 10.0. With a threshold of 15 the oldest zip
                // is deleted and the loop measures again; at 15.0 or more it stops.
                double remainingDiskPercent = 100.0 * drive1.TotalFreeSpace / drive1.TotalSize;
                double threshold =  Convert.ToDouble(_settings.DiskSpacePercentLowThreshold);
                if( remainingDiskPercent >= threshold )
                {
                    spaceIsFreeEnough = true;
                    string fullmsg = string.Format ("FreeUpDiskSpace: not deleting zip files. Available space: {0}%  is higher than the threshold of {1}%", remainingDiskPercent, threshold);

                    _log.Debug(fullmsg);
                }
                else
                {
                    DirectoryInfo directory = null;
                    FileSystemInfo last = null;
                    if (targetPath != null)
                    {
                        directory = new DirectoryInfo(targetPath);
                    }
                    try
                    {
                        // Sorted by creation time ascending, so the first file, stored in 'last',
                        // is the oldest zip.
                        last = directory?.GetFiles("*.zip", SearchOption.TopDirectoryOnly)
                            ?.OrderBy(fi => fi.CreationTime)
                            ?.FirstOrDefault();
                    }
                    catch (Exception exc)
                    {
                        throw new Exception("Failed to invoke GetFiles()", exc);
                    }

                    if (last != null)
                    {
                        List<string> lFiles = new List<string>();
                        lFiles.Add(last.FullName);
                        logFilePathNames.Add(last.FullName);
                        // Deletes that single file. The loop then measures free space again before
                        // choosing the next one.
                        LogFilesDeletion(lFiles, targetPath, DeleteReason.LowDiskSpace);
                    }
                }
            }

            if (logFilePathNames.Count > 0)
            {
                ReportEventForDeletedGroupFiles(logFilePathNames, DeleteReason.LowDiskSpace);
            }
        }

        /// <summary>
        /// Looks only at .zip files directly in the folder, not in subfolders.
        /// </summary>
        private bool FolderContainsNoZipFiles(string targetPath)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(targetPath);
            return dirInfo.GetFiles("*.zip", SearchOption.TopDirectoryOnly).Length == 0;
        }

        /// <summary>
        /// More than one file gives a single summary event with the count, for low-disk or age
        /// deletions only. Zero or one file gives one event per file, so an empty list writes
        /// nothing.
        /// </summary>
        private void ReportEventForDeletedGroupFiles(List<string> lFiles, DeleteReason deleteReason)
        {
            if (lFiles.Count > 1)
            {
                if (deleteReason == DeleteReason.LowDiskSpace || deleteReason == DeleteReason.OlderThan)
                {
                    ReportEventForLogDeleted(string.Empty, deleteReason, lFiles.Count);
                }
            }
            else
            {
                foreach (string filepath in lFiles)
                {
                    ReportEventForLogDeleted(filepath, deleteReason, 1);
                }
            }
        }

        /// <summary>
        /// Always describes the files as old zip files, and writes a Warning with id 1105 to the
        /// Windows event log under the source name given.
        /// </summary>
        private void ReportEventForLogDeleted(string filepath, DeleteReason deleteReason, int count)
        {
            string msg = ReportIfDeletionSuccessful(CleanupTarget.OldZipFile, deleteReason, filepath, count);
            EventLog.WriteEntry("BelmeZoEngine", msg, EventLogEntryType.Warning, 1105);
        }

        /// <summary>
        /// Builds the text for one deletion. The step parameter is the file count: with 1 the file
        /// path is named, otherwise the count is stated. Example: LowDiskSpace, step 3, threshold
        /// 15 gives "Delete action= Old Zip file: 3 files were deleted because of low disk space (
        /// less than 15% )".
        /// </summary>
        private string ReportIfDeletionSuccessful(CleanupTarget target, DeleteReason deleteReason, string logFilePathName, int step)
        {
            string msg = string.Empty;
            string fileActionName = GetDeleteActionAsStr(target);

            if (deleteReason == DeleteReason.LowDiskSpace)
            {
                if (step == 1)
                {
                    msg = string.Format("Delete action= {0}: file '{1}' was deleted because of low disk space ( less than {2}% )", fileActionName, logFilePathName, _settings.DiskSpacePercentLowThreshold);
                }
                else
                {
                    msg = string.Format("Delete action= {0}: {1} files were deleted because of low disk space ( less than {2}% )", fileActionName, step, _settings.DiskSpacePercentLowThreshold);
                }
            }
            else
            {
                int deletionTimeValue = 0;
                string deletionTimeName = string.Empty;
                // Age-based messages take the age limit and its unit from settings, matching how
                // FindFilesOlderThan chose its cutoff.
                ExtractDeletionTimeNameAndValue(target, ref deletionTimeValue, ref deletionTimeName);

                if (step == 1)
                {
                    msg = string.Format("Delete action= {0}: file '{1}' was deleted because it is older than {2} {3}", fileActionName, logFilePathName, deletionTimeValue, deletionTimeName);
                }
                else
                {
                    msg = string.Format("Delete action= {0}: {1} files were deleted because they were older than {2} {3}", fileActionName, step, deletionTimeValue, deletionTimeName);
                }
            }
            return msg;
        }


        /// <summary>
        /// Reports the age rule that FindFilesOlderThan applied for this kind of file. Tickets use
        /// days, or minutes when days is 0. Zips use days, or 0 minutes when days is 0, because zip
        /// age checks pass a minutes threshold of 0.
        /// </summary>
        private void ExtractDeletionTimeNameAndValue(CleanupTarget target, ref int timeValue, ref string timeName)
        {
            if (target == CleanupTarget.TicketAfterZipping)
            {
                if (_settings.MinDaysBeforeClean == 0)
                {
                    timeValue = _settings.MinMinutesBeforeClean;
                    timeName = "minutes";
                }
                else
                {
                    timeValue = _settings.MinDaysBeforeClean;
                    timeName = "days";
                }
            }
            else if (target == CleanupTarget.OldZipFile)
            {
                if (_settings.MinDaysBeforeOldZipFilesDelete == 0)
                {
                    timeValue = 0;
                    timeName = "Minutes";
                }
                else
                {
                    timeValue = _settings.MinDaysBeforeOldZipFilesDelete;
                    timeName = "Days";
                }
            }
        }


        /// <summary>
        /// Zips only when enough aged tickets exist. Any failure is logged and also written to the
        /// event log as a ticket clean-up failure with 0 files deleted.
        /// </summary>
        private void PerformBackupAndZip(string targetPath)
        {
            List<string> files = new List<string>();
            try
            {
                files = FindTicketsOlderThanSettingsBeforeClean(_sourceTicketsPathCOP);
                _log.Debug(string.Format("PerformBackupAndZip:  files.Count == {0}", files.Count));
                if (files.Count > 0)
                {
                    ExecuteZipTransferAndDelete(files, _sourceTicketsPathCOP, targetPath);
                }
                else
                {
                    _log.Debug("PerformBackupAndZip:  Not enough files found to handle!");

                }
            }
            catch (Exception exc)
            {
                FormatErrorMsgAfterDeletion(CleanupTarget.TicketAfterZipping, files, _sourceTicketsPathCOP, 0, exc);
                _log.Error("PerformBackupAndZip failed on targetPath '" + targetPath + "' ). Exception: ", exc);
            }
        }
        /// <summary>
        /// Deletes every top-level file in targetPath created longer ago than
        /// MinDaysBeforeOldZipFilesDelete, with no *.zip filter. Then it reports the deletion as
        /// one summary event or as events per file.
        /// </summary>
        private void PerformDeleteOldZipFiles(string targetPath)
        {
            List<string> files = new List<string>();
            try
            {
            files = FindFilesOlderThanSettingsToDelete(targetPath);
                _log.Debug(string.Format("PerformDeleteOldZipFiles: found  {0}  to delete!", files.Count));
                if (files.Count > 0)
                {
                    LogFilesDeletion(files, targetPath, DeleteReason.OlderThan);
                    ReportEventForDeletedGroupFiles(files, DeleteReason.OlderThan);
                }
                else
                {
                    _log.Debug("PerformDeleteOldZipFiles: not enough files found to delete!");

                }
            }
            catch (Exception exc)
            {
                _log.Error("PerformDeleteOldZipFiles failed on targetPath '" + targetPath + "' ). Exception: ", exc);
            }
        }
  
        /// <summary>
        /// Deletes the listed files only if the folder still exists. The deletions are always
        /// labelled as old zip files.
        /// </summary>
        private void LogFilesDeletion(List<string> lFiles, string path, DeleteReason deleteReason)
        {
            if (Directory.Exists(path))
            {
                DeleteFileAndLogResults(CleanupTarget.OldZipFile, lFiles, path, deleteReason);
            }
        }
 
        /// <summary>
        /// The source tickets are deleted only after a zip has been written successfully. A failed
        /// folder creation or zip leaves every ticket in place for the next pass.
        /// </summary>
        private void ExecuteZipTransferAndDelete(List<string> files, string sourceTicketPath, string targetPath)
        {
            if (EnsureDirectoryExists(targetPath))
            {
                if (ZipOldTickets(files, sourceTicketPath, targetPath))
                {
                    DeleteFileAndLogResults(CleanupTarget.TicketAfterZipping, files, sourceTicketPath, DeleteReason.Zipped);
                }
            }
 
        }
        /// <summary>
        /// Writes one zip named after the host and the local time and returns whether it succeeded.
        /// The time parts are not padded, so 9:05:07 becomes _9_5_7. ZipFile.Open in Create mode
        /// fails if that name already exists, and that failure returns false.
        /// </summary>
        private bool ZipOldTickets(List<string> lFiles, string sourcePath, string targetPath)
        {
            string zipPath = string.Empty;

            try
            {
                DateTime dtToday = DateTime.Now;
                string machineName = System.Net.Dns.GetHostName();
                string dateStamp = String.Format("{0}_{1}_{2}_{3}_{4}_{5}",
                    dtToday.Year, dtToday.Month, dtToday.Day, dtToday.Hour, dtToday.Minute, dtToday.Second);
                zipPath = targetPath + "\\" + machineName + "_" + dateStamp + ".zip";
                
                FillZipFileWithFiles(lFiles, sourcePath, zipPath);

                _log.Debug("HRBackupAndZipOldTicketsRoutine ==> ZipOldTickets(..) SUCCESS");
                return true;

            }
            catch (Exception exc)
            {
                _log.Error(string.Format("HRBackupAndZipOldTicketsRoutine ==> ZipOldTickets failed. Amount of files= {0} sourcePath= '{1}' targetPath= '{2}'",
                    lFiles.Count, sourcePath, targetPath), exc);
            }

            return false;
        }

        private void FillZipFileWithFiles(List<string> lFiles, string sourcePath, string zipPath)
        {
            // The archive is completed when the using block ends. An exception while adding
            // entries goes to ZipOldTickets, which returns false so the tickets are kept.
            using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (string file in lFiles)
                {
                    //remove the path for recording to the Zip archive
                    int index = file.LastIndexOf("\\");
                    // Keeps only the part after the last backslash, so the archive is flat.
                    // Example: "D:\Tickets\a.tkt" becomes entry "a.tkt".
                    string zipedFilename = file.Substring(index + 1);
                    ZipArchiveEntry entry = archive.CreateEntryFromFile(file, zipedFilename);
                }
            }
        }
        /// <summary>
        /// Returns true when the folder already exists or is created now. Any exception, such as an
        /// empty or inaccessible path, is logged and returns false.
        /// </summary>
        private bool EnsureDirectoryExists(string targetPath)
        {
            try
            {
                if (!Directory.Exists(targetPath))
                {
                    _log.Debug("HRBackupAndZipOldTicketsRoutine ==> attempting to create directory '" + targetPath + "'");
                    DirectoryInfo di = Directory.CreateDirectory(targetPath);
                }

                return true;
            }
            catch (Exception ex)
            {
                _log.Error("EnsureDirectoryExists failed for targetPath = '" + targetPath + "'", ex);
            }

            return false;
        }
 
        private List<string> FindTicketsOlderThanSettingsBeforeClean(string path)
        {
            // Always scans _sourceTicketsPathCOP. Example: 40 aged tickets with
            // MinFilesBeforeClean at 50 clears the list, so nothing is zipped until 50 have built
            // up.
            List<string> lFiles = FindFilesOlderThan(_sourceTicketsPathCOP, _settings.MinDaysBeforeClean, _settings.MinMinutesBeforeClean);
            if (lFiles.Count < _settings.MinFilesBeforeClean)
            {
                lFiles.Clear();
            }
            return lFiles;
        }
        private List<string> FindFilesOlderThanSettingsToDelete(string path)
        {
            // A minutes threshold of 0 means that when MinDaysBeforeOldZipFilesDelete is 0, every
            // file created before now qualifies.
            return FindFilesOlderThan(path, _settings.MinDaysBeforeOldZipFilesDelete, 0);
        }

        /// <summary>
        /// Lists top-level files whose UTC creation time is older than the cutoff. A non-zero day
        /// count wins, and the minute count is used only when days is 0. Example: days 0 and
        /// minutes 30 select files created more than 30 minutes ago.
        /// </summary>
        private List<string> FindFilesOlderThan(string path, int daysThreshold, int minutesThreshold)
        {
            _log.Debug(string.Format("FindFilesOlderThan START  path= '{0}'  daysThreshold= {1}  minutesThreshold= {2}", path, daysThreshold, minutesThreshold));
            List<string> lFiles = new List<string>();
            string[] files = Directory.GetFiles(path);

            foreach (string filepath in files)
            {
                FileInfo fi = new FileInfo(filepath);
                if (daysThreshold == 0)
                {
                    if (fi.CreationTimeUtc < DateTime.UtcNow.AddMinutes(-1 * minutesThreshold))
                    {
                        lFiles.Add(fi.FullName);
                    }
                }
                else
                {
                    if (fi.CreationTimeUtc < DateTime.UtcNow.AddDays(-1 * daysThreshold))
                    {
                        lFiles.Add(fi.FullName);
                    }
                }
            }

            return lFiles;
        }
 
        /// <summary>
        /// Deletes files in order and stops at the first failure. step counts successes, so with 10
        /// files and a failure on the third, the error report says 2 of 10 were deleted.
        /// </summary>
        private void DeleteFileAndLogResults(CleanupTarget target, List<string> lFiles, string parentPath, DeleteReason deleteReason)
        {
            int step = 0;
            try 
            {
                foreach (string filepath in lFiles)
                {
                    File.Delete(filepath);
                    step++;

                    _log.Debug( ReportIfDeletionSuccessful(target, deleteReason, filepath, 1));
                }
            }
            catch (Exception exc)
            {
                FormatErrorMsgAfterDeletion(target, lFiles, parentPath, step, exc);
            }
        }

        /// <summary>
        /// Logs the partial result and writes an Error to the event log. The id is 1304 for ticket
        /// clean-up and 1305 for old-zip clean-up.
        /// </summary>
        private void FormatErrorMsgAfterDeletion(CleanupTarget target, List<string> lFiles, string path, int amountDeleted, Exception exc)
        {

            paEventLog alog = new paEventLog("");

            string deleteActionName = GetDeleteActionAsStr(target);

            string logmsg = string.Format("Delete action {0} failed at some point. Path= '{1}'" +
                                            "\nActual deleted amount {2}  from  desired amount {3}", deleteActionName, path, amountDeleted, lFiles.Count);
            string fullmsg = logmsg + "\nError: " + exc.Message;
            string eventLogMsg = string.Format(logmsg  + " Exception =  " + CalnoRix.General.sxEventLog.GetExceptionDescription(exc, true));
            _log.Error(fullmsg);

            if (target == CleanupTarget.TicketAfterZipping)
            {
                alog.Log(eventLogMsg, System.Diagnostics.EventLogEntryType.Error, 1304);
            }
            else if (target == CleanupTarget.OldZipFile)
            {
                alog.Log(eventLogMsg, System.Diagnostics.EventLogEntryType.Error, 1305);
            }
        }

        /// <summary>
        /// Gives the label used in deletion messages. An unknown target yields an empty string.
        /// </summary>
        private string GetDeleteActionAsStr(CleanupTarget target)
        {
            string retVal = "";
            if (target == CleanupTarget.TicketAfterZipping)
            {
                retVal = "Ticket after zipping";
            }
            else if (target == CleanupTarget.OldZipFile)
            {
                retVal = "Old Zip file";
            }
            return retVal;
        }

        #endregion


        #region Interval

        /// <summary>
        /// Runs on each scheduled tick. It drains the queue one package at a time while
        /// ShouldInvokeRoutine allows and ShouldUploadPackage returns a package, pausing 200 ms
        /// between packages.
        /// </summary>
        void UploadRoutine()
        {
            try
            {
                _log.Debug("HRUploaderRoutine called");
                // Suspends its own job so the scheduler cannot start another drain while this one
                // loops. The finally block resumes it.
                this._uploadRoutineJob?.Suspend();

                if (_factory != null)
                {
                    var scheduleDisplayName = _factory.GetScheduleDisplayName();
                    // Refreshes the schedule name shown in the status summary on every tick, even
                    // when nothing gets uploaded.
                    StatusUpdater.UploaderSummary.ScheduleDisplayName = scheduleDisplayName;
                }

                Stopwatch sw = new Stopwatch();
                while (true)
                {
                    sw.Restart();

                    // Connection, info, settings, abort and in-progress state can all change
                    // between packages, so they are checked again on each pass of the loop.
                    if (!this.ShouldInvokeRoutine())
                    {
                        _log.Debug("HRUploaderRoutine skipped because of first ShouldInvokeRoutine");
                        break;
                    }

                    //Get next package in sequence from disk.
                    ZalriVioPackageDescriptor packageDescriptor = this.ShouldUploadPackage(this._uploaderInfo);
                    // Abort is checked again after package selection, because Stop can run while
                    // selection deletes packages.
                    if (packageDescriptor == null || _AbortRoutine)
                    {
                        _log.Debug(string.Format("HRUploaderRoutine won't upload package because packageDescriptor={0} or _AbortRoutine={1}", packageDescriptor, _AbortRoutine));
                        break;
                    }

                    //After the package is found, Invoke Routine.
                    try
                    {
                        _log.Debug(string.Format("HRUploaderRoutine start upload packageDescriptor={0}", packageDescriptor));
                        HRUploderState state = new HRUploderState(packageDescriptor, _uploaderInfo, DBFriendlyName, MasterWS2MasterBrokerConverter.Convert2MasterWSType(this._identifier), this._settings);
                        this._uploader.RunUploadRoutine(state);
                     }
                    catch (Exception e)
                    {
                        // Wraps the error and rethrows it, ending the drain. The outer catch logs
                        // it and the next tick starts over.
                        throw new Exception("An error occurred while invoking Uploader Routine.", e);
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(string.Format("HRUploaderRoutine uploading packageDescriptor {0} \r\nActivityType:{1} \r\nTotalBytes:{2} \r\npath:{3} \r\nInputFileNames:{4}\r\ntook ElapsedMilliseconds:{5}",
                            packageDescriptor.Id, packageDescriptor.ActivityKind, packageDescriptor.TotalBytes, packageDescriptor.LocalPath,
                            JsonConvert.SerializeObject(packageDescriptor.FilesForUpload.Select(x => x.InputFileName), Formatting.Indented), sw.ElapsedMilliseconds));
                    }

                    // Short pause between packages, so a long queue does not keep the routine
                    // runspace busy without a break.
                    Thread.Sleep(200);
                }

            }
            catch (Exception e)
            {
                _log.Error("An error occurred while try to invoke Uploader Routine.", e);
            }
            finally
            {
                this._uploadRoutineJob?.Resume();
            }

        }

        /// <summary>
        /// Decides whether a drain may proceed. The checks run in order under _syncRoot: connection
        /// status, presence of UploaderInfo, the factory's ShouldUpload, settings enabled, abort
        /// flag, upload in progress. The first one that fails supplies the reason that is logged.
        /// </summary>
        protected override bool ShouldInvokeRoutine()
        {
            string errorMessage = null;
            bool ret = false;

            try
            {
                lock (this._syncRoot)
                {
                    if (this.Status == HRUploaderServiceConnectionStatus.Disconnected)
                    {
                        errorMessage = "Upload service is disconnected.";
                    }
                    else if (this._uploaderInfo == null)
                    {
                        errorMessage = "Upload status information is missing.";
                    }
                    else if (this._factory.ShouldUpload(this.ActivityType, out errorMessage))
                    {
                        // This check returns straight away, so the reason-logging lines at the end
                        // do not run for it.
                        if (!this._settings.Enabled)
                        {
                            this._log.Debug("ShouldUpload  about to return FALSE  --> Upload module settings is disabled. ");
                            errorMessage = string.Format("Upload module settings is disabled.");
                            return false;
                        }

                        if (_AbortRoutine)
                        {
                            errorMessage = "Operation was aborted.";
                        }
                        else if (this._uploader.InProgress())
                        { 
                            errorMessage = "Upload is already in progress.";
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("An error occurred while validate if should invoke Uploader Routine.", e);
                errorMessage = "An error occurred while determining if upload routine should be invoked. " + e.Message;
                ret = false;
            }
            if (!ret)
            {
                _log.DebugFormat("Upload routine was aborted. Reason: {0}", errorMessage);
            }
            _log.VerboseFormat("Upload routine will {0}continue to execution.", ret ? string.Empty : "not ");
            return ret;
        }

        /// <summary>
        /// This method will check if the given package is the next one in line to be uploaded.
        /// if the package is not the next, it will calculate until found, so the loader will be
        /// able to consume them and not sit idle.
        /// 
        /// If the package is older than the current sequence was, the package will be removed.
        /// </summary>
        protected virtual ZalriVioPackageDescriptor ShouldUploadPackage(UploaderInfo uploaderInfo)
        {
            try
            {
                ZalriVioPackageDescriptor packageDescriptor;
                // Re-peeks after every deletion. Progress therefore depends on DeletePackageData
                // and RemoveFaultChain taking the package off the front of the queue.
                while ((packageDescriptor = this._packageManager.PeekPackage()) != null && !this._AbortRoutine)
                {
                    this._log.DebugFormat("Selecting next package from the queue to upload.");
                    if (packageDescriptor == null)
                    {
                        this._log.DebugFormat("Package queue is empty.");
                        return null;
                    }

                    var isOld = false;
                    bool hasMismatch = false;
                    // Packages already fully uploaded are removed locally, and selection moves on
                    // to the next one.
                    if (packageDescriptor.Status == ZalriVioPackageDescriptor.STATUS_UPLOADCOMPLETED)
                    {
                        this._log.DebugFormat("HRUploaderRoutine : Delete Package Data because status was UPLOADCOMPLETED .\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        this._packageManager.DeletePackageData(packageDescriptor, CloseTicketReason.Standard);
                        continue;
                    }


                    // Exact continuation of the server's sequence: same chain, order one past the
                    // server's last, and previous ticket equal to the server's last ticket.
                    // Example: LastChainOrder 4 on chain X with last ticket T; package order 5 on
                    // X with PreviousId T is returned.
                    if (uploaderInfo.LastChainId.CompareTo(packageDescriptor.ChainId) == 0
                        && (uploaderInfo.LastChainOrder + 1) == packageDescriptor.Order
                        && uploaderInfo.LastTicketId.CompareTo(packageDescriptor.PreviousId) == 0)
                    {
                        this._log.DebugFormat("Next package on the queue is the next on the server side sequence.");
                        return packageDescriptor;
                    }

                    //check first if the data is older.
                    if (uploaderInfo != null)
                    {
                        // Data that ended before the server's last activity time has already been
                        // covered, so it is dropped rather than uploaded.
                        isOld = uploaderInfo.LastActivityTime > packageDescriptor.EndTimeUTC;
                        // A mismatch means the server is on a chain, the package belongs to
                        // another chain, and the local store no longer holds the server's chain,
                        // so the server's chain cannot be continued locally.
                        hasMismatch = uploaderInfo.LastChainId.CompareTo(Guid.Empty) != 0
                            && packageDescriptor.ChainId.CompareTo(uploaderInfo.LastChainId) != 0
                            && !this._packageManager.HasChainId(uploaderInfo.LastChainId)
                            ;
                    }

                    if (isOld)
                    {
                        this._log.DebugFormat("HRUploaderRoutine : Delete Package Data because data is older.\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        this._packageManager.DeletePackageData(packageDescriptor, CloseTicketReason.OlderData);
                        continue;
                    }
                    //check if the current chain was not uploaded.
                    if (packageDescriptor.UploadedBytes == 0
                        && this.currentUploadChainId.CompareTo(packageDescriptor.ChainId) != 0
                        && hasMismatch
                        && !packageDescriptor.HasSnapshot
                        )
                    {
                        //Reset.
                        this._log.DebugFormat("HRUploaderRoutine : Remove Fault Chain because chian Id mismatch and does not have snapshot and.\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                        continue;
                    }
                    // Packages that match no rule are still returned, so the uploader can try them
                    // and the server's response decides what happens next.
                    return packageDescriptor;
                }
            }
            catch (Exception e)
            {
                this._log.ErrorFormat("Unexpected error occurred during HR Uploader Pulse internal.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }

            return null;
        }
  
        /// <summary>
        /// Runs inside the uploader after ticket creation. It may turn certain errors into success
        /// or substitute a different package through OnTicketResponse arguments, and it always
        /// finishes by storing any valid UploaderInfo from the response.
        /// </summary>
        private void OnInternalCreateTicketResponse(AfterCreateTicketResponseEventAgs e)
        {
            if (e.Response == null)
            {
                // Throws into the uploader that raised the event. The rest of the handler,
                // including HandleUploaderInfo, does not run.
                throw new Exception(string.Format("Create Ticket response returned null."));
            }

            if (!string.IsNullOrEmpty(e.Response.ErrorDescription))
            {
                this._log.DebugFormat("HRUploaderRoutine : Create Ticket Response with Error code: '{0}' Error Description: '{1}'.", (eUploaderErrors)e.Response.ErrorCode, e.Response.ErrorDescription);
            }

            if (e.Response.IsSuccess)
            {
                this._factory.ResetErrorStatus();
                this._factory.Stats.UploadedTickets++;
            }
            switch ((eUploaderErrors)e.Response.ErrorCode)
            {
                // An existing ticket is treated as created, so the upload continues instead of
                // retrying creation.
                case eUploaderErrors.TicketExistsOnCreate:
                    e.Response.IsSuccess = true;
                    break;
                case eUploaderErrors.OrederMistmatch:
                    try
                    {
                        // AdditionalInfo carries the order the server expects. Example: "7" finds
                        // package 7 of the same chain locally and hands it over as OtherDescriptor
                        // with success set. If package 7 is missing, the whole chain is dropped.
                        Int32 correctOrder = Convert.ToInt32(e.Response.AdditionalInfo);
                        ZalriVioPackageDescriptor packDescriptor = this._packageManager.GetPackageByOrder(e.Descriptor, correctOrder);
                        if (packDescriptor == null)
                        {
                            this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because did not find the expected package.\r\nPackage Descriptor: {0}", e.Descriptor);
                            this._packageManager.RemoveFaultChain(e.Descriptor.ChainId);
                        }
                        else
                        {
                            this._log.DebugFormat("HRUploaderRoutine : Replaces to the correct package order {0}.", packDescriptor.Order);
                            e.OtherDescriptor = packDescriptor;
                            e.Response.IsSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        this._log.Error("Unexpected error occurred during create ticket response handle.", ex);
                    }
                    break;
                case eUploaderErrors.StartChainMissed:
                case eUploaderErrors.TicketNameMismatch:
                // These errors mean the server cannot continue this chain, so the local chain is
                // discarded and selection restarts from another package.
                case eUploaderErrors.ChainClosed:
                case eUploaderErrors.ChainNameMismatch:
                case eUploaderErrors.HashIncorrect:
                    this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because did not find the Start Chain or chain is closed.\r\nPackage Descriptor: {0}", e.Descriptor);
                    this._packageManager.RemoveFaultChain(e.Descriptor.ChainId);
                    break;
                case eUploaderErrors.OlderData:
                    this._log.DebugFormat("HRUploaderRoutine : Delete Package Data because of an Older Data.\r\nPackage Descriptor: {0}", e.Descriptor);
                    this._packageManager.DeletePackageData(e.Descriptor, CloseTicketReason.OlderData);
                    break;
                case eUploaderErrors.DBNameMismatch:
                case eUploaderErrors.DBServerMisconfiguration:
                case eUploaderErrors.ServiceOffline:
                case eUploaderErrors.None:
                    this._log.DebugFormat("HRUploaderRoutine : Do nothing because {0}.\r\nPackage Descriptor: {1}", ((eUploaderErrors)e.Response.ErrorCode).ToString(), e.Descriptor);
                    break;
                // Reported to the uploader as an error that names the monitor's system time as the
                // cause.
                case eUploaderErrors.RetryHandledByLoaderAfterPackageGotCompletedStatus:
                    this._uploader.ReportUponError(new Exception("Not uploading to ZalriVio Insights. Please correct the system time on the monitor machine"), string.Empty, true);
                    break;
                default:
                    // Unlisted codes change nothing. Only failures are logged.
                    if (!e.Response.IsSuccess)
                    {
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: an unknown error has occurred, Error code:{0}, Error description: {1}", e.Response.ErrorCode, e.Response.ErrorDescription);
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: ChainId: {0}, TicketCreated: {1} Package Descriptor: {2}", e.Descriptor.ChainId, e.OtherDescriptor?.TicketCreated, e.Descriptor);
                    }
                    break;
            }
            HandleUploaderInfo(e.Response.UploaderInfo);
        }

        /// <summary>
        /// Runs after each fragment. Success adds the bytes, marks the file complete, moves the
        /// package to STATUS_UPLOAD and records the chain as current. Failure codes can delete the
        /// package or drop its chain. In both cases valid UploaderInfo in the response is then
        /// stored.
        /// </summary>
        private void OnUploadPackageFragmentResponse(long dataLength, ZalriVioPackageDescriptor packageDescriptor, InputFileForUpload inputFile, UploadPackageFragmentResponse response)
        {
            if (response == null)
            {
                throw new Exception(string.Format("Fragment upload response returned null.\r\nPackage path: {0} File name : {1}", packageDescriptor.LocalPath, inputFile.InputFileName));
            }

            if (response.IsSuccess)
            {
                packageDescriptor.UploadedBytes += dataLength;
                inputFile.Uploaded = true;
                inputFile.Status = InputFileStatus.UploadCompleted;
                this._log.Debug(string.Format("HRUploaderRoutine : Successfully uploaded data length = {0}   total data length = {1}  package id= {2}", dataLength, packageDescriptor.UploadedBytes, packageDescriptor.Id));
                this._packageManager.ChangePackageStatus(packageDescriptor, ZalriVioPackageDescriptor.STATUS_UPLOAD);
                // Recording the chain here protects it from the chain-mismatch removal in
                // ShouldUploadPackage.
                this.currentUploadChainId = packageDescriptor.ChainId;
                _factory.ResetErrorStatus();

            }
            else
            {
                if (!string.IsNullOrEmpty(response.ErrorDescription))
                {
                    this._log.DebugFormat("HRUploaderRoutine : Upload Package Fragment Response with Error code: '{0}' Error Description: '{1}'.", (eUploaderErrors)response.ErrorCode, response.ErrorDescription);
                }
                switch ((eUploaderErrors)response.ErrorCode)
                {
                    case eUploaderErrors.ChainClosed:
                        // AdditionalInfo is parsed as the server's chain GUID. The package is
                        // deleted only when that chain is absent locally, nothing has been
                        // uploaded and there is no snapshot; otherwise it is left alone.
                        if (!this._packageManager.HasChainId(new Guid(response.AdditionalInfo)) && packageDescriptor.UploadedBytes == 0
                            && !packageDescriptor.HasSnapshot)
                        {
                            this._log.DebugFormat("HRUploaderRoutine : Delete Package Data because of an Chain Closed.\r\nPackage Descriptor: {0}", packageDescriptor);
                            this._packageManager.DeletePackageData(packageDescriptor, CloseTicketReason.OlderData);
                        }
                        break;
                    case eUploaderErrors.ChainNameMismatch:
                    case eUploaderErrors.HashIncorrect:
                    case eUploaderErrors.ChainNotFound:
                    case eUploaderErrors.DBServerMisconfiguration:
                        this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because Hash Incorrect.\r\nPackage Descriptor: {0}", packageDescriptor);
                        this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                        break;
                    case eUploaderErrors.ServiceOffline:
                        this._log.DebugFormat("HRUploaderRoutine : Do nothing because service is offline.\r\nPackage Descriptor: {0}", packageDescriptor);
                        break;
                    case eUploaderErrors.NotMaster:
                        this._log.DebugFormat("HRUploaderRoutine : Do nothing because monitor is Not Master.\r\nPackage Descriptor: {0}", packageDescriptor);
                        break;
                    case eUploaderErrors.RetryHandledByLoaderAfterPackageGotCompletedStatus:
                        this._uploader.ReportUponError(new Exception("Not uploading to ZalriVio Insights. Please correct the system time on the monitor machine"), string.Empty, true);
                        break;
                    default:
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: an unknown error has occurred, Error code:{0}, Error description: {1}", response.ErrorCode, response.ErrorDescription);
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: ChainId: {0}, TicketCreated: {1}", packageDescriptor?.ChainId, packageDescriptor?.TicketCreated);
                        break;
                }
            }
            HandleUploaderInfo(response.UploaderInfo);
        }
 
        /// <summary>
        /// Handles the server's answer to resuming a partly uploaded package. Chain-level errors,
        /// storage denial and a missing ticket all drop the chain. Offline and token failures leave
        /// it for a later retry.
        /// </summary>
        private void OnResumeUploadResponse(ZalriVioPackageDescriptor packageDescriptor, ResumeUploaderResponse response)
        {
            if (response == null)
            {
                throw new Exception(string.Format("Resume upload response returned null.\r\nPackage path: {0}", packageDescriptor.LocalPath));
            }
            if (!string.IsNullOrEmpty(response.ErrorDescription))
            {
                this._log.DebugFormat("HRUploaderRoutine : Resume Package upload Response with Error code: '{0}' Error Description: '{1}'.", (eUploaderErrors)response.ErrorCode, response.ErrorDescription);
            }
            if (response.IsSuccess)
            {
                this._factory.ResetErrorStatus();
            }
            switch ((eUploaderErrors)response.ErrorCode)
            {
                case eUploaderErrors.ChainNameMismatch:
                case eUploaderErrors.HashIncorrect:
                case eUploaderErrors.StartChainMissed:
                case eUploaderErrors.DBServerMisconfiguration:
                    this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because Hash Incorrect.\r\nPackage Descriptor: {0}", packageDescriptor);
                    this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                    break;
                case eUploaderErrors.StorageAccessDenied:
                    this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because Region name has changed.\r\nPackage Descriptor: {0}", packageDescriptor);
                    this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                    break;
                case eUploaderErrors.TicketNotFound:
                    this._log.DebugFormat("HRUploaderRoutine : Remove fault chain because Ticket not found.\r\nPackage Descriptor: {0}", packageDescriptor);
                    this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                    break;
                case eUploaderErrors.ServiceOffline:
                    this._log.DebugFormat("HRUploaderRoutine : Do nothing because service is offline.\r\nPackage Descriptor: {0}", packageDescriptor);
                    break;
                case eUploaderErrors.UploaderTokenCreationFailed:
                    this._log.DebugFormat("HRUploaderRoutine : Do nothing because UploaderTokenCreationFailed.\r\nPackage Descriptor: {0}", packageDescriptor);
                    break;
                case eUploaderErrors.RetryHandledByLoaderAfterPackageGotCompletedStatus:
                    this._uploader.ReportUponError(new Exception("Not uploading to ZalriVio Insights. Please correct the system time on the monitor machine"), string.Empty, true);
                    break;
                default:
                    if (!response.IsSuccess)
                    {
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: an unknown error has occurred, Error code:{0}, Error description: {1}", response.ErrorCode, response.ErrorDescription);
                        this._log.DebugFormat("HRUploaderRoutine : CreateTicketResponse: ChainId: {0}, TicketCreated: {1}", packageDescriptor?.ChainId, packageDescriptor?.TicketCreated);
                    }
                    break;
            }
            HandleUploaderInfo(response.UploaderInfo);
        }


        /// <summary>
        /// Closes the given package through the uploader.
        /// Instead of returning the response untouched, the package descriptor is cleaned if necessary.
        /// </summary>
        public override CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason reason)
        {
            try
            {
                if (this.Status == HRUploaderServiceConnectionStatus.Disconnected)
                {
                    return new CloseTicketResponse()
                    {
                        IsSuccess = false,
                        ErrorDescription = "Failed to close package, uploader service connection status is disconnected,"
                    };
                }
                // Packages dropped as older data are reported closed without contacting the
                // service. ShouldUploadPackage and the response handlers use this reason when they
                // delete such data.
                if (reason == CloseTicketReason.OlderData)
                {
                    return new CloseTicketResponse() { IsSuccess = true };
                }

                if (!this.ValidateConnectionString())
                {
                    return new CloseTicketResponse()
                    {
                        IsSuccess = false,
                        ErrorDescription = "Failed to validate db connection name"
                    };
                }

                // The package's own schema version and cluster name are sent, not the current
                // ones, so the close matches what was uploaded.
                SchemaVersion packageSchemaVersion = this._uploader.GetPackageSchemaVersion(packageDescriptor);

                CloseTicketResponse ret = this._uploader.ClosePackage(packageDescriptor, MasterWS2MasterBrokerConverter.Convert2MasterWSType(this._identifier), this.DBFriendlyName, packageSchemaVersion.ClusterName, packageSchemaVersion, reason);
                switch ((eUploaderErrors)ret.ErrorCode)
                {
                    case eUploaderErrors.StartChainMissed:
                    case eUploaderErrors.ChainNameMismatch:
                    case eUploaderErrors.DBServerMisconfiguration:
                    case eUploaderErrors.HashIncorrect:
                        this._log.Debug(string.Format("HRUploaderRoutine : Remove fault chain because ErrorCode:Hash Incorrect/{0} ErrorDescription: {1}.\r\nPackage Descriptor: {2}", (eUploaderErrors)ret.ErrorCode, ret.ErrorDescription, packageDescriptor));
                        // Close failures are counted in the factory statistics, except for
                        // ServiceOffline, which is treated as temporary.
                        this._factory.Stats.CloseErrors++;
                        this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                        break;
                    case eUploaderErrors.ServiceOffline:
                        this._log.Debug(string.Format("HRUploaderRoutine : Do nothing because ErrorCode:{0} ErrorDescription: {1}.\r\nPackage Descriptor: {2}", (eUploaderErrors)ret.ErrorCode, ret.ErrorDescription, packageDescriptor));
                        break;
                    case eUploaderErrors.JsonUploadFailed:
                        this._factory.Stats.CloseErrors++;
                        this._log.Debug(string.Format("HRUploaderRoutine : Could not upload Json file after close ticket operation.\r\nPackage Descriptor: {0} ErrorDescription: {1}", packageDescriptor, ret.ErrorDescription));
                        break;
                    default:
                        if (!ret.IsSuccess)
                        {
                            this._factory.Stats.CloseErrors++;
                            this._log.Debug(string.Format("HRUploaderRoutine : CreateTicketResponse: an unknown error has occurred, ErrorCode:{0}, ErrorDescription: {1}\n", (eUploaderErrors)ret.ErrorCode, ret.ErrorDescription)
                                + string.Format("HRUploaderRoutine : CreateTicketResponse: ChainId: {0}, TicketCreated: {1}", packageDescriptor?.ChainId, packageDescriptor?.TicketCreated));
                        }
                        break;
                }
                return ret;
            }
            catch (Exception e)
            {
                this._log.Error("An error occurred while close package.", e);
                return new CloseTicketResponse() { IsSuccess = false, ErrorDescription = e.Message };
            }
        }

        /// <summary>
        /// Ignores a null UploaderInfo and any whose LastActivityTime is before the year 1800. For
        /// example, default(DateTime) is year 1, so a response that fills no time cannot overwrite
        /// good state.
        /// </summary>
        private void HandleUploaderInfo(UploaderInfo responseUploaderInfo)
        {
            if (responseUploaderInfo == null || responseUploaderInfo.LastActivityTime.Year < 1800)
            {
                return;
            }
            this.Info = responseUploaderInfo;
        }
        #endregion

        #region IHRUploaderManagement

        /// <summary>
        /// Fetches info lazily. With nothing cached, it first tries to get a service through the
        /// preferred-service search, if none is set, then runs a status check. It can still return
        /// null when both fail.
        /// </summary>
        public override UploaderInfo GetUploaderInfo()
        {
            if (this._uploaderInfo == null)
            {
                if (this._HRUploaderService == null)
                {
                    this.InvalidateBestServiceTimerCallback(null);
                }
                this.CheckService();
            }

            return this.Info;
        }

        /// <summary>
        /// Periodic health probe. It takes a snapshot of the service and status under the guard,
        /// then probes outside the lock. On success it stores Info and marks the uploader
        /// connected. On failure it goes through ResolveUnavailableService, which may switch to the
        /// offline service.
        /// </summary>
        private void CheckService()
        {
            IUploaderService httpClient;
            bool offlineMode;
            lock (this._prefferedServiceGuard)
            {
                httpClient = this._HRUploaderService;
                offlineMode = this.StatusUpdater.Status == HRUploaderServiceConnectionStatus.Disconnected;
            }

            // Once Disconnected, this method stops probing. Getting back online then depends on
            // the preferred-service timer, UpdateAvailableServers or a new Start.
            if (offlineMode)
            {
                this._log.DebugFormat("Uploader is disconnected. Check status is aborted.");
                this.SetConnectivityStatus(false);
                return;
            }

            DateTime invocationTime = DateTime.UtcNow;
            IUploaderService serviceToUse;
            try
            {					 
				if (!this.ValidateConnectionString())
				{
					return;
				}

				UploaderBaseRequest request = new UploaderBaseRequest()
				{
					Identifier = MasterWS2MasterBrokerConverter.Convert2MasterWSType(this._identifier),
					DBFriendlyName = this.DBFriendlyName,
					ClusterName = _dbSchemaClusterName,
					Version = this._SchemaAdapter.SchemaVersion
				};

				// If no service has been set, this call throws, and the catch sends it through
				// ResolveUnavailableService like any other failure.
				UploaderBaseResponse response = httpClient.CheckConnection(request);
				if (response == null)
				{
					return;
				}
				if (!response.IsSuccess)
				{
					if (!string.IsNullOrEmpty(response.ErrorDescription))
					{
						throw new HRUploaderResponseException(response.ErrorDescription, response.ErrorCode);
					}
					else
					{
                        throw new HRUploaderResponseException("HRUploader response has error without details.", response.ErrorCode);
					}
				}
				this.Info = response.UploaderInfo;
				this.SetConnectivityStatus(true);
			}
			catch (Exception e)
			{
				this._log.Error("An error occurred while checking connection status.", e);
				var exception = new Exception("Error occurred during Check HR Uploader Service Status.", e);
				bool tryAgain;
				serviceToUse = this.ResolveUnavailableService(exception, invocationTime, out tryAgain);
			}
        }

        /// <summary>
        /// Records the connected flag and raises the 24-hour alarm. Example: last upload 30 hours
        /// ago on the master monitor reports error 1101. A LastUploadUTC of DateTime.MinValue means
        /// nothing has been uploaded yet, so no alarm is raised.
        /// </summary>
        private void SetConnectivityStatus(bool isConnected)
        {
            this.StatusUpdater.UploaderSummary.UploaderConnected = isConnected;
            if (this.StatusUpdater.UploaderSummary.LastUploadUTC != DateTime.MinValue)
            {
                DateTime currUTC = DateTime.UtcNow;
                if ((currUTC.Subtract(this.StatusUpdater.UploaderSummary.LastUploadUTC) > TimeSpan.FromHours(24)))
                {
                    if (_factory.IsMaster)
                    {
                        _factory.ReportMonitorStatus(eErrorStatus.General,
                             "ZalriVio Monitor Error",
                             Hours_24_Since_Last_Upload_Msg,
                             ErrorLevel.Error, false,
                             1101,
                             EventLogEntryType.Error);
                    }
                }
            }
        }
        #endregion


        #region Factory Callbacks

        /// <summary>
        /// Same value as the Info property, exposed as a method for the factory.
        /// </summary>
        public UploaderInfo UploaderInfo()
        {
            return this.Info;
        }
        #endregion

        #region -- Callback --

        /// <summary>
        /// Update the servers list.
        /// Make sure check if the server list was changed after recive the new information.
        /// There is a currently worker in progress, make sure it start to look for new ones.
        /// </summary>
        public override void UpdateAvailableServers(ZalriVioSession session)
        {
            IZalriVioCloudServicesDirector cloudDirector = CloudDirector.Director;
            _dbSchemaClusterName = cloudDirector.GetOrganizationClusterName(session);
            this.DBFriendlyName = cloudDirector.GetOrganizationDBConnection(session);
            var serviceDescriptor = this._serviceDescriptor;
            if (serviceDescriptor != null)
            {
                this._log.DebugFormat("Updating alternative services list");
                // Only a changed list leads on to the best-service check, so repeated identical
                // announcements do nothing further.
                if (serviceDescriptor.RefreshAvailableServices(session))
                {
                    if (!serviceDescriptor.OfflineMode)
                    {
                        this._log.DebugFormat("Alternative service list was changed.");
                        lock (this._prefferedServiceGuard)
                        {
                            // Checked under the guard, so the result cannot interleave with
                            // ApplyServiceProvider changing the best flag.
                            if (serviceDescriptor.InvalidateBestService())
                            {
                                this._log.DebugFormat("The current service is not the most optimal. Starting a timer for searching for a better available alternative.");
                                this.StartAlternativeServiceCheck();
                            }
                            else
                            {
                                this._log.DebugFormat("Current service is optimal.");
                            }
                        }
                    }
                }
            }
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public override void OnSessionEnded(ZalriVioSession session)
        {
            // Stops the jobs and the timer before clearing the names, so no job sends a request
            // with an empty DB name. Afterwards the DBFriendlyName getter throws until a new
            // session sets it.
            this.Stop();
            _dbSchemaClusterName = this.DBFriendlyName = string.Empty;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Validate all settings that required for service connection.
        /// </summary>
        private bool ValidateConnectionString()
        {
            // True only when the DB name is non-empty. The field is read directly, so this check
            // never throws the way the DBFriendlyName getter does.
            bool ret = string.IsNullOrEmpty(_dBConnectionName);
            if (ret)
            {
                this._log.Error("Connection string validaton failed.");
            }
            ret = !ret;
            return ret;
        }

        public virtual ZalriVioActivitySchemaDescriptor RetrieveSchema()
        {
            // Asks the schema service for the schema matching the local schema version, using the
            // service, DB name and identifier this class last copied to it.
            return this._retrieveSchemaService.RetrieveSchema(this._SchemaAdapter.SchemaVersion);
        }

        internal bool IsStarted()
        {
            // Reflects the flag set by Start and cleared by Stop. It is read without the guard.
            return _started;
        }
        
        #endregion

        /// <summary>
        /// Says which kind of file a deletion concerns. It selects the message wording, the age
        /// units and the event id.
        /// </summary>
        private enum CleanupTarget
        {
            TicketAfterZipping = 0,
            OldZipFile = 1,
        }

        /// <summary>
        /// Says why files were deleted. LowDiskSpace messages quote the disk threshold; the other
        /// reasons quote the age limit.
        /// </summary>
        private enum DeleteReason
        {
            Zipped = 0,
            OlderThan = 1,
            LowDiskSpace = 2,
        }

    }
}
