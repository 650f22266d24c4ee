using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace CalnoRix.API
{
    /// <summary>
    /// Translates account names to SIDs and back on a given machine (LookupAccountName and
    /// LookupAccountSid of advapi32); a null machine means the local one, which passes the
    /// request on to its domain and the trusted ones.
    /// </summary>
    public static class apiSid2Name2Sid
    {
        /// <summary>
        /// SID_NAME_USE.
        /// </summary>
        public enum e_ACCOUNT_TYPE
        {
            User = 1,
            Group = 2,
            Domain = 3,
            Alias = 4,
            WellKnownGroup = 5,
            DeletedAccount = 6,
            Invalid = 7,
            Unknown = 8,
            Computer = 9,
            Label = 10
        }

        public struct s_AccountInfo
        {
            public string sAccountName;
            public string sAuthority;
            public SecurityIdentifier oSID;
            public e_ACCOUNT_TYPE eAccountType;
            /// <summary>
            /// The machine the lookup ran on (null for the local one).
            /// </summary>
            public string sResolvedOn;
        }

        /// <summary>
        /// The name or SID is not known to the machine asked.
        /// </summary>
        public class NoAccountMappingException : Exception
        {
            public NoAccountMappingException(string message) : base(message) { }
        }

        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        private const int ERROR_NONE_MAPPED = 1332;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountSid(string lpSystemName, byte[] Sid, StringBuilder lpName, ref uint cchName, StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out e_ACCOUNT_TYPE peUse);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountName(string lpSystemName, string lpAccountName, byte[] Sid, ref uint cbSid, StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out e_ACCOUNT_TYPE peUse);

        public static s_AccountInfo GetName(string sMachineName, SecurityIdentifier oSID)
        {
            if (oSID == null)
                throw new ArgumentNullException("oSID");

            byte[] arrSID = new byte[oSID.BinaryLength];
            oSID.GetBinaryForm(arrSID, 0);

            uint cchName = 256, cchDomain = 256;
            StringBuilder sbName = new StringBuilder((int)cchName);
            StringBuilder sbDomain = new StringBuilder((int)cchDomain);
            e_ACCOUNT_TYPE eUse;

            if (!LookupAccountSid(sMachineName, arrSID, sbName, ref cchName, sbDomain, ref cchDomain, out eUse))
            {
                int iError = Marshal.GetLastWin32Error();
                if (iError == ERROR_INSUFFICIENT_BUFFER)
                {
                    sbName = new StringBuilder((int)cchName);
                    sbDomain = new StringBuilder((int)cchDomain);
                    if (!LookupAccountSid(sMachineName, arrSID, sbName, ref cchName, sbDomain, ref cchDomain, out eUse))
                        iError = Marshal.GetLastWin32Error();
                    else
                        iError = 0;
                }

                if (iError == ERROR_NONE_MAPPED)
                    throw new NoAccountMappingException("No account name maps to SID '" + oSID.ToString() + "'" + (sMachineName == null ? "." : " on '" + sMachineName + "'."));
                if (iError != 0)
                    throw new Win32Exception(iError);
            }

            s_AccountInfo oInfo = new s_AccountInfo();
            oInfo.sAccountName = sbName.ToString();
            oInfo.sAuthority = sbDomain.ToString();
            oInfo.oSID = oSID;
            oInfo.eAccountType = eUse;
            oInfo.sResolvedOn = sMachineName;
            return oInfo;
        }

        /// <summary>
        /// Asks each machine in turn (the local one when none is given) and returns the first
        /// answer; when none maps the SID, the last error is thrown.
        /// </summary>
        public static s_AccountInfo GetName(SecurityIdentifier oSID, params string[] arrMachineNames)
        {
            if (arrMachineNames == null || arrMachineNames.Length == 0)
                return GetName((string)null, oSID);

            Exception oLastError = null;
            foreach (string sMachine in arrMachineNames)
            {
                try
                {
                    return GetName(sMachine, oSID);
                }
                catch (Exception ex)
                {
                    oLastError = ex;
                }
            }
            throw oLastError;
        }

        public static s_AccountInfo GetSID(string sAccountName, string sMachineName)
        {
            if (string.IsNullOrEmpty(sAccountName))
                throw new ArgumentNullException("sAccountName");

            uint cbSid = 68, cchDomain = 256;
            byte[] arrSID = new byte[cbSid];
            StringBuilder sbDomain = new StringBuilder((int)cchDomain);
            e_ACCOUNT_TYPE eUse;

            if (!LookupAccountName(sMachineName, sAccountName, arrSID, ref cbSid, sbDomain, ref cchDomain, out eUse))
            {
                int iError = Marshal.GetLastWin32Error();
                if (iError == ERROR_INSUFFICIENT_BUFFER)
                {
                    arrSID = new byte[cbSid];
                    sbDomain = new StringBuilder((int)cchDomain);
                    if (!LookupAccountName(sMachineName, sAccountName, arrSID, ref cbSid, sbDomain, ref cchDomain, out eUse))
                        iError = Marshal.GetLastWin32Error();
                    else
                        iError = 0;
                }

                if (iError == ERROR_NONE_MAPPED)
                    throw new NoAccountMappingException("No SID maps to account '" + sAccountName + "'" + (sMachineName == null ? "." : " on '" + sMachineName + "'."));
                if (iError != 0)
                    throw new Win32Exception(iError);
            }

            // The account part of "domain\account" or "account@domain" is what the lookup matched.
            string sName = sAccountName;
            int iSep = sName.IndexOf('\\');
            if (iSep >= 0)
                sName = sName.Substring(iSep + 1);
            else if ((iSep = sName.IndexOf('@')) >= 0)
                sName = sName.Substring(0, iSep);

            s_AccountInfo oInfo = new s_AccountInfo();
            oInfo.sAccountName = sName;
            oInfo.sAuthority = sbDomain.ToString();
            oInfo.oSID = new SecurityIdentifier(arrSID, 0);
            oInfo.eAccountType = eUse;
            oInfo.sResolvedOn = sMachineName;
            return oInfo;
        }
    }
}
