namespace CalnoRix.ZalriVio.Client
{
    using LibUserManagement.DataContracts.User;
    using global::ZalriVio.WCFConnector.Engines;
    using UserManagement.DataContracts;

    /// <summary>
    /// Provides services for managing the user account and the organization it's member in. 
    /// </summary>
    public interface IAccountManager
    {
        /// <summary>
        /// Sends a mail to the user with a verification code that activateUserAsync the user account
        /// </summary>
        /// <param name="request">Information about the user that wants to activate his account
        ///  (can be null. unregisted user. general request)</param>
        /// <param name="callback">The callback to invoke on operation complete</param>
        void SendActivationLink(ActivateUserRequest request, OperationResponseCallBack callback);

        /// <summary>
        /// Unlike the other account operations, this one takes no callback, so the caller gets no
        /// completion result.
        /// </summary>
        void SendDirectEMail(ExpertActionAddedRequest request);
        
        /// <summary>
        /// Resets the password and sends the secure token to the reset password page (for non-Activated/guest users)
        /// </summary>
        void ResetPassword(ChangePasswordRequest request, OperationResponseCallBack callback);

        /// <summary>
        /// Changing the mail may require the account to be activated again; see
        /// IsNeedToActivateAccountOnChangeMail.
        /// </summary>
        void UpdateUserDetails(string sFirstName, string sLastName, string MobileNumber, string sMail, OperationResponseCallBack callback);

        /// <summary>
        /// When true, a mail change through UpdateUserDetails or UpdateNtAccountEmail leaves the
        /// account needing reactivation.
        /// </summary>
        bool IsNeedToActivateAccountOnChangeMail { get; }
        bool IsChangePasswordEnabled { get; }
        NtAccountInfo GetNtAccountInfo();
        void UpdateNtAccountEmail(string newEmail);
        /// <summary>
        /// Completion is reported only through the callback.
        /// </summary>
        void ValidatePasscode(ValidatePasscodeRequest request, OperationResponseCallBack callback);
    }
}
