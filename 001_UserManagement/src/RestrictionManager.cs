/*
 * Reads and writes the screenshot restriction stored under a RestrictedEnvironments key in a
 * dsDirectoryHive opened for the domain from dsCache, either for a whole environment or for one
 * organization within it. GetScreenshotRestriction walks the path key by key and returns None at
 * the first missing key. SetScreenshotRestriction builds the path and writes the restriction
 * together with who set it and when. Both methods catch their failures and log them through
 * LogError instead of throwing.
 */
using System;
using System.Diagnostics;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using UserManagement.Helpers;

namespace UserManagement
{
    public class RestrictionManager
    {
        // Screenshot Restriction policy: if the screenshot feature is restricted – the directory key RestrictedEnvironments\{EnvironmentId}[\Organizations\{OrganizationId}]\ScreenshotRestriction is created. The attributes on this key would be:
        // -    RestrictedByUserName: attribute "UserName" (type String)
        // -    RestrictedByUserId: attribute "UserId" ( String)
        // -    RestrictedDateTime: attribute "Time" (LocalDateTime)
        // -    RestrictionCode: attribute "Value" (int).
        
        public const int ScreenshotResrictionError = 400;

        /// <summary>
        /// Returns None unless the whole path exists. When orgId is given, only the organization's
        /// key is read, with no fallback to an environment-level restriction; e.g. envId "E1" and
        /// orgId "O7" read RestrictedEnvironments\E1\Organizations\O7\ScreenshotRestriction.
        /// </summary>
        public ScreenshotRestriction GetScreenshotRestriction(string envId, string orgId)
        {
            // by default there is no restriction.
            ScreenshotRestriction restriction = ScreenshotRestriction.None;
            
            try
            {
                dsDirectoryHive hive = new dsDirectoryHive(dsCache.Domains.GetDomain(), "CalnoRix",
                                                           "ZalriVio");
                dsDirectoryKey key = ((dsDirectoryKey)hive).CreateKey("RestrictedEnvironments");
                if (key.KeyExists(envId))
                {
                    key = key.OpenSubKey(envId);
                    if (!string.IsNullOrEmpty(orgId))
                    {
                        string orgKeyPath = string.Format(@"Organizations\{0}", orgId);
                        if (!key.KeyExists(orgKeyPath))
                            return restriction;

                        key = key.OpenSubKey(orgKeyPath);
                    }

                    if (!key.KeyExists("ScreenshotRestriction"))
                        return restriction;

                    key = key.OpenSubKey("ScreenshotRestriction");

                    dsDirectoryValue restrictionValue = key.GetValue("Value");
                    // The stored int is cast straight to the enum, so a code with no matching
                    // member comes back as that bare numeric value.
                    int restrictionCode = Convert.ToInt32(restrictionValue.Data);
                    restriction = (ScreenshotRestriction)restrictionCode;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the lookup is logged, and the default None is returned.
                string errorMessage = string.Format("Failed to determine if environment {0} has screenshot resriction policy.\r\nError description: {1}", envId, sxEventLog.GetExceptionDescription(ex));
                LogError(errorMessage);
            }

            return restriction;
        }

        /// <summary>
        /// Each level of the path is obtained through CreateKey, and with no orgId the
        /// ScreenshotRestriction key sits directly under the environment.
        /// </summary>
        public void SetScreenshotRestriction(string envId, string orgId, ScreenshotRestriction restriction, cuUser requestingUser)
        {
            try
            {
                dsDirectoryHive hive = new dsDirectoryHive(dsCache.Domains.GetDomain(), "CalnoRix", "ZalriVio");
                dsDirectoryKey key = ((dsDirectoryKey)hive).CreateKey(@"RestrictedEnvironments\" + envId);
                if (!string.IsNullOrEmpty(orgId))
                {
                    string orgKeyPath = string.Format(@"Organizations\{0}", orgId);
                    key = key.CreateKey(orgKeyPath);
                }

                key = key.CreateKey("ScreenshotRestriction");
                // Time is the server's local time; the user's name and GUID are stored as strings,
                // and the restriction as the int code that GetScreenshotRestriction reads back
                // from Value.
                key.CreateValue("Time", dsDirectoryValue.e_DirectoryValueType.TYPE_DATETIME, DateTime.Now);
                key.CreateValue("UserName", dsDirectoryValue.e_DirectoryValueType.TYPE_STRING, requestingUser.UserName);
                key.CreateValue("UserId", dsDirectoryValue.e_DirectoryValueType.TYPE_STRING, requestingUser.UserId.ToString());
                key.CreateValue("Value", dsDirectoryValue.e_DirectoryValueType.TYPE_INT, (int)restriction);
            }
            catch (Exception ex)
            {
                // Failures are logged, not thrown, so a caller cannot tell whether the restriction
                // was stored.
                string errorMessage = string.Format("Failed to log environment '{0}' {1} screenshot resriction policy ({2}).", envId, string.IsNullOrEmpty(orgId) ? "" : string.Format(", organization '{0}', ", orgId), restriction.ToString());
                LogError(errorMessage + "\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        }

        /// <summary>
        /// Environment-level form: it passes a null orgId, so no Organizations subkey is used.
        /// </summary>
        public void SetScreenshotRestriction(string envId, ScreenshotRestriction restriction, cuUser requestingUser)
        {
            SetScreenshotRestriction(envId, null, restriction, requestingUser);
        }

        /// <summary>
        /// Writes an Error entry with event id ScreenshotResrictionError (400) through a new
        /// sxEventLog on each call.
        /// </summary>
        private static void LogError(string error)
        {
            sxEventLog log = new sxEventLog();
            log.Log(error, EventLogEntryType.Error, ScreenshotResrictionError);
        }
    }
}
