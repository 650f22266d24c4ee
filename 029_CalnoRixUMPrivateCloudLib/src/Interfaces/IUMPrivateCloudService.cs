/*
 * Declares the WCF service contract for a private-cloud user-management service, covering
 * application login and logoff, EULA acceptance, check-in, licensing and version queries,
 * organization and user updates, trial-period starts and token retrieval. Each operation takes a
 * single request object. All but one return a response object. The contract requires sessions, so
 * calls made over one client channel share a server session.
 */
using System.ServiceModel;
using CalnoRix.UMPrivateCloud.Lib.Data;
using UserManagement.DataContracts;

namespace CalnoRix.UMPrivateCloud.Lib.Interfaces
{
    /// <summary>
    /// SessionMode.Required means the service host will not open on a binding that cannot carry
    /// sessions, such as plain basicHttpBinding.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IUMPrivateCloudService
    {
        #region application Services

        [OperationContract] PrivatePublishReportResponse PublishReport          (PrivatePublishReportRequest request);
        [OperationContract] PrivateApplicationLoginResponse ApplicationLogin    (PrivateApplicationLoginRequest request);
        [OperationContract] PrivateAcceptEULAResponse AcceptEULA                (PrivateAcceptEULARequest request);
        [OperationContract] PrivateApplicationLogOffResponse ApplicationLogOff  (PrivateApplicationLogOffRequest request);
        [OperationContract] PrivateCheckInUserResponse CheckInUser              (PrivateCheckInUserRequest request);
        /// <summary>
        /// One-way means the client call returns once the message is sent. No response comes back,
        /// and server-side exceptions are not returned to the caller.
        /// </summary>
        [OperationContract(IsOneWay = true)] void SendDirectEMail               (PrivateExpertActionAddedRequest request);

        /// <summary>
        /// Only the two reliable check-in operations declare typed faults. Clients can catch
        /// FaultException of either data type to tell a SQL deadlock apart from other SQL errors.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SQlExceptionData))]
        [FaultContract(typeof(UMSqlExecutionDeadlockExceptionData))]
        PrivateReliableCheckInUserResponse ReliableCheckInUser      (PrivateReliableCheckInUserRequest checkInUserRequest);

        /// <summary>
        /// Uses the same request and response types as ReliableCheckInUser, so the data on the wire
        /// is identical and only the operation action differs.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SQlExceptionData))]
        [FaultContract(typeof(UMSqlExecutionDeadlockExceptionData))]
        PrivateReliableCheckInUserResponse ReliableCheckInMonitorUser(PrivateReliableCheckInUserRequest checkInUserRequest);

        [OperationContract] PrivateGetWelteTiaResponse GetWelteTia(
            PrivateGetWelteTiaRequest request);

        [OperationContract] PrivateCheckForNewVersionResponse CheckForNewVersion(
            PrivateCheckForNewVersionRequest request);

        [OperationContract] PrivateQueryLicenseResponse QueryLicense    (PrivateQueryLicenseRequest request);
        [OperationContract] PrivateSimulateLoginResponse SimulateLogin  (PrivateSimulateLoginRequest request);

        [OperationContract] PrivateServiceUserLoginResponse ServiceUserLogin    (PrivateServiceUserLoginRequest request);
        [OperationContract] PrivateGetOrgMembersResponse GetOrgMembers          (PrivateGetOrgMembersRequest request);
        /// <summary>
        /// Returns the same response type as SimulateLogin but takes its own request type.
        /// </summary>
        [OperationContract] PrivateSimulateLoginResponse SimulateLoginMonitor   (PrivateSimulateLoginMonitorRequest request);
        [OperationContract] PrivateDisableNotificationsResponse DisableNotifications(PrivateDisableNotificationsRequest request);
        [OperationContract] PrivateUpdateUserDetailsResponse UpdateUserDetails (PrivateUpdateUserDetailsRequest request);
        [OperationContract] PrivateInviteColleaguesResponse InviteColleagues (PrivateInviteColleaguesRequest request);
        [OperationContract] PrivateSetOrgConfigResponse SetOrganizationConfiguration(PrivateSetOrgConfigRequest request);
        [OperationContract] PrivateStartAATrialPeriodResponse StartAATrialPeriod(PrivateStartAATrialPeriodRequest request);
        [OperationContract] PrivateGetJWTTokenResponse GetJWTToken(PrivateGetJWTTokenRequest request);
        [OperationContract] PrivateStartSolveTrialPeriodResponse StartSolveTrialPeriod(PrivateStartSolveTrialPeriodRequest request);
        [OperationContract] PrivateStartClientMetricsTrialPeriodResponse StartClientMetricsTrialPeriod(PrivateStartClientMetricsTrialPeriodRequest request);

        #endregion
    }
}
