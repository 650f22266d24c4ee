/*
 * Declares a session-based WCF duplex service for monitoring and administration, with request and
 * response message types for login, licensing, version and status checks, credential resolution,
 * private configuration, SMTP testing, report scheduling, machine and activity status, remediation
 * and assigned sources. Several operations carry SensitiveMethod, among them the credential,
 * login-settings and private configuration calls. IBelmeZoClient is its callback contract, so the
 * service can call back over the client's channel. Two enums sit beside the contract: a client
 * state and a method outcome.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    /// <summary>
    /// Three monitor client states; Ready is the default value 0 because it is declared first.
    /// </summary>
    public enum eMonitorClientState
    { Ready, Warning, Error };



    /// <summary>
    /// SessionMode.Required makes WCF reject bindings that cannot keep a session, and
    /// CallbackContract lets the service invoke IBelmeZoClient operations on the caller's channel.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IBelmeZoClient))]
    public interface IBelmeZoService
    {
        #region temporary methods

        [OperationContract]
        LoginInfoResponse GetLoginInfo(GetLoginInfoRequest request);



        #endregion

        #region Login

        /// <summary>
        /// SensitiveMethod marks this call like the settings and credential calls below, while
        /// ValidateMonitorCreds just after it carries no such mark.
        /// </summary>
        [OperationContract]
        [SensitiveMethod]
        ValidatePrimaryDomainIdentityResponse ValidatePrimaryDomainIdentity(ValidatePrimaryDomainIdentityRequest request);

        [OperationContract]
        ValidateMonitorCredsResponse ValidateMonitorCreds(ValidateMonitorCredsRequest request);
        [OperationContract]
        [SensitiveMethod]
        LoginSettingsResponse GetLoginSettings(GetLoginSettingsRequest request);

        [OperationContract]
        [SensitiveMethod]
        LoginSettingsResponse SetLoginSettings(SetLoginSettingsRequest request);

        #endregion

        #region Monitor


        [OperationContract]
        LicenseInfoResponse GetLicenseInfo(LicenseInfoRequest request);

        /// <summary>
        /// Returns the shared MonitorBaseResponse rather than a dedicated type, as CheckStatus
        /// does.
        /// </summary>
        [OperationContract]
        MonitorBaseResponse CleanErrors(CleanErrorsRequest request);

        [OperationContract]
        GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request);

        [OperationContract]
        MonitorBaseResponse CheckStatus(MonitorBaseRequest request);
        #endregion

        #region Credentials

        /// <summary>
        /// Resolve console user account from shared credentials.
        /// </summary>
        /// <param name="request">The request containing multiple credentials sharing parameters.</param>
        /// <returns>Response with oncole reolved user cerdentials.</returns>
        [OperationContract]
        [SensitiveMethod]
        GetSharedCredentialsResponse GetSharedCredentials(GetSharedCredentialsRequest request);

        /// <summary>
        /// Resolve console user account and username credentials for
        /// client console running in System context (session 0).
        /// </summary>
        /// <remarks>The console running on the machine even when the machine
        /// is locked and nobody is logged in. This call returns all logon credentials,
        /// determine whether credential resolving is required.</remarks>
        /// <param name="request">The request containing credential parameters.</param>
        /// <returns>Response with console user credentials.</returns>
        [OperationContract]
        [SensitiveMethod]
        GetCredentialsForConsoleResponse GetCredentialsForConsole(GetCredentialsForConsoleRequest request);

        /// <summary>
        /// Unlike the surrounding credential calls, SimulateLogIn has no SensitiveMethod mark.
        /// </summary>
        [OperationContract]
        SimulateLoginResponse SimulateLogIn(SimulateLoginRequest request);

        [OperationContract]
        [SensitiveMethod]
        GetSharedCredentialsResponse GetMonitorSharedCredentials(GetSharedCredentialsRequest request);

        /// <summary>
        /// Batch form of the shared-credentials call: takes an array of requests and returns an
        /// array of responses.
        /// </summary>
        [OperationContract]
        [SensitiveMethod]
        GetSharedCredentialsResponse[] GetMultipleMonitorCredentials(GetSharedCredentialsRequest[] request);

        #endregion


        [OperationContract]
        [SensitiveMethod]
        PrivateConfigurationSettingsResponse GetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request);

        /// <summary>
        /// Uses the same request type as the getter and also returns a
        /// PrivateConfigurationSettingsResponse.
        /// </summary>
        [OperationContract]
        [SensitiveMethod]
        PrivateConfigurationSettingsResponse SetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request);

        #region Settings

        [OperationContract]
        TestSMTPServerResponse TestSMTPServer(TestSMTPServerRequest request);

        #endregion

        #region Reports


        [OperationContract]
        ValidateScheduleExportParamsResponse ValidateScheduleExportParams(ValidateScheduleExportParamsRequest request);
        #endregion

        #region Machines

        [OperationContract]
        ComputerStatusResponse GetComputerStatus(ComputerStatusRequest request);
        #endregion

        #region Activity

        [OperationContract]
        ActivityInfoResponse GetActivityInfo(ActivityInfoRequest request);

        [OperationContract]
        MonitorStatusRowResponse GetMonitorStatusRow(MonitorStatusRowRequest request);

        #endregion

        [OperationContract]
        ResolveCredentialsResponse ResolveCredentials(ResolveCredentialsRequest request);

        /// <summary>
        /// IsOneWay = false is the WCF default; the caller waits for the bool result.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        bool CacheMonitorSettings(MonitorCachedSettings cachedSettings);

        /// <summary>
        /// One-way: the caller gets no reply and no fault for this request, so failures inside it
        /// do not reach the caller.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void FinalizeInstallation(CompateInstallRequest request);

        [OperationContract]
        GetLastUploadTimeResponse GetLastUploadTime(GetLastUploadTimeRequest request);

        [OperationContract]
        AutoRemediationResponse AutoRemediate(AutoRemediationRequest request);
        #region Sources Tree

        [OperationContract]
        AssignedSourcesResponse GetAssignedSources(AssignedSourcesRequest request);

        [OperationContract]
        OutboundDisconnectedSourcesResponse GetOutboundDisconnectedSources(OutboundDisconnectedSourcesRequest request);

        #endregion
    }

    /// <summary>
    /// Three outcomes: success, failure because no client was present, and failure for an unknown
    /// reason; Successful is the default value.
    /// </summary>
    public enum MethodResponseOptions
    {
        Successful,
        FailedDueToLackOfClient,
        FailedDueToUnKnownReason
    }
}
