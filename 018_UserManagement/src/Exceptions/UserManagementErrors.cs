namespace UserManagement.Exceptions
{ 
	 
    /// <summary>
    /// The error values a UM server might returns in the exceptions it throws.
    /// </summary>
    
    public enum UserManagementErrors
    {
        /// <summary>
        /// Values are implicit and sequential, so inserting or reordering members shifts every
        /// later number the server and client exchange; append new errors at the end.
        /// </summary>
        None,

        /// <summary>
        /// The user name is not availbale while creating a new user. (e.g. the user name already exists in active directory).
        /// </summary>
        AccountNameNotAvailable,

        /// <summary>
        /// No such account name while trying to login.
        /// </summary>
        AccountMailNotAvailable,

        /// <summary>
        /// Lookup by Guid found nothing, as opposed to lookup by name below.
        /// </summary>
        ObjectNotFoundByGuid,

        ObjectNotFoundByName,

        /// <summary>
        /// Trying to retrieve a user by its email and no user was found.
        /// </summary>
        UserNotFoundByEmail,

        /// <summary>
        /// Kept distinct from AccountMailNotAvailable so callers can tell a known account with a
        /// wrong password from an unknown one.
        /// </summary>
        InvalidPassword,

        /// <summary>
        ///  Organization numem already exist.
        /// </summary>
        OrganizationNameNotAvailable,

        /// <summary>
        /// The server could not be reach, usually because the address it wrong, or when offline.
        /// </summary>
        NoConnection,

        /// <summary>
        /// Server is trying to s	end  an email but can't, since it's local email settings are not okay.
        /// </summary>
        ErrorSendingMail,

        /// <summary>
        /// Parameter is missing during registration or authentication
        /// </summary>
        ParameterMissing,

        /// <summary>
        /// Token not valid, Token not found in details not correct 
		/// GetMacInfoByToken method 
        /// </summary>
        InvalidToken,

        AccountWasExpired,

        /// <summary>
        /// The client is older than the server accepts; treated as a refusal, not a transient
        /// fault.
        /// </summary>
        ApplicationVersionObselete,

        UserNameContainsIllegalChars,

        EnvironmentIsExpired,

        LicenseAlreadyActivated,
      

        BadLicenceId,

        AccountIsDisabled,


        DenyLoginSinceNoLicense,

        MultipleNTAccountNotAllowed,

        UserNotFoundByComputerAndOrgId,

        /// <summary>
        /// The org is not among those the environment trusts.
        /// </summary>
        OrgNotInEnvTrust, // org not supported in env trust.
  
        BadPermissions,  
       
        TokenAlreadyUsed,

        UserNotAuthenticated,

        UserNotMemberInOrgLicenseGroup,

        LicenseFileContentIsMissing,

        FailedToBindToPermissionsGroup,

        PermissionsGroupIsEmpty,

        PrivateCloudLicenseIsExpired,

        /// <summary>
        /// Kept apart from PermissionsGroupIsEmpty: one means too many members, the other none.
        /// </summary>
        PermissionGroupOverflow,

        EnvironmentMustUsePrivateCloud,

        NoUserWithActiveDevice,

        AccountIsLocked,

        UserCreationFailed, 

        KeySpecNotFound,

        AdvancedAuthenticationError, // Will be thrown if the login attempt with admin / user and FullPassword fails. 

        SecuredLoginError,

        ConsolePermissionError, // not enough permissions for the console ( ONLY - with both admin user and agent user)

        ServiceMakError,

        /// <summary>
        /// Last member; new values go after it to keep existing numbers stable.
        /// </summary>
        UnauthorizedUpgradeAttempt


    }
}
