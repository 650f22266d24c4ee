using System;
using System.Net.Http;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// Uploads one zip file to the remediation uploader service; the service's address comes with
    /// the session.
    /// </summary>
    public interface IRemediationUploaderClient : ICloudServicesConsumer, IDisposable
    {
        Task<HttpResponseMessage> InvokeUploadService(IInvokeUploadServiceParameters parameters);
    }
}
