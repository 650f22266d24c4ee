/*
 * Uploads an agent data payload for a remediation request and reports the outcome as a bool. The
 * message is null-checked and validated, then a JWT is read from the session provider resolved
 * through ServiceDirector; a failed validation or blank token returns false before any file is
 * written. The stream is then written to a temporary file, the upload URI is built from the
 * request id and properties, and UploadFile runs through Task.Run. Exceptions are logged with the
 * request id and become false, and the temporary file is removed on every exit once it exists.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.DataContracts.Common;
using CalnoRix.ZalriVio.Manager.Context;
using CalnoRix.ZalriVio.Master.DiagnosticsData;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.TelemetryReportHelper;
using CalnoRix.ZalriVio.TelemetryReportHelper.ReportClients;
using CalnoRix.Services;
using Calnorix.ZalriVio.Master.Client;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ZalriVio.Auditing.Sinks;
using ZalriVio.Interop.ProtectedAPI;
using ZalriVio.Interop.ProtectedAPI.ExtendedSynchronization;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.OPCUA;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Remediations;
using CalnoRix.ZalriVio.Client.Infra;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.RBAC;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.OpcUa;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public partial class AgentDataZipUploadService : IAgentDataZipUploadService
    {
        public async Task<bool> UploadAgentDataAsync(RemediationUploaderData message)
        {
            // Only a null message throws; every later failure returns false instead.
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (!Validate(message))
            {
                return false;
            }

            var session = CalnoRix.Services.ServiceDirector.GetService<IZalriVioSessionProvider>();
            string jwt = GetJwt(session);
            if (string.IsNullOrWhiteSpace(jwt))
            {
                return false;
            }

            string tempFilePath = null;
            CancellationTokenSource cts = null;

            try
            {
                // If this write throws, tempFilePath stays null and the finally block skips
                // cleanup.
                tempFilePath = WriteInMemoryToTempFile(message.FileStream, message.RequestId);

                var uri = GetRemediationLogUploaderK8sServiceUri(message.RequestId, message.Properties);
                // UploadFile is run through Task.Run and awaited; its bool result becomes the
                // method's result unchanged.
                bool uploadSucceeded = await Task.Run(() =>
                {
                    return UploadFile(jwt, uri, message);
                });

                return uploadSucceeded;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged as its own case, without an exception message.
                _logger?.Error($"function=UploadAgentDataAsync requestId={message.RequestId} error=OperationCanceled");
                return false;
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                // Logs only the exception message; the stack trace is not recorded here.
                _logger?.Error($"function=UploadAgentDataAsync requestId={message.RequestId} error=\"{e.Message}\"");
                return false;
            }
            finally
            {
                if (!string.IsNullOrEmpty(tempFilePath))
                {
                    CleanupTempFile(tempFilePath);
                }
                if (cts != null)
                {
                    cts.Dispose();
                }
            }
        }
    }
}
