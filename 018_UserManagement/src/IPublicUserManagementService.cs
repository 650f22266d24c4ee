/*
 * Declares the SOAP service contract that outside clients call for user management. It covers
 * logins and check-ins, accounts and passwords, organizations and their configuration, licenses
 * and trial periods, invitations, mobile devices, permissions and tokens. Every operation pairs a
 * fixed request Action and ReplyAction with one typed request and one typed response. Every
 * operation also declares a fault whose detail is ErrorParameters, so callers receive errors as
 * typed SOAP faults rather than as values in the response. The contract only fixes the wire shape;
 * the behaviour lives in whatever class implements the interface.
 */
namespace UserManagement {
    
    
    /// <summary>
    /// ConfigurationName is the name that endpoint configuration must use in its contract attribute
    /// to bind to this interface, so renaming the interface or namespace leaves that string in
    /// force. Within this contract, each operation's Action must be different from every other,
    /// because the dispatcher picks the method by matching the incoming Action header. A new
    /// operation therefore needs an Action not used by any other. ReplyAction values carry no such
    /// rule, and several below are shared.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserManagement.IPublicUserManagementService")]
    public interface IPublicUserManagementService {
        
        /// <summary>
        /// The parameter is named exactly like its type, PublishReportRequest. With the default
        /// wrapped message style, that name becomes the child element inside the request wrapper,
        /// so renaming it changes what clients must send. Each FaultContract pairs the
        /// ErrorParameters detail type with the Name and Namespace below. The Namespace is the
        /// default data contract namespace for the UserManagement.Exceptions CLR namespace, and
        /// clients use it to deserialize the detail into a typed fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/PublishReport", ReplyAction="http://calnorix.com/IPublicUserManagementService/PublishReportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/PublishReportErrorParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.PublishReportResponse PublishReport(UserManagement.DataContracts.PublishReportRequest PublishReportRequest);
        
        /// <summary>
        /// The split fault Action strings here and below are joined into one constant at compile
        /// time, so the line breaks have no effect on the Action value. The request parameter is
        /// named logInRequest. SimulateLogIn's parameter has the same name, but each operation's
        /// wrapper element comes from its own operation name, so their messages stay distinct.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ApplicationLogIn", ReplyAction="http://calnorix.com/IPublicUserManagementService/ApplicationLogInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ApplicationLogInErrorParametersFault" +
            "", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ApplicationLogInResponse ApplicationLogIn(UserManagement.DataContracts.ApplicationLogInRequest logInRequest);
        
        /// <summary>
        /// The request and response types drop the Get prefix the operation has
        /// (TorraBexMessagesRequest, TorraBexMessagesResponse). The request wrapper element still
        /// takes its name from the method, GetTorraBexMessages, so renaming the method changes the
        /// message body even though the Action is set explicitly.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetTorraBexMessages", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetTorraBexMessagesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetTorraBexMessagesErrorParamete" +
            "rsFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.TorraBexMessagesResponse GetTorraBexMessages(UserManagement.DataContracts.TorraBexMessagesRequest request);
        
        /// <summary>
        /// This operation's request and response types, ReliableCheckInUserRequest and
        /// ReliableCheckInUserResponse, are the same ones ReliableCheckInMonitorUser uses. A change
        /// to either type therefore changes both operations on the wire at once.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ReliableCheckInUser", ReplyAction="http://calnorix.com/IPublicUserManagementService/ReliableCheckInUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ReliableCheckInUserErrorParameters" +
            "Fault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ReliableCheckInUserResponse ReliableCheckInUser(UserManagement.DataContracts.ReliableCheckInUserRequest checkInUserRequest);
        
        /// <summary>
        /// The names on the two sides don't match: the request type is AddAccountRequest and the
        /// response type is NewAccountResponse, while the operation is ApplicationCreateAccount.
        /// Clients must build AddAccountRequest to call it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ApplicationCreateAccount", ReplyAction="http://calnorix.com/IPublicUserManagementService/ApplicationCreateAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ApplicationCreateAccountError" +
            "ParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.NewAccountResponse ApplicationCreateAccount(UserManagement.DataContracts.AddAccountRequest request);
        
        /// <summary>
        /// This is an ordinary request-reply call. Any failure reaches the caller as an
        /// ErrorParameters fault under the Action declared on the next line, not as a flag inside
        /// ChangePasswordResponse unless that type carries one.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ChangePassword", ReplyAction="http://calnorix.com/IPublicUserManagementService/ChangePasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ChangePasswordErrorParametersFa" +
            "ult", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ChangePasswordResponse ChangePassword(UserManagement.DataContracts.ChangePasswordRequest passwordRequest);
        
        /// <summary>
        /// The result is a bare bool instead of a response type, so the reply body holds only that
        /// value inside the operation's response wrapper. The parameter is named uniqueName even
        /// though its type is NameAvailabilityRequest, and that name is what appears in the request
        /// body.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/IsAccountNameAvailable", ReplyAction="http://calnorix.com/IPublicUserManagementService/IsAccountNameAvailableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/IsAccountNameAvailableError" +
            "ParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        bool IsAccountNameAvailable(UserManagement.DataContracts.NameAvailabilityRequest uniqueName);
        
        /// <summary>
        /// The ReplyAction is split across two lines and joins to the operation's Action with
        /// Response appended. The request is GetConfigurationRequest and the reply is
        /// GetConfigurationResponse.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetOrganizationConfiguration", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetOrganizationConfigurationRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetOrganizationConfigurationErrorPara" +
            "metersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.GetConfigurationResponse GetOrganizationConfiguration(UserManagement.DataContracts.GetConfigurationRequest request);
        
        /// <summary>
        /// The ReplyAction ends in SetOrgConfigResponseResponse, not
        /// SetOrganizationConfigurationResponse. A client that checks the reply's Action header
        /// must expect that exact string. The request and response use the shorter SetOrgConfig
        /// type names.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SetOrganizationConfiguration", ReplyAction="http://calnorix.com/IPublicUserManagementService/SetOrgConfigResponseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SetOrganizationConfigurationE" +
            "rrorParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.SetOrgConfigResponse SetOrganizationConfiguration(UserManagement.DataContracts.SetOrgConfigRequest request);
        
        /// <summary>
        /// The request type is AddOrganizationRequest and the response type is
        /// NewOrganizationResponse. The parameter is named addOrganizationRequest, which becomes
        /// the element name inside the request wrapper.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/AddNewOrganization", ReplyAction="http://calnorix.com/IPublicUserManagementService/AddNewOrganizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/AddNewOrganizationError" +
            "ParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.NewOrganizationResponse AddNewOrganization(UserManagement.DataContracts.AddOrganizationRequest addOrganizationRequest);
        
        /// <summary>
        /// It returns void but is not marked IsOneWay, so it stays request-reply. The client waits
        /// for an empty reply and can still receive an ErrorParameters fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SendResetPasswordMail", ReplyAction="http://calnorix.com/IPublicUserManagementService/SendResetPasswordMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SendResetPasswordMailErrorPara" +
            "metersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        void SendResetPasswordMail(UserManagement.DataContracts.ResetPasswordRequest request);
        
        /// <summary>
        /// The request type is ActivateUserRequest, not a type named after the operation. The
        /// operation returns SendActivationMailResponse instead of void, unlike
        /// SendResetPasswordMail.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SendActivationMail", ReplyAction="http://calnorix.com/IPublicUserManagementService/SendActivationMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SendActivationMailErrorParamete" +
            "rsFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.SendActivationMailResponse SendActivationMail(UserManagement.DataContracts.ActivateUserRequest request);
        
        /// <summary>
        /// ValidatePasscodeRequest goes in and ValidatePasscodeResponse comes out. As with every
        /// operation here, an error takes the fault path declared on the following attribute.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ValidatePasscode", ReplyAction="http://calnorix.com/IPublicUserManagementService/ValidatePasscodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ValidatePasscodeErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ValidatePasscodeResponse ValidatePasscode(UserManagement.DataContracts.ValidatePasscodeRequest request);
        
        /// <summary>
        /// It returns void without IsOneWay, so callers still wait for the empty reply. That reply
        /// is the only sign the call finished without an ErrorParameters fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/AcceptLicenseAgreement", ReplyAction="http://calnorix.com/IPublicUserManagementService/AcceptLicenseAgreementResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/AcceptLicenseAgreementErrorParamet" +
            "ersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        void AcceptLicenseAgreement(UserManagement.DataContracts.AcceptLicenseAgreementRequest request);
        
        /// <summary>
        /// The parameter is named changeStatusRequest. It carries a ChangeStatusRequest, and the
        /// reply is ChangeStatusResponse.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ChangeApplicationStatus", ReplyAction="http://calnorix.com/IPublicUserManagementService/ChangeApplicationStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ChangeApplicationStatusErrorParam" +
            "etersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ChangeStatusResponse ChangeApplicationStatus(UserManagement.DataContracts.ChangeStatusRequest changeStatusRequest);
        
        /// <summary>
        /// The Action is GetEnvironmentTrustInfo, but the ReplyAction ends in
        /// GetTrustingInfoResponse, in line with the GetTrustingInfo request and response types.
        /// Clients that check the reply header must expect that name.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetEnvironmentTrustInfo", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetTrustingInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetEnvironmentTrustInfoErrorParame" +
            "tersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.GetTrustingInfoResponse GetEnvironmentTrustInfo(UserManagement.DataContracts.GetTrustingInfoRequest request);
        
        /// <summary>
        /// UpdateTrustRequest and UpdateTrustResponse are written without a namespace. With no
        /// using directives, they resolve from the enclosing UserManagement namespace or the global
        /// one, not from UserManagement.DataContracts. The ReplyAction ends in UpdateTrustResponse
        /// rather than the operation name.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/UpdateEnvironmentTrust", ReplyAction="http://calnorix.com/IPublicUserManagementService/UpdateTrustResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/UpdateEnvironmentTrustErrorParamet" +
            "ersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UpdateTrustResponse UpdateEnvironmentTrust(UpdateTrustRequest request);
        
        /// <summary>
        /// The parameter is named licenseData. QueryLicense uses the same parameter name, but each
        /// request is wrapped in an element named after its own operation, so the two don't
        /// collide.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ActivateLicense", ReplyAction="http://calnorix.com/IPublicUserManagementService/ActivateLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ActivateLicenseErrorParametersFaul" +
            "t", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ActivateLicenseResponse ActivateLicense(UserManagement.DataContracts.ActivateLicenseRequest licenseData);
        
        /// <summary>
        /// The fault Action fits on one line, so it is not split. The request is
        /// QueryLicenseRequest and the reply is QueryLicenseResponse.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/QueryLicense", ReplyAction="http://calnorix.com/IPublicUserManagementService/QueryLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/QueryLicenseErrorParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.QueryLicenseResponse QueryLicense(UserManagement.DataContracts.QueryLicenseRequest licenseData);
        
        /// <summary>
        /// GetLicenseHistoryRequest goes in and GetLicenseHistoryResponse comes out. Errors arrive
        /// as the ErrorParameters fault declared on the following attribute.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetLicenseHistory", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetLicenseHistoryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetLicenseHistoryErrorParameters" +
            "Fault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.GetLicenseHistoryResponse GetLicenseHistory(UserManagement.DataContracts.GetLicenseHistoryRequest request);
        
        /// <summary>
        /// StartAATrialPeriodRequest goes in and StartAATrialPeriodResponse comes out. This is one
        /// of three trial-start operations in the contract, each with its own Action and its own
        /// types.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/StartAATrialPeriod", ReplyAction="http://calnorix.com/IPublicUserManagementService/StartAATrialPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/StartAATrialPeriodErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.StartAATrialPeriodResponse StartAATrialPeriod(UserManagement.DataContracts.StartAATrialPeriodRequest request);
        
        /// <summary>
        /// StartSolveTrialPeriodRequest goes in and StartSolveTrialPeriodResponse comes out. Both
        /// types sit in UserManagement.DataContracts, as with StartAATrialPeriod.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/StartSolveTrialPeriod", ReplyAction="http://calnorix.com/IPublicUserManagementService/StartSolveTrialPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/StartSolveTrialPeriodErrorPara" +
            "metersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.StartSolveTrialPeriodResponse StartSolveTrialPeriod(UserManagement.DataContracts.StartSolveTrialPeriodRequest request);
        
        /// <summary>
        /// Unlike the other trial operations, both types come from
        /// LibUserManagement.DataContracts.License. The response is reached through a further
        /// StartClientMetricsTrialPeriodResponse segment, so the response type is named the same as
        /// the segment that contains it. Their data contract namespaces, set in that library,
        /// decide the wire shape.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/StartClientMetricsTrialPeriod", ReplyAction="http://calnorix.com/IPublicUserManagementService/StartClientMetricsTrialPeriodRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/StartClientMetricsTrialPeriodErrorP" +
            "arametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse StartClientMetricsTrialPeriod(LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodRequest request);
        
        /// <summary>
        /// GetJWTTokenRequest goes in and GetJWTTokenResponse comes out. The fault Action is split
        /// with a trailing empty piece, which leaves the joined constant unchanged.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetJWTToken", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetJWTTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetJWTTokenErrorParametersFault" +
            "", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.GetJWTTokenResponse GetJWTToken(UserManagement.DataContracts.GetJWTTokenRequest request);
        
        /// <summary>
        /// SimulateLogInResponse is also the result type of SimulateLogInMonitor, and this
        /// ReplyAction is reused there. A change to that response type affects both operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SimulateLogIn", ReplyAction="http://calnorix.com/IPublicUserManagementService/SimulateLogInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SimulateLogInErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.SimulateLogInResponse SimulateLogIn(UserManagement.DataContracts.SimulateLogInRequest logInRequest);
        
        /// <summary>
        /// The operation is AddNoComputersReason, but its ReplyAction ends in
        /// NoComputersReasonResponse, in line with the NoComputersReasonRequest and
        /// NoComputersReasonResponse types.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/AddNoComputersReason", ReplyAction="http://calnorix.com/IPublicUserManagementService/NoComputersReasonResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/AddNoComputersReasonErrorPara" +
            "metersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.NoComputersReasonResponse AddNoComputersReason(UserManagement.DataContracts.NoComputersReasonRequest request);
        
        /// <summary>
        /// Both types come from the UserManagement.DataContracts.ServiceUser namespace rather than
        /// the flat DataContracts namespace most operations use.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ServiceUserRegistration", ReplyAction="http://calnorix.com/IPublicUserManagementService/ServiceUserRegistrationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ServiceUserRegistrationErrorParamete" +
            "rsFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ServiceUser.ServiceUserRegistrationResponse ServiceUserRegistration(UserManagement.DataContracts.ServiceUser.ServiceUserRegistrationRequest request);
        
        /// <summary>
        /// ServiceUserLoginRequest goes in and ServiceUserLoginResponse comes out, both from the
        /// ServiceUser sub-namespace, like ServiceUserRegistration.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ServiceUserLogin", ReplyAction="http://calnorix.com/IPublicUserManagementService/ServiceUserLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ServiceUserLoginErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ServiceUser.ServiceUserLoginResponse ServiceUserLogin(UserManagement.DataContracts.ServiceUser.ServiceUserLoginRequest request);
        
        /// <summary>
        /// The request and response types live in the ServiceUser sub-namespace, although the
        /// operation name doesn't mention a service user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetOrgMembers", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetOrgMembersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetOrgMembersErrorParametersFaul" +
            "t", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ServiceUser.GetOrgMembersResponse GetOrgMembers(UserManagement.DataContracts.ServiceUser.GetOrgMembersRequest request);
        
        /// <summary>
        /// This operation reuses ReliableCheckInUser's request type, response type and ReplyAction;
        /// only its Action differs. A reply's Action header therefore can't tell the two apart. On
        /// a request-reply channel the reply is matched to its request by the channel, not by that
        /// header.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ReliableCheckInMonitorUser", ReplyAction="http://calnorix.com/IPublicUserManagementService/ReliableCheckInUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ReliableCheckInMonitorUserErrorPa" +
            "rametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ReliableCheckInUserResponse ReliableCheckInMonitorUser(UserManagement.DataContracts.ReliableCheckInUserRequest checkInUserRequest);
        
        /// <summary>
        /// The ReplyAction and response type are shared with SimulateLogIn. The request type
        /// differs: SimulateLogInMonitorRequest from the UserManagement.DataContracts.Login
        /// sub-namespace.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SimulateLogInMonitor", ReplyAction="http://calnorix.com/IPublicUserManagementService/SimulateLogInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SimulateLogInMonitorErrorParam" +
            "etersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.SimulateLogInResponse SimulateLogInMonitor(UserManagement.DataContracts.Login.SimulateLogInMonitorRequest logInRequest);
        
        /// <summary>
        /// InviteColleaguesRequest goes in and InviteColleaguesResponse comes out. The Action
        /// differs from InviteColleaguesForHR, which has its own types.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/InviteColleagues", ReplyAction="http://calnorix.com/IPublicUserManagementService/InviteColleaguesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/InviteColleaguesErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.InviteColleaguesResponse InviteColleagues(UserManagement.DataContracts.InviteColleaguesRequest request);
        
        /// <summary>
        /// ExtendTrialByInvitingUsersRequest goes in and ExtendTrialByInvitingUsersResponse comes
        /// out. Errors use the shared ErrorParameters fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/ExtendTrialByInvitingUsers", ReplyAction="http://calnorix.com/IPublicUserManagementService/ExtendTrialByInvitingUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/ExtendTrialByInvitingUsersErrorP" +
            "arametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ExtendTrialByInvitingUsersResponse ExtendTrialByInvitingUsers(UserManagement.DataContracts.ExtendTrialByInvitingUsersRequest request);
        
        /// <summary>
        /// The ReplyAction is split across two lines and joins to the Action with Response
        /// appended. The request and response types are named after the operation.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/UpdateEmailNotificationsStatus", ReplyAction="http://calnorix.com/IPublicUserManagementService/UpdateEmailNotificationsStatusRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/UpdateEmailNotificationsStatusError" +
            "ParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.UpdateEmailNotificationsStatusResponse UpdateEmailNotificationsStatus(UserManagement.DataContracts.UpdateEmailNotificationsStatusRequest request);
        
        /// <summary>
        /// AddMobileDevice, RemoveMobileDevice, RenameMobileDeviceFriendlyName and GetUserDevices
        /// each have their own request and response types, so changing one device type leaves the
        /// other operations' messages as they are.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/AddMobileDevice", ReplyAction="http://calnorix.com/IPublicUserManagementService/AddMobileDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/AddMobileDeviceErrorParametersFau" +
            "lt", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.AddMobileDeviceResponse AddMobileDevice(UserManagement.DataContracts.AddMobileDeviceRequest request);
        
        /// <summary>
        /// RemoveMobileDeviceRequest goes in and RemoveMobileDeviceResponse comes out. It returns a
        /// typed response rather than void.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/RemoveMobileDevice", ReplyAction="http://calnorix.com/IPublicUserManagementService/RemoveMobileDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/RemoveMobileDeviceErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.RemoveMobileDeviceResponse RemoveMobileDevice(UserManagement.DataContracts.RemoveMobileDeviceRequest request);
        
        /// <summary>
        /// The ReplyAction is split across two lines and joins to the operation's Action with
        /// Response appended.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/RenameMobileDeviceFriendlyName", ReplyAction="http://calnorix.com/IPublicUserManagementService/RenameMobileDeviceFriendlyName" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/RenameMobileDeviceFriendlyNameError" +
            "ParametersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.RenameMobileDeviceFriendlyNameResponse RenameMobileDeviceFriendlyName(UserManagement.DataContracts.RenameMobileDeviceFriendlyNameRequest request);
        
        /// <summary>
        /// GetUserDevicesRequest goes in and GetUserDevicesResponse comes out, both in
        /// UserManagement.DataContracts.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetUserDevices", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetUserDevicesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetUserDevicesErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.GetUserDevicesResponse GetUserDevices(UserManagement.DataContracts.GetUserDevicesRequest request);
        
        /// <summary>
        /// SendTestPushNotificationRequest goes in and SendTestPushNotificationResponse comes out.
        /// The ReplyAction is split across two lines.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/SendTestPushNotification", ReplyAction="http://calnorix.com/IPublicUserManagementService/SendTestPushNotificationRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/SendTestPushNotificationErrorPara" +
            "metersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.SendTestPushNotificationResponse SendTestPushNotification(UserManagement.DataContracts.SendTestPushNotificationRequest request);
        
        /// <summary>
        /// UpdateUserDetailsRequest goes in and UpdateUserDetailsResponse comes out. Errors return
        /// the ErrorParameters fault under this operation's own fault Action.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/UpdateUserDetails", ReplyAction="http://calnorix.com/IPublicUserManagementService/UpdateUserDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/UpdateUserDetailsErrorParametersFa" +
            "ult", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.UpdateUserDetailsResponse UpdateUserDetails(UserManagement.DataContracts.UpdateUserDetailsRequest request);
        
        /// <summary>
        /// This operation is separate from InviteColleagues, with its own Action and types,
        /// InviteColleaguesForHRRequest and InviteColleaguesForHRResponse.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/InviteColleaguesForHR", ReplyAction="http://calnorix.com/IPublicUserManagementService/InviteColleaguesForHRResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/InviteColleaguesForHRErrorParamet" +
            "ersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.InviteColleaguesForHRResponse InviteColleaguesForHR(UserManagement.DataContracts.InviteColleaguesForHRRequest request);
        
        /// <summary>
        /// UpdateHRPermissionsRequest goes in and UpdateHRPermissionsResponse comes out.
        /// UpdateOrgPermissions is a separate operation with its own types.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/UpdateHRPermissions", ReplyAction="http://calnorix.com/IPublicUserManagementService/UpdateHRPermissionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/UpdateHRPermissionsErrorParameters" +
            "Fault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.UpdateHRPermissionsResponse UpdateHRPermissions(UserManagement.DataContracts.UpdateHRPermissionsRequest request);
        
        /// <summary>
        /// UpdateOrgPermissionsRequest goes in and UpdateOrgPermissionsResponse comes out, both in
        /// UserManagement.DataContracts.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/UpdateOrgPermissions", ReplyAction="http://calnorix.com/IPublicUserManagementService/UpdateOrgPermissionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/UpdateOrgPermissionsErrorParameter" +
            "sFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.UpdateOrgPermissionsResponse UpdateOrgPermissions(UserManagement.DataContracts.UpdateOrgPermissionsRequest request);
        
        /// <summary>
        /// CreateInsightsLoginTokenRequest goes in and CreateInsightsLoginTokenResponse comes out.
        /// The fault Action is split across two lines.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/CreateInsightsLoginToken", ReplyAction="http://calnorix.com/IPublicUserManagementService/CreateInsightsLoginTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/CreateInsightsLoginTokenErrorParamete" +
            "rsFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.CreateInsightsLoginTokenResponse CreateInsightsLoginToken(UserManagement.DataContracts.CreateInsightsLoginTokenRequest request);
        
        /// <summary>
        /// Both types come from the UserManagement.DataContracts.ServiceUser sub-namespace, like
        /// the ServiceUser registration and login operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/InstallOrUpdateMonitor", ReplyAction="http://calnorix.com/IPublicUserManagementService/InstallOrUpdateMonitorResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/InstallOrUpdateMonitorErrorParamet" +
            "ersFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        UserManagement.DataContracts.ServiceUser.InstallOrUpdateMonitorResponse InstallOrUpdateMonitor(UserManagement.DataContracts.ServiceUser.InstallOrUpdateMonitorRequest request);
        
        /// <summary>
        /// Both types come from LibUserManagement.DataContracts.Login, so their wire shape is set
        /// by that library's data contract attributes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/GetNtAccount", ReplyAction="http://calnorix.com/IPublicUserManagementService/GetNtAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/GetNtAccountErrorParametersF" +
            "ault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.Login.GetNtAccountResponse GetNtAccount(LibUserManagement.DataContracts.Login.GetNtAccountRequest request);
        
        /// <summary>
        /// The Action, ReplyAction and fault Action all sit under the IUserManagementService path
        /// instead of this interface's. Clients must send that exact Action header for the
        /// dispatcher to reach this method. The types come from
        /// LibUserManagement.DataContracts.Organization.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IUserManagementService/ApplyOrganizationCertificate", ReplyAction="http://calnorix.com/IUserManagementService/ApplyOrganizationCertificateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IUserManagementService/ApplyOrganizationCertificateErrorParamete" +
            "rsFault", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.Organization.ApplyOrganizationCertificateResponse ApplyOrganizationCertificate(LibUserManagement.DataContracts.Organization.ApplyOrganizationCertificateRequest request);
        
        /// <summary>
        /// NewMspUserLoginRequest goes in and NewMspUserLoginResponse comes out, both from
        /// LibUserManagement.DataContracts.ServiceUser. The Action is back under this interface's
        /// own path.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://calnorix.com/IPublicUserManagementService/NewMspUserLogin", ReplyAction="http://calnorix.com/IPublicUserManagementService/NewMspUserLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(UserManagement.Exceptions.ErrorParameters), Action="http://calnorix.com/IPublicUserManagementService/NewMspUserLoginErrorParametersFa" +
            "ult", Name="ErrorParameters", Namespace="http://schemas.datacontract.org/2004/07/UserManagement.Exceptions")]
        LibUserManagement.DataContracts.ServiceUser.NewMspUserLoginResponse NewMspUserLogin(LibUserManagement.DataContracts.ServiceUser.NewMspUserLoginRequest request);
    }
}
