/*
 * Defines the WCF wire contract for a user-management service as a single interface. Each method
 * maps one request data contract to one response and is reached by a fixed action URI rather than
 * one WCF would derive from its name. An implementing service receives each incoming SOAP message
 * according to its Action header and answers with the declared ReplyAction. Every operation can
 * also return the shared ErrorParameters type as a typed fault. Clients bind to these exact
 * strings, parameter names and types, so any edit here changes the protocol that both sides must
 * agree on.
 */
using System.ServiceModel;
using LibUserManagement.DataContracts.License;
using LibUserManagement.DataContracts.Login;
using LibUserManagement.DataContracts.Organization;
using LibUserManagement.DataContracts.ServiceUser;
using LibUserManagement.DataContracts.User;
using log4net;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;
using UserManagement.Exceptions;

namespace UserManagement
{
    /// <summary>
    /// No Namespace or Name is set here, so generated metadata uses WCF's defaults for the
    /// contract. Message routing depends only on the explicit action strings on each operation.
    /// </summary>
    [ServiceContract]
    public interface IUserManagementService
    {
        #region METHODS
        /// <summary>
        /// A message whose Action header is the URI ending in PublishReport is routed here, and its
        /// reply is stamped with the PublishReportResponse action. The parameter is named exactly
        /// like its type, and that name becomes the request body's element name, so renaming it
        /// breaks existing clients.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/PublishReport", ReplyAction = "http://vendor.example/IUserManagementService/PublishReportResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/PublishReportErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        PublishReportResponse PublishReport(PublishReportRequest PublishReportRequest);

        /// <summary>
        /// On error the caller gets a fault that carries ErrorParameters. It is sent with the
        /// ApplicationLogInErrorParametersFault action and serialized under the data-contract
        /// namespace of UserManagement.Exceptions. A client proxy surfaces it as
        /// FaultException&lt;ErrorParameters&gt; only if it declares the same Name and Namespace.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ApplicationLogIn", ReplyAction = "http://vendor.example/IUserManagementService/ApplicationLogInResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ApplicationLogInErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ApplicationLogInResponse ApplicationLogIn(ApplicationLogInRequest logInRequest);

        /// <summary>
        /// The types drop the Get prefix: the operation takes TorraBexMessagesRequest and returns
        /// TorraBexMessagesResponse. The action strings still follow the operation name, not the
        /// types.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetTorraBexMessages", ReplyAction = "http://vendor.example/IUserManagementService/GetTorraBexMessagesResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetTorraBexMessagesErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        TorraBexMessagesResponse GetTorraBexMessages(TorraBexMessagesRequest request);

        /// <summary>
        /// This operation shares its request type, response type and reply action with
        /// ReliableCheckInMonitorUser further down. Only the request action tells the dispatcher
        /// which of the two methods to call.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ReliableCheckInUser", ReplyAction = "http://vendor.example/IUserManagementService/ReliableCheckInUserResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ReliableCheckInUserErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ReliableCheckInUserResponse ReliableCheckInUser(ReliableCheckInUserRequest checkInUserRequest);

        /// <summary>
        /// The operation is ApplicationCreateAccount on the wire but uses AddAccountRequest in and
        /// NewAccountResponse out. Renaming the C# method leaves routing intact because the action
        /// is fixed, but it changes the operation name in metadata and therefore in generated
        /// proxies.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ApplicationCreateAccount", ReplyAction = "http://vendor.example/IUserManagementService/ApplicationCreateAccountResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ApplicationCreateAccountErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        NewAccountResponse ApplicationCreateAccount(AddAccountRequest request);

        /// <summary>
        /// ChangePasswordResponse is also the return type of ResetPassword, so a change to that
        /// type alters both replies.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ChangePassword", ReplyAction = "http://vendor.example/IUserManagementService/ChangePasswordResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ChangePasswordErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ChangePasswordResponse ChangePassword(ChangePasswordRequest passwordRequest);

        /// <summary>
        /// This operation takes the same ResetPasswordRequest that SendResetPasswordMail accepts
        /// and answers with ChangePasswordResponse under its own ResetPasswordResponse reply
        /// action.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ResetPassword", ReplyAction = "http://vendor.example/IUserManagementService/ResetPasswordResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ResetPasswordErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ChangePasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest);

        /// <summary>
        /// The result is a plain bool rather than a response contract. With WCF's default wrapped
        /// messages, the value travels in an element named after the operation with a Result
        /// suffix, and the argument name uniqueName becomes the request element name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/IsAccountNameAvailable", ReplyAction = "http://vendor.example/IUserManagementService/IsAccountNameAvailableResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/IsAccountNameAvailableErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        bool IsAccountNameAvailable(NameAvailabilityRequest uniqueName);

        /// <summary>
        /// The request action ends in ActivateAccount, but the reply action ends in
        /// ActivateUserResponse, matching the response type. Clients that check reply actions must
        /// expect that exact string. ActivateUserRequest is also the input of SendActivationMail.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ActivateAccount", ReplyAction = "http://vendor.example/IUserManagementService/ActivateUserResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ActivateAccountErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ActivateUserResponse ActivateAccount(ActivateUserRequest request);

        /// <summary>
        /// This operation is paired by name with SetOrganizationConfiguration, yet the two share no
        /// request or response type. A field added to one contract is not carried by the other.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetOrganizationConfiguration", ReplyAction = "http://vendor.example/IUserManagementService/GetOrganizationConfigurationResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetOrganizationConfigurationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetConfigurationResponse GetOrganizationConfiguration(GetConfigurationRequest request);

        /// <summary>
        /// The reply action ends in SetOrgConfigResponseResponse, built from the response type name
        /// plus a Response suffix rather than from the operation name. It must stay exactly as
        /// written for clients to accept the reply.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SetOrganizationConfiguration", ReplyAction = "http://vendor.example/IUserManagementService/SetOrgConfigResponseResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SetOrganizationConfigurationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SetOrgConfigResponse SetOrganizationConfiguration(SetOrgConfigRequest request);

        /// <summary>
        /// Like ApplicationCreateAccount, this takes an Add-prefixed request and returns a
        /// New-prefixed response. The parameter name addOrganizationRequest fixes the request body
        /// element name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/AddNewOrganization", ReplyAction = "http://vendor.example/IUserManagementService/AddNewOrganizationResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/AddNewOrganizationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        NewOrganizationResponse AddNewOrganization(AddOrganizationRequest addOrganizationRequest);

        /// <summary>
        /// The method returns void but is not marked one-way, so the caller still waits for an
        /// empty reply with the SendResetPasswordMailResponse action. Staying two-way is also what
        /// allows the fault contract, which WCF rejects on one-way operations.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SendResetPasswordMail", ReplyAction = "http://vendor.example/IUserManagementService/SendResetPasswordMailResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SendResetPasswordMailErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        void SendResetPasswordMail(ResetPasswordRequest request);

        /// <summary>
        /// Unlike SendResetPasswordMail, this mail operation returns a response contract,
        /// SendActivationMailResponse. It reuses the ActivateUserRequest type that ActivateAccount
        /// takes.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SendActivationMail", ReplyAction = "http://vendor.example/IUserManagementService/SendActivationMailResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SendActivationMailErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SendActivationMailResponse SendActivationMail(ActivateUserRequest request);

        /// <summary>
        /// ValidatePasscode uses the scheme most operations here share. The request action ends in
        /// the operation name, the reply action adds Response, and the fault action adds
        /// ErrorParametersFault.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ValidatePasscode", ReplyAction = "http://vendor.example/IUserManagementService/ValidatePasscodeResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ValidatePasscodeErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ValidatePasscodeResponse ValidatePasscode(ValidatePasscodeRequest request);

        /// <summary>
        /// This is void and two-way, like SendResetPasswordMail, and takes an
        /// ExpertActionAddedRequest. Its fault action ends in SendDirectEMailParametersFault,
        /// without the Error segment the other fault actions carry, so clients matching fault
        /// actions must use this exact value.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SendDirectEMail", ReplyAction = "http://vendor.example/IUserManagementService/SendDirectEMailResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SendDirectEMailParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        void SendDirectEMail(ExpertActionAddedRequest request);

        /// <summary>
        /// This is another void two-way operation. A successful call yields an empty
        /// AcceptLicenseAgreementResponse reply and a failure yields the ErrorParameters fault, so
        /// the caller can still tell the outcomes apart.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/AcceptLicenseAgreement", ReplyAction = "http://vendor.example/IUserManagementService/AcceptLicenseAgreementResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/AcceptLicenseAgreementErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        void AcceptLicenseAgreement(AcceptLicenseAgreementRequest request);

        /// <summary>
        /// The parameter name changeStatusRequest is what appears as the body element. The
        /// operation name ChangeApplicationStatus appears only in the action strings.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ChangeApplicationStatus", ReplyAction = "http://vendor.example/IUserManagementService/ChangeApplicationStatusResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ChangeApplicationStatusErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ChangeStatusResponse ChangeApplicationStatus(ChangeStatusRequest changeStatusRequest);

        /// <summary>
        /// CheckForNewVersionRequest maps to CheckForNewVersionResponse, and both action strings
        /// match the operation name exactly.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/CheckForNewVersion", ReplyAction = "http://vendor.example/IUserManagementService/CheckForNewVersionResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/CheckForNewVersionErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        CheckForNewVersionResponse CheckForNewVersion(CheckForNewVersionRequest request);

        /// <summary>
        /// The request action ends in GetEnvironmentTrustInfo, while the reply action ends in
        /// GetTrustingInfoResponse. The reply follows the GetTrustingInfo request and response
        /// types rather than the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetEnvironmentTrustInfo", ReplyAction = "http://vendor.example/IUserManagementService/GetTrustingInfoResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetEnvironmentTrustInfoErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetTrustingInfoResponse GetEnvironmentTrustInfo(GetTrustingInfoRequest request);

        /// <summary>
        /// Likewise, UpdateEnvironmentTrust replies with the UpdateTrustResponse action, named
        /// after its response type, while the request action keeps the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UpdateEnvironmentTrust", ReplyAction = "http://vendor.example/IUserManagementService/UpdateTrustResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UpdateEnvironmentTrustErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateTrustResponse UpdateEnvironmentTrust(UpdateTrustRequest request);

        /// <summary>
        /// The parameter is named licenseData, and that name, not the type name, is what appears in
        /// the request body.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ActivateLicense", ReplyAction = "http://vendor.example/IUserManagementService/ActivateLicenseResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ActivateLicenseErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ActivateLicenseResponse ActivateLicense(ActivateLicenseRequest licenseData);

        /// <summary>
        /// QueryLicense also names its parameter licenseData, but with a different type than
        /// ActivateLicense. The two bodies share an element name while their contents differ.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/QueryLicense", ReplyAction = "http://vendor.example/IUserManagementService/QueryLicenseResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/QueryLicenseErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        QueryLicenseResponse QueryLicense(QueryLicenseRequest licenseData);

        /// <summary>
        /// GetLicenseHistoryRequest maps to GetLicenseHistoryResponse, with action strings that use
        /// the operation name unchanged.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetLicenseHistory", ReplyAction = "http://vendor.example/IUserManagementService/GetLicenseHistoryResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetLicenseHistoryErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetLicenseHistoryResponse GetLicenseHistory(GetLicenseHistoryRequest request);

        /// <summary>
        /// This is one of three trial operations, with StartSolveTrialPeriod and
        /// StartClientMetricsTrialPeriod. Each has its own request type, response type and actions,
        /// so a message for one is never dispatched to another.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/StartAATrialPeriod", ReplyAction = "http://vendor.example/IUserManagementService/StartAATrialPeriodResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/StartAATrialPeriodErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        StartAATrialPeriodResponse StartAATrialPeriod(StartAATrialPeriodRequest request);

        /// <summary>
        /// It has the same shape as StartAATrialPeriod, with its own StartSolveTrialPeriodRequest
        /// and StartSolveTrialPeriodResponse.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/StartSolveTrialPeriod", ReplyAction = "http://vendor.example/IUserManagementService/StartSolveTrialPeriodResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/StartSolveTrialPeriodErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        StartSolveTrialPeriodResponse StartSolveTrialPeriod(StartSolveTrialPeriodRequest request);

        /// <summary>
        /// The return type is written with its full path: a type called
        /// StartClientMetricsTrialPeriodResponse inside a namespace of the same name under License.
        /// A using directive for License does not import types from nested namespaces, so the short
        /// name would not reach it.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/StartClientMetricsTrialPeriod", ReplyAction = "http://vendor.example/IUserManagementService/StartClientMetricsTrialPeriodResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/StartClientMetricsTrialPeriodErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse StartClientMetricsTrialPeriod(StartClientMetricsTrialPeriodRequest request);

        /// <summary>
        /// The action strings keep the JWT capitals of the method name. Clients must send them
        /// character for character for dispatch to find this method.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetJWTToken", ReplyAction = "http://vendor.example/IUserManagementService/GetJWTTokenResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetJWTTokenErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetJWTTokenResponse GetJWTToken(GetJWTTokenRequest request);

        /// <summary>
        /// SimulateLogInMonitor reuses this operation's SimulateLogInResponse reply action and
        /// response type but takes a different request type.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SimulateLogIn", ReplyAction = "http://vendor.example/IUserManagementService/SimulateLogInResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SimulateLogInErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SimulateLogInResponse SimulateLogIn(SimulateLogInRequest logInRequest);

        /// <summary>
        /// The reply action ends in NoComputersReasonResponse, the response type's name, while the
        /// request action keeps the operation's Add prefix.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/AddNoComputersReason", ReplyAction = "http://vendor.example/IUserManagementService/NoComputersReasonResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/AddNoComputersReasonErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        NoComputersReasonResponse AddNoComputersReason(NoComputersReasonRequest request);

        /// <summary>
        /// ServiceUserRegistrationRequest maps to ServiceUserRegistrationResponse, with actions
        /// that match the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ServiceUserRegistration", ReplyAction = "http://vendor.example/IUserManagementService/ServiceUserRegistrationResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ServiceUserRegistrationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ServiceUserRegistrationResponse ServiceUserRegistration(ServiceUserRegistrationRequest request);

        /// <summary>
        /// NewMspUserLogin also declares ServiceUserLoginResponse as its reply action. A client
        /// seeing that action cannot tell from the action alone which of the two operations
        /// answered.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ServiceUserLogin", ReplyAction = "http://vendor.example/IUserManagementService/ServiceUserLoginResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ServiceUserLoginErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ServiceUserLoginResponse ServiceUserLogin(ServiceUserLoginRequest request);

        /// <summary>
        /// GetOrgMembersRequest maps to GetOrgMembersResponse. Like every operation here, it can
        /// instead return the shared ErrorParameters fault.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetOrgMembers", ReplyAction = "http://vendor.example/IUserManagementService/GetOrgMembersResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetOrgMembersErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetOrgMembersResponse GetOrgMembers(GetOrgMembersRequest request);

        /// <summary>
        /// This operation takes the same request and returns the same response type as
        /// ReliableCheckInUser, and it declares the same reply action, so the two replies look
        /// identical on the wire. Callers reach this method only by sending the
        /// ReliableCheckInMonitorUser request action.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ReliableCheckInMonitorUser", ReplyAction = "http://vendor.example/IUserManagementService/ReliableCheckInUserResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ReliableCheckInMonitorUserErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ReliableCheckInUserResponse ReliableCheckInMonitorUser(ReliableCheckInUserRequest checkInUserRequest);

        /// <summary>
        /// The parameter type is written as DataContracts.Login.SimulateLogInMonitorRequest. Inside
        /// namespace UserManagement that resolves to UserManagement.DataContracts.Login, because
        /// the enclosing namespace is searched before the file-level using directives. The reply
        /// action is borrowed from SimulateLogIn.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SimulateLogInMonitor", ReplyAction = "http://vendor.example/IUserManagementService/SimulateLogInResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SimulateLogInMonitorErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SimulateLogInResponse SimulateLogInMonitor(DataContracts.Login.SimulateLogInMonitorRequest logInRequest);

        /// <summary>
        /// InviteColleaguesForHR is a separate operation with distinct types and actions, so
        /// changing either contract leaves the other unaffected.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/InviteColleagues", ReplyAction = "http://vendor.example/IUserManagementService/InviteColleaguesResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/InviteColleaguesErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        InviteColleaguesResponse InviteColleagues(InviteColleaguesRequest request);

        /// <summary>
        /// DisableNotificationsRequest maps to DisableNotificationsResponse.
        /// UpdateEmailNotificationsStatus has its own unrelated contracts.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/DisableNotifications", ReplyAction = "http://vendor.example/IUserManagementService/DisableNotificationsResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/DisableNotificationsErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        DisableNotificationsResponse DisableNotifications(DisableNotificationsRequest request);

        /// <summary>
        /// This returns the general BaseResponse instead of an operation-specific type, as
        /// UserSearchForEvent also does. Any member added to BaseResponse therefore appears in both
        /// replies.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UserRedirectedToPurchase", ReplyAction = "http://vendor.example/IUserManagementService/UserRedirectedToPurchaseResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UserRedirectedToPurchaseErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        BaseResponse UserRedirectedToPurchase(UserRedirectedToPurchaseRequest request);

        /// <summary>
        /// This shares BaseResponse with UserRedirectedToPurchase. Only the request type and the
        /// action strings distinguish the two operations.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UserSearchForEvent", ReplyAction = "http://vendor.example/IUserManagementService/UserSearchForEventResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UserSearchForEventErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        BaseResponse UserSearchForEvent(UserSearchForEventRequest request);

        /// <summary>
        /// ExtendTrialByInvitingUsers has its own request and response types, and its actions match
        /// the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ExtendTrialByInvitingUsers", ReplyAction = "http://vendor.example/IUserManagementService/ExtendTrialByInvitingUsersResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ExtendTrialByInvitingUsersErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ExtendTrialByInvitingUsersResponse ExtendTrialByInvitingUsers(ExtendTrialByInvitingUsersRequest request);

        /// <summary>
        /// Its request and response types are separate from those of DisableNotifications, so the
        /// two operations evolve independently.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UpdateEmailNotificationsStatus", ReplyAction = "http://vendor.example/IUserManagementService/UpdateEmailNotificationsStatusResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UpdateEmailNotificationsStatusErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateEmailNotificationsStatusResponse UpdateEmailNotificationsStatus(UpdateEmailNotificationsStatusRequest request);

        /// <summary>
        /// This is the first of five device operations: add, remove, rename, list and test push.
        /// Each has its own request and response pair and its own action strings.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/AddMobileDevice", ReplyAction = "http://vendor.example/IUserManagementService/AddMobileDeviceResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/AddMobileDeviceErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        AddMobileDeviceResponse AddMobileDevice(AddMobileDeviceRequest request);

        /// <summary>
        /// RemoveMobileDeviceRequest maps to RemoveMobileDeviceResponse, following the standard
        /// action naming scheme.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/RemoveMobileDevice", ReplyAction = "http://vendor.example/IUserManagementService/RemoveMobileDeviceResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/RemoveMobileDeviceErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        RemoveMobileDeviceResponse RemoveMobileDevice(RemoveMobileDeviceRequest request);

        /// <summary>
        /// The full operation name, including FriendlyName, appears in all three action strings, so
        /// shortening the method name would not change routing.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/RenameMobileDeviceFriendlyName", ReplyAction = "http://vendor.example/IUserManagementService/RenameMobileDeviceFriendlyNameResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/RenameMobileDeviceFriendlyNameErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        RenameMobileDeviceFriendlyNameResponse RenameMobileDeviceFriendlyName(RenameMobileDeviceFriendlyNameRequest request);

        /// <summary>
        /// GetUserDevicesRequest maps to GetUserDevicesResponse, and errors arrive as the shared
        /// ErrorParameters fault.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetUserDevices", ReplyAction = "http://vendor.example/IUserManagementService/GetUserDevicesResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetUserDevicesErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetUserDevicesResponse GetUserDevices(GetUserDevicesRequest request);

        /// <summary>
        /// SendTestPushNotification returns a response contract rather than void, so the caller
        /// receives typed data as well as the reply.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SendTestPushNotification", ReplyAction = "http://vendor.example/IUserManagementService/SendTestPushNotificationResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SendTestPushNotificationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SendTestPushNotificationResponse SendTestPushNotification(SendTestPushNotificationRequest request);

        /// <summary>
        /// UpdateUserDetailsRequest maps to UpdateUserDetailsResponse, with actions that match the
        /// operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UpdateUserDetails", ReplyAction = "http://vendor.example/IUserManagementService/UpdateUserDetailsResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UpdateUserDetailsErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateUserDetailsResponse UpdateUserDetails(UpdateUserDetailsRequest request);

        /// <summary>
        /// The HR variant of InviteColleagues uses its own InviteColleaguesForHR request and
        /// response types.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/InviteColleaguesForHR", ReplyAction = "http://vendor.example/IUserManagementService/InviteColleaguesForHRResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/InviteColleaguesForHRErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        InviteColleaguesForHRResponse InviteColleaguesForHR(InviteColleaguesForHRRequest request);

        /// <summary>
        /// UpdateHRPermissions and UpdateOrgPermissions each have distinct request and response
        /// types and actions, so one cannot be dispatched as the other.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UpdateHRPermissions", ReplyAction = "http://vendor.example/IUserManagementService/UpdateHRPermissionsResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UpdateHRPermissionsErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateHRPermissionsResponse UpdateHRPermissions(UpdateHRPermissionsRequest request);

        /// <summary>
        /// UpdateOrgPermissionsRequest maps to UpdateOrgPermissionsResponse under the standard
        /// action scheme.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/UpdateOrgPermissions", ReplyAction = "http://vendor.example/IUserManagementService/UpdateOrgPermissionsResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/UpdateOrgPermissionsErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateOrgPermissionsResponse UpdateOrgPermissions(UpdateOrgPermissionsRequest request);

        /// <summary>
        /// CreateInsightsLoginTokenRequest maps to CreateInsightsLoginTokenResponse, and its fault
        /// action appends ErrorParametersFault to the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/CreateInsightsLoginToken", ReplyAction = "http://vendor.example/IUserManagementService/CreateInsightsLoginTokenResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/CreateInsightsLoginTokenErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        CreateInsightsLoginTokenResponse CreateInsightsLoginToken(CreateInsightsLoginTokenRequest request);

        /// <summary>
        /// SignUpFromInvitationRequest maps to SignUpFromInvitationResponse, with actions that
        /// follow the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/SignUpFromInvitation", ReplyAction = "http://vendor.example/IUserManagementService/SignUpFromInvitationResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/SignUpFromInvitationErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        SignUpFromInvitationResponse SignUpFromInvitation(SignUpFromInvitationRequest request);

        /// <summary>
        /// ValidateTokenResetPassword has its own request and response types, separate from
        /// ResetPassword's ResetPasswordRequest and ChangePasswordResponse.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ValidateTokenResetPassword", ReplyAction = "http://vendor.example/IUserManagementService/ValidateTokenResetPasswordResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ValidateTokenResetPasswordErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ValidateTokenResetPasswordResponse ValidateTokenResetPassword(ValidateTokenResetPasswordRequest request);

        /// <summary>
        /// InstallOrUpdateMonitorRequest maps to InstallOrUpdateMonitorResponse under the standard
        /// action scheme.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/InstallOrUpdateMonitor", ReplyAction = "http://vendor.example/IUserManagementService/InstallOrUpdateMonitorResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/InstallOrUpdateMonitorErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        InstallOrUpdateMonitorResponse InstallOrUpdateMonitor(InstallOrUpdateMonitorRequest request);

        /// <summary>
        /// GetNtAccountRequest maps to GetNtAccountResponse. The action strings keep the Nt
        /// capitalization of the method name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/GetNtAccount", ReplyAction = "http://vendor.example/IUserManagementService/GetNtAccountResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/GetNtAccountErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        GetNtAccountResponse GetNtAccount(GetNtAccountRequest request);

        /// <summary>
        /// ApplyOrganizationCertificateRequest maps to ApplyOrganizationCertificateResponse, with
        /// actions that match the operation name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/ApplyOrganizationCertificate", ReplyAction = "http://vendor.example/IUserManagementService/ApplyOrganizationCertificateResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/ApplyOrganizationCertificateErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        ApplyOrganizationCertificateResponse ApplyOrganizationCertificate(ApplyOrganizationCertificateRequest request);

        /// <summary>
        /// The request action ends in NewMspUserLogin, but the reply action is
        /// ServiceUserLoginResponse, shared with ServiceUserLogin, while the body type is
        /// NewMspUserLoginResponse. The reply action and the body type therefore do not correspond
        /// by name.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/NewMspUserLogin", ReplyAction = "http://vendor.example/IUserManagementService/ServiceUserLoginResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/NewMspUserLoginErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        NewMspUserLoginResponse NewMspUserLogin(NewMspUserLoginRequest request);

        /// <summary>
        /// Both types carry the full LibUserManagement.DataContracts prefix because that namespace
        /// itself is not imported. Only its License, Login, Organization, ServiceUser and User
        /// sub-namespaces are.
        /// </summary>
        [OperationContract(Action = "http://vendor.example/IUserManagementService/CreateOrgFrom", ReplyAction = "http://vendor.example/IUserManagementService/CreateOrgFromResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://vendor.example/IUserManagementService/CreateOrgFromErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.CreateOrgFromResponse CreateOrgFrom(LibUserManagement.DataContracts.CreateOrgFromRequest request);

        #endregion METHODS
    }
}
