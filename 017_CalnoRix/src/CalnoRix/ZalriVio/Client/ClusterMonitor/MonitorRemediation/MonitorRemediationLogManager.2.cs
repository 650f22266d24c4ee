/*
 * Sets up a log-level remediation request once per manager instance. Under a lock it copies the
 * request's level, duration, loggers and identifiers into fields, resolves the remediation
 * uploader URL, registers the request id mapping, locates the log4net file and folders, and
 * finally creates the timer manager from the resolved URL and duration. A repeated call after a
 * successful setup returns at once. A failed setup is reported through ReportFailure and leaves
 * the manager uninitialized, so Init can be called again.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using log4net;
using CalnoRix.ZalriVio.ModelExtensions;
using ZalriVio.Common.Enums;
using System.Timers;
using CalnoRix.ZalriVio.Client.Infra;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.Interfaces;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public class MonitorRemediationLogManager : RemediationLogManagerBase, IRemediationLogManager, IDisposable
    {
        public MonitorRemediationLogManager(IRemediationLogManagerParameters parameters, IRemediationUploaderClient remediationUploaderClient, IRemediationZipFilesUploader remediationZipFilesUploader)
            : base(parameters, remediationUploaderClient, remediationZipFilesUploader)
        {
        }

        /// <summary>
        /// Initializes the request
        /// </summary>
        public bool Init(LogLevelRequest request, string jwt)
        {
            // The lock makes checking and setting _isInitialized one step, so two concurrent calls
            // cannot both run the setup.
            lock (_lockObject)
            {
                try
                {
                    if (_isInitialized)
                    {
                        return true;
                    }

                    // Set before the setup steps; the catch block clears it again if any of them
                    // throws.
                    _isInitialized = true;
                    _log = _parameters.Log;

                    _logLevel = request.LogLevel;
                    _logDuration = request.LogDuration;
                    _loggersString = request.Loggers;
                    _requestId = request.RequestId;
                    _monitorID = request.MonitorID;
                    _targetMonitorFullComputerName = request.TargetMonitorFullComputerName;

                    var session = ZalriVioSession.Current;
                    // The null-conditional chain guards every level down to ServicesUrl, and
                    // TryGetValue writes the discovered URL straight into _remediationUploaderUrl.
                    if (session?.OrganizationContext?.OrgInfo?.ServicesUrl != null &&
                        session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("RemediationLogUploaderK8sService", out _remediationUploaderUrl))
                    {
                        _log?.Debug($"function=Init retrieved RemediationLogUploaderK8sService from service discovery: {_remediationUploaderUrl}");
                    }
                    else
                    {
                        _log?.Error($"function=Init failed to get RemediationLogUploaderK8sService from service discovery");
                        // When discovery has no entry, the URL carried by the request is used
                        // instead.
                        _remediationUploaderUrl = request.RemediationUploaderUrl;
                    }

                    RequestIdMapper.Register(_requestId, request.EncryptedRequestId);

                    _path = Log4NetConfigurationManager.GetFullLog4NetFilePath();
                    _folder = Log4NetConfigurationManager.GetLog4NetFolderPath();
                    // Only the path is built here; this method does not create the FailedUploads
                    // folder.
                    _failedUploadsRetainingFolder = Path.Combine(_folder, "FailedUploads");

                    // Created last because it needs the URL resolved above and the request's
                    // duration.
                    _remediationTimerManager = new RemediationTimerManager(_requestId, _remediationUploaderUrl, _logDuration, _log);
                }
                catch (Exception ex)
                {
                    // Clearing the flag lets a later Init call run the whole setup again instead
                    // of returning early.
                    _isInitialized = false;
                    var error = "\"Failed to initialize MonitorRemediationLogManager. Exception: " + ex.Message + "\"";
                    var logMessage = $"function=Init error={error}";
                    base.ReportFailure(logMessage, "Loglevel validation failure", error, "FailureToChangeLogSettings");
                }
            }
            return true;
        }
    }
}
