/*
 * Wraps a WCF channel to the IBelmeZoService contract so callers use one object for login,
 * credential, settings, license, status, remediation and installation calls. The class both
 * derives from ClientBase<IBelmeZoService> and implements that same interface, and each method
 * hands its argument to Channel and returns the service's reply unchanged. ClientBase builds the
 * channel from the binding and address given to the constructor, so no setup call is needed before
 * the first operation. No method catches exceptions, so communication errors and service faults
 * reach the caller as thrown.
 */
using Common.Logging;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
	public class WcfDorveTiaClient : ClientBase<IBelmeZoService>, IBelmeZoService
	{
		private static readonly ILog _log = LogManager.GetLogger("WcfDorveTiaClient");

		/// <summary>
		/// The InstanceContext wraps the object that receives callbacks from the service; giving it
		/// to ClientBase makes this a duplex client, so calls the service makes back to the client
		/// land on that object.
		/// </summary>
		public WcfDorveTiaClient(InstanceContext CallBackInstance, Binding binding, EndpointAddress RemoteAddress)
			:
			base(CallBackInstance, binding, RemoteAddress)
		{
		}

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
		/// Shares LoginSettingsResponse with GetLoginSettings, so callers handle the reply to a
		/// write and to a read with the same type.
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
		/// Sends all the credential requests in a single round trip and returns whatever array the
		/// service produces; the count and order of the responses come from the service and are not
		/// checked here.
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
		/// Passes the settings object itself rather than a request wrapper, and returns the
		/// service's bool as is.
		/// </summary>
		public bool CacheMonitorSettings(MonitorCachedSettings cachedSettings)
		{
			return Channel.CacheMonitorSettings(cachedSettings);
		}

		/// <summary>
		/// Unlike the other operations, this returns no response object, so the caller gets no
		/// result to inspect.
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

		public SimulateLoginResponse SimulateLogIn(SimulateLoginRequest request)
		{
			return Channel.SimulateLogIn(request);
		}
	}
}
