/*
 * Carries one keychain item along with the outcome of checking its credentials: a success flag, an
 * error message, and flags for a friendly-name error and a local user. Each property reads and
 * writes its field with no checks, so a handler can fill in results for the sender to read back.
 */
using System;

namespace CalnoRix.Controls.Credentials
{
    public class ValidateCredsOnMonitorEventArgs: EventArgs
    {
        private Core.CalnoRix.Crypto.KeyChain.KeyChainItem _keyChainItem;

        /// <summary>
        /// Starts false, like the other flags, and the message starts null until set.
        /// </summary>
        private bool _ValidationSucceed;
        private bool _IsLocalUser;
        private string _ErrMsg;
        private bool _IsFriendlyNameError;

        public ValidateCredsOnMonitorEventArgs()
        {
        }

        public Core.CalnoRix.Crypto.KeyChain.KeyChainItem KeyChainItem
        {
            get { return _keyChainItem; }
            set { _keyChainItem = value; }
        }


        public bool ValidationSucceed
        {
            get { return _ValidationSucceed; }
            set { _ValidationSucceed = value; }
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
            get
            {
                return _IsLocalUser;
            }
            set
            {
                _IsLocalUser = value;
            }
        }
    }

}
