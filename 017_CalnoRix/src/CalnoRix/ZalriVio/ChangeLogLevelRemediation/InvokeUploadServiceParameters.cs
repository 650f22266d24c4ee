using System.IO;
using System.Threading;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// The values of one file upload, given by the request or one by one.
    /// </summary>
    public class InvokeUploadServiceParameters : IInvokeUploadServiceParameters
    {
        public InvokeUploadServiceParameters(LogLevelRequest request, string uploadUrl, Stream fileStream, string filePath,
            string jwtToken, string organizationId, CancellationToken cancellationToken)
            : this(request?.RequestId, request?.EncryptedRequestId, uploadUrl, fileStream, filePath, jwtToken, organizationId, cancellationToken)
        {
            MonitorRequestType = request?.MonitorRequestType ?? MonitorRequestType.Unknown;
        }

        public InvokeUploadServiceParameters(string requestId, string encryptedRequestId, string uploadUrl, Stream fileStream,
            string filePath, string jwtToken, string organizationId, CancellationToken cancellationToken)
        {
            RequestId = requestId;
            EncryptedRequestId = encryptedRequestId;
            UploadUrl = uploadUrl;
            FileStream = fileStream;
            FilePath = filePath;
            JwtToken = jwtToken;
            OrganizationId = organizationId;
            CancellationToken = cancellationToken;
        }

        public string RequestId { get; }

        public string EncryptedRequestId { get; }

        public MonitorRequestType MonitorRequestType { get; }

        public string UploadUrl { get; }

        public Stream FileStream { get; }

        public string FilePath { get; }

        public string JwtToken { get; }

        public string OrganizationId { get; }

        public CancellationToken CancellationToken { get; }
    }
}
