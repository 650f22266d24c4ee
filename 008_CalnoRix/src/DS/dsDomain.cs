using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Security.Principal;
using CalnoRix.Credentials;
using CalnoRix.Security;
using DS_DOMAIN_TRUSTS = CalnoRix.API.DomainLister.DS_DOMAIN_TRUSTS;

namespace CalnoRix.DS
{
    /// <summary>
    /// An Active Directory domain. Its entries bind with the account of the domain's connection
    /// (or the account given), and with the process's own account when there is none. The domain
    /// is bound on first use; a domain made from trust information holds only the names until then.
    /// </summary>
    public class dsDomain : dsBaseObject
    {
        private const int E_LOGON_FAILURE = unchecked((int)0x8007052E);
        private const int E_NO_SUCH_OBJECT = unchecked((int)0x80072030);
        private const int E_SERVER_NOT_OPERATIONAL = unchecked((int)0x8007203A);

        private ADConnection _adConnection;
        private IsxCredential _explicitCredential;
        private string _sDNSName;
        private string _sNETBIOSName;
        private string _sDomainLDAPSuffix;
        private SecurityIdentifier _oSID;
        private Forest _oForest;

        #region Constructors
        public dsDomain(string sDomain) : base(e_ADType.Domain)
        {
            Bind(sDomain);
        }

        public dsDomain(ADConnection conn) : base(e_ADType.Domain)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");

            _adConnection = conn;
            Bind(conn.FQDN);
        }

        public dsDomain(DS_DOMAIN_TRUSTS domainTrust) : base(e_ADType.Domain)
        {
            _sDNSName = domainTrust.DnsDomainName;
            _sNETBIOSName = domainTrust.NetbiosDomainName;
            _sDomainLDAPSuffix = GetDistinguishedNameFromFQDN(_sDNSName);
        }

        public dsDomain(DirectoryContext directoryContext) : base(e_ADType.Domain)
        {
            Domain oDomain = Domain.GetDomain(directoryContext);
            _sDNSName = oDomain.Name;
            _oForest = oDomain.Forest;
            _sDomainLDAPSuffix = GetDistinguishedNameFromFQDN(_sDNSName);
        }

        private dsDomain(string sDomain, IsxCredential credential) : base(e_ADType.Domain)
        {
            _explicitCredential = credential;
            Bind(sDomain);
        }
        #endregion

        #region Properties
        public bool IsCreatedWithTrustInfo { get; set; }

        public ADConnection ADConnection
        {
            get { return _adConnection; }
        }

        public string sDNSName
        {
            get { return _sDNSName; }
        }

        /// <summary>
        /// The domain's DNS name, as the part after '@' of its users' principal names.
        /// </summary>
        public string DomainName
        {
            get { return _sDNSName; }
        }

        /// <summary>
        /// Read from the domain's crossRef object in the configuration partition when the domain
        /// was not made from trust information.
        /// </summary>
        public string sNETBIOSName
        {
            get
            {
                if (string.IsNullOrEmpty(_sNETBIOSName))
                    _sNETBIOSName = ReadNetbiosName();

                return _sNETBIOSName;
            }
        }

        /// <summary>
        /// "LDAP://dns.name/": a distinguished name or "&lt;SID=...&gt;" appended to it makes a
        /// path in this domain.
        /// </summary>
        public string sDomainLDAPPrefix
        {
            get { return "LDAP://" + _sDNSName + "/"; }
        }

        public string sDomainLDAPString
        {
            get { return sDomainLDAPPrefix; }
        }

        /// <summary>
        /// The distinguished name of the domain's root, such as "DC=corp,DC=local".
        /// </summary>
        public string sDomainLDAPSuffix
        {
            get { return _sDomainLDAPSuffix; }
        }

        public override DirectoryEntry oDE
        {
            get
            {
                if (_oDE == null)
                    _oDE = CreateEntry(sDomainLDAPPrefix + _sDomainLDAPSuffix);

                return _oDE;
            }
        }

        public SecurityIdentifier oSID
        {
            get
            {
                if (_oSID == null)
                    _oSID = new SecurityIdentifier((byte[])oDE.Properties["objectSid"].Value, 0);

                return _oSID;
            }
        }

        public Forest oForest
        {
            get
            {
                if (_oForest == null)
                    _oForest = Domain.GetDomain(CreateContext()).Forest;

                return _oForest;
            }
        }

        /// <summary>
        /// True when the domain's root entry can be bound.
        /// </summary>
        public bool bIsOK
        {
            get
            {
                try
                {
                    return !string.IsNullOrEmpty(_sDNSName) && oDE.Guid != Guid.Empty;
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

        #region Connection
        /// <summary>
        /// Entries bound so far are dropped, so the next use binds with the new connection's account.
        /// </summary>
        public void SetConnection(ADConnection conn)
        {
            _adConnection = conn;
            DropBinding();
        }

        public void ResetConnection()
        {
            SetConnection(null);
        }

        private void DropBinding()
        {
            DirectoryEntry oOld = _oDE;
            _oDE = null;
            _oForest = null;
            if (oOld != null)
                oOld.Dispose();
        }

        private IsxCredential GetCredential()
        {
            if (_explicitCredential != null)
                return _explicitCredential;

            return _adConnection == null ? null : _adConnection.GetCredntials();
        }

        private DirectoryEntry CreateEntry(string sPath)
        {
            IsxCredential cred = GetCredential();
            if (cred == null)
                return new DirectoryEntry(sPath, null, null, AuthenticationTypes.Secure);

            return new DirectoryEntry(sPath, libSecureStream.SecureDirectory.GetAccountName(cred), cred.GetPlainPassword(), AuthenticationTypes.Secure);
        }

        private DirectoryContext CreateContext()
        {
            IsxCredential cred = GetCredential();
            if (cred == null)
                return new DirectoryContext(DirectoryContextType.Domain, _sDNSName);

            return new DirectoryContext(DirectoryContextType.Domain, _sDNSName, libSecureStream.SecureDirectory.GetAccountName(cred), cred.GetPlainPassword());
        }

        /// <summary>
        /// Finds the domain's root through the RootDSE of the name given (a DNS or NetBIOS name), or
        /// through its SID when a SID string is given. A logon failure is an AuthenticationException;
        /// an unreachable domain an ActiveDirectoryObjectNotFoundException.
        /// </summary>
        private void Bind(string sDomain)
        {
            if (string.IsNullOrEmpty(sDomain))
                throw new ArgumentException("No domain name was given.");

            try
            {
                string sDN;
                if (sDomain.StartsWith("S-1-", StringComparison.OrdinalIgnoreCase))
                {
                    using (DirectoryEntry oBySid = CreateEntry("LDAP://<SID=" + sDomain + ">"))
                        sDN = Convert.ToString(oBySid.Properties["distinguishedName"].Value);
                }
                else
                {
                    using (DirectoryEntry oRootDSE = CreateEntry("LDAP://" + sDomain + "/RootDSE"))
                        sDN = Convert.ToString(oRootDSE.Properties["defaultNamingContext"].Value);
                }

                if (string.IsNullOrEmpty(sDN))
                    throw new ActiveDirectoryObjectNotFoundException("Domain '" + sDomain + "' could not be found.", typeof(Domain), sDomain);

                _sDomainLDAPSuffix = sDN;
                _sDNSName = GetDomainFQDNFromPath(sDN);
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == E_LOGON_FAILURE)
                    throw new AuthenticationException("The credentials for domain '" + sDomain + "' were refused.", ex);
                if (ex.ErrorCode == E_SERVER_NOT_OPERATIONAL || ex.ErrorCode == E_NO_SUCH_OBJECT)
                    throw new ActiveDirectoryObjectNotFoundException("Domain '" + sDomain + "' could not be contacted.", typeof(Domain), sDomain);
                throw;
            }
        }

        private string ReadNetbiosName()
        {
            using (DirectoryEntry oRootDSE = CreateEntry(sDomainLDAPPrefix + "RootDSE"))
            {
                string sConfiguration = Convert.ToString(oRootDSE.Properties["configurationNamingContext"].Value);
                using (DirectoryEntry oPartitions = CreateEntry(sDomainLDAPPrefix + "CN=Partitions," + sConfiguration))
                using (DirectorySearcher oSearcher = new DirectorySearcher(oPartitions, BuildCrossRefFilter(_sDomainLDAPSuffix), new string[] { "nETBIOSName" }, SearchScope.OneLevel))
                {
                    SearchResult oResult = oSearcher.FindOne();
                    if (oResult == null || oResult.Properties["nETBIOSName"].Count == 0)
                        throw new Exception("The NetBIOS name of domain '" + _sDNSName + "' could not be found.");

                    return Convert.ToString(oResult.Properties["nETBIOSName"][0]);
                }
            }
        }
        #endregion

        #region Lookups
        /// <summary>
        /// The suffixes that user principal names of this forest may take: the domain's DNS name
        /// first, then the forest's extra suffixes (uPNSuffixes of CN=Partitions).
        /// </summary>
        public string[] GetUPNSuffixes()
        {
            List<string> lstSuffixes = new List<string>();
            lstSuffixes.Add(_sDNSName);

            using (DirectoryEntry oRootDSE = CreateEntry(sDomainLDAPPrefix + "RootDSE"))
            {
                string sConfiguration = Convert.ToString(oRootDSE.Properties["configurationNamingContext"].Value);
                using (DirectoryEntry oPartitions = CreateEntry(sDomainLDAPPrefix + "CN=Partitions," + sConfiguration))
                {
                    foreach (object oSuffix in oPartitions.Properties["uPNSuffixes"])
                        lstSuffixes.Add(Convert.ToString(oSuffix));
                }
            }

            return lstSuffixes.ToArray();
        }

        /// <summary>
        /// The sAMAccountName of the user whose userPrincipalName is upn, or null when there is none.
        /// </summary>
        public string FindSamAccountNameByUPN(string upn)
        {
            using (DirectorySearcher oSearcher = new DirectorySearcher(oDE, BuildUPNFilter(upn), new string[] { "sAMAccountName" }, SearchScope.Subtree))
            {
                SearchResult oResult = oSearcher.FindOne();
                if (oResult == null || oResult.Properties["sAMAccountName"].Count == 0)
                    return null;

                return Convert.ToString(oResult.Properties["sAMAccountName"][0]);
            }
        }

        /// <summary>
        /// True when an object with the distinguished name exists in this domain.
        /// </summary>
        public bool Exists(string sDistinguishedName)
        {
            using (DirectoryEntry oEntry = CreateEntry(sDomainLDAPPrefix + sDistinguishedName))
            {
                try
                {
                    oEntry.RefreshCache(new string[] { "distinguishedName" });
                    return true;
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == E_NO_SUCH_OBJECT)
                        return false;
                    throw;
                }
            }
        }
        #endregion

        #region Static
        /// <summary>
        /// The DNS name of the domain a path or distinguished name lies in, from its DC parts:
        /// "LDAP://srv/CN=Joe,OU=Sales,DC=corp,DC=local" gives "corp.local". A name without DC
        /// parts gives an empty string.
        /// </summary>
        public static string GetDomainFQDNFromPath(string sPath)
        {
            if (string.IsNullOrEmpty(sPath))
                return string.Empty;

            int iSlash = sPath.LastIndexOf('/');
            string sDN = iSlash >= 0 ? sPath.Substring(iSlash + 1) : sPath;

            List<string> lstParts = new List<string>();
            foreach (string sRDN in sDN.Split(','))
            {
                string sPart = sRDN.Trim();
                if (sPart.StartsWith("DC=", StringComparison.OrdinalIgnoreCase))
                    lstParts.Add(sPart.Substring(3));
            }

            return string.Join(".", lstParts.ToArray());
        }

        /// <summary>
        /// "corp.local" gives "DC=corp,DC=local".
        /// </summary>
        public static string GetDistinguishedNameFromFQDN(string sFQDN)
        {
            if (string.IsNullOrEmpty(sFQDN))
                return string.Empty;

            return "DC=" + string.Join(",DC=", sFQDN.Split('.'));
        }

        /// <summary>
        /// Escapes a value for an LDAP filter (RFC 4515): \ * ( ) and NUL.
        /// </summary>
        public static string EscapeFilterValue(string sValue)
        {
            if (sValue == null)
                return string.Empty;

            return sValue.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        internal static string BuildUPNFilter(string upn)
        {
            return "(&(objectCategory=person)(objectClass=user)(userPrincipalName=" + EscapeFilterValue(upn) + "))";
        }

        internal static string BuildCrossRefFilter(string sDomainDN)
        {
            return "(&(objectClass=crossRef)(nCName=" + EscapeFilterValue(sDomainDN) + "))";
        }

        /// <summary>
        /// Binds to a domain with the account given. Returns null when neither name finds a domain;
        /// refused credentials throw an AuthenticationException.
        /// </summary>
        public static dsDomain GetManagedDomain(string sDnsDomain, string sNetbiosDomain, string sUserName, string sPassword)
        {
            sxCredentials oCred = new sxCredentials();
            oCred.UserName = sUserName;
            oCred.UserDomain = string.IsNullOrEmpty(sNetbiosDomain) ? sDnsDomain : sNetbiosDomain;
            oCred.SetPassword(sPassword);

            foreach (string sDomain in new string[] { sDnsDomain, sNetbiosDomain })
            {
                if (string.IsNullOrEmpty(sDomain))
                    continue;

                try
                {
                    dsDomain oDomain = new dsDomain(sDomain, oCred);
                    oDomain.oDE.RefreshCache(new string[] { "objectSid" });
                    return oDomain;
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// True when the connection is fully set and its domain binds with it.
        /// </summary>
        public static bool ValidateDomain(ADConnection conn)
        {
            if (conn == null || !conn.IsFullySet())
                return false;

            try
            {
                dsDomain oDomain = new dsDomain(conn);
                try
                {
                    oDomain.oDE.RefreshCache(new string[] { "objectSid" });
                    return true;
                }
                finally
                {
                    oDomain.Dispose();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose swallows every error already; the name says so to callers that clean up.
        /// </summary>
        public void DisposeSilently()
        {
            Dispose(true);
        }

        public override string ToString()
        {
            return _sDNSName;
        }
    }
}
