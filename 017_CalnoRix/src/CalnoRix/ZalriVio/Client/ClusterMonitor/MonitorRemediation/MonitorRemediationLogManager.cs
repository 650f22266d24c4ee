/*
 * Builds a monitor-side remediation log manager from a log-level request and passes the
 * remediation interface calls through to the base class. Init runs under a lock and copies the
 * request's level, duration, loggers, ids and target computer name into base-class fields. It then
 * resolves the uploader URL and registers the request id mapping. It also reads the log4net file
 * and folder paths and creates a timer manager from the values gathered so far. The explicit
 * interface members and Dispose only forward to the matching base-class members.
 */
using System;
using System.IO;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.Interfaces;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public class MonitorRemediationLogManager : RemediationLogManagerBase, IRemediationLogManager, IDisposable
    {
        public MonitorRemediationLogManager(IRemediationLogManagerParameters parameters, IRemediationUploaderClient remediationUploaderClient, IRemediationZipFilesUploader remediationZipFilesUploader) :
          base(parameters, remediationUploaderClient, remediationZipFilesUploader)
        {
        }

        /// <summary>
        /// Returns true on every path, including failure. A failure is signalled only through
        /// ReportFailure in the catch block. The jwt argument is not read here.
        /// </summary>
        public bool Init(LogLevelRequest request, string jwt)
        {
            lock (_lockObject)
            {
                // After one successful Init, later calls return at once and ignore the new
                // request's values.
                if (_isInitialized)
                {
                    return true;
                }

                try
                {
                    // The flag is raised before the work starts, and the catch block lowers it
                    // again so that a later call can retry the whole setup.
                    _isInitialized = true;
                    _log = _parameters.Log;
                    _logLevel = request.LogLevel;

                    _logDuration = request.LogDuration;
                    _loggersString = request.Loggers;
                    _requestId = request.RequestId;
                    _monitorID = request.MonitorID;
                    _targetMonitorFullComputerName = request.TargetMonitorFullComputerName;

                    var service = ZalriVioSession.Current?.OrganizationContext?.OrgInfo?.ServicesUrl;
                    // The session's service map takes priority over the request. If the session,
                    // its chain or the key is missing, _remediationUploaderUrl falls back to the
                    // URL carried by the request.
                    if (service != null && service.TryGetValue("RemediationLogUploaderK8sService", out _remediationUploaderUrl))
                    {
                        _log?.Debug("function=Init retrieved RemediationLogUploaderK8sService from service discovery: " + _remediationUploaderUrl);
                    }
                    else
                    {
                        _log?.Error("function=Init failed to get RemediationLogUploaderK8sService from service discovery");
                        _remediationUploaderUrl = request.RemediationUploaderUrl;
                    }

                    RequestIdMapper.Register(_requestId, request.EncryptedRequestId);

                    // Log file & path
                    _path = Log4NetConfigurationManager.GetFullLog4NetFilePath();
                    _folder = Log4NetConfigurationManager.GetLog4NetFolderPath();

                    // Failed uploads are kept in a FailedUploads subfolder beside the log4net
                    // files.
                    _failedUploadsRetainingFolder = System.IO.Path.Combine(_folder, "FailedUploads");

                    // This is created last because it needs the request id, the resolved uploader
                    // URL and the log duration set above.
                    _remediationTimerManager = new RemediationTimerManager(_requestId, _remediationUploaderUrl, _logDuration, _log);
                }
                catch (Exception ex)
                {
                   _isInitialized = false; // rollback
                   string errorDetails = "\"Failed to initialize MonitorRemediationLogManager. Exception: " + ex.Message + "\"";
                   string logMessage = "function=Init error="+errorDetails;
                   // Errors are reported with the exception message wrapped in literal double
                   // quotes.
                   ReportFailure(logMessage, "Loglevel validation failure", errorDetails, "FailureToChangeLogSettings");
                }
            }

            return true;
        }

        bool IRemediationLogManager.ChangeLogLevel()
        {
          return base.ChangeLogLevel();
        }

        string IRemediationLogManager.GetRequestId()
        {
          return base.GetRequestId();
        }

        void IRemediationLogManager.SetLogLevel(string v)
        {
          base.SetLogLevel(v);
        }

        void IRemediationLogManager.SetLoggers(string v)
        {
          base.SetLoggers(v);
        }

        /// <summary>
        /// Handlers added or removed through the interface are attached to the base class's event,
        /// so both views share the same subscribers.
        /// </summary>
        event Action<LogLevelRequest> IRemediationLogManager.LogChangesCompleted
        {
            add
            {
              base.LogChangesCompleted += value;
            }
            remove
            {
              base.LogChangesCompleted -= value;
            }
        }

        void IDisposable.Dispose()
        {
          base.Dispose();
        }
    }
}
