/*
 * Static helpers for the current Windows user's identity. UPN and NT-account strings come from
 * UserPrincipal.Current, and the Safe variants fall back to an LDAP search or to names built from
 * environment values. The domain comes from USERDNSDOMAIN, with UserDomainName as a fallback.
 * Other helpers parse the domain out of a UPN, derive a hash string from the part of an email
 * before '@', and store an org id.
 */
using System;
using System.Data.HashFunction.xxHash;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Text;
using System.Security;
using log4net;

namespace CalnoRix.ZalriVio.Client
{
    public class Utilities
    {
        #region Data members
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Utilities.Upn");
        /// <summary>
        /// An environment-variable reference; if the variable is undefined, expansion leaves the
        /// '%' signs in place, which GetUserDnsDomain checks for.
        /// </summary>
        private const string UserDomain = "%USERDNSDOMAIN%";
        static Guid? _mspOrgId;

        #endregion

        public static string CreateStrongRandomPassword(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return string.Empty;
            }

            var xxHash = xxHashFactory.Instance.Create();
            string username = ExtractUsername(email);
            return Convert.ToBase64String(xxHash.ComputeHash(Encoding.Unicode.GetBytes(username)).Hash);
        }
        
        private static string ExtractUsername(string email)
        {
            int atSignIndex = email.IndexOf('@');
            // With no '@' the whole string is returned; "a@b@c" gives "a".
            return atSignIndex != -1 ? email.Substring(0, atSignIndex) : email;
        }

        public static string GetUpn()
        {
            return Environment.UserInteractive ? UserPrincipal.Current.UserPrincipalName ?? $"{GetUserSamAccountName()}@{GetUserDnsDomain()}" : string.Empty;
        }

        public static string GetNtAccount()
        {
            return Environment.UserInteractive ? UserPrincipal.Current.UserPrincipalName ?? $"{GetUserDnsDomain()}\\{GetUserSamAccountName()}" : string.Empty;
        }

        /// <summary>
        /// add safety against corrupt file, regenerate a default directory object on the fly
        /// </summary>
        /// <returns></returns>
        public static string GetUpnSafe()
        {
            // On FileNotFoundException, GetUpn is tried once more and a second failure propagates.
            // A COMException switches to the LDAP search, and any other exception returns
            // user@domain built from environment values.
            try
            {
                return GetUpn();
            }
            catch (FileNotFoundException ex)
            {
                Logger.Info("Failed to load xml file, generating on-the-fly xml", ex);

                return GetUpn();
            }
            catch (COMException comException)
            {
                Logger.Info("Failed to get UPN for " + GetUserSamAccountName(), comException);
                return GetUpnOffline();
            }
            catch (Exception ex)
            {
                Logger.Info("Failed to get UPN for " + GetUserSamAccountName() + " due to: ", ex);
                return $"{GetUserSamAccountName()}@{GetUserDnsDomain()}";
            }
        }

        private static string GetUpnOffline()
        {
            try
            {
                // Searches the domain named by GetUserDnsDomain for a person object with a
                // matching samaccountname. It returns the first userPrincipalName value, an empty
                // string when there is no match, and user@domain if the search throws.
                var de = new DirectorySearcher(new DirectoryEntry("LDAP://" + GetUserDnsDomain()));
                de.PropertiesToLoad.Add("userPrincipalName");
                // The account name is escaped so that filter metacharacters match literally; "a*b"
                // becomes "a\2ab".
                de.Filter = "(&(objectCategory=User)(objectClass=person)(samaccountname=" + EscapeLdapFilterValue(GetUserSamAccountName()) + "))";
                var result = de.FindOne();
                return result != null 
                       && result.Properties["userPrincipalName"].Count > 0 
                       ? result.Properties["userPrincipalName"][0].ToString() 
                       : string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Info("Failed to get UPN for " + GetUserSamAccountName() + " due to: ", ex);
                return $"{GetUserSamAccountName()}@{GetUserDnsDomain()}";
            }
        }

        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            var escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Add safety against corrupt file, regenerate a default directory object on the fly.
        /// </summary>
        /// <returns>Return user account name for CU user account</returns>
        public static string GetNTAccountSafe()
        {
            try
            {
                return GetNtAccount();
            }
            catch (FileNotFoundException ex)
            {
                Logger.Info("Failed to load xml file, generate xml", ex);

                return GetUpn();
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during NT account retrieve. Using environment variables instead. Error: ", ex);
                return $"{GetUserDnsDomain()}\\{GetUserSamAccountName()}";
            }
        }

        public static string GetUserDnsDomain()
        {
            string domain = Environment.ExpandEnvironmentVariables(UserDomain);
            // Check if the result still contains "%" (indicating it wasn't substituted)
            if (domain.Contains("%"))
            {
                Logger.Warn("Environment variable USERDNSDOMAIN not set or failed to expand. Falling back to Environment.UserDomainName. Expanded value: " + domain);
                
                // Use the fallback: Environment.UserDomainName (commonly "WORKGROUP" on local machines)
                try
                {
                    string fallback = Environment.UserDomainName;

                    // An empty name or WORKGROUP yields an empty string, so callers building
                    // user@domain then get "user1@".
                    if (!string.IsNullOrEmpty(fallback) && !fallback.Equals("WORKGROUP", StringComparison.OrdinalIgnoreCase))
                    {
                        return fallback;
                    }

                    Logger.Warn("UserDomainName is empty or WORKGROUP: " + fallback);
                    return string.Empty; // Nothing useful we can do (Workgroup)
                }
                catch (Exception fallbackEx)
                {
                    Logger.Error("Failed to get fallback domain from Environment.UserDomainName", fallbackEx);
                    return string.Empty; // Nothing useful we can do
                }
            }
            return domain;
        }

        /// <summary>
        /// Retrieve SamAccountName of the current Windows User
        /// </summary>
        /// <returns></returns>
        public static string GetUserSamAccountName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// Return a domain name from a given UPN.
        /// </summary>
        /// <param name="upn">UPN string to parse domain name from.</param>
        /// <returns>Domain name</returns>
        public static string GetDomainNameFromUpn(string upn)
        {
            var splitUpn = upn.Split('@');
            if (splitUpn.Length != 2)
                throw new InvalidOperationException("Failed to parse UPN '" + upn + "'");

            return splitUpn.Last();
        }

        /// <summary>
        /// Held in a static field, so one value is shared across the process; it stays null until
        /// set.
        /// </summary>
        public static Guid? MspOrgId
        {
            set { _mspOrgId = value; }
            get { return _mspOrgId; }
        }
    }
}
