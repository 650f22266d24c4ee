/*
 * Holds credential data in plain mutable records: one class stores a user name, password and
 * domain, another stores four boolean options, and an EventArgs subclass carries a save flag with
 * the same three strings. No member validates, copies or transforms its value, so null and empty
 * strings pass through unchanged. The only static member builds a fresh object on every read, so
 * no state is shared between instances.
 */
using System;

namespace CalnoRix.Controls.Credentials
{
    public class sxCredentialsUser
    {
            /// <summary>
            /// Leaves all three fields null until they are set.
            /// </summary>
            public sxCredentialsUser()
            {

            }

            private string m_sUserName;
            public string sUserName
            {
                get
                {
                    return m_sUserName;
                }
                set
                {
                    m_sUserName = value;
                }

            }

            private string m_sPassword;
            public string sPassword
            {
                get
                {
                    return m_sPassword;
                }
                set
                {
                    m_sPassword = value;
                }

            }

            private string m_sDomain;
            public string sDomain
            {
                get
                {
                    return m_sDomain;
                }
                set
                {
                    m_sDomain = value;
                }

            }
    }

    /// <summary>
    /// When built with new, every flag starts false, which differs from what Default returns.
    /// </summary>
    public class CredentialsInitProperties
    {

            private bool m_bAllowUserToSave = false;
            public bool bAllowUserToSave
            {
                get { return m_bAllowUserToSave; }
                set { m_bAllowUserToSave = value; }
            }

            private bool m_bShowLocalComputer = false;
            public bool bShowLocalComputer
            {
                get { return m_bShowLocalComputer; }
                set { m_bShowLocalComputer = value; }
            }

            private bool m_bAllowToInsertDomain = false;
            public bool bAllowToInsertDomain
            {
                get { return m_bAllowToInsertDomain; }
                set { m_bAllowToInsertDomain = value; }
            }

            private bool m_bUseExistCredentials = false;
            public bool bUseExistCredentials
            {
                get { return m_bUseExistCredentials; }
                set { m_bUseExistCredentials = value; }
            }
            /// <summary>
            /// Builds a new instance on every access, so changing one result never affects later
            /// reads. It sets three flags true and leaves bAllowToInsertDomain false.
            /// </summary>
            public static CredentialsInitProperties Default
            {
                get {
                    return new CredentialsInitProperties() {
                    bAllowToInsertDomain = false,
                    bAllowUserToSave = true,
                    bShowLocalComputer = true,
                    bUseExistCredentials = true
                    };
                }
            }
    }

    public class SaveUserCredentialsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Assigns the arguments in the order name, password, domain. All three are strings, so a
        /// swapped call still compiles and silently stores values in the wrong properties.
        /// </summary>
        public SaveUserCredentialsChangedEventArgs(bool bSaveCredentials, string sName, string sPass, string sDomain)
        {
            this.bSaveCredentials = bSaveCredentials;
            sUserName = sName;
            sPassword = sPass;
            this.sDomain = sDomain;
        }
        /// <summary>
        /// The properties stay settable after construction, so one handler can change the values
        /// that later handlers receive through the same instance.
        /// </summary>
        private bool m_bSaveCredentials;
        public bool bSaveCredentials
        {
            get { return m_bSaveCredentials; }
            set { m_bSaveCredentials = value; }
        }

        private string m_sUserName;
        public string sUserName
        {
            get { return m_sUserName; }
            set { m_sUserName = value; }
        }

        private string m_sPassword;
        public string sPassword
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }

        private string m_sDomain;
        public string sDomain
        {
            get { return m_sDomain; }
            set { m_sDomain = value; }
        }
    }
}
