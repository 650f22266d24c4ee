using System.IO;
using System.Threading;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// One file upload: where to, the file, the request it answers and the caller's token and
    /// organisation.
    /// </summary>
    public interface IInvokeUploadServiceParameters
    {
        string RequestId { get; }

        string EncryptedRequestId { get; }

        MonitorRequestType MonitorRequestType { get; }

        string UploadUrl { get; }

        Stream FileStream { get; }

        string FilePath { get; }

        string JwtToken { get; }

        string OrganizationId { get; }

        CancellationToken CancellationToken { get; }
    }
}
