/*
 * Uploads a zip stream carried by an upload message to a remediation uploader over REST and
 * reports the outcome as a bool. UploadAgentDataAsync validates the message, reads a JWT from the
 * session provider, copies the stream into a uniquely named temp file, builds a remediation
 * request, then creates and session-registers an uploader client. The upload runs through Task.Run
 * under a token linked to the caller's token and bounded by a configured timeout. Failures inside
 * the try are logged and turned into false rather than rethrown, and the finally step removes the
 * temp file and disposes the linked token source.
 */
#pragma warning disable 109
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;

using FolderTreeSync;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Services;
using CalnoRix.UMHelp.Net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public partial class AgentDataZipUploadService : IAgentDataZipUploadService
    {
        /// <summary>
        /// Static, so every instance shares one logger; the same logger is also handed to the
        /// uploader client and the uploader.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger("AgentDataZipUploadService");

        public AgentDataZipUploadService()
        {
        }

        /// <summary>
        /// Returns true only when the uploader reports success. It returns false for an invalid
        /// message, a missing JWT, cancellation or timeout, or any exception in the try, and throws
        /// only when message is null.
        /// </summary>
        public async Task<bool> UploadAgentDataAsync(
            UploadAgentDataMessage message,
            CancellationToken cancellationToken)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (!ValidateMessage(message)) return false;

            // The same provider supplies the JWT here and later registers the uploader client, so
            // both use one session.
            IZalriVioSessionProvider sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
            string jwt = GetJwtFromSession(sessionProvider);
            if (string.IsNullOrWhiteSpace(jwt)) return false;

            string tempFilePath = null;
            // Created before the try so the finally can dispose it. The timeout starts counting
            // here, so time spent copying the temp file shortens what remains for the upload.
            CancellationTokenSource linkedCts = CreateLinkedTokenSource(cancellationToken);

            try
            {
                tempFilePath = CreateTempZipFile(message.FileStream, message.RequestId);

                LogLevelRequest request = BuildRequest(message);

                // The await sits inside the using, so the client is disposed only after the upload
                // task has finished.
                using (RemediationUploaderClient uploaderClient = CreateUploaderClient(sessionProvider))
                {
                    ZipFileUploader uploader = CreateUploader(uploaderClient, request, jwt, message);

                    // The token given to Task.Run only keeps the delegate from starting if it is
                    // already cancelled; the uploader receives the whole linked source so it can
                    // observe cancellation itself.
                    bool isUploaded = await Task.Run(() =>
                        uploader.UploadZipByREST(tempFilePath, linkedCts), linkedCts.Token);

                    return isUploaded;
                }
            }
            catch (OperationCanceledException)
            {
                _logger?.Error($"function=UploadAgentDataAsync requestId={message.RequestId} error=OperationCanceled");
                return false;
            }
            catch (Exception ex)
            {
                _logger?.Error($"function=UploadAgentDataAsync requestId={message.RequestId} error=\"{ex.Message}\"");
                return false;
            }
            finally
            {
                // A null path means no temp file was returned, so there is nothing to delete.
                if (!string.IsNullOrEmpty(tempFilePath))
                {
                    TryDeleteTempFile(tempFilePath);
                }

                // Disposing also releases the timer set up by CancelAfter.
                linkedCts.Dispose();
            }
        }

        /// <summary>
        /// Keeps only letters, digits, '-' and '_', then cuts the result to 64 characters. For
        /// example, "a/b c.1" becomes "abc1". It returns null when the input is blank or nothing
        /// survives the filter.
        /// </summary>
        private static string SanitizeRequestIdForFileName(string requestId)
        {
            if (string.IsNullOrWhiteSpace(requestId)) return null;

            StringBuilder sb = new StringBuilder(requestId.Length);
            foreach (char ch in requestId)
            {
                if (char.IsLetterOrDigit(ch) || ch == '-' || ch == '_')
                    sb.Append(ch);
            }

            string sanitized = sb.ToString();

            if (sanitized.Length > 64)
            {
                sanitized = sanitized.Substring(0, 64);
            }

            return string.IsNullOrEmpty(sanitized) ? null : sanitized;
        }

        /// <summary>
        /// A seekable stream is rewound first, so the whole zip is written; a non-seekable stream
        /// is copied from its current position. With requestId "req-1" the name is
        /// "Remediation_req-1_" followed by 32 hex digits and ".zip".
        /// </summary>
        private string CreateTempZipFile(Stream sourceStream, string requestId)
        {
            if (sourceStream.CanSeek)
            {
                sourceStream.Seek(0, SeekOrigin.Begin);
            }

            string safeRequestId = SanitizeRequestIdForFileName(requestId);
            string uniquePart = Guid.NewGuid().ToString("N");

            string fileName = safeRequestId != null
                ? $"Remediation_{safeRequestId}_{uniquePart}.zip"
                : $"Remediation_{uniquePart}.zip";

            string tempFolderPath = Path.GetFullPath(Path.GetTempPath());
            // The trailing separator keeps the prefix check below from accepting a sibling folder,
            // e.g. "/tmpx/..." starting with "/tmp".
            if (!tempFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                tempFolderPath += Path.DirectorySeparatorChar;
            }

            string resolvedPath = Path.GetFullPath(Path.Combine(tempFolderPath, fileName));

            // The path is resolved first and then required to stay inside the temp folder;
            // otherwise the method throws.
            if (!resolvedPath.StartsWith(tempFolderPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Unsafe temp file path.");
            }

            // CreateNew throws instead of overwriting if the name already exists, and
            // FileShare.None blocks other access while writing.
            using (FileStream fileStream = new FileStream(resolvedPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                sourceStream.CopyTo(fileStream);
            }

            return resolvedPath;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, logging only that one; OrgId is not
        /// checked.
        /// </summary>
        private bool ValidateMessage(UploadAgentDataMessage message)
        {
            if (message.FileStream == null)
            {
                _logger?.Error("function=UploadAgentDataAsync error=FileStream is null");
                return false;
            }

            if (string.IsNullOrWhiteSpace(message.RemediationUploaderUrl))
            {
                _logger?.Error("function=UploadAgentDataAsync error=RemediationUploaderUrl is empty");
                return false;
            }

            if (string.IsNullOrWhiteSpace(message.RequestId))
            {
                _logger?.Error("function=UploadAgentDataAsync error=RequestId is empty");
                return false;
            }

            if (string.IsNullOrWhiteSpace(message.EncryptedRequestId))
            {
                _logger?.Error("function=UploadAgentDataAsync error=EncryptedRequestId is empty");
                return false;
            }

            return true;
        }

        private string GetJwtFromSession(IZalriVioSessionProvider sessionProvider)
        {
            // The null-conditional chain turns a missing provider or session into null, which is
            // then logged as a missing JWT.
            string jwt = sessionProvider?.CurrentSession?.Jwt;

            if (string.IsNullOrWhiteSpace(jwt))
            {
                _logger?.Error("function=UploadAgentDataAsync error=Missing JWT in current session");
                return null;
            }

            return jwt;
        }

        private CancellationTokenSource CreateLinkedTokenSource(CancellationToken cancellationToken)
        {
            CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            linkedCts.CancelAfter(TimeSpan.FromSeconds(RemediationZipFilesUploaderConfig.TIMEOUT_IN_SECONDS));

            return linkedCts;
        }

        private LogLevelRequest BuildRequest(UploadAgentDataMessage message)
        {
            // The request type is always Remediation, whatever the message holds.
            return new LogLevelRequest
            {
                RequestId = message.RequestId,
                EncryptedRequestId = message.EncryptedRequestId,
                RemediationUploaderUrl = message.RemediationUploaderUrl,
                MonitorRequestType = MonitorRequestType.Remediation
            };
        }

        private RemediationUploaderClient CreateUploaderClient(IZalriVioSessionProvider sessionProvider)
        {
            // Each call builds a new client under a fixed service name. It is added as a consumer
            // of the session provider and initialised with the current session, which is null if
            // the provider is null.
            RemediationUploaderClient uploaderClient = new RemediationUploaderClient(
                "AgentRemediationLogUploaderK8sService",
                WebServicesController.Controller,
                _logger);

            sessionProvider?.AddServicesConsumer(uploaderClient);
            uploaderClient.OnSessionInitialized(sessionProvider?.CurrentSession);

            return uploaderClient;
        }

        private ZipFileUploader CreateUploader(
            RemediationUploaderClient uploaderClient,
            LogLevelRequest request,
            string jwt,
            UploadAgentDataMessage message)
        {
            ZipFileUploader uploader =
                new ZipFileUploader(uploaderClient, _logger);

            // ReportsManager, Region and the second Initialize argument are all passed as null.
            RemediationZipFileUploadParameters parameters = new RemediationZipFileUploadParameters
            {
                Request = request,
                OrganizationId = message.OrgId,
                JwtToken = jwt,
                ReportsManager = null,
                Region = null
            };

            uploader.Initialize(parameters, null);

            return uploader;
        }

        /// <summary>
        /// Errors are logged as warnings and swallowed, so cleanup in the finally block cannot
        /// replace the method's return value with an exception.
        /// </summary>
        private void TryDeleteTempFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                _logger?.Warn($"function=TryDeleteTempFile path={filePath} warn=\"{ex.Message}\"");
            }
        }
    }
}
#pragma warning restore 109
