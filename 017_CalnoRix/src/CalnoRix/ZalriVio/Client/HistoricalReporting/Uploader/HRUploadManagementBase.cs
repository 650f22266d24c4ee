/*
 * Provides the shared base for historical reporting upload managers: subclasses supply start,
 * stop, status and package-closing logic, while this class holds the settings, package manager,
 * uploader, factory and abort flag they share. When an online session is created, the abstract
 * Start runs on its own thread, and during uploads ShouldUploadPackage walks the local package
 * queue, comparing each head package with the server's UploaderInfo to pick the package that
 * continues the server-side chain and discard stale or orphaned ones. A separate set of private
 * routines keeps the ticket backup folder in check: mature tickets are zipped and then deleted,
 * old zip files are removed, and further zips are deleted oldest first while free disk space stays
 * below a configured percentage. Deletions, delete failures and uploader service availability
 * changes are reported through the log and the Windows event log.
 */
extern alias MonitorCommon;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using ZalriVio.Core.ZalriVioPackage;
using ZalriVio.PowerShell.Common;
using ZalriVio.ServiceDiscovery;
using ZalriVio.ServiceDiscovery.Common.Entities;
using HistoricalReporting.Common;
using log4net;
using CalnoRix;
using CalnoRix.AccountManager.Client;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Providers;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Maintenance.Contracts;
using CalnoRix.ZalriVio.MasterProxy;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.General;
using CalnoRix.Threading.Jobs;
using Calnorix.ZalriVio.Master.Client;
using UserManagement.DataContracts;
using CalnoRix.Common.AppInitialization;


namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public abstract class HRUploadManagementBase : IHRUploadManagementBase
    {

        #region Protected Members

        protected readonly Configuration.ICacheActivitySettings _settings;
        protected readonly ILog _log; 
        /// <summary>
        /// Local package queue; ShouldUploadPackage peeks its head and asks it to delete packages
        /// or remove chains it decides to skip.
        /// </summary>
        protected IPacketManager _packageManager;
        protected Identifier _identifier;
        protected IHistoricalReportingFactory _factory;
        protected IHRUploder _uploader;
        protected readonly ActivityTypes _activityType;
        /// <summary>
        /// Starts empty; the backup routines read it as the folder whose tickets get zipped and
        /// then deleted.
        /// </summary>
        protected bool _isCOPBackupZipJobInstanceUndefined = true;
        protected string _sourceTicketsPathCOP = "";
        protected string _dbSchemaClusterName;
        protected bool _started;
        /// <summary>
        /// Set to 30 by the constructor; no constructor argument changes it.
        /// </summary>
        protected int _checkStatusIntervalInSeconds;
        protected ActionJob _backupAndZipOldTicketsJob;
        protected int _routinebackupAndZipJobIntervalInSeconds;
        protected System.Threading.Timer _prefferedServiceTimer;
        protected object _prefferedServiceGuard = new object();
        protected object _syncRoot = new object();
        protected bool checkingPrefferedService = false;
        protected string _dBConnectionName;
        protected readonly ActivitySchemaAdapterClient _schemaAdapterClient;

        /// <summary>
        /// Identifier of the current queued package chain that is being uploaded. 
        /// </summary>
        protected Guid currentUploadChainId = Guid.Empty;
        #region Public Constants

        //registry settings path
        public static readonly string S3_CREDS_REG_PATH = @"Software\CalnoRix\S3Creds";

        /// <summary>
        /// Holds the uploader message for when the uploader has not been able to upload a packet in the last 24 hours.
        /// </summary>
        public static readonly string Hours_24_Since_Last_Upload_Msg = "The last succeeded upload activity was 24 hours ago or more.";

        #endregion
        

        /// <summary>
        /// Backing field for _AbortRoutine; assign through the property instead, so the uploader
        /// learns of the change too.
        /// </summary>
        protected bool _abortRoutine = false;
        /// <summary>
        /// Whether the upload operation should be interrupted or not.
        /// </summary>
        protected bool _AbortRoutine
        {
            get { return _abortRoutine; }
            // The flag is stored before it is forwarded, so ShouldUploadPackage's loop sees it on
            // its next check even when no uploader is set.
            set
            {
                _abortRoutine = value;
                //Attempts to abort the upload operation
                if (_uploader != null)
                {
                    _uploader.AbortRoutine(_abortRoutine);
                }
            }
        }

        /// <summary>
        /// Copied once from the factory in the constructor; when false, GetBackFolderPathSettings
        /// returns an empty path without calling the service.
        /// </summary>
        private bool _isIOPOnPrem = false;

        public bool IsIOPOnPrem
        {
            get { return _isIOPOnPrem; }
            private set { _isIOPOnPrem = value; }
        }
        private IActivitySchemaAdapter _SchemaAdapterClient
        {
            get { return _schemaAdapterClient; }
        }

        /// <summary>
        /// Chooses the wording of delete log messages: LowDiskSpace names the free-space threshold,
        /// the others report an age threshold, and None is what tickets deleted after zipping use.
        /// </summary>
        private enum DeleteReason
        {
            None = 0,
            OldZipFile = 1,
            LowDiskSpace = 2
        }

        /// <summary>
        /// Chooses the description text, the age threshold reported in log messages, and event id
        /// 1304 or 1305 when a delete fails.
        /// </summary>
        private enum DeletedFileKind
        {
            TicketAfterZipping = 0,
            OldZipFile = 1
        }

        #endregion protected members

        #region Abstract Methods

        /// <summary>
        /// Indicates whether historical reporting routines should be invoked by their parent service.
        /// Should be overriden in inheriting classes.
        /// </summary>
        /// <returns>Whether the routine should be invoked by the parent service.</returns>
        protected abstract bool ShouldInvokeRoutine();
        public abstract UploaderStatus UploaderSummary { get; }
        public abstract void Stop();
        protected abstract void Start(object zalriVioSession);
        public abstract void OnSessionEnded(ZalriVioSession session);
        public abstract UploaderInfo GetUploaderInfo();
        public abstract void UpdateAvailableServers(ZalriVioSession session);
        public abstract CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason reason);

        #endregion

        #region Constructors
   
        /// <summary>
        /// Instantiates a new HRUploadManagement object.
        /// </summary>
        /// <param name="factory">hostring factory that use to create to upload manager instance.</param>
        /// <param name="uploader">Uploader object that will be used for uploading.</param>
        /// <param name="log">Logger instance to use.</param>
        public HRUploadManagementBase(IHistoricalReportingFactory factory,IPacketManager packetManager, ActivitySchemaAdapterClient schemaAdapterClient, Configuration.ICacheActivitySettings settings, IHRUploder uploader, ILog log, ActivityTypes activityType = ActivityTypes.Packets)
        {
            _log = log;
            _factory = factory;
            _activityType = activityType;

            // Read only here, so a later change in the factory's value is not picked up by this
            // instance.
            IsIOPOnPrem = _factory.IsIOPOnprem;

            if (IsIOPOnPrem)
            {
                _log.Debug(String.Format("HRUploadManagement: _isIOPOnPrem = {0} ", IsIOPOnPrem));
            }

            _schemaAdapterClient = schemaAdapterClient;
            _settings = settings;
            _uploader = uploader;

            // Fixed default of 30 seconds.
            _checkStatusIntervalInSeconds = 30;

            _packageManager = packetManager;
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Invokes the uploader in a new thread.
        /// </summary>
        public virtual void BeginInitServiceDescriptor(ZalriVioSession session)
        {
            // Each call starts a new foreground thread (Thread defaults to IsBackground false)
            // that runs the abstract Start with the session as its object argument; calling this
            // twice starts Start twice.
            var thread = new Thread(new ParameterizedThreadStart(Start));
            thread.Start(session);
        }

        /// <summary>
        /// Handles new session creation by then calling the Start method.
        /// </summary>
        /// <param name="session">Session that was created.</param>
        public void OnSessionCreated(ZalriVioSession session)
        {
            // Sessions that are not Online never start the uploader.
            if (session.LoginMode == OnlineStatus.Online)
            {
                // Only sessions whose LoginMode is Online reach the thread start; other sessions
                // leave the uploader untouched.
                this.BeginInitServiceDescriptor(session);
            }
        }
        
        public void ResetAbort()
        {
            // Going through the property clears the flag on the uploader as well as locally.
            _AbortRoutine = false;
            _log.Debug("ZalriVio Uploader reset abort state.");
        }

        public void SetAbort()
        {
            // Going through the property forwards the abort to the uploader so an upload in
            // progress can stop.
            _AbortRoutine = true;
            _log.Debug("ZalriVio Uploader aborted");
        }

        protected virtual void SetIdentifier()
        {
        }

        /// <summary>
        /// Determines the next package to upload and returns it.
        /// </summary>
        /// <returns>The next package to upload.</returns>
        protected virtual ZalriVioPackageDescriptor ShouldUploadPackage(UploaderInfo uploaderInfo)
        {
            try {
                ZalriVioPackageDescriptor packageDescriptor;
                // PeekPackage leaves the package queued; every skip path below first deletes the
                // package or removes its chain, so the next peek can see a new head. The loop ends
                // with null when the queue is empty or an abort was set.
                while ((packageDescriptor = _packageManager.PeekPackage()) != null && !this._AbortRoutine)
                {
                    _log.DebugFormat("Selecting next package from the queue to upload.");
                    var serviceOlderData = false;
                    var needToClearFaultChain = false;

                    // A package already fully uploaded only needs its local data removed, recorded
                    // with the UploadCompleted reason.
                    if (packageDescriptor.Status == ZalriVioPackageDescriptor.STATUS_UPLOADCOMPLETED)
                    {
                        _log.DebugFormat("HRUploaderRoutine : Delete Package Data because status was UPLOADCOMPLETED .\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        _packageManager.DeletePackageData(packageDescriptor, CloseTicketReason.UploadCompleted);
                        continue;
                    }


                    var chainId = uploaderInfo.LastChainId;
                    // Sequence check: the package continues the server's chain only if it is in
                    // the server's last chain and its order is exactly one more. For example,
                    // LastChainOrder 4 accepts only Order 5.
                    if ((chainId.CompareTo(packageDescriptor.ChainId) == 0) && uploaderInfo.LastChainOrder + 1 == packageDescriptor.Order)
                    {
                        // The same local variable is reused to hold the server's last ticket id,
                        // which must equal the package's PreviousId for the package to link on
                        // directly.
                        chainId = uploaderInfo.LastTicketId;
                        if (chainId.CompareTo(packageDescriptor.PreviousId) == 0)
                        {
                            _log.DebugFormat("Next package on the queue is the next on the server side sequence.");
                            return packageDescriptor;
                        }         
                    }

                    // Falling through means the package does not directly continue the server's
                    // sequence, so it is checked for stale data and for an orphaned chain.
                    if (uploaderInfo != null)
                    {
                        // The server already holds activity later than this package's end time, so
                        // its data would be older than what was uploaded.
                        serviceOlderData = uploaderInfo.LastActivityTime > packageDescriptor.EndTimeUTC;
                        chainId = uploaderInfo.LastChainId;
                        // A chain needs clearing when the server reports a real last chain, this
                        // package belongs to another chain, and no local package still carries the
                        // server's last chain.
                        needToClearFaultChain =
                            chainId.CompareTo(Guid.Empty) != 0 &&
                            packageDescriptor.ChainId != uploaderInfo.LastChainId &&
                            !this._packageManager.HasChainId(uploaderInfo.LastChainId);
                    }

                    if (serviceOlderData)
                    {
                        _log.DebugFormat("HRUploaderRoutine : Delete Package Data because data is older.\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        _packageManager.DeletePackageData(packageDescriptor, CloseTicketReason.OlderData);
                        continue;
                    }

                    // The chain is removed only if the package has sent no bytes yet, is not in
                    // the chain currently being uploaded (currentUploadChainId), and has no
                    // snapshot; a package with a snapshot is returned even without chain
                    // continuity.
                    if ((packageDescriptor.UploadedBytes == 0) && (currentUploadChainId.CompareTo(packageDescriptor.ChainId) != 0) && needToClearFaultChain && !packageDescriptor.HasSnapshot)
                    {
                        _log.DebugFormat("HRUploaderRoutine : Remove Fault Chain because chian Id mismatch and does not have snapshot and.\r\nUploader Info: {0}, Package Descriptor: {1}", uploaderInfo, packageDescriptor);
                        this._packageManager.RemoveFaultChain(packageDescriptor.ChainId);
                        continue;

                    }

                    // None of the skip conditions hold, so this package is uploaded next even
                    // though it does not continue the server's last chain.
                    return packageDescriptor;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the queue walk is logged and the method falls through to return
                // null, which the caller receives the same way as an empty queue.
                _log.ErrorFormat("Unexpected error occurred during HR Uploader Pulse internal.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }

            return null;
        }

        /// <summary>
        /// Returns the uploader activity type
        /// </summary>
        public ActivityTypes ActivityType
        {
            get { return _activityType; }
        }

        #endregion


        /// <summary>
        /// Zips and deletes mature tickets first, then prunes the backup folder, so newly created
        /// archives are already in place when the age and free-space checks run.
        /// </summary>
        private void BackupAndZipOldTicketsRoutine()
        {
            // The backup folder comes from the settings here, not from GetBackFolderPathSettings.
            string backupPath = _settings.BackupFolderForCleanedFiles;
            _log.Debug("HRBackupAndZipOldTicketsRoutine START sourceTicketsPath = '" + _sourceTicketsPathCOP + "' backupPath = '" + backupPath + "'.");
            PerformBackupAndZip(backupPath);
            CleanUpBackupFolder(backupPath);
            _log.Debug("HRBackupAndZipOldTicketsRoutine DONE");
        }

        private void CleanUpBackupFolder(String backupAndZip_TargetPath)
        {
            // Age-based deletion runs before the free-space loop, so the loop only has to remove
            // zips that are still young enough to be kept.
            PerformDeleteOldZipFiles(backupAndZip_TargetPath);
            PerformEnsureFreeDiskspace(backupAndZip_TargetPath);
        }

        private string GetBackFolderPathSettings(IUploaderService client)
        {
            // Outside the IOP on-prem mode no service call is made and an empty path is returned.
            if (!IsIOPOnPrem)
            {
                return String.Empty;
            }

            String value = String.Empty;

            this._log.Debug("GetBackFolderPathSettings ENTER");

            // from cluster uploader
            var valueFromService = GetBackupAndZipFolderPathFromService(client); 

            // An empty or null answer from the service leaves the returned value empty, which the
            // log line below records.
            if (!String.IsNullOrEmpty(valueFromService))
            {
                this._log.Debug("GetBackFolderPathSettings(): SUCCESSFUL, retrieved through service.");
                value = valueFromService;
            }
            else
            {
                this._log.Debug("GetBackFolderPathSettings(): FAILED, could not retrieve through service.");
            }

            this._log.Debug("GetBackFolderPathSettings(): Settings.BackupFolderForCleanedFiles == '" + value + "'");

            return value;
        }

        /* Get admin's approved & configured path to target backup/zip directory through uploader services */
        private String GetBackupAndZipFolderPathFromService(IUploaderService client)
        {
            String retVal = String.Empty;

            if (client != null)
            {
                // Only a client that also implements IPrivateCloudUploaderService can supply the
                // path; any other client yields an empty string.
                IPrivateCloudUploaderService COPClient = client as IPrivateCloudUploaderService;

                if (COPClient != null)
                {
                    retVal = COPClient.GetBackupAndZipFolderPath();
                    _log.Debug("GetBackupAndZipFolderPath() for COP private cloud = " + retVal + " ");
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

            return retVal;
        }

        /// <summary>
        /// Maps a file kind to the label placed in delete and failure messages; an unknown kind
        /// gives an empty label.
        /// </summary>
        private String GetIOPFileTypeDescription(DeletedFileKind fileKind)
        {
            switch (fileKind)
            {
                case DeletedFileKind.TicketAfterZipping: return "Ticket after zipping";
                case DeletedFileKind.OldZipFile: return "Old Zip file";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Supplies the age threshold quoted in delete log messages; it only formats text and plays
        /// no part in choosing which files are deleted.
        /// </summary>
        private void GetDeleteOlderThanValues(DeletedFileKind fileKind, ref int value, ref string unit)
        {
            switch (fileKind)
            {
                case DeletedFileKind.TicketAfterZipping:
                    // A day count of 0 means the minute setting applies, mirroring how
                    // FindFilesOlderThan picks its threshold.
                    if (_settings.MinDaysBeforeClean == 0)
                    {
                        value = _settings.MinMinutesBeforeClean;
                        unit = "minutes";
                    }
                    else
                    {
                        value = _settings.MinDaysBeforeClean;
                        unit = "days";
                    }
                    break;
                case DeletedFileKind.OldZipFile:
                    // With 0 days the zip search runs with a 0 minute threshold, so the message
                    // reports 0 Minutes.
                    if (_settings.MinDaysBeforeOldZipFilesDelete == 0)
                    {
                        value = 0;
                        unit = "Minutes";
                    }
                    else
                    {
                        value = _settings.MinDaysBeforeOldZipFilesDelete;
                        unit = "Days";
                    }
                    break;
                default:
                    break;
            }
        }

        private void DeleteFiles(DeletedFileKind fileKind, List<String> filesList, String targetPath, DeleteReason reason)
        {
            int deletedFileCount = 0;

            try
            {
                // Deletion stops at the first failure; files after it in the list stay on disk,
                // and the count deleted so far is passed to the failure report.
                foreach (string file in filesList)
                {
                    File.Delete(file);
                    deletedFileCount++;

                    _log.Debug(GenerateDeleteLogMessage(fileKind, reason, file, 1));
                }
            }
            catch (Exception ex)
            {
                PrintFailedToDeleteFilesMessage(fileKind, filesList, targetPath, deletedFileCount, ex);
            }
        }

        /// <summary>
        /// Nothing is deleted when the target folder is gone; the files are always treated as old
        /// zip files, whatever the reason given.
        /// </summary>
        private void DeleteIfExists(List<String> filesList, String targetPath, DeleteReason reason)
        {
            if (Directory.Exists(targetPath))
            {
                DeleteFiles(DeletedFileKind.OldZipFile, filesList, targetPath, reason);
            }
        }

        private void BackupAndZipTickets(List<String> filesList, String sourcePath, String targetPath)
        {
            if (EnsureDirectoryExists(targetPath))
            {
                // Source tickets are deleted only after the archive was written, so a failed zip
                // leaves every ticket in place for the next run.
                if (ZipOldTickets(filesList, sourcePath, targetPath))
                {
                    DeleteFiles(DeletedFileKind.TicketAfterZipping, filesList, sourcePath, DeleteReason.None);
                }
            }
        }

        /// <summary>
        /// Returns true when the folder already existed or was created, and false after logging any
        /// error, which makes BackupAndZipTickets skip zipping.
        /// </summary>
        private Boolean EnsureDirectoryExists(String targetPath)
        {
            try
            {
                // make sure target directory exists - if not - create it

                if (!System.IO.Directory.Exists(targetPath))
                {
                    this._log.Debug("HRBackupAndZipOldTicketsRoutine ==> attempting to create directory '" + targetPath + "'");
                    DirectoryInfo di = Directory.CreateDirectory(targetPath);
                }

                return true;
            }
            catch (Exception ex)
            {
                this._log.Error("EnsureDirectoryExists failed for targetPath = '" + targetPath + "'", ex);
            }

            return false;
        }


        /// <summary>
        /// Lists the top-level files in path whose creation time in UTC is before now minus the
        /// threshold; subfolders are not searched.
        /// </summary>
        private List<String> FindFilesOlderThan(String path, int daysThreshold, int minutesThreshold)
        {
            _log.Debug(String.Format("FindFilesOlderThan START  path= '{0}'  daysThreshold= {1} " +
                              " minutesThreshold= {2}", path, daysThreshold, minutesThreshold));

            List<String> fileList = new List<String>();

            foreach (String s in Directory.GetFiles(path))
            {
                FileInfo fi = new FileInfo(s);

                // A day threshold of 0 switches to minutes. For example, days 3 keeps files
                // created more than 72 hours ago, while days 0 with minutes 0 keeps every file
                // created before this moment.
                if (daysThreshold == 0)
                {
                    // minutes threshold is relevant
                    if (fi.CreationTimeUtc < DateTime.UtcNow.AddMinutes(-1 * minutesThreshold))
                    {
                        fileList.Add(fi.FullName);
                    }
                }
                else
                {
                    // daysthreshold is relevant
                    if (fi.CreationTimeUtc < DateTime.UtcNow.AddDays(-1 * daysThreshold))
                    {
                        fileList.Add(fi.FullName);
                    }
                }
            }

            return fileList;
        }


        /// <summary>
        /// Scans _sourceTicketsPathCOP with the ticket age settings and returns nothing unless
        /// enough files qualify.
        /// </summary>
        private List<String> FindMatureTickets(String path)
        {
            List<String> list = FindFilesOlderThan(_sourceTicketsPathCOP,
                _settings.MinDaysBeforeClean, _settings.MinMinutesBeforeClean);

            // With MinFilesBeforeClean at 50 and only 30 old tickets, the list is cleared and
            // nothing is zipped this run.
            if (list.Count < _settings.MinFilesBeforeClean)
            {
                list.Clear(); // not mature enough
            }

            return list;
        }


        /// <summary>
        /// Only the day setting is used; with 0 days every zip created before this moment
        /// qualifies.
        /// </summary>
        private List<String> FindMatureZipFiles(String path)
        {
            return FindFilesOlderThan(path, _settings.MinDaysBeforeOldZipFilesDelete, 0);
        }


        private void FreeUpDiskSpace(String targetPath)
        {
            bool done = false;

            // get drive letter portion only of target path
            String pathRoot = Path.GetPathRoot(new FileInfo(targetPath).FullName);
            // Only the first character of the path root is kept as the drive name; the root is
            // null only when the full path has no root.
            String driveLetter = pathRoot == null ? null : pathRoot[0].ToString();

            List<String> deletedFileList = new List<String>();

            // Deletes the oldest zip one at a time and re-measures free space after each delete,
            // until the space is enough or no zips are left.
            while (!done)
            {
                // An empty folder means no zip is left to delete, so the loop stops even if space
                // is still low.
                if (IsDirectoryEmpty(targetPath))
                {
                    String str = (
                        "FreeUpDiskSpace: stopped deleting. No zip files found or left in '"
                        + targetPath + "' !");
                    _log.Debug(str);
                    break;
                }

                DriveInfo drive = null;
                try
                {
                    drive = new DriveInfo(driveLetter);
                }
                catch
                {
                    throw new Exception("Failed to construct a DriveInfo object.");
                }

                // Free space as a percentage of the drive size. For example, 40 GB free on a 500
                // GB drive gives 8.0, which is below a threshold of 10, so a zip is deleted.
                double availableSpace = 100.0 * drive.TotalFreeSpace / drive.TotalSize;
                double availableSpaceThreshold = Convert.ToDouble(_settings.DiskSpacePercentLowThreshold);

                // Reaching the threshold ends the loop; a value exactly equal to it counts as
                // enough.
                if (availableSpace >= availableSpaceThreshold)
                {
                    done = true;

                    String strLogMsg = string.Format(
                        "FreeUpDiskSpace: not deleting zip files. Available space: {0}%  " +
                        " is higher than the threshold of {1}%",
                        availableSpace, availableSpaceThreshold);
                    _log.Debug(strLogMsg);
                }
                else
                {
                    DirectoryInfo dirInfo = null;
                    FileSystemInfo singleOldestFile = null;

                    if (targetPath != null)
                    {
                        dirInfo = new DirectoryInfo(targetPath);
                    }

                    try
                    {
                        // Picks the single zip with the earliest creation time in the top folder,
                        // so the newest archives are kept the longest.
                        singleOldestFile = dirInfo?.GetFiles("*.zip", SearchOption.TopDirectoryOnly)?.OrderBy(f => f.CreationTime)
                            .FirstOrDefault();
                    }
                    catch (Exception e1)
                    {
                        throw new Exception("Failed to invoke GetFileSystemInfos()", e1);
                    }

                    if (singleOldestFile != null)
                    {
                        List<String> fl = new List<String>();
                        fl.Add(singleOldestFile.FullName);

                        deletedFileList.Add(singleOldestFile.FullName);

                        // Files are deleted one by one here so free space can be re-measured
                        // between deletes.
                        DeleteIfExists(fl, targetPath, DeleteReason.LowDiskSpace);
                    }
                }
            }

            // One summary entry for all deletions, written after the loop instead of once per
            // file.
            if (deletedFileList.Count > 0)
            {
                LogDeleteFromList(deletedFileList, DeleteReason.LowDiskSpace);
            }
        }

        /// <summary>
        /// Builds the text for a delete event: low-space deletes name the disk threshold, other
        /// deletes name the age limit, and a count of 1 names the file while larger counts give
        /// only the number.
        /// </summary>
        private String GenerateDeleteLogMessage(DeletedFileKind fileKind, DeleteReason reason, String targetFilePath, int deleteCount)
        {
            String delActionStr = GetIOPFileTypeDescription(fileKind);
            String result = String.Empty;

            if (reason == DeleteReason.LowDiskSpace)
            {
                if (deleteCount == 1)
                {
                    result = String.Format("Delete action= {0}: file '{1}' was deleted because " +
                        "of low disk space ( less than {2}% )",
                        delActionStr, targetFilePath, _settings.DiskSpacePercentLowThreshold);
                }
                else
                {
                    result = String.Format("Delete action= {0}: {1} files were deleted because " +
                        "of low disk space ( less than {2}% )",
                        delActionStr, deleteCount, _settings.DiskSpacePercentLowThreshold);
                }
            }
            else
            {
                // get delete either in days or minutes from settings
                int value = 0;
                string unit = "";
                // The age limit shown follows the file kind, for example MinDaysBeforeClean 0 and
                // MinMinutesBeforeClean 30 give older than 30 minutes.
                GetDeleteOlderThanValues(fileKind, ref value, ref unit);

                if (deleteCount == 1)
                {
                    result = String.Format("Delete action= {0}: file '{1}' " +
                        "was deleted because it is older than {2} {3}",
                        delActionStr, targetFilePath, value, unit);
                }
                else
                {
                    result = String.Format("Delete action= {0}: {1} files were deleted because " +
                        "they were older than {2} {3}",
                        delActionStr, deleteCount, value, unit);
                }
            }

            return result;
        }

        /// <summary>
        /// Reports a partial or failed delete as an error log entry with just the exception
        /// message, and as an event log entry with the full exception description.
        /// </summary>
        private void PrintFailedToDeleteFilesMessage(DeletedFileKind fileKind, List<String> fileList, String targetPath, int actualDeleteCount, Exception exception)
        {
            paEventLog eventLog = new paEventLog("");

            String delActionStr = GetIOPFileTypeDescription(fileKind);

            // The message compares the number actually deleted with the list size, such as 3
            // deleted out of 10.
            String stringBuilderErrorMsg = String.Format("Delete action {0} failed at some point. Path= '{1}'\nActual deleted amount {2} " +
                " from  desired amount {3}", delActionStr, targetPath, actualDeleteCount, fileList.Count);

            String eLog1 = stringBuilderErrorMsg + "\nError: " + exception.Message;
            String eLog2 = stringBuilderErrorMsg + " Exception =  " + sxEventLog.GetExceptionDescription(exception, true);

            _log.Error(eLog1);

            // Ticket delete failures use event id 1304 and old zip failures 1305; other kinds get
            // no event log entry.
            if (fileKind == DeletedFileKind.TicketAfterZipping)
            {
                ((sxEventLog)eventLog).Log(eLog2, EventLogEntryType.Error, 1304);
            }
            else if (fileKind == DeletedFileKind.OldZipFile)
            {
                ((sxEventLog)eventLog).Log(eLog2, EventLogEntryType.Error, 1305);
            }
        }

        /// <summary>
        /// Failures in the search or zip steps are caught here and reported as a ticket delete
        /// failure with zero files deleted, so the cleanup steps that follow still run.
        /// </summary>
        private void PerformBackupAndZip(String backupAndZip_TargetPath)
        {
            List<String> matureFilesList = new List<String>();

            try
            {
                // The list keeps its empty default if the search throws, so the failure report
                // then shows a desired count of 0.
                matureFilesList = FindMatureTickets(_sourceTicketsPathCOP);
                _log.Debug(String.Format("PerformBackupAndZip:  files.Count == {0}", matureFilesList.Count));

                if (matureFilesList.Count > 0)
                {
                    BackupAndZipTickets(matureFilesList, _sourceTicketsPathCOP, backupAndZip_TargetPath);
                }
                else
                {
                    this._log.Debug("PerformBackupAndZip:  Not enough files found to handle!");
                }
            }
            catch (Exception ex)
            {
                this.PrintFailedToDeleteFilesMessage(DeletedFileKind.TicketAfterZipping, matureFilesList, _sourceTicketsPathCOP, 0, ex);
                this._log.Error("PerformBackupAndZip failed on targetPath '" + backupAndZip_TargetPath + "' ). Exception: ", ex);
            }
        }

        /// <summary>
        /// Deletes zips older than the configured days from the backup folder; errors are logged
        /// and do not stop the free-space step that follows.
        /// </summary>
        private void PerformDeleteOldZipFiles(String backupAndZip_TargetPath)
        {
            List<String> old_files = new List<String>();

            try
            {
                old_files = FindMatureZipFiles(backupAndZip_TargetPath);
                _log.Debug(String.Format("PerformDeleteOldZipFiles: found  {0}  to delete!", old_files.Count));

                if (old_files.Count > 0)
                {
                    // The event log summary below is written even if a delete inside fails
                    // partway.
                    DeleteIfExists(old_files, backupAndZip_TargetPath, DeleteReason.OldZipFile);
                    LogDeleteFromList(old_files, DeleteReason.OldZipFile);
                }
                else
                {
                    this._log.Debug("PerformDeleteOldZipFiles: not enough files found to delete!");
                }
            }
            catch (Exception ex)
            {
                this._log.Error("PerformDeleteOldZipFiles failed on targetPath '" + backupAndZip_TargetPath + "' ). Exception: ", ex);
            }
        }

        /// <summary>
        /// Keeps an exception from FreeUpDiskSpace, such as a DriveInfo failure, from escaping the
        /// backup routine; it is only logged.
        /// </summary>
        private void PerformEnsureFreeDiskspace(String backupAndZip_TargetPath)
        {
            try
            {
                this.FreeUpDiskSpace(backupAndZip_TargetPath);
            }
            catch (Exception ex)
            {
                this._log.Error("PerformEnsureFreeDiskspace failed on targetPath '" + backupAndZip_TargetPath + "' ). Exception: ", ex);
            }
        }

        /// <summary>
        /// More than one file gives one summary entry with the count, written only for the low-disk
        /// and old-zip reasons; one file gives a named entry, and an empty list writes nothing.
        /// </summary>
        private void LogDeleteFromList(List<String> filesList, DeleteReason reason)
        {
            if (filesList.Count > 1)
            {
                if (reason == DeleteReason.LowDiskSpace || reason == DeleteReason.OldZipFile)
                {
                    LogSingleDelete(String.Empty, reason, filesList.Count);
                }
            }
            else
            {
                foreach (String s in filesList)
                {
                    LogSingleDelete(s, reason, 1);
                }
            }
        }

        /// <summary>
        /// Always formats the message as an old zip file delete and writes it to the Windows event
        /// log as a warning with id 1105 under the BelmeZoEngine source.
        /// </summary>
        private void LogSingleDelete(String targetFilePath, DeleteReason reason, int deleteCount)
        {
            String msg = GenerateDeleteLogMessage(DeletedFileKind.OldZipFile, reason, targetFilePath, deleteCount);
            EventLog.WriteEntry("BelmeZoEngine", msg, EventLogEntryType.Warning, 1105);
        }

        /// <summary>
        /// Writes every listed file into one new archive; ZipArchiveMode.Create fails if the
        /// archive file already exists.
        /// </summary>
        private void ZipFiles(List<String> filesList, String sourcePath, String archiveFilePath) {
            using (ZipArchive archive = ZipFile.Open(archiveFilePath, ZipArchiveMode.Create)) 
            {
                foreach (String s in filesList)
                {
                    // The entry name is the text after the last backslash, so files are stored
                    // flat without folders; a path with no backslash keeps its whole text because
                    // LastIndexOf returns -1.
                    int lastSlashIndex = s.LastIndexOf("\\");
                    String entryName = s.Substring(lastSlashIndex + 1);

                    ZipArchiveEntry readmeEntry = archive.CreateEntryFromFile(s, entryName);
                }
            }
        }

        private bool ZipOldTickets(List<String> filesList, String sourcePath, String targetPath)
        {
           
            String newArchiveFileFullName = String.Empty;

            try
            {
                // Local time is used for the archive name, while the age checks work in UTC.
                DateTime d = DateTime.Now;

                // prepend computer name
                string computerName = System.Net.Dns.GetHostName();

                // Numbers are not zero-padded, giving names of the form
                // host_year_month_day_hour_minute_second.zip.
                string suffix = String.Format("{0}_{1}_{2}_{3}_{4}_{5}", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);

                // Two runs on the same host within one second produce the same name; the second
                // zip then fails, returns false and leaves its tickets in place.
                newArchiveFileFullName = targetPath + @"\" + computerName + @"_" + suffix + @".zip";

                // Any exception while writing the archive is caught below and turned into false,
                // so the tickets are not deleted.
                ZipFiles(filesList, sourcePath, newArchiveFileFullName);

                this._log.Debug("HRBackupAndZipOldTicketsRoutine ==> ZipOldTickets(..) SUCCESS");
                return true;
            }
            catch (Exception ex)
            {
                this._log.Error(string.Format("HRBackupAndZipOldTicketsRoutine ==> ZipOldTickets failed. Amount of files= {0} sourcePath= '{1}'" +
                    " targetPath= '{2}'", filesList.Count, sourcePath, targetPath), ex);
            }

            return false;
        }

        /// <summary>
        /// Counts only top-level .zip files, so other files in the folder do not keep
        /// FreeUpDiskSpace running.
        /// </summary>
        private Boolean IsDirectoryEmpty(String path)
        {
            var dirInfo = new DirectoryInfo(path);
            return dirInfo.GetFiles("*.zip", SearchOption.TopDirectoryOnly).Length == 0;
        }

        /// <summary>
        /// A path starting with two backslashes is treated as a network share.
        /// </summary>
        private bool sourceTicketsPathIsNetworkShare()
        {
            return _sourceTicketsPathCOP.StartsWith(@"\\");
        }

        /// <summary>
        /// Writes a warning when the uploader service becomes unavailable or a non-preferred
        /// service takes over, and an information entry when the preferred service is back.
        /// </summary>
        private void OnUploaderServiceUnavailableEvent(HRUploaderServiceUnavailableEventArgs e, bool isPreffered, bool unavailable)
        {
            HRUploaderServiceDescriptor currentService = e.Descriptor;
            StringBuilder messageBuilder = new StringBuilder();
            EventLogEntryType logEntryType = EventLogEntryType.Warning;

            try
            {
                bool ignorePrefferedDisconnection = false;
                // Unavailability takes precedence over the preferred flag, so any unavailable
                // service is reported as a switch to offline mode.
                if (unavailable)
                {
                    ignorePrefferedDisconnection = true;
                    messageBuilder.AppendLine("ZalriVio HR Uploader Server is disconnected. Switching to offline mode.");
                    _log.Warn(messageBuilder.ToString());

                }
                else if (!isPreffered)
                {
                    // An available but non-preferred service means a replacement service is now in
                    // use.
                    ignorePrefferedDisconnection = true;
                    if (!unavailable)
                    {
                        messageBuilder.AppendLine("ZalriVio HR Uploader service was replaced due to connection problems.");

                    }
                    _log.Warn(messageBuilder.ToString());

                }
                else if (!unavailable)
                {
                    // Only the preferred service coming back available is logged at information
                    // level instead of warning.
                    logEntryType = EventLogEntryType.Information;
                    messageBuilder.AppendLine("Preferred ZalriVio HR Uploader service connection was restored.");
                    _log.Info(messageBuilder.ToString());
                }
                else
                {
                    return;
                }

                // Disconnection and replacement messages also carry the exception message, the
                // unavailability reason and the envelope size from the event.
                if (ignorePrefferedDisconnection)
                {
                    messageBuilder.AppendLine(String.Format("{0} Availability reason - {1},Message Size: {2}", ((Exception)e.ExceptionDetails).Message,
                        e.ExceptionDetails.Reason, e.EnvelopSize));
                }

                string message = messageBuilder.ToString();

                // Written through the factory with event id 1001; any error while building or
                // writing the message is only logged.
                _factory.ForceLog(message, logEntryType, 1001);
            }
            catch (Exception ex)
            {
                _log.Error("An error occurred while reporting configuration service changes.", ex);
            }
        }

        /// <summary>
        /// Wraps a communication exception in a ServiceUnavailableException whose reason comes from
        /// the exception type: socket error, missing endpoint, faulted channel, or Unknown for any
        /// other type.
        /// </summary>
        private ServiceUnavailableException GetServiceUnavailableException(Exception exception)
        {
            try
            {
                // Rethrowing lets the typed catch clauses below choose the reason; the method
                // always returns from one of them.
                throw exception;

            }
            catch (SocketException exp)
            {
                return new ServiceUnavailableException("Uploader service is unavailable.", exp, ServiceUnavailableReason.SocketError);
            }
            catch (EndpointNotFoundException exp)
            {
                return new ServiceUnavailableException("Uploader service is unavailable.", exp, ServiceUnavailableReason.NoEndpoint);

            }
            catch (CommunicationObjectFaultedException exp)
            {
                return new ServiceUnavailableException("Uploader service is unavailable.", exp, ServiceUnavailableReason.FaultedChannel);
            }
            catch (ServiceUnavailableException)
            {
                // An exception that is already a ServiceUnavailableException is returned unchanged
                // rather than wrapped again.
                return exception as ServiceUnavailableException;

            }
            catch (Exception exp)
            {
                return new ServiceUnavailableException("Uploader service is unavailable.", exp, ServiceUnavailableReason.Unknown);
            }
        }
    }
}
