/*
 * Init with service URLs and an optional proxy prepares it, IsInitialized reports that, and the
 * other calls return login responses for web, certificate and organization-change parameters.
 */
using System.Net;
using System.Threading.Tasks;
using ZalriVio.WCFConnector.Engines;

namespace paConsole.UI.LoginWizards
{
    public interface ILoginDataProvider
    {
        Task<BaseApplicationLoginResponse> GetLoginResponse(WebLoginParameters parameters);
        /// <summary>
        /// Unlike ILoginClient, cancel and event reporting here return void, so callers have
        /// nothing to await.
        /// </summary>
        void CancelLogin();
        void ReportEvent(System.Collections.Generic.Dictionary<string, string> events, string token = null);
        Task<BaseApplicationLoginResponse> HandleCertificate(CertificateParameters parameters);
        Task<BaseApplicationLoginResponse> ChangeOrganization(ChangeOrganizationParameters webLoginParameters);
        bool IsInitialized { get; }
        void Init(ZalriVio.WCFConnector.Engines.ServicesUrls loginUrls, IWebProxy webProxy = null);
    }
}
