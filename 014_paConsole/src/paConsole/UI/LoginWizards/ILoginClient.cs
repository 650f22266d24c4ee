/*
 * Login service client contract: Init sets the login URL and an optional proxy, then asynchronous
 * calls start the login, handle a certificate, create start parameters, fetch an InfraGuid from an
 * organization id, cancel, and report events.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;


namespace paConsole.UI.LoginWizards
{
    public interface ILoginClient
    {
        /// <summary>
        /// Each request call takes a timeout and a cancellation token; CancelLogin and ReportEvent
        /// take neither.
        /// </summary>
        Task<BaseApplicationLoginResponse> StartLogin(ApplicationLoginRequest applicationLoginRequest,
            int timeout, CancellationToken cancellationToken);

        Task<BaseApplicationLoginResponse> HandleCertificate(AdvancedAuthenticationResponse advancedAuthenticationRequest,
            int timeout, CancellationToken cancellationToken);

        Task<CreateLoginParametersResponse> CreateStartLoginParams(CreateLoginParamsRequest createLoginParamsRequest,
            int timeout,
            CancellationToken cancellationToken);
        
        Task<InfraGuidResponse> GetInfraGuidFromOrgId(InfraGuidFromOrgIdRequest infraGuidFromOrgIdRequest, int timeout, CancellationToken cancellationToken);
        void Init(string loginUrl, IWebProxy webProxy = null);
        Task CancelLogin(CancelLoginRequest request);
        Task ReportEvent(ReportEventRequest request);
    }
}
