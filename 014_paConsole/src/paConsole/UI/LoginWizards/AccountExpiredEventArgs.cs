/*
 * Defines two event-argument types that carry user-management data contracts with an event. One
 * holds an account-activation request, the organization info and the view the user came from. The
 * other pairs a passcode validation request with its response. Every property simply reads or
 * writes its backing field with no checks, so a null value passes through unchanged.
 */
using System;
using UserManagement.DataContracts;

namespace paConsole.UI.LoginWizards
{
    public class AccountExpiredEventArgs : EventArgs
    {
        private ActivateUserRequest _activateUserRequest;
        private OrganizationInfo _orgInfo;

        public ActivateUserRequest ActivateUserRequest
        {
            get
            {
                return _activateUserRequest;
            }
            set
            {
                _activateUserRequest = value;
            }
        }
        public OrganizationInfo OrgInfo
        {
            get
            {
                return _orgInfo;
            }
            set
            {
                _orgInfo = value;
            }
        }
        /// <summary>
        /// Auto-property, unlike the two above, which use explicit backing fields.
        /// </summary>
        public FromView FromView { get; set; }
    }

    public class ValidatePasscodeEventArgs : EventArgs
    {
        private ValidatePasscodeRequest _passcodeRequest;
        private ValidatePasscodeResponse _passcodeResponse;

        public ValidatePasscodeRequest PasscodeRequest
        {
            get
            {
                return _passcodeRequest;
            }
            set
            {
                _passcodeRequest = value;
            }
        }

        /// <summary>
        /// Carries the response next to the request that produced it, so a handler can read both
        /// from one argument.
        /// </summary>
        public ValidatePasscodeResponse PasscodeResponse
        {
            get
            {
                return _passcodeResponse;
            }
            set
            {
                _passcodeResponse = value;
            }
        }
    }
}
