/*
 * Provides a WCF client proxy for the IBelmeZoService contract. Each contract method forwards its
 * request unchanged to the ClientBase channel and returns the service's response, with no logic,
 * retry or caching of its own. The constructor passes a callback InstanceContext, a binding and a
 * remote address straight to ClientBase. As with any ClientBase proxy, a communication failure
 * during a call surfaces as an exception. It can also leave the client faulted, after which the
 * client must be aborted and replaced rather than reused.
 */
namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    using Common.Logging;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class WcfDorveTiaClient : ClientBase<IBelmeZoService>, IBelmeZoService
    {
        /// <summary>
        /// The field is static, so every client instance shares this one logger.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(nameof(WcfDorveTiaClient));

        /// <summary>
        /// The InstanceContext hosts the callback object through which the service can call back to
        /// this side.
        /// </summary>
        public WcfDorveTiaClient(InstanceContext CallBackInstance, Binding binding, EndpointAddress RemoteAddress) : base(CallBackInstance, binding, RemoteAddress) { }

        /// <summary>
        /// If the proxy was not opened explicitly, the first call through Channel opens it, so that
        /// call also pays the connection cost.
        /// </summary>
        public LoginInfoResponse GetLoginInfo(GetLoginInfoRequest request)
        {
            return Channel.GetLoginInfo(request);
        }

        public ValidatePrimaryDomainIdentityResponse ValidatePrimaryDomainIdentity(ValidatePrimaryDomainIdentityRequest request)
        {
            return Channel.ValidatePrimaryDomainIdentity(request);
        }

        public ValidateMonitorCredsResponse ValidateMonitorCreds(ValidateMonitorCredsRequest request)
        {
            return Channel.ValidateMonitorCreds(request);
        }

        public LoginSettingsResponse GetLoginSettings(GetLoginSettingsRequest request)
        {
            return Channel.GetLoginSettings(request);
        }

        /// <summary>
        /// A set request returns the same LoginSettingsResponse type as GetLoginSettings.
        /// </summary>
        public LoginSettingsResponse SetLoginSettings(SetLoginSettingsRequest request)
        {
            return Channel.SetLoginSettings(request);
        }

        public LicenseInfoResponse GetLicenseInfo(LicenseInfoRequest request)
        {
            return Channel.GetLicenseInfo(request);
        }

        /// <summary>
        /// This is the batch form: an array of credential requests goes in and an array of
        /// responses comes back in one round trip.
        /// </summary>
        public GetSharedCredentialsResponse[] GetMultipleMonitorCredentials(GetSharedCredentialsRequest[] request)
        {
            return Channel.GetMultipleMonitorCredentials(request);
        }

        public PrivateConfigurationSettingsResponse GetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request)
        {
            return Channel.GetPrivateConfigurationSettings(request);
        }

        public PrivateConfigurationSettingsResponse SetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request)
        {
            return Channel.SetPrivateConfigurationSettings(request);
        }

        public ResolveCredentialsResponse ResolveCredentials(ResolveCredentialsRequest request)
        {
            return Channel.ResolveCredentials(request);
        }

        public ComputerStatusResponse GetComputerStatus(ComputerStatusRequest request)
        {
            return Channel.GetComputerStatus(request);
        }

        public ActivityInfoResponse GetActivityInfo(ActivityInfoRequest request)
        {
            return Channel.GetActivityInfo(request);
        }

        public MonitorBaseResponse CleanErrors(CleanErrorsRequest request)
        {
            return Channel.CleanErrors(request);
        }

        public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request)
        {
            return Channel.GetVersionInfo(request);
        }

        public MonitorBaseResponse CheckStatus(MonitorBaseRequest request)
        {
            return Channel.CheckStatus(request);
        }

        public ValidateScheduleExportParamsResponse ValidateScheduleExportParams(ValidateScheduleExportParamsRequest request)
        {
            return Channel.ValidateScheduleExportParams(request);
        }

        public TestSMTPServerResponse TestSMTPServer(TestSMTPServerRequest request)
        {
            return Channel.TestSMTPServer(request);
        }

        /// <summary>
        /// GetSharedCredentials and GetMonitorSharedCredentials take the same request type but are
        /// separate service operations, so the service decides how they differ.
        /// </summary>
        public GetSharedCredentialsResponse GetSharedCredentials(GetSharedCredentialsRequest request)
        {
            return Channel.GetSharedCredentials(request);
        }

        public GetCredentialsForConsoleResponse GetCredentialsForConsole(GetCredentialsForConsoleRequest request)
        {
            return Channel.GetCredentialsForConsole(request);
        }

        public MonitorStatusRowResponse GetMonitorStatusRow(MonitorStatusRowRequest request)
        {
            return Channel.GetMonitorStatusRow(request);
        }

        public GetSharedCredentialsResponse GetMonitorSharedCredentials(GetSharedCredentialsRequest request)
        {
            return Channel.GetMonitorSharedCredentials(request);
        }

        /// <summary>
        /// The service's bool is returned verbatim, and the service decides what false means.
        /// </summary>
        public bool CacheMonitorSettings(MonitorCachedSettings cachedSettings)
        {
            return Channel.CacheMonitorSettings(cachedSettings);
        }

        /// <summary>
        /// There is no result to inspect, because completion is not reported back through a return
        /// value.
        /// </summary>
        public void FinalizeInstallation(CompateInstallRequest r)
        {
            Channel.FinalizeInstallation(r);
        }

        public GetLastUploadTimeResponse GetLastUploadTime(GetLastUploadTimeRequest request)
        {
            return Channel.GetLastUploadTime(request);
        }

        public AutoRemediationResponse AutoRemediate(AutoRemediationRequest request)
        {
            return Channel.AutoRemediate(request);
        }

        public AssignedSourcesResponse GetAssignedSources(AssignedSourcesRequest request)
        {
            return Channel.GetAssignedSources(request);
        }

        public OutboundDisconnectedSourcesResponse GetOutboundDisconnectedSources(OutboundDisconnectedSourcesRequest request)
        {
            return Channel.GetOutboundDisconnectedSources(request);
        }

        /// <summary>
        /// This is forwarded like the others, and no local state on this proxy changes.
        /// </summary>
        public SimulateLoginResponse SimulateLogIn(SimulateLoginRequest request)
        {
            return Channel.SimulateLogIn(request);
        }
    }
}
