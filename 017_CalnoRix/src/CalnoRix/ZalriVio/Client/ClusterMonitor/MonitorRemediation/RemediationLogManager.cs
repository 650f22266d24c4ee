/*
 * Runs one temporary log-level request against log4net. It checks the request, writes the new root
 * level into the log4net XML configuration file and applies it to the running logger hierarchy.
 * For named loggers it adds logger and rolling-file appender entries and starts a timer. When the
 * timer expires or a stop request arrives, the added loggers are turned OFF and the log files of
 * the log4net folder are zipped while appenders are closed. The zip is then uploaded or moved
 * aside, the root level is saved back to ERROR and LogChangesCompleted is raised. Init must run
 * first, since it fills the state every other method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ServiceDiscovery.Common;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.SessionProviders;
using LogLevel = log4net.Core.Level;
using Logger = CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.Logger;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    /// <summary>
    /// This class manages remediation log operations for the monitoring solution
    /// </summary>
    public class RemediationLogManager : IRemediationLogManager, IDisposable
    {
        #region constants
        /// <summary>
        /// Lower bound of the inclusive duration range in minutes, so a duration of zero passes
        /// validation.
        /// </summary>
        private const int MIN_LOG_DURATION = 0;
        /// <summary>
        /// Upper bound of the inclusive range checked by IsValidDuration: 1440 passes, 1441 is
        /// rejected.
        /// </summary>
        private const int MAX_LOG_DURATION = 1440; // 24 hours
        /// <summary>
        /// 50 × 1024 × 1024 bytes. CheckZipFileSize throws for any zip larger than this, which
        /// turns the whole ZipLogs call into a failure.
        /// </summary>
        private const long MAX_ZIP_FILE_SIZE = 52_428_800; // max size 50MB
        /// <summary>
        /// IsRequestToStop matches this as an upper-cased substring, while ApplyRootLogLevel
        /// requires the whole upper-cased level to equal it.
        /// </summary>
        private const string OFF_LOG_LEVEL = "OFF";
        /// <summary>
        /// Treated exactly like OFF_LOG_LEVEL by both stop checks, and also accepted as a valid
        /// level by IsValidLogLevel.
        /// </summary>
        private const string STOP_REQUEST = "STOP";
        /// <summary>
        /// File-system glob used both to pre-select zip candidates and to choose files to delete
        /// after zipping. It matches names such as "app.log", "app.log.2" and the "copied_" copies
        /// that ZipLogs creates, but not the "_monitor_logs.zip" archive, because that name has no
        /// ".log".
        /// </summary>
        private const string GENERIC_LOG_FILE_PATTERN = "*.log*";
        /// <summary>
        /// Narrows glob matches to names ending in ".log" or ".log.&lt;digits&gt;". For example,
        /// "monitor.log.3" is zipped, while "monitor.log.bak" passes the glob but is skipped.
        /// </summary>
        private const string LOG_REGEX = @"\.log(\.\d+)?$";
        private const string ANY_FILE = "*.*";
        private const string OPERATION_SUCCESSFUL = "SaveLog4NetSuccessful";
        /// <summary>
        /// Error reference sent with reports when the configuration file cannot be written or read
        /// for a logger or the root level.
        /// </summary>
        private const string OPERATION_FAILED = "FailureToSaveLog4Net";
        /// <summary>
        /// Passed as the last argument of SendReport so that a successful root-level save is sent
        /// to the reports manager and not only written to the log.
        /// </summary>
        private const bool ZipLogsSuccessful = true;
        #endregion constants

        #region local members
        /// <summary>
        /// Assigned in Init from the parameters object. Calls are made with ?. so that logging is
        /// simply skipped while it is still null.
        /// </summary>
        private ILog _log;
        /// <summary>
        /// Full path of the log4net configuration file. Every XML load, edit, save and validation
        /// in this class targets this one file, which is also reloaded by
        /// ReconfigureLoggerRepository.
        /// </summary>
        private string _log4NetConfigurationFilePath;
        /// <summary>
        /// Set to the zip path at the start of each UploadZipFile call.
        /// </summary>
        private string _lastUploadedZipFile;
        /// <summary>
        /// Folder scanned for log files by ZipAllLogs. It also receives the zip archive and
        /// contains the FailedUploads subfolder.
        /// </summary>
        private string _log4NetAppDataFolderPath;
        /// <summary>
        /// Holds the zip of a failed upload. UploadZipFile empties it before every attempt, so it
        /// keeps at most the latest failed zip.
        /// </summary>
        private string _failedUploadsPath;
        private LocalClusterNode _localClusterNode;
        private EventReportHelper _eventReportHelper;
        private MonitorRemediationReportsManager _monitorRemediationReportsManager;
        /// <summary>
        /// The request being carried out. Init stores it, and SetLoggers and SetLogLevel change it
        /// in place. HandleOperationFailure and SendReport read its RequestId, so they need Init to
        /// have assigned it.
        /// </summary>
        private LogLevelRequest _logLevelRequestToMonitor;
        /// <summary>
        /// Repository threshold captured just before logging is switched off for zipping, and put
        /// back after the configuration is reloaded.
        /// </summary>
        private LogLevel _loglevelInEffectBeforeRemediation;


        /// <summary>
        /// Loggers added by the current request. StopTimerAndZip sets each of them to OFF and then
        /// clears the list, so a later stop does not touch them again.
        /// </summary>
        private List<Logger> _loggers;
        /// <summary>
        /// True only while StopTimerAndZip runs inside _zippingLocker. A call that finds it set
        /// returns an empty path without zipping.
        /// </summary>
        private bool _zippingLogFiles;
        /// <summary>
        /// Set at the start of Init so that repeated calls return early; cleared again if
        /// initialization throws.
        /// </summary>
        private bool _isCurrentInstanceInitiated;
        private string _organizationId;
        private string _region;
        private string _jwt;
        private RemediationTimerManager _remediationTimerManager;
        private ZipLogsRemediationFilesUploader _remediationLogsUploadZipFactory;
        private IRemediationUploaderClient _remediationLogsUploaderConsumer;
        private IRemediationLogManagerParameters _remediationLogManagerParameters;
        private bool _isDisposed = false;
        /// <summary>
        /// Marks a ChangeLogLevel call in progress. Only non-stop requests are refused while it is
        /// set.
        /// </summary>
        private bool _requestUnderProcessing = false;
        /// <summary>
        /// Serializes Init and the read-modify-write of logger entries in SaveLoggerInLog4NetFile.
        /// StopTimerAndZip takes it after _zippingLocker when it saves loggers.
        /// </summary>
        private readonly object _threadLocker = new object();
        /// <summary>
        /// Guards the whole stop, turn-off and zip sequence, which can be entered from a stop
        /// request or from the timer callback.
        /// </summary>
        private readonly object _zippingLocker = new object();        
        
        #endregion local members

        #region public members
        /// <summary>
        /// Raised with the request when processing ends. This happens right away when the request
        /// names no loggers; otherwise it happens after the stop or timeout path has zipped and
        /// uploaded the logs.
        /// </summary>
        public event Action<LogLevelRequest> LogChangesCompleted;

        /// <summary>
        /// Only wires the uploader client to the session provider and its current session. Every
        /// other field is assigned by Init.
        /// </summary>
        public RemediationLogManager(IRemediationLogManagerParameters parameters, IZalriVioSessionProvider sessionProvider, IWebServicesController webServicesController)
        {
            _remediationLogManagerParameters = parameters;
            _remediationLogsUploaderConsumer = new RemediationUploaderClient("MonitorRemediationUploaderService", webServicesController, _log);
            if (sessionProvider != null)
            {
                sessionProvider.AddServicesConsumer(_remediationLogsUploaderConsumer);
            }
            // Called even without a provider, in which case the client receives a null session.
            _remediationLogsUploaderConsumer.OnSessionInitialized(sessionProvider?.CurrentSession);
        }

        /// <summary>
        /// Initiaites the current remediation log manager object with memebers values
        /// </summary>
        /// <param name="request">the log level request containing the settings values of new log level to apply</param>
        /// <param name="jwt">JWT value to use in the upload API request</param>
        /// 
        /// <returns>always returns true; an initialization failure is reported and allows a later retry</returns>
        public bool Init(LogLevelRequest request, string jwt)
        {
            // Prevents two concurrent Init calls from both filling the fields.
            lock (_threadLocker)
            {
                // A second Init, even with a different request or JWT, returns without replacing
                // the stored values.
                if (_isCurrentInstanceInitiated)
                {
                    return true;
                }
                try
                {
                    // Set before the assignments so that a reentrant call on this thread also
                    // returns early; the catch clears it to allow a retry.
                    _isCurrentInstanceInitiated = true;
                    _log = _remediationLogManagerParameters.Log;
                    _logLevelRequestToMonitor = request;
                    _jwt = jwt;
                    _organizationId = _remediationLogManagerParameters.OrganizationId;
                    _region = _remediationLogManagerParameters.Region; 
                    _localClusterNode = _remediationLogManagerParameters.LocalNode;                    
                    _eventReportHelper = _remediationLogManagerParameters.ReportHelper;
                    _monitorRemediationReportsManager = _remediationLogManagerParameters.ReportsManager;
                    _loggers = new List<Logger>();
                    // Both paths come from Log4NetConfigurationManager, and the failed-uploads
                    // folder is derived from the log4net folder.
                    _log4NetConfigurationFilePath = Log4NetConfigurationManager.GetFullLog4NetFilePath();
                    _log4NetAppDataFolderPath = Log4NetConfigurationManager.GetLog4NetFolderPath();
                    _failedUploadsPath = Path.Combine(_log4NetAppDataFolderPath, "FailedUploads");
                    // The timer manager receives the request, so the timer length comes from the
                    // request's LogDuration.
                    _remediationTimerManager = new RemediationTimerManager(_logLevelRequestToMonitor, _log);
                    _remediationLogsUploadZipFactory = new ZipLogsRemediationFilesUploader(_remediationLogsUploaderConsumer, _log);
                    // The uploader keeps the JWT, organization, region, node and request, so every
                    // later upload uses the values captured here.
                    var parameters = new RemediationZipFileUploadParameters
                    {
                        JwtToken = _jwt,
                        OrganizationId = _organizationId,
                        Region = _region,
                        LocalNode = _localClusterNode,
                        ReportsManager = _monitorRemediationReportsManager,
                        Request = _logLevelRequestToMonitor
                    };
                    _remediationLogsUploadZipFactory.Init(parameters);
                }
                catch (Exception e)
                {
                    _isCurrentInstanceInitiated = false;
                    var error = $"\"Failed to initialize RemediationLogManager. Exception: {e.Message}\"";
                    var operation = $"function=Init error={error}";
                    // Failures are reported, not thrown. Together with the unconditional true
                    // below, callers cannot tell a failed Init from a successful one by the return
                    // value.
                    HandleOperationFailure(operation, "Loglevel validation failure", error, "FailureToChangeLogSettings");
                }
            }
            return true;
        }

        /// <summary>
        /// Performs the loglevel changes according to the event report request parameter settings
        /// </summary>
        /// 
        /// <returns>returns true if log level has been changed successfully, otherwise returns false</returns>
        public bool ChangeLogLevel()
        {
            var error = string.Empty;
            // On failure, IsLogParametersValid has already sent its own specific report; this
            // sends a second report under ChangeLogLevel.
            if (!IsLogParametersValid(out error))
            {
                HandleOperationFailure($"function=ChangeLogLevel status=failed error=\"{error}\"", "parameters validation failure", error, "FailureToChangeLogSettings");
                return false;
            }

            // Stop requests bypass the busy check, so a STOP can run while an earlier request is
            // still being applied.
            if (!IsRequestToStop(_logLevelRequestToMonitor))
            {
                if (_requestUnderProcessing)
                {
                    HandleOperationFailure($"function=ChangeLogLevel status=failed error=\"An existing ChangeLogLevel request exists already.\"", "parameters validation failure", error, "FailureToChangeLogSettings");
                    return false;
                }
            }
            // The flag covers the synchronous ApplyNewLogLevels call and is cleared right after it
            // returns.
            _requestUnderProcessing = true;

            DateTime startTime = DateTime.Now; 
            DateTime endTime = startTime.AddMinutes(_logLevelRequestToMonitor.LogDuration);
            // Both root and named-logger changes happen here. For a stop request this call also
            // zips and uploads the logs before returning.
            bool success = ApplyNewLogLevels();
            _requestUnderProcessing = false;

            return success;
        }

        /// <summary>
        /// returns true if <see cref="LogLevelRequest"/> object contais a request to stop log
        /// level arising, otherwise returns false.
        /// </summary>
        public static bool IsRequestToStop(LogLevelRequest request)
        {
            // Upper-cases and tests for containment, so "off", "Stop" or "STOPPED" all count. Any
            // occurrence inside Loggers counts as well, so a logger name containing "off", such as
            // one ending in "Handoff", also makes the request a stop.
            var isStopRequest = request.LogLevel.ToUpper().Contains(OFF_LOG_LEVEL) || request.LogLevel.ToUpper().Contains(STOP_REQUEST);
            // With no Loggers text, only the LogLevel value decides.
            if (string.IsNullOrWhiteSpace(request.Loggers))
            {
                return isStopRequest;
            }
            return isStopRequest || request.Loggers.ToUpper().Contains(OFF_LOG_LEVEL) || request.Loggers.ToUpper().Contains(STOP_REQUEST);
        }
        #endregion public members

        #region common methods for root and non-root loglevel changes

        /// <summary>
        /// Applies the logLevel changes to either root loglelevel or non-root logger(s) as per the settings in the current remediation logManager object
        /// </summary>
        /// 
        /// <returns>returns true if loglevel changed successfully, otherwise returns false</returns>
        private bool ApplyNewLogLevels()
        {
            // Both steps always run because their results go into separate variables. The non-root
            // step also raises the completion event or starts the timer, so skipping it would
            // leave the request unfinished.
            var success = ApplyRootLogLevel();
            var loggersSavedOK = ApplyNonRootLoggersLogLevel();
            // True only when both the root change and the named-logger step report success.
            return success && loggersSavedOK;
        }

        /// <summary>
        /// returns true if <param name="duration"/> is within the allowed log duration range (in minutes), otherwise returns false
        /// </summary>
        private bool IsValidDuration(int duration)
        {
            // Both ends are inclusive. For example, 0 and 1440 are valid, while -1 and 1441 are
            // not.
            return duration >= MIN_LOG_DURATION && duration <= MAX_LOG_DURATION;
        }

        /// <summary>
        /// Checks if the current <see cref="LogLevelRequest"/> request's parameters is valid, otherwise returns false
        /// </summary>
        /// 
        /// <returns>returns true the current request's log level and log duration settings are valid, otherwise returns false
        /// and reports the specific failure</returns>
        private bool IsLogParametersValid(out string errorRef)
        {
            // errorRef is set to empty here. The specific failure text is sent through
            // HandleOperationFailure in the branches below.
            errorRef = string.Empty;
            // The level is upper-cased first, so "debug" passes; OFF and STOP are also accepted
            // here.
            if (!IsValidLogLevel(_logLevelRequestToMonitor.LogLevel.ToUpper()))
            {
                var error = $"\"Invalid LogLevel {_logLevelRequestToMonitor.LogLevel}. The value must be a one of the following values: ALL, VERBOSE, DEBUG, INFO, WARN, ERROR, FATAL\"";
                var operation = $"function=ChangeLogLevel error={error}";
                HandleOperationFailure(operation, "Loglevel validation failure", error, "FailureToChangeLogSettings");
                return false;
            }
            // Duration is checked only after the level passes, so a request with both values wrong
            // reports only the level failure.
            if (!IsValidDuration(_logLevelRequestToMonitor.LogDuration))
            {
                var error = $"\"Invalid Log duration {_logLevelRequestToMonitor.LogDuration}. Expecting a valid duration value (in minutes) between {MIN_LOG_DURATION} and {MAX_LOG_DURATION}\"";
                var operation = $"function=IsLogParametersValid error={error}";
                HandleOperationFailure(operation, "LogDuration validation failure", error, "FailureToChangeLogSettings");
                return false;
            }
            return true;
        }
        #endregion common methods for root and non-root loglevel changes

        #region ApplyRootLogLevel methods

        /// <summary>
        /// Applies changes in root logger as per the current request;
        /// if the request is '<c>STOP</c>', no need to apply the changes here since the timer object
        /// will be used to stop and revert the RootLoglevel after expiry; otherwise, changes will be applied to RootLoglevel. 
        /// </summary>
        /// 
        /// <returns>returns true if the request loglevel applied successfully, otherwise returns false.</returns>
        private bool ApplyRootLogLevel()
        {
            // Uses exact equality, unlike the containment test in IsRequestToStop. A stop request
            // leaves the root untouched here; StopTimerAndZipLogs later writes ERROR back.
            bool isStopRequest = _logLevelRequestToMonitor.LogLevel.ToUpper() == STOP_REQUEST || _logLevelRequestToMonitor.LogLevel.ToUpper() == OFF_LOG_LEVEL;
            if (isStopRequest)
            {
                return true; // Just return true since the expiry will finally stops the timer object.
            }
            // The runtime level is changed only after the file write has been re-read and
            // validated, so the running level is not changed when the file could not be updated.
            bool success = SaveRootLogLevel();   // Save the new level into Log4.config file
            if (success)
            {                
                // The level string is passed as received. GetLoglevelEnumOfStr matches only
                // upper-case names and falls back to Error for anything else.
                ApplyLogLevelInRuntime(_logLevelRequestToMonitor.LogLevel);            // Apply the new level at runtime                
            }
            return success;
        }

        /// <summary>
        /// Saves the new log level to log file as configured on the request object contained in the log manager current object
        /// </summary>
        /// <remarks>
        /// sends a failure report if the save operation fails
        /// </remarks>
        /// 
        /// <returns>returns true the new level saved successfully; otherwise returns false.</returns>
        private bool SaveRootLogLevel(bool revertChanges = false)
        {
            // With revertChanges set, ERROR is written regardless of the request, which is how the
            // stop path restores the root level.
            bool success = false;
            try
            {
                var loglevelToStore = revertChanges? "ERROR" : _logLevelRequestToMonitor.LogLevel;
                // The string overload reports its own failures, so a failed save can produce two
                // failure reports: one from there and one from the else branch here.
                success = SaveRootLogLevel(loglevelToStore);
                if (success)
                {
                    var message = revertChanges? "Reset to default ERROR log level" : $"Newly applied log level: {_logLevelRequestToMonitor.LogLevel}";
                    // Because ZipLogsSuccessful is true, this success is sent to the reports
                    // manager as well as logged.
                    SendReport($"function=SaveLog4NetFileInAppdata status=success", $"\"LogLevel saved successfully. {message}\"", "ChangeLogSettingsSuccessful", ZipLogsSuccessful);
                }
                else
                {
                    var error = $"\"Failed to save root loglevel\"";
                    var operation = $"function=SaveLoggerInLog4NetFile error={error}";
                    HandleOperationFailure(operation, "Loglevel validation failure", error, "FailureToChangeLogSettings");
                }
            }
            catch (Exception e)
            {
                success = false;
                var error = $"\"Failed to change LogLevel to {_logLevelRequestToMonitor.LogLevel}, Exception: {e.Message}\"";
                var operation = $"function=SaveLoggerInLog4NetFile error={error}";
                HandleOperationFailure(operation, "Loglevel validation failure", error, "FailureToChangeLogSettings");
            }
            return success;
        }        

        /// <summary>
        /// Saves the <param name="logger"/> object to configuration file defined in <see cref="_log4NetConfigurationFilePath"/>;
        /// This operation involves 'add' or 'remove' depending on <see cref="Logger.IsRemoving"/> flag in the <param name="logger"/> object <br/>
        /// In retrospect, <param name="logger"/> will be added to the configuration file if <see cref="Logger.IsRemoving"/> is false; and 
        /// removed if <see cref="Logger.IsRemoving"/>  is true .
        /// </summary>
        /// <remarks>
        /// sends a failure report if the save operation fails</remarks>
        /// 
        /// <returns>returns true if <param name="logger"/> object has been saved successfully, otherwise returns false</returns>
        private bool SaveLoggerInLog4NetFile(Logger logger)
        {
            string error = string.Empty;
            // The lock keeps the load-edit-save of the XML file from interleaving between threads.
            lock (_threadLocker)
            {
                _log.Debug($"function=SaveLoggerInLog4NetFile status=begin logger={logger.Name} logLevel={logger.LoggerLevel} path='{_log4NetConfigurationFilePath}'");
                // A failure here has already been reported by SaveLoggerWithRetry, and this branch
                // sends another report with the generic last error.
                if (!SaveLoggerWithRetry(logger, out error))
                {
                    var errorMsg = $"\"Failed to save logger after multiple retries\"";
                    var operation = $"function=SaveLoggerInLog4NetFile status={errorMsg} error={error}";
                    HandleOperationFailure(operation, "Loglevel validation failure", error, OPERATION_FAILED);
                    return false;
                }
                // Without the final flag, SendReport only logs this success and sends no report.
                SendReport($"function=SaveLoggerInLog4NetFile status=success", $"\"Logger {logger.Name} saved successfully\"", "ChangeLogSettingsSuccessful");
            }
            return true;
        }

        /// <summary>
        /// Attempts to save logger multiple times until success
        /// </summary>
        private bool SaveLoggerWithRetry(Logger logger, out string lastError, int maxRetries = 3, int delayMs = 1000)
        {
            // Makes up to maxRetries attempts and waits only between attempts. With the defaults
            // of 3 attempts and 1000 ms, a full failure blocks for about 2 seconds of delay plus
            // the attempts themselves.
            var attempt = 0;
            lastError = null;

            while (attempt < maxRetries)
            {
                if (SetAndSaveLogger(logger, out lastError))
                {
                    SendReport($"function=SaveLoggerWithRetry status=success", $"\"Logger {logger.Name} saved successfully\"", "ChangeLogSettingsSuccessful");
                    return true;
                }

                attempt++;
                // Each failed attempt logs its specific error, because lastError is replaced by a
                // generic message once the attempts run out.
                var message = $"function=SaveLoggerWithRetry \"Attempt {attempt} to save logger failed: {lastError}. Retrying in {delayMs}ms... path='{_log4NetConfigurationFilePath}' logger={logger}";
                _log?.Error(message);
                if (attempt < maxRetries)
                {
                    // Blocks the calling thread, which may be holding _threadLocker and
                    // _zippingLocker.
                    RemediationTimerManager.SynchroneousDelay(delayMs);
                }
            }
            // The out value tells the caller only the logger name and the attempt count; the
            // detailed causes are in the log.
            lastError = $"Failed to save{logger.Name} after {maxRetries} retries";
            HandleOperationFailure("function=SaveLoggerWithRetry", "Logger Save failure", lastError, "FailureToChangeLogSettings");
            return false;
        }    

        /// <summary>
        /// Handle failed operation by logging the error and sending a failed report
        /// </summary>
        /// <param name="operation"> the operation being executed</param>
        private void HandleOperationFailure(string operation, string failureTypeText, string fullErrorMessage, string errorReference)
        {
            // Logs at Error level with the request id, then sends a FAILED report naming the
            // configuration file path. failureTypeText and fullErrorMessage are combined into the
            // report detail.
            _log?.Error($"RequestId={_logLevelRequestToMonitor.RequestId} {operation}");
            _monitorRemediationReportsManager?.SendReport(_logLevelRequestToMonitor.RequestId, _logLevelRequestToMonitor.MonitorRequestType, _logLevelRequestToMonitor.TargetMonitorFullComputerName,
                _localClusterNode, errorReference, "ChangeLogLevel FAILED", $"{failureTypeText} for file \"{_log4NetConfigurationFilePath}\". Exception: {fullErrorMessage}");
        }

        /// <summary>
        /// Logs the operation and, when requested, sends a success report pertaining to the current monitor request
        /// </summary>
        private void SendReport(string operation, string failureTypeText, string errorReference, bool zipLogsSuccessful = false)
        {
            // Every call is logged at Error level. A report is sent only when zipLogsSuccessful is
            // true, and failureTypeText supplies the success message.
            _log?.Error($"RequestId={_logLevelRequestToMonitor.RequestId} {operation}");
            if (zipLogsSuccessful)
            {
                _monitorRemediationReportsManager?.SendReport(_logLevelRequestToMonitor.RequestId, _logLevelRequestToMonitor.MonitorRequestType, _logLevelRequestToMonitor.TargetMonitorFullComputerName,
                    _localClusterNode, errorReference, $"ChangeLogLevel SUCCESS {failureTypeText} in file \"{_log4NetConfigurationFilePath}\". ", null);
            }
        }
        #endregion ApplyRootLogLevel methods

        #region ApplyNonRootLoggersLogLevel methods
        /// <summary>
        /// Applies changes to the list of loggers in the current event report request.
        /// Note: This method only processes if "Loggers" is provided and is not empty
        /// </summary>
        /// 
        /// <returns>Returns true if log level updated successfully, otherwise retruns false.</returns>
        private bool ApplyNonRootLoggersLogLevel()
        {
            // If no loggers are given, only the root log level applies
            if (string.IsNullOrWhiteSpace(_logLevelRequestToMonitor.Loggers))
            {
                // Without named loggers no timer is started, so the completion event fires during
                // this ChangeLogLevel call.
                FinalizeProcessing();
                return true;
            }

            bool loggersSavedOK = false;
            // Entries are separated by ';', trimmed, and empty entries are dropped. For example,
            // "A,DEBUG,5,10MB; ;B,INFO,3,1MB" yields two entries.
            var loggerNames = _logLevelRequestToMonitor.Loggers.Split(';').Select(str => str.Trim()).Where(str => !string.IsNullOrEmpty(str)).ToList();
            
            // We don't need to add new loggers for target monitor if we are asked to stop remediation logs.
            // Instead we return true so that zipping process can continue from the explicitly defined logger names in the request to stop
            if (IsRequestToStop(_logLevelRequestToMonitor))
            {
                // The stop path runs synchronously within ChangeLogLevel: it turns loggers off,
                // zips and uploads the logs, resets the root to ERROR and raises the completion
                // event.
                StopTimerAndZipLogs();
                return true;
            }

            foreach (var nameStr in loggerNames)
            {
                Logger logger;
                // An invalid entry is reported and skipped, and the remaining entries are still
                // processed.
                if (!IsValidLogerEntry(nameStr))  // Validate "Loggers" parameter which is a semi-comma delimited string, for example: name,logLevel,rollBackAmount,logSize
                {
                    var message = $"function=SaveLoggers error=\"Invalid logger entry {nameStr}. Expecting a comma delimited string value (log name, log level, rollabackAmount, logSize)\"";
                    HandleOperationFailure(nameStr, "function=SaveLoggers status=failed", message, "FailureToChangeLogSettings");
                    continue;
                }
                // Single and double quotes are removed from the whole entry before
                // Logger.CreateLogger parses it.
                logger = Logger.CreateLogger(nameStr.Replace("\"", "").Replace("'", ""), _logLevelRequestToMonitor.LogDuration);
                // The name becomes part of the appender's log file path, so it must be a plain
                // file name.
                if (!IsValidLoggerFileName(logger.Name))
                {
                    var message = $"function=SaveLoggers error=\"Invalid logger name {logger.Name}. The logger name is used as a log file name and must not contain path or invalid file name characters\"";
                    HandleOperationFailure(nameStr, "function=SaveLoggers status=failed", message, "FailureToChangeLogSettings");
                    continue;
                }
                bool saved = ApplyLogLevelForLogger(logger);
                // The logger is tracked whatever the save result, so the stop path still tries to
                // turn it OFF.
                _loggers.Add(logger);
                // Only the first non-removing logger starts the timer. The method's result
                // therefore reflects the timer start only; it is false when no entry starts a
                // timer, for example when all entries are invalid or removing, or the timer is
                // already running.
                if (ShouldTimerBeStarted(logger))
                {
                    loggersSavedOK = StartRemediationTimer();
                }
            }
            return loggersSavedOK;
        }

        /// <summary>
        /// StopTimerAndZipLogs halts the timer and zips the logs
        /// </summary>
        private void StopTimerAndZipLogs()
        {
            try
            {
                // An empty path comes back when another zip is in progress, when there was nothing
                // to zip, or when zipping failed. That value still goes to UploadZipFile.
                string zipFile = StopTimerAndZip();
                UploadZipFile(zipFile);                
            }
            catch (Exception e)
            {
                var error = $"\"Failed to zip and upload log files. Exception: {e.Message}\"";
                var operation = $"function=ZipAndUploadLogs error={error}";
                HandleOperationFailure(operation, "Zip and upload failure", error, "FailureToUploadZipFile");
            }
            finally
            {
                // Runs even if zipping or uploading throws, so the root level is always written
                // back to ERROR and listeners are always notified.
                bool success = SaveRootLogLevel(true);
                FinalizeProcessing();
            }
        }

        /// <summary>
        /// FinalizeProcessing raises the event that indicates the log changes are completed
        /// </summary>
        private void FinalizeProcessing()
        {            
            // Kept as a single exit point that both the no-logger path and the stop path call.
            RaiseLogChangesCompleted(_logLevelRequestToMonitor);
        }

        /// <summary>
        /// returns true if <param name="logger"/> timer should be started when it is either added or 
        /// modified, otherwise returns false.
        /// </summary>
        private bool ShouldTimerBeStarted(Logger logger)
        {
            // A timer is started only for a logger being added, and only if none is already
            // running.
            return !logger.IsRemoving && !_remediationTimerManager.IsTimerStarted;
        }

        /// <summary>
        /// returns true if <param name="logger"/> should be removed when timer expires otherwise returs false
        /// <br/>This only applies to loggers that are already in Log4.config file and NOT supposed to be removed
        /// on a temporary basis depending on the loglevel in which the it was added.
        /// </summary>
        private static bool ShouldLoggerBeSetBackToOriginalLogLevel(Logger logger)
        {
            // Mirrors IsRemoving directly.
            return logger.IsRemoving;
        }

        /// <summary>
        /// returns true if <param name="nameStr"/>  is a valid logger entry with exactly 4 values (Log Name, Log Level, Log Rollback size
        /// and log size) otherwise returns false;
        /// </summary>
        private static bool IsValidLoggerFileName(string loggerName)
        {
            // Returns true for a null or empty name, or for a name without any character from
            // Path.GetInvalidFileNameChars. A name containing '/' fails on every platform.
            return string.IsNullOrEmpty(loggerName) || loggerName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Counts the comma-separated fields that are non-empty after trimming, and requires
        /// exactly four. "A,DEBUG,5,10MB" passes and "A,DEBUG,5" fails; "A,DEBUG,,5,10MB" also
        /// passes because its empty field is dropped.
        /// </summary>
        private bool IsValidLogerEntry(string nameStr)
        {
            string[] loggerFields = nameStr.Split(',');
            var loggerFieldValues = loggerFields.Select(str => str.Trim())
                .Where(str => !string.IsNullOrEmpty(str)).ToList();
            return loggerFieldValues.Count == 4;
        }

        /// <summary>
        /// Does following activities:<br/>
        /// (a) Saves the new log <param name="logger"/> loglevel in log4.config file;<br/>
        /// (b) Updates the new log <param name="logger"/> loglevel at runtime.
        /// </summary>
        /// 
        /// <returns>returns true if <param name="logger"/> has been uodated successfully,
        /// otherwise returns false and reports the failure</returns>
        private bool ApplyLogLevelForLogger(Logger logger)
        {
            string error = string.Empty;

            // 1. Save the new level & logger collection into Log4.config file
            bool saved = SaveLoggerInLog4NetFile(logger);

            // 2. Apply the new level & logger collection at runtime            
            bool applied = ApplyLogLevelInRuntime(logger.LoggerLevel, logger.Name);
            // The runtime level is applied even when the file save failed, and success requires
            // both steps.
            return saved && applied;
        }

        /// <summary>
        /// Saves  <param name="logger"/> (with settings defined in <see cref="_logLevelRequestToMonitor"/>) in the file defined in <see cref="_log4NetConfigurationFilePath"/>.
        /// If <see cref="Logger.IsRemoving"/>  of the <param name="logger"/> is True then  operation is 'remove' else 'add'; In retrospect,
        /// <param name="logger"/> will be added to the configuration file if <see cref="Logger.IsRemoving"/> is `false` ; and removed if <see cref="Logger.IsRemoving"/>  is `true`.
        /// </summary>
        /// 
        /// <returns>returns true if <param name="logger"/> saved successfully, otherwise returns false.</returns>
        private bool SetAndSaveLogger(Logger logger, out string error)
        {
            error = string.Empty;

            // Checked outside the try so that a missing file gives a clear error, which
            // SaveLoggerWithRetry will hit on every attempt.
            if (!File.Exists(_log4NetConfigurationFilePath))
            {
                error = $"Failed to save new loggers to file '{_log4NetConfigurationFilePath}'. The file does not exist!";
                return false;
            }

            bool success = false;
            try
            {
                var newLogger = logger;
                // Writes the modified XML back to disk before validation reads it again.
                bool addedOK = SetAndSaveLogger(newLogger);
                if (!addedOK)
                {
                    error = logger.IsRemoving
                        ? $"Failed to remove logger {newLogger.Name} (LogLevel OFF)"
                        : $"Failed to save logger {newLogger.Name} with  LogLevel to {newLogger.LoggerLevel}";
                    return false;
                }

                // Check if the new logger saved OK
                bool isValid = ValidateLoggerSavedOK(logger);
                if (!isValid)
                {
                    error = $"Failed to validate the new saved logger '{logger.Name}'. The desired LogLevel {logger.LoggerLevel} validation failed!";
                    return false;
                }
                success = true;
            }
            catch (Exception e)
            {
                error = $"Failed to save new logger '{logger.Name}' to file '{_log4NetConfigurationFilePath}'. Error: {e.Message}";
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Returns true if <param name="logger"/> has been saved successfully
        /// to the location of  <see cref="_log4NetConfigurationFilePath"/>; otherwise returns false. <br/>
        /// </summary>
        private bool ValidateLoggerSavedOK(Logger logger)
        {
            bool isValid = false;
            XmlAttribute levelAttribute = null;
            XmlDocument doc = new XmlDocument();
            _log?.Error($"function=ValidateLoggerSavedOK status=begin message=\"Validating the logger {logger.Name} saved to file '{_log4NetConfigurationFilePath}'\"");

            // Load the content of file into XML document and query the logger
            using (XmlReader reader = XmlReader.Create(_log4NetConfigurationFilePath))
            {
                doc.Load(reader);
            }
            // Finds the first logger element with that name anywhere in the document.
            var node = doc.SelectSingleNode("//logger[@name='" + logger.Name + "']");
            bool noNode = node == null;
            if (noNode)
            {
                // A missing logger is success only when the logger was meant to be removed.
                isValid = logger.IsRemoving;
            }
            else
            {
                // Relies on the level element being the logger's first child with its value as the
                // first attribute, which is the layout CreateLoggerNode builds.
                levelAttribute = node.FirstChild.Attributes[0];
                // An exact, case-sensitive string comparison against the logger's level.
                isValid = levelAttribute != null && levelAttribute.Value == logger.LoggerLevel;
            }

            if (isValid)
            {
                _log?.Error($"function=ValidateLoggerSavedOK message=\"Validating logLevel after saving: Log4net configuration file updated successfully. logger name= {logger.Name}  New loglevel: {logger.LoggerLevel}  File= '{_log4NetConfigurationFilePath}'\"");
            }
            else
            {
                var newLogLevelErrorMessage = !isValid ? $"\nThe loglevel is expected to be {logger.LoggerLevel} but found to be {levelAttribute.Value}" : "";
                var loggerErrorMessage = noNode ? $"\nThe logger name is expected to be {logger.Name} but not found in the configuration file." : "";
                _log?.Error($"function=ValidateLoggerSavedOK  error=\"Log4net configuration file FAILED to be updated successfully.{loggerErrorMessage}{newLogLevelErrorMessage}");
            }
            doc = null;
            return isValid;
        }

        /// <summary>
        /// Sets the loglevel to the one defined in the <paramref name="logger"/> object and
        /// saves to predefined configuration file
        /// </summary>
        private bool SetAndSaveLogger(Logger logger)
        {
            // Load, edit and rewrite the whole configuration file. The XmlTextWriter, given a null
            // encoding, writes UTF-8 and truncates the file when it opens, before AttemptToSave
            // runs.
            bool addedOK = false;
            XmlDocument doc = new XmlDocument();
            _log?.Error($"function=SetAndSaveLogger status=begin message=\"Set new logger {logger.Name}  with level {logger.LoggerLevel} to file: '{_log4NetConfigurationFilePath}'\"");

            // Load the content of the file into XML document
            LoadXmlDocument(_log4NetConfigurationFilePath, ref doc);

            // If removing, remove the logger; else, add it

            if (logger.IsRemoving)
            {
                RemoveLoggerEntry(doc, _log4NetConfigurationFilePath, logger);
            }
            else
            {
                AddLoggerEntry(doc, _log4NetConfigurationFilePath, logger);
            }

            // Attempt to save the document
            using (XmlTextWriter tw = new XmlTextWriter(_log4NetConfigurationFilePath, null))
            {
                addedOK = AttemptToSave(doc, tw);
            }
            doc = null;
            return addedOK;
        }

        /// <summary>
        /// This updates the configured Log4Net configuration file located in the ProgramData folder by
        /// adding the logger object that was being passed
        /// </summary>
        private void AddLoggerEntry(XmlDocument doc, string filePath, Logger logger)
        {
            _log?.Error($"function=AddLoggerEntry status=begin message=\"logger '{logger.Name}'  from file '{filePath}'\"");
            // Adds nothing when a logger with this name already exists, so an existing entry keeps
            // its current level and appender.
            if (doc.SelectSingleNode("//logger[@name='" + logger.Name + "']") == null)
            {
                CreateLoggerNode(doc, logger);
                AddRollingFileAppender(doc, logger);
            }
        }

        private void RemoveLoggerEntry(XmlDocument doc, string filePath, Logger logger)
        {
            _log?.Error($"function=RemoveLoggerEntry status=begin message=\"logger '{logger.Name}'  from file '{filePath}'\"");
            XmlNode node = doc.SelectSingleNode("//logger[@name='" + logger.Name + "']");
            // The appender is removed first because its name is found through the logger's
            // appender-ref, which disappears once the logger node is removed.
            RemoveRollingFileAppender(doc, logger.Name, logger.LoggerLevel);
            if(node != null)
            {
                node.ParentNode.RemoveChild(node);
            }
            else
            {
                _log?.Error($"function=RemoveLoggerEntry  message=\"No need to remove logger {logger.Name} from file {filePath}. Loggers node {node} not found!\"");
                return;
            }
        }

        private static XDocument ConvertToXDocument(XmlDocument doc)
        {
            using (var nodeReader = new XmlNodeReader(doc))
                return XDocument.Load(nodeReader);
        }

        /// <summary>
        /// Builds a logger element whose first child is a level element, so the validation lookups
        /// can read FirstChild.Attributes[0].
        /// </summary>
        private XmlNode CreateLoggerNode(XmlDocument doc, Logger logger)
        {
            _log?.Error($"function=CreatLoggerNode status=begin message=\"logger '{logger.Name}'  with logLevel '{logger.LoggerLevel}'\"");
            XmlElement root = doc.DocumentElement;
            XmlNode lastLogger = GetLastLoggerNode(doc, "logger");

            XmlElement xmlLoggerElement = doc.CreateElement("logger");
            XmlElement xmlLevelElement = doc.CreateElement("level");
            xmlLoggerElement.SetAttribute("name", logger.Name);
            xmlLevelElement.SetAttribute("value", logger.LoggerLevel);
            XmlNode xmlLevelNode = xmlLoggerElement.AppendChild(xmlLevelElement);
            if (lastLogger != null)
            {
                // New loggers go after the last existing logger element in document order; the
                // document element is used only when there is none.
                var added = root.InsertAfter(xmlLoggerElement, lastLogger);
            }
            else
            {
                root.AppendChild(xmlLoggerElement);
            }
            return xmlLoggerElement;
        }
        #endregion ApplyNonRootLoggersLogLevel methods

        #region loglevel manipulation methods

        /// <summary>
        /// Returns true if the <paramref name="logLevelStr"/> is a valid loglevel str
        /// Valid log levels: ALL, VERBOSE, DEBUG, INFO, WARN, ERROR, FATAL, OFF, STOP
        /// </summary>
        internal static bool IsValidLogLevel(string logLevelStr)
        {
            // Matches exact upper-case names. ChangeLogLevel's validation upper-cases the value
            // before calling this.
            switch (logLevelStr)
            {
                case "ALL":
                case "VERBOSE":
                case "DEBUG":
                case "INFO":
                case "WARN":
                case "ERROR":
                case "FATAL":
                case OFF_LOG_LEVEL:
                case STOP_REQUEST: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Attempts to to write the <paramref name="doc"/> object to the file
        /// defined by <paramref name="tw"/> parameter
        /// </summary>
        private bool AttemptToSave(XmlDocument doc, XmlTextWriter tw)
        {
            // Converts any save exception into a logged false. The caller's using block disposes
            // the writer.
            try
            {
                _log?.Error($"function=AttemptToSave status=begin _path='{_log4NetConfigurationFilePath}'");
                tw.Formatting = Formatting.Indented;
                doc.Save(tw);
                _log?.Error($"function=AttemptToSave message=\"File '{_log4NetConfigurationFilePath}'  saved OK!\"");
                return true;
            }
            catch (Exception e)
            {
                _log?.Error($"function=AttemptToSave  error= \"FAILED to save '{_log4NetConfigurationFilePath}'. Exception:  {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Returns eqivalent <see cref='log4net.Core.Level'/> type of string that's read as configured by the user from <param name="logLevelStr"/>
        /// </summary>
        private LogLevel GetLoglevelEnumOfStr(string logLevelStr)
        {
            // Matching is case-sensitive. Unknown values, including STOP and lower-case names, map
            // to Error.
            var result = LogLevel.Error;
            switch (logLevelStr)
            {
                case "ALL": result = LogLevel.All; break;
                case "VERBOSE": result = LogLevel.Verbose; break;
                case "DEBUG": result = LogLevel.Debug; break;
                case "INFO": result = LogLevel.Info; break;
                case "WARN": result = LogLevel.Warn; break;
                case "ERROR": result = LogLevel.Error; break;
                case "FATAL": result = LogLevel.Fatal; break;
                case OFF_LOG_LEVEL: result = LogLevel.Off; break;
                default: break;
            }
            return result;
        }

        /// <summary>
        /// Returns true if the <paramref name="logLevelStr"/> that was configured in Log4.config file and saved OK; otherwise returns false and reports
        /// the failure. 
        /// </summary>
        private bool SaveRootLogLevel(string logLevelStr)
        {
            // Reports each of its own failures, so the caller's generic failure report comes on
            // top of these.
            if (!File.Exists(_log4NetConfigurationFilePath))
            {
                var error = $"\"Failed to save new loglevel to file '{_log4NetConfigurationFilePath}'. The file does not exist!\"";
                var operation = $"function=SaveRootLogLevel error={error}";
                HandleOperationFailure(operation, "Saving Root Loglevel", error, OPERATION_FAILED);
                return false;
            }

            bool addedOK = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                LoadXmlDocument(_log4NetConfigurationFilePath, ref doc);

                // Find the "root" element
                XmlNode rootNode = doc.SelectSingleNode("//root");
                if (rootNode != null)
                {
                    // Assumes the root element's first child is the level element, with its value
                    // in its first attribute.
                    XmlAttribute levelAttribute = rootNode.FirstChild.Attributes[0];
                    if (levelAttribute != null)
                    {
                        // Update the "level" attribute
                        levelAttribute.Value = logLevelStr;
                        // Writes the file and then re-reads it. The level counts as saved only if
                        // both the write and the read-back comparison succeed.
                        addedOK = SaveRootElementAttribute(_log4NetConfigurationFilePath, doc, logLevelStr);
                        bool isValid = ValidateRootLoglevelSavedOK(_log4NetConfigurationFilePath, logLevelStr);
                        addedOK = addedOK && isValid;
                    }
                    else
                    {
                        var error = $"\"Failed to save new loglevel to file '{_log4NetConfigurationFilePath}'\"";
                        var operation = $"function=SaveRootLogLevel error={error}";
                        HandleOperationFailure(operation, "Saving Root Loglevel", error, OPERATION_FAILED);
                    }
                }
                else
                {
                    var error = $"\"Failed to save new loglevel to file: {_log4NetConfigurationFilePath}. <root> element not found in the configuration file.\"";
                    var operation = $"function=SaveRootLogLevel error={error}";
                    HandleOperationFailure(operation, "Saving Root Loglevel", error, OPERATION_FAILED);
                }
                doc = null;                
            }
            catch (Exception ex)
            {
                var error = $"\"Failed to save new loglevel to file: {_log4NetConfigurationFilePath}. Exception: {ex.Message}\"";
                var operation = $"function=SaveRootLogLevel error={error}";
                HandleOperationFailure(operation, "Saving Root Loglevel", error, OPERATION_FAILED);
            }
            return addedOK;
        } // SaveRootLogLevel

        /// <summary>
        /// Finds the root level again in the same document and sets it before writing, so the
        /// caller's earlier assignment is repeated rather than required.
        /// </summary>
        private bool SaveRootElementAttribute(string filePath, XmlDocument doc, string logLevelStr)
        {
            _log?.Error($"function=SaveRootElementAttribute status=begin  logLevel={logLevelStr}");
            // Find the "root" element
            bool addedOK = false;
            XmlNode rootNode = doc.SelectSingleNode("//root");
            if (rootNode != null)
            {
                XmlAttribute levelAttribute = rootNode.FirstChild.Attributes[0];
                if (levelAttribute != null)
                {
                    // Update the "level" attribute
                    levelAttribute.Value = logLevelStr;
                    using (XmlTextWriter tw = new XmlTextWriter(filePath, null))
                    {
                        addedOK = AttemptToSave(doc, tw);
                    }
                }
                else
                {
                    _log?.Error($"function=SaveRootElementAttribute error=\"Failed to save new loglevel to file: {filePath}.  Error: 'level' attribute not found in <root> element.\"");
                }
            }
            return addedOK;
        }

        /// <summary>
        /// The reader is disposed once loading ends, so the file is not held open when it is later
        /// rewritten.
        /// </summary>
        private void LoadXmlDocument(string filePath, ref XmlDocument doc)
        {
            _log?.Error($"function=LoadXmlDocument status=begin  filePath= '{filePath}'");
            // Load the content of the file into the XML document
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                doc.Load(reader);
                _log?.Error($"File '{filePath}'  loaded successfully...");
            }
        }

        /// <summary>
        /// The appender name comes from the logger's first appender-ref and is null when the logger
        /// or its reference is missing.
        /// </summary>
        private void RemoveRollingFileAppender(XmlDocument doc, string inLoggerName, string tgtLogLevel)
        {
            string appenderName = null;

            appenderName = GetAppenderNameOfLogger(doc, inLoggerName);
           
            _log?.Error($"function=RemoveRollingFileAppender status=begin  appender={appenderName} action=REMOVE");
            RemoveAppenderByName(doc, appenderName);
        }

        private void AddRollingFileAppender(XmlDocument doc, Logger logger)
        {
            // The appender name is the last dotted part of the logger name plus "Appender"; for
            // example, logger "Orders.Processing" gets "ProcessingAppender".
            var appenderName = $"{GetShortName(logger.Name)}Appender";

            // When an appender with this name already exists, nothing is added, including the
            // appender-ref for the new logger.
            XmlNode appenderNode = doc.SelectSingleNode("//log4net/appender[@name='" + appenderName + "']");
            if (appenderNode != null)
            {
                // appender already exists
                return;
            }

            if (appenderName.IsNullOrEmpty())
            {
                appenderName = "Appender" + DateTime.Now.Ticks.ToString();
            }
            _log?.Error($"function=AddRollingFileAppender status=begin  appender={appenderName} action=ADD");
            XmlElement root = doc.DocumentElement;
            XmlNode lastAppender = GetLastLoggerNode(doc, "appender");

            XmlElement xmlAppenderElement = doc.CreateElement("appender");
            xmlAppenderElement.SetAttribute("name", appenderName);
            xmlAppenderElement.SetAttribute("type", "log4net.Appender.RollingFileAppender");
            XmlElement xmlFileElement = doc.CreateElement("file");
            // The log file goes to the LogFilePath global property joined with a backslash and the
            // full logger name, for example "<LogFilePath>\Orders.Processing.log".
            var logFilePath = GlobalContext.Properties["LogFilePath"];
            xmlFileElement.SetAttribute("value", $@"{logFilePath}\{logger.Name}.log");
            xmlAppenderElement.AppendChild(xmlFileElement);
            XmlElement xmlAppendToFileElement = doc.CreateElement("appendToFile");
            xmlAppendToFileElement.SetAttribute("value", "true");
            xmlAppenderElement.AppendChild(xmlAppendToFileElement);
            XmlElement xmlRollingStyleElement = doc.CreateElement("rollingStyle");
            xmlRollingStyleElement.SetAttribute("value", "Size");
            XmlNode xmlRollingStyleNode = xmlAppenderElement.AppendChild(xmlRollingStyleElement);
            XmlElement xmlMaxSizeRollBackupsElement = doc.CreateElement("maxSizeRollBackups");
            // Rollback count and size come from the parsed logger entry. The size text is written
            // unchanged into maximumFileSize.
            xmlMaxSizeRollBackupsElement.SetAttribute("value", logger.RollbackSize.ToString());
            XmlNode xmlMaxSizeRollBackupsNode = xmlAppenderElement.AppendChild(xmlMaxSizeRollBackupsElement);
            XmlElement xmlMaximumFileSizeElement = doc.CreateElement("maximumFileSize");
            xmlMaximumFileSizeElement.SetAttribute("value", logger.LogSize);
            xmlAppenderElement.AppendChild(xmlMaximumFileSizeElement);
            var xmlLockingModelElement = doc.CreateElement("lockingModel");
            xmlLockingModelElement.SetAttribute("type", "log4net.Appender.FileAppender+MinimalLock");
            XmlNode xmlLockingModelNode = xmlAppenderElement.AppendChild(xmlLockingModelElement);
            XmlElement xmlStaticFileNameElement = doc.CreateElement("staticLogFileName");
            xmlStaticFileNameElement.SetAttribute("value", "true");
            XmlNode xmlstaticFileNameNode = xmlAppenderElement.AppendChild(xmlStaticFileNameElement);
            XmlElement xmLayoutElement = doc.CreateElement("layout");
            xmLayoutElement.SetAttribute("type", "log4net.Layout.PatternLayout");
            XmlElement xmlConversionPatternElement = doc.CreateElement("conversionPattern");
            xmlConversionPatternElement.SetAttribute("value", @"'%date',%logger,'[%thread]','%level','%message%'%newline");
            xmLayoutElement.AppendChild(xmlConversionPatternElement);
            XmlNode xmLayoutElementNode = xmlAppenderElement.AppendChild(xmLayoutElement);

            // A new appender is inserted after the last existing appender. Without one, it goes
            // before the root element's <root> child so that appenders precede it.
            XmlNode rootNode = root.SelectSingleNode("root");
            if (lastAppender != null)
            {
                var added = root.InsertAfter(xmlAppenderElement, lastAppender);
            }
            else
            {
                var added = root.InsertBefore(xmlAppenderElement, rootNode);
            }
            // Runs after CreateLoggerNode in AddLoggerEntry, so the logger node this looks up
            // already exists.
            AddAppenderRef(doc, appenderName, logger.Name);
        }

        /// <summary>
        /// Walks every element with the tag name in document order and returns the last one, or
        /// null when there are none.
        /// </summary>
        private XmlNode GetLastLoggerNode(XmlDocument doc, string nodeName)
        {
            XmlNode lastNode = null;
            foreach (XmlNode Item in doc.GetElementsByTagName(nodeName))
            {
                lastNode = Item;
            }
            return lastNode;
        }

        /// <summary>
        /// Returns the ref value of the logger's first appender-ref, or null if the logger, the
        /// reference or the attribute is missing.
        /// </summary>
        private string GetAppenderNameOfLogger(XmlDocument doc, string loggerName)
        {
            _log?.Error($"function=GetAppenderNameOfLogger status=begin loggerName={loggerName}");
            XmlNode loggerNode = doc.SelectSingleNode("//logger[@name='" + loggerName + "']");
            if(loggerNode != null)
            {
                XmlNodeList appenderRefNodes = loggerNode.SelectNodes("appender-ref");
                if(appenderRefNodes != null)
                {
                    XmlNode appenderRefNode = appenderRefNodes.Item(0);
                    if (appenderRefNode != null)
                    {
                        if (appenderRefNode.Attributes["ref"] != null)
                        {
                            return appenderRefNode.Attributes["ref"].Value;
                        }
                    }
                }
                else
                {
                    _log?.Error($"function=GetAppenderNameOfLogger error=\" Failed to retrieve appender name since logger '{loggerName}' does not have any appender-ref child node!\"");
                }
            }
            else
            {
                _log?.Error($"function=GetAppenderNameOfLogger error=\" Failed to retrieve appender name since logger '{loggerName}' not found!\"");
            }
            return null;
        }

        /// <summary>
        /// Get the short name from the fully qualified typename of the <param name="str"/>.<br/>
        /// For example: if str = '$CalnoRix.ZalriVio.Client.ClusterMonitor.IISStop&lt;", 
        /// </summary>
        /// 
        /// <returns>"IISStop"</returns>
        private static string GetShortName(string str)
        {
            // Without a dot, the whole string is returned. Otherwise the text after the last dot
            // is trimmed and split on spaces and tabs, and the final piece is kept. For example,
            // "A.B.IISStop" gives "IISStop", "a.b c" gives "c", and "a." gives an empty string.
            int index = str.LastIndexOf('.');
            if (index == -1)
            {
                // No dot found, return the whole string
                return str;
            }

            // Take the part after the last dot, trim it, split by whitespace and remove empty entries
            string[] parts = str.Substring(index + 1).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            // Return the last element if any
            return parts.Length > 0 ? parts[parts.Length - 1] : string.Empty;
        }

        private void AddAppenderRef(XmlDocument doc, string appenderName, string loggerName)
        {
            _log?.Error($"function=AddAppenderRef status=begin loggerName={loggerName} appenderName={appenderName}");
            // Expects the logger node to exist, and appends the reference as that logger's last
            // child.
            XmlNode xmlLoggerNode = doc.SelectSingleNode("//logger[@name='" + loggerName + "']");
            XmlElement xmlAppenderRefElement = doc.CreateElement("appender-ref");
            xmlAppenderRefElement.SetAttribute("ref", appenderName);
            XmlNode xmlAppenderRefNode = xmlLoggerNode.AppendChild(xmlAppenderRefElement);
        }

        private void RemoveAppenderByName(XmlDocument doc, string appenderName)
        {
            _log?.Error($"function=RemoveAppenderByName status=begin appender={appenderName}");
            // Only appenders that sit directly under a log4net element are matched; a missing
            // appender is silently ignored.
            XmlNode xmlAppenderNode = doc.SelectSingleNode("//log4net/appender[@name='" + appenderName + "']");
            if(xmlAppenderNode != null)
            {
                xmlAppenderNode.ParentNode.RemoveChild(xmlAppenderNode);
            }
        }

        /// <summary>
        /// Validates that the log level for the XML document given has been saved OK;
        /// </summary>
        /// <remarks>
        /// Returns true if validation passes OK; otherwise returns false and logs the failure.
        /// </remarks>
        private bool ValidateRootLoglevelSavedOK(string filePath, string logLevelStr)
        {
            // Reloads the file from disk, so it checks what was written rather than the in-memory
            // document.
            _log?.Error($"function=ValidateRootLoglevelSavedOK status=begin filePath='{filePath}' logLevel={logLevelStr}");

            bool isValid = false;
            XmlNode rootNode = null;
            XmlAttribute levelAttribute = null;

            XmlDocument doc = new XmlDocument();

            // Load the content of file into XML document and query the level
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                doc.Load(reader);
                _log?.Error($"function=ValidateRootLoglevelSavedOK message=\"loading file '{filePath}'\"");
            }

            // When no root element exists, isValid stays false and the method returns false.
            rootNode = doc.SelectSingleNode("//root");
            if (rootNode != null)
            {
                levelAttribute = rootNode.FirstChild.Attributes[0];
                isValid = levelAttribute != null && levelAttribute.Value == logLevelStr;
                _log?.Error($"function=ValidateRootLoglevelSavedOK message=\"Attribute value {levelAttribute.Value} found...\"");
            }

            if (isValid)
            {
                _log?.Error($"function=ValidateRootLoglevelSavedOK message=\"Log4net configuration file saved OK.  New loglevel '{logLevelStr}' File '{filePath}\"");
            }
            else
            {
                _log?.Error($"function=ValidateRootLoglevelSavedOK error=\"FAILED to update Log4net configuration file.  The loglevel is expected to be {logLevelStr} but found to be {levelAttribute.Value}\"");
            }
            doc = null;
            return isValid;
        }
        #endregion  loglevel manipulation methods

        #region runtime root-logger apply loglevel methods
        /// <summary>
        /// Applies <paramref name="logLevelStr"/> at runtime to the root logger, or to the logger named
        /// <paramref name="loggerName"/> when one is given
        /// </summary>
        private bool ApplyLogLevelInRuntime(string logLevelStr, string loggerName = null)
        {
            bool success = false;
            try
            {
                // A null logger name means the root logger. Any exception is reported here and
                // turned into false.
                if (loggerName == null)
                {
                    _log?.Error($"function=ApplyLogLevelInRuntime status=begin logLevel={logLevelStr} applyTo=ROOT");
                    success = ApplyRootLogLevelInRuntime(logLevelStr);
                }
                else
                {
                    _log?.Error($"function=ApplyLogLevelInRuntime status=begin logLevel={logLevelStr} applyTo='{loggerName}'");
                    success = ApplyLoggerLogLevelInRuntime(loggerName, logLevelStr);
                }
            }
            catch (Exception e)
            {
                var target = loggerName == null ? "ROOT" : $"logger {loggerName}";
                var error = $"\"Failed to apply new monitor loglevel {logLevelStr} to {target}\" {e.Message}";
                var operation = $"function=ApplyLogLevelInRuntime error={error}";
                HandleOperationFailure(operation, "ApplyLogLevel failure", error, "FailureToChangeLogSettings");
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Changes the level on the default repository's root logger and then raises
        /// ConfigurationChanged so that repository listeners see the change. Errors surface as
        /// exceptions to ApplyLogLevelInRuntime.
        /// </summary>
        private bool ApplyRootLogLevelInRuntime(string logLevelStr)
        {
            LogLevel level = GetLoglevelEnumOfStr(logLevelStr);
            ((Hierarchy)LogManager.GetRepository()).Root.Level = level;
            ((Hierarchy)LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);
            return true;
        }
        #endregion  runtime root-logger apply loglevel methods

        #region runtime non-root-logger apply loglevel methods
        /// <summary>
        /// Hierarchy.GetLogger creates the named logger if it does not exist yet, so the level can
        /// be set before any code has used that logger.
        /// </summary>
        private bool ApplyLoggerLogLevelInRuntime(string loggerName, string logLevelStr)
        {
            LogLevel level = GetLoglevelEnumOfStr(logLevelStr);
            ((log4net.Repository.Hierarchy.Logger)((Hierarchy)LogManager.GetRepository()).GetLogger(loggerName)).Level = level;
            ((Hierarchy)LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);
            return true;
        }
        #endregion  runtime non-root-logger apply loglevel methods

        #region timer and zipping remediation methods
        /// <summary>
        /// OnTimerTimeout is the callback, so timer expiry takes the same stop, zip and upload path
        /// as a stop request. A false start is turned into an exception so that both failures share
        /// one report.
        /// </summary>
        private bool StartRemediationTimer()
        {
            string error = null;
            try
            {
                if (!_remediationTimerManager.StartRemediationTimer(OnTimerTimeout, out error))
                {
                    throw new Exception(error);
                }
            }
            catch (Exception exception)
            {
                var exceptionError = $"\"Failed to add and start remediation timer. {exception.Message}\"";
                var operation = $"function=StartRemediationTimer error={exceptionError}";
                HandleOperationFailure(operation, "Timer start failure", exceptionError, "FailureToChangeLogSettings");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the current threshold, then turns all logging off. It closes file appenders and
        /// shuts the repository down so the log files can be copied and deleted.
        /// </summary>
        private void CloseAllAppendersAndHideLogger()
        {
            try
            {
                var hierarchy = LogManager.GetRepository();
                _loglevelInEffectBeforeRemediation = hierarchy.Threshold;
                hierarchy.Threshold = Level.Off;
                CloseAllAppenders(hierarchy);
                hierarchy.Shutdown();
            }
            catch (Exception exception)
            {
                var error = $"\"An error occurred when attempting to close all appenders: {exception.Message}\"";
                var operation = $"function=CloseAllAppenders error={error}";
                HandleOperationFailure(operation, "Closing appenders failure", error, "FailureToChangeLogSettings");
            }
        }

        /// <summary>
        /// Reloads the configuration first and restores the saved threshold afterwards, so the
        /// threshold from before remediation is the one left in effect.
        /// </summary>
        private void ResetAppendersAndShowLogger()
        {
            var error = string.Empty;
            try
            {
                // Reconfigure log4net repository using the same method as at app startup
                ReconfigureLoggerRepository();

                //  Restore the threshold that was in effect before remediation
                LogManager.GetRepository().Threshold = _loglevelInEffectBeforeRemediation;
            }
            catch (Exception exception)
            {
                var exceptionError = $"\"An error occurred when attempting to restore all appenders: {exception.Message}\"";
                var operation = $"function=CloseAllAppenders error={exceptionError}";
                HandleOperationFailure(operation, "Restore appenders failure", exceptionError, "FailureToChangeLogSettings");
            }
        }

        /// <summary>
        /// Covers every FileAppender, including rolling file appenders, and flushes each for up to
        /// 5 seconds before closing. The first failure throws and stops the loop.
        /// </summary>
        public static void CloseAllAppenders(ILoggerRepository repository)
        {
            foreach (var appender in repository.GetAppenders().OfType<FileAppender>())
            {
                try
                {
                    appender.ImmediateFlush = true;
                    appender.Flush(5000);
                    appender.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception($"Failed to close appender {appender.Name}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// ConfigureAndWatch reloads the configuration from the file and keeps watching it, so
        /// later edits to the file also take effect. A missing file throws, and the caller reports
        /// it.
        /// </summary>
        private void ReconfigureLoggerRepository()
        {
            FileInfo configFile = new FileInfo(_log4NetConfigurationFilePath); 
            ICollection logeventRepository;

            if (configFile.Exists)
            {
                logeventRepository = log4net.Config.XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), configFile);
            }
            else
            {
                throw new FileNotFoundException("function=ReconfigureLoggerRepository: Log4net configuration file not found.", _log4NetConfigurationFilePath);
            }
        }

        /// <summary>
        /// Closes the appenders, zips the log files of the log4net folder, restores the appenders and, if zipping
        /// succeeded, deletes the zipped log files.
        /// </summary>
        /// 
        /// <returns>Returns the zipped file path if zipping succeeded; otherwise returns empty string.</returns>
        private string ZipAllLogs()
        {
            // Uses the MonitorID, or the target computer name when the MonitorID is empty, as the
            // identification passed to ZipLogs.
            string zippedFile = string.Empty;
            string error = string.Empty;
            string searchPattern = string.Empty;
            var monitorIdentification = _logLevelRequestToMonitor.MonitorID.IsNullOrEmpty() ? _logLevelRequestToMonitor.TargetMonitorFullComputerName : _logLevelRequestToMonitor.MonitorID;
            // Appenders are closed before zipping and restored afterwards, whether or not zipping
            // succeeded, because ZipLogs reports its own exceptions instead of throwing.
            CloseAllAppendersAndHideLogger();
            bool zipped = ZipLogs(monitorIdentification, _log4NetAppDataFolderPath, out searchPattern, out zippedFile, out error, true);
            ResetAppendersAndShowLogger();
            // A zip counts as successful even when no logs were found; in that case zippedFile is
            // empty and an empty path is returned.
            if (zipped)
            {
                // Deletes every glob match in the log4net folder, meaning both the originals and
                // their "copied_" copies. The zip itself does not match the pattern.
                DeleteZippedLogFiles(searchPattern);
                return zippedFile;
            }
            var failure = "\"Failed to zip log files\"";
            var operation = $"function=ZipAllLogs error={failure}";
            HandleOperationFailure(operation, "ZipAllLogs failure", failure, "FailureToZipLogs");
            return string.Empty;
        }

        /// <summary>
        /// A success is only logged. A failure is reported, but it does not stop the caller's loop.
        /// </summary>
        private void DeleteObsoleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
                SendReport($"function=DeleteObsoleteFile file: '{filePath}' status=success", $"\"File '{filePath}' deleted!\"", "FileDeleteSuccessful");
            }
            catch (Exception e)
            {
                var error = $"\"Failed to delete file '{filePath}'. Exception: {e.Message}\"";
                var operation = $"function=DeleteObsoleteFile error={error}";
                HandleOperationFailure(operation, "File delete failure", error, "FileDeleteSuccessful");
            }
        }

        /// <summary>
        /// A missing folder is a no-op. The file list is captured before deleting so the
        /// enumeration is not changed while it runs.
        /// </summary>
        private void DeleteAllFilesInFolder(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }
            foreach (var filePath in Directory.EnumerateFiles(folderPath, ANY_FILE).ToList())
            {
                DeleteObsoleteFile(filePath);
            }
        }

        /// <summary>
        /// Deletes only files directly in the log4net folder that match the given glob pattern.
        /// </summary>
        private void DeleteZippedLogFiles(string searchPattern)
        {
            var folderPath = _log4NetAppDataFolderPath;
            var pattern = searchPattern ?? "";
            foreach (var filePath in Directory.EnumerateFiles(folderPath, pattern).ToList())
            {
                DeleteObsoleteFile(filePath);
            }
        }

        /// <summary>
        /// Zips the log files found in the folder specified in <paramref name="path"/> into a file of the same folder.
        /// </summary>
        /// 
        /// <returns>Returns true if zipping succeeded or there was nothing to zip; otherwise returns false.</returns>
        public bool ZipLogs(string monitorIdentification, string path, out string searchPattern, out string zippedFile, out string error, bool deleteZipFileWhenInvalidFileSize = true)
        {
            // Pauses for one second on the calling thread before scanning the folder.
            searchPattern = string.Empty;
            error = string.Empty;
            zippedFile = string.Empty;
            var step = string.Empty;
            RemediationTimerManager.SynchroneousDelay(1000);
            try
            {
                searchPattern = GENERIC_LOG_FILE_PATTERN;
                // Uses the first 13 characters of the RequestId. A shorter id makes Substring
                // throw, which the catch reports as a zip failure.
                var zipFileName = $"RequestID_{_logLevelRequestToMonitor.RequestId.Substring(0, 13)}_monitor_logs.zip";
                var zipFilePath = Path.Combine(path, zipFileName);
                var logFiles = new List<string>();
                // The glob pre-selects candidates and LOG_REGEX narrows them. The regex is
                // anchored at the end, so only the file-name ending matters.
                var candidateFiles = Directory.EnumerateFiles(path, searchPattern ?? "").ToList();
                step = "Searching log files";
                foreach (var candidateFile in candidateFiles)
                {
                    if (Regex.IsMatch(candidateFile, LOG_REGEX, RegexOptions.IgnoreCase))
                    {
                        logFiles.Add(candidateFile);
                    }
                }
                // An empty match is a success with no zip created, and zippedFile stays empty.
                if (!logFiles.Any())
                {
                    return true;
                }

                step = "Creating zip file";
                zippedFile = zipFilePath;
                // FileMode.Create overwrites any earlier zip with the same request-based name.
                using (var fsOut = new FileStream(zipFilePath, FileMode.Create))
                {
                    step = "Creating zip archive";
                    FileStream zippedStream;
                    using (var archive = new ZipArchive(fsOut, ZipArchiveMode.Create))
                    {
                        foreach (var logFile in logFiles)
                        {
                            string copiedFileName = string.Empty;
                            string copiedFilePath = string.Empty;
                            step = $"CopyLogFile '{logFile}'";
                            // Each log is copied beside itself as "copied_<name>" and the copy is
                            // archived. The entry still carries the original file name.
                            CopyLogFile(logFile, out copiedFileName, out copiedFilePath);
                            step = $"Adding logFile '{logFile}' to zip";
                            archive.CreateEntryFromFile(copiedFilePath, Path.GetFileName(logFile));
                        }
                    }
                    // Runs after the archive is disposed, so the size read from the reopened file
                    // includes the finished archive.
                    zippedStream = LoadNewStreamForZippedFile(fsOut, zipFilePath);
                    // Throws when the zip is over the limit. The zip is then deleted, if asked,
                    // and the catch turns the error into a failure result.
                    CheckZipFileSize(zipFilePath, zippedStream, deleteZipFileWhenInvalidFileSize);
                }
                // The flag sends this success to the reports manager, not only to the log.
                SendReport("function=ZipLogs status=success", $"\"Successfully created zip file: '{zipFilePath}'\"", "ZipLogsSuccessful", true);
                return true;
            }
            catch (Exception e)
            {
                var failure = $"\"An error occurred during the zipping process at step ==> '{step}': {e.Message}\"";
                var operation = $"function=ZipLogs error={failure}";
                HandleOperationFailure(operation, "ZipAllLogs failure", failure, "FailureToZipLogs");
                return false;
            }
        }

        private static void CheckZipFileSize(string zipFilePath, FileStream zippedStream, bool deleteZipFileWhenInvalidFileSize)
        {
            // For example, 60,000,000 bytes exceeds the limit and is reported as "57.22 MB"
            // (60,000,000 / 1,048,576).
            long fileSize = zippedStream.Length;
            if (fileSize > MAX_ZIP_FILE_SIZE)
            {
                zippedStream.Close();
                if (deleteZipFileWhenInvalidFileSize)
                {
                    File.Delete(zipFilePath);
                }
                throw new Exception($"The file size exceeds the limit of 50 MB. Actual size: {fileSize / 1048576.0:N2} MB");
            }
            // Closes the stream on both paths, since the caller opened it only for this check.
            zippedStream.Close();
        }

        /// <summary>
        /// Copies with overwrite, so a leftover copy from an earlier run is replaced.
        /// </summary>
        private void CopyLogFile(string logFilePath, out string copiedFileName, out string copiedFilePath)
        {
            var folderPath = Path.GetDirectoryName(logFilePath);
            var fileName = Path.GetFileName(logFilePath);
            copiedFileName = "copied_" + fileName;
            copiedFilePath = Path.Combine(folderPath, copiedFileName);
            File.Copy(logFilePath, copiedFilePath, true);
        }

        /// <summary>
        /// A failed stop is reported here and returned, and the caller continues zipping anyway.
        /// </summary>
        private bool StopRemediationTimer()
        {
            string error = string.Empty;
            bool stopped = _remediationTimerManager.StopRemediationTimer(out error);
            if (!stopped)
            {
                var failure = "\"Failed to stop remediation timer.\"";
                var operation = $"function=StopRemediationTimer error={failure} Exception: {error}";
                HandleOperationFailure(operation, "Timer start failure", failure, "FailureToChangeLogSettings");
            }
            return stopped;
        }

        /// <summary>
        /// Runs on whatever thread the timer manager uses for its callback, and performs the full
        /// stop, zip, upload and completion sequence there.
        /// </summary>
        private void OnTimerTimeout()
        {
            StopTimerAndZipLogs();
        }

        private void UploadZipFile(string zipFile)
        {
            // The uploader gets a fresh token source that is not cancelled here.
            var cancellationTokenSource = new CancellationTokenSource();
            bool uploaded = false;
            _lastUploadedZipFile = zipFile;
            try
            {
                // Earlier failed zips are deleted before every attempt, so only the newest failure
                // is ever kept.
                DeleteAllFilesInFolder(_failedUploadsPath);
                uploaded = _remediationLogsUploadZipFactory.UploadZipByREST(zipFile, cancellationTokenSource);
            }
            catch (RemediationUploaderException e)
            {
                var error = $"\"Failed to upload zipped log files. Exception: {e.Message}\"";
                var operation = $"function=UploadZipByREST error={error}";
                HandleOperationFailure(operation, "Zip and upload failure", error, "FailureToUploadZipFile");
            }
            catch (Exception e)
            {
                var error = $"\"Failed to upload zipped log files. Exception: {e.Message}\"";
                var operation = $"function=UploadZipByREST error={error}";
                HandleOperationFailure(operation, "Zip and upload failure", error, "FailureToUploadZipFile");
            }
            finally
            {
                // Runs whether or not the upload threw, so the zip is always either deleted or
                // moved.
                HandleUploadResult(zipFile, uploaded);
            }
        }

        private void HandleUploadResult(string zipFile, bool uploaded)
        {
            // A successful upload deletes the local zip; otherwise the zip is kept in the
            // failed-uploads folder.
            if (uploaded)
            {
                DeleteObsoleteFile(zipFile);
                return;
            }
            MoveFailedUploadToRetainingFolder(zipFile);
        }

        private void MoveFailedUploadToRetainingFolder(string zipFile)
        {
            try
            {
                // Creates the folder when needed. Because UploadZipFile emptied it just before, a
                // file with the same name is present only if that deletion failed.
                if (!Directory.Exists(_failedUploadsPath))
                {
                    Directory.CreateDirectory(_failedUploadsPath);
                }
                File.Move(zipFile, Path.Combine(_failedUploadsPath, Path.GetFileName(zipFile)));
            }
            catch (Exception e)
            {
                var error = $"\"Failed to move failed upload file to retaining folder. Exception: {e.Message}\"";
                var operation = $"function=MovedFailedUploadToRetainingFolder error={error}";
                HandleOperationFailure(operation, "Move failed upload file failure", error, "FailureToUploadZipFile");
            }
        }

        /// <summary>
        /// Turns the added loggers off, stops the remediation timer, zips the log files and returns the zipped
        /// file name.
        /// </summary>
        /// 
        /// <returns>Returns the zipped file name if zip operation was successful; otherwise returns empyty string.</returns>
        private string StopTimerAndZip()
        {
            lock (_zippingLocker)
            {
                
                var newError = string.Empty;
                // The flag is set and cleared inside this lock, so it only turns away a reentrant
                // call on the same thread. A second thread waits for the lock and then runs the
                // sequence again, finding the logger list already empty.
                if (_zippingLogFiles)
                {
                    return string.Empty;
                }                

                _zippingLogFiles = true;

                // loglevel 'OFF' each logger first
                foreach (var logger in _loggers)
                {
                    // Each added logger is set to OFF both in the file and at runtime. A failure
                    // is reported, and the loop goes on to the next logger.
                    logger.LoggerLevel = OFF_LOG_LEVEL;
                    bool savedOK = SaveLoggerInLog4NetFile(logger);
                    bool isLevelApplied = ApplyLogLevelInRuntime(logger.LoggerLevel, logger.Name);
                    if (!(savedOK && isLevelApplied))
                    {
                        var error = $"\"failed to handle logger '{logger.Name}'  savedOK={savedOK}  appliedOK={isLevelApplied}\"";
                        var operation = $"function=StopTimerAndZip error={error}";
                        HandleOperationFailure(operation, "Timer stop failure", error, "FailureToUploadZipFile");
                    }
                }
                _loggers.Clear();
                
                // A failed timer stop is reported, but the logs are still zipped.
                if (!StopRemediationTimer())
                {
                    var error = $"\"Failed to stop remediation timer\"";
                    var operation = $"function=StopTimerAndZip error={error}";
                    HandleOperationFailure(operation, "Timer stop failure", error, "FailureToUploadZipFile");
                }

                string zippedFilePath = ZipAllLogs();                
                // This is logged only, with no report, even when ZipAllLogs returned an empty
                // path.
                SendReport("function=StopTimerAndZip status=Zipping successful", "Log files zipped successfully", "ZipLogsSuccessful");                
                _zippingLogFiles = false;
                return zippedFilePath;
            }
        }
        #endregion timer and zipping remediation methods

        #region IDisposable members

        /// <summary>
        /// The usual dispose pattern: managed parts are released only when disposing is true, and
        /// the flag makes repeated calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _loggers?.Clear();                    
                    // The uploader client is always created by the constructor, unlike the timer
                    // and zip uploader, which exist only after Init.
                    _remediationLogsUploaderConsumer.Dispose();  
                    _remediationTimerManager?.Dispose();
                    _remediationLogsUploadZipFactory?.Dispose();
                }
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Suppresses finalization, since all cleanup happens in Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable members

        #region events
        /// <summary>
        /// Handlers run synchronously on the calling thread, which is the timer thread when the
        /// timer expires. No subscribers is not an error.
        /// </summary>
        private void RaiseLogChangesCompleted(LogLevelRequest newRequest)
        {
            LogChangesCompleted?.Invoke(newRequest);
        }
        #endregion events
        /// <summary>
        /// Returns null before Init has stored a request.
        /// </summary>
        public string GetRequestId()
        {
            return _logLevelRequestToMonitor?.RequestId;
        }
        /// <summary>
        /// Changes the stored request in place, so the next ChangeLogLevel acts on the new loggers.
        /// Init must have run, or the stored request is null.
        /// </summary>
        public void SetLoggers(string loggers)
        {
            _logLevelRequestToMonitor.Loggers = loggers;
        }
        /// <summary>
        /// Changes the stored request in place. For example, setting "STOP" makes the next
        /// ChangeLogLevel take the stop, zip and upload path.
        /// </summary>
        public void SetLogLevel(string logLevel)
        {
            _logLevelRequestToMonitor.LogLevel = logLevel;
        }
        /// <summary>
        /// Closes the write stream so that all archive bytes are on disk, then reopens the file
        /// read-only for the size check; CheckZipFileSize closes the returned stream.
        /// </summary>
        private FileStream LoadNewStreamForZippedFile(FileStream fsOut, string zipFilePath)
        {
            if (fsOut != null)
            {
                fsOut.Close();
            }
            return new FileStream(zipFilePath, FileMode.Open, FileAccess.Read);
        }
    }
}
