/*
 * Reads the service's settings from a machine-wide registry key, plus a UserManagementSection
 * configuration that is loaded lazily. The constructor opens the key once and keeps it in _oKey.
 * Each property reads its value through GetRegValue or GetRegBoolValue every time it is accessed,
 * so nothing is cached and registry changes show on the next read. A missing or unreadable string
 * setting yields an empty string and a missing boolean yields false; of the registry properties,
 * only iPasswordGraceDays can throw.
 */
using System;
using Microsoft.Win32;
using UserManagement.Configuration;

namespace UserManagement.Helpers
{
    public class cuConfigurationManager
    {
        #region ===  Members  ===
        /// <summary>
        /// Read-only key handle opened by the constructor; every getter reads through it, and it is
        /// non-null once construction succeeds.
        /// </summary>
        private RegistryKey _oKey;

        private UserManagementSection _configSection;

        public UserManagementSection ConfigSection
        {
            get
            {
                // Loaded on first access and reused for the life of this instance; if
                // GetConfiguration throws, the field stays null and the next access tries again.
                if (_configSection == null)
                {
                    _configSection = UserManagementSection.GetConfiguration();
                }

                return _configSection;
            }
        }            
#endregion
        public cuConfigurationManager()
        {
            try
            {
                // Tries the first path, then the service-specific one. If both give null, the
                // exception thrown below is caught and rethrown wrapped, so callers always get the
                // outer message with the specific one as its inner exception.
                _oKey = Registry.LocalMachine.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\CalnoRix");
                if(_oKey == null)
                {
                    _oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\zalriVioWCFService");
                }
                if (_oKey == null)
                {
                    throw new Exception("Failed to get settings from 'SOFTWARE\\CalnoRix\\zalriVioWCFService' registry.");    
                }
            }
            catch (Exception oEx)
            {
                throw new Exception("An unexpected error was occured during RegSettings object initialization.", oEx);
            } //end - try initialization

        }

        #region ===  Public Properties ===
        /// <summary>
        /// Each property returns the raw text of the registry value with the same name; e.g.
        /// sDomain reads "Domain", and a missing value gives an empty string.
        /// </summary>
        public string sUsersOU { get { return GetRegValue("UsersOU"); } }
        public string sOrganizationsOU { get { return GetRegValue("OrganizationsOU"); } }
        public string sPermissionsGroupsOU { get { return GetRegValue("PermissionsGroupsOU"); } }
        public string sDomain { get { return GetRegValue("Domain"); } }
        public string sPassphrase { get { return GetRegValue("Passphrase"); } }
        public string sEventLogSource { get { return GetRegValue("EventLogSource"); } }
        public string sADPropertyName_UserId { get { return GetRegValue("ADPropertyName_UserId"); } }
        public string sADPropertyName_UserName { get { return GetRegValue("ADPropertyName_UserName"); } }
        public string sADPropertyName_GroupId { get { return GetRegValue("ADPropertyName_GroupId"); } }
        public string sADPropertyName_GroupName { get { return GetRegValue("ADPropertyName_GroupName"); } }
        public string sADPropertyName_FirstName { get { return GetRegValue("ADPropertyName_FirstName"); } }
        public string sADPropertyName_LastName { get { return GetRegValue("ADPropertyName_LastName"); } }
        public string sADPropertyName_Email { get { return GetRegValue("ADPropertyName_Email"); } }
        public string sADPropertyName_Address { get { return GetRegValue("ADPropertyName_Address"); } }
        public string sADPropertyName_Description { get { return GetRegValue("ADPropertyName_Description"); } }
        public string sOnline_NewUserActivationLink { get { return GetRegValue("Online_NewUserActivationLink"); } }
        public string sSMPT_ServerName { get { return GetRegValue("SMPT_ServerName"); } }
        public string sSMPT_UserName { get { return GetRegValue("SMPT_UserName"); } }
        public string sSMPT_DomainName { get { return GetRegValue("SMPT_DomainName"); } }
        public string sSMPT_Password { get { return GetRegValue("SMPT_Password"); } }
        public string sSMPT_Port { get { return GetRegValue("SMPT_Port"); } }
        public string sSMPT_SenderEmail { get { return GetRegValue("SMPT_SenderEmail"); } }
        public string sSMPT_SubjectMail { get { return GetRegValue("SMPT_SubjectMail"); } }
        public string sSMPT_Priority { get { return GetRegValue("SMPT_Priority"); } }
        public string sSMPT_CCEmail { get { return GetRegValue("SMPT_CCEmail"); } }
        public string sOfflineRegFilesDir { get { return GetRegValue("OfflineRegFilesDir"); } }
        public string sMailNotification_OfflineReg_Subject { get { return GetRegValue("MailNotification_OfflineReg_Subject"); } }
        public string sMailNotification_OfflineReg_Body { get { return GetRegValue("MailNotification_OfflineReg_Body"); } }
        public string sMailNotification_NewUserRegSuccess_Subject { get { return GetRegValue("MailNotification_NewUserRegSuccess_Subject"); } }
        public string sMailNotification_NewUserRegSuccess_Body { get { return GetRegValue("MailNotification_NewUserRegSuccess_Body"); } }
        public string sOnlineNotification_NewUserActivationSuccess { get { return GetRegValue("OnlineNotification_NewUserActivationSuccess"); } }
        public string sOnlineNotification_NewUserCreationSuccess { get { return GetRegValue("OnlineNotification_NewUserCreationSuccess"); } }
        public string sDefaultWCFURL { get { return GetRegValue("DefaultWCFURL"); } }
        public string sSQLConnectionString { get { return GetRegValue("SQLConnectionString"); } }
        public string sSQLConnectionPassword { get { return GetRegValue("SQLConnectionPassword"); } }
        public string sAttachedReportsFileDir { get { return GetRegValue("AttachedReportsFileDir"); } }
        public bool bVerboseDebug { get { return GetRegBoolValue("VerboseDebug"); } }
        /// <summary>
        /// Unlike the other getters, this one parses its text: "30" gives 30, but a missing value
        /// arrives as an empty string, which Convert.ToInt32 rejects with a FormatException.
        /// </summary>
        public int iPasswordGraceDays { get { return Convert.ToInt32(GetRegValue("PasswordGraceDays")); } }
        #endregion
        #region ===  Private Functions ===
        private bool GetRegBoolValue(string sRegName)
        {
            try
            {
                // A DWORD value comes back as an int and becomes "1" or "0", which the checks
                // below map directly; a missing value becomes an empty string and reads as false.
                string sValue = Convert.ToString(_oKey.GetValue(sRegName));
                if (string.IsNullOrEmpty(sValue))
                    return false;
                if (sValue == "1")
                    return true;
                if (sValue == "0")
                    return false;
                // Any other text goes to Convert.ToBoolean, which takes "true" or "FALSE" in any
                // case; text such as "yes" throws, and the catch turns that into false.
                return Convert.ToBoolean(sValue);
            }
            catch { return false; }
        }
        private string GetRegValue(string sRegName)
        {
            // Convert.ToString turns a missing (null) value into an empty string, and a read error
            // also yields an empty string, so callers never get null.
            try { string sValue = Convert.ToString(_oKey.GetValue(sRegName)); return sValue; } catch { return string.Empty; }
        }
#endregion
    }//class
}
