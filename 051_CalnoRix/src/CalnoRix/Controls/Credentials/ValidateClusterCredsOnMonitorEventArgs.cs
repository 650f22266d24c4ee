/*
 * Carries a keychain item through an event along with the result of validating it. The result is a
 * success flag, an error message, and flags marking a friendly-name error or a local user, all of
 * which can be read and written.
 */
using System;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.Controls.Credentials
{
    public class ValidateClusterCredsOnMonitorEventArgs : EventArgs
    {
        private KeyChainItem _KeyChainItem;
        /// <summary>
        /// Starts false, so the validation reads as failed unless some code sets it to true.
        /// </summary>
        private bool _ValidationSucceded = false;
        /// <summary>
        /// Stays null until set, since it has no default message.
        /// </summary>
        private string _ErrMsg;
        private bool _IsFriendlyNameError = false;
        private bool _IsLocalUser = false;

        public ValidateClusterCredsOnMonitorEventArgs()
            : base() { }

        public KeyChainItem KeyChainItem
        {
            get {  return _KeyChainItem;}
            set { _KeyChainItem = value; }
        }

        public bool ValidationSucceed
        {
            get { return _ValidationSucceded; }
            set { _ValidationSucceded = value; }
        }

        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }

        public bool IsFriendlyNameError
        {
            get { return _IsFriendlyNameError; }
            set { _IsFriendlyNameError = value; }
        }

        public bool IsLocalUser
        {
            get { return _IsLocalUser; }
            set { _IsLocalUser = value; }
        }
    }
}
