/*
 * Treats directory containers as registry-style keys and serviceConnectionPoint objects as values,
 * mapping backslash-separated key paths to chains of cn= names. A key wraps a DirectoryEntry and
 * its domain. Subkeys are opened or created from LDAP paths built from the key's distinguished
 * name and the domain's LDAP string. Values are found by one-level searches and wrapped in
 * dsDirectoryValue. Path turns the distinguished name back into a backslash path below the Program
 * Data container, and methods that return keys or values hand their open entries to the caller.
 */
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text;
using libSecureStream;
using CalnoRix.API;
using CalnoRix.DS.Cache;
namespace CalnoRix.DS
{
    public class dsDirectoryKey : dsDirectoryItem
    {
        protected dsDomain _oDom;

        #region Constructors
        protected dsDirectoryKey() 
        {

        }

        protected dsDirectoryKey(dsDomain oDom)
        {
            InitKey(oDom);
        }

        protected dsDirectoryKey(DirectoryEntry oDE, dsDomain oDom)
        {
            InitKey(oDE, oDom);
        }
        #endregion

        /// <summary>
        /// Binds to the domain returned by the domain cache and to that domain's own entry.
        /// </summary>
        protected void InitKey() 
        {
            _oDom = dsCache.Domains.GetDomain();

            _oDE = _oDom.oDE;
        }

        protected void InitKey(DirectoryEntry oDE, dsDomain oDom)
        {
            _oDE = oDE;

            _oDom = oDom;
        }

        protected void InitKey(dsDomain oDom)
        {
            _oDom = oDom;

            _oDE = _oDom.oDE;
        }

        #region Methods
        public dsDirectoryKey OpenSubKey(string sName) 
        {
            string sPath = string.Empty;
            try
            {
                sPath = GetDirectoryKeyLDAPFromRegistryPath(sName);

                // The sub key is opened without checking that it exists; KeyExists and CreateKey
                // do that check.
                return new dsDirectoryKey(SecureDirectory.CreateDirectoryEntry(sPath), _oDom);
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while openning sub key '" + sPath + "'.", exp);
            }
        }

        public List<dsDirectoryKey> GetSubKeys()
        {
            List<dsDirectoryKey> lstDKeys = new List<dsDirectoryKey>();

            foreach (DirectoryEntry oKey in _oDE.Children)
            {
                // Only containers count as keys, and each returned key owns its entry.
                if (oKey.SchemaClassName.ToLower() == "container")
                    lstDKeys.Add(new dsDirectoryKey(oKey, _oDom));
            }

            return lstDKeys;
        }

        public int GetSubKeysCount()
        {
            List<dsDirectoryKey> lstDKeys = GetSubKeys();

            int nRetVal = lstDKeys.Count;

            // The counted keys' entries are released before returning.
            lstDKeys.ForEach(p => p.oDE.Dispose());

            return nRetVal;
        }

        public dsDirectoryKey Parent 
        {
            // Each read wraps the parent entry in a new key with the same domain.
            get { return new dsDirectoryKey(_oDE.Parent, _oDom); }
        }

        public override string Path
        {
            get
            {
                try
                {
                    string sRetVal = string.Empty;

                    // Example: "CN=Opts,CN=App,CN=Co,CN=Program Data,DC=a,DC=b" is lowered,
                    // prefixed with ",", and each ",cn=" is turned into a split point, giving "",
                    // "opts", "app", "co", "program data,dc=a,dc=b". Walking backwards, the
                    // program data item switches saving on, and the result is "co\app\opts\",
                    // lower case with a trailing backslash.
                    string[] arr = ("," + _oDE.Properties["distinguishedName"].Value.ToString().ToLower()).Replace(",cn=", "\n").Split('\n');
                    int nLen = arr.GetUpperBound(0);
                    bool bSaveVals = false;
                    for (int i = nLen; i >= 0; i--)
                    {
                        if (bSaveVals)
                        {
                            if (!string.IsNullOrEmpty(arr[i]))
                                sRetVal += arr[i] + "\\";
                        }

                        if (arr[i].ToLower().Contains("program data"))
                            bSaveVals = true;
                    }

                    return sRetVal;
                }
                catch (Exception exp)
                {
                    throw new Exception("An unexpected error occurred while retrieivng path property of directory key '" + Name + "'.", exp);
                }
            }
        }
        #endregion

        #region Protected Methods
        private string GetDirectoryKeyLDAPFromRegistryPath(string sRegPath)
        {
            string[] arr = sRegPath.Split('\\');

            string sLDAPRetVal = string.Empty;

            // Segments are emitted last first, so "A\B" gives "cn=B,cn=A," before this key's
            // distinguished name, making B the deepest container.
            for (int i = arr.GetUpperBound(0); i >= 0; i--)
                sLDAPRetVal += "cn=" + arr[i] + ",";

            sLDAPRetVal += _oDE.Properties["distinguishedName"].Value.ToString();

            sLDAPRetVal = _oDom.sDomainLDAPString + sLDAPRetVal;

            return sLDAPRetVal;
        }

        /// <summary>
        /// Escapes backslash, asterisk, both parentheses and NUL as a backslash plus two hex
        /// digits, so "a*b" becomes "a\2ab"; null or empty input gives an empty string.
        /// </summary>
        private static string EscapeLdapFilterValue(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
                return string.Empty;

            StringBuilder sb = new StringBuilder(sValue.Length);

            foreach (char c in sValue)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }

            return sb.ToString();
        }

        public dsDirectoryKey CreateKey(string sName) 
        {
            // Starts from a fresh entry on this key's path, so the walk never replaces this key's
            // own entry.
            dsDirectoryKey oRetKey=new dsDirectoryKey(new DirectoryEntry(_oDE.Path),_oDom);

            try
            {
                string[] arr = sName.Split('\\');

                for (int i = 0; i <= arr.GetUpperBound(0); i++)
                {
                    string sSubKeyName = arr[i];
                    // Each segment is opened if it exists as a container, or else created and
                    // committed under the current key. For example, "A\B" with A already present
                    // creates only B, and the deepest key is returned.
                    if (oRetKey.KeyExists(sSubKeyName))
                        oRetKey = oRetKey.OpenSubKey(sSubKeyName);
                    else
                    {
                        DirectoryEntry oDE = oRetKey._oDE.Children.Add("cn=" + sSubKeyName, "container");

                        oDE.CommitChanges();

                        oRetKey = new dsDirectoryKey(oDE, _oDom);
                    }

                }

                return oRetKey;
            }
            catch (Exception exp)
            {
                // Writes the failure to the Windows debug output before rethrowing.
                apiHelperFunctions.OutputDebugString(string.Format("Failed to create conainter: Exception type - '{0}', Message - '{1}'", exp.GetType().Name, exp.Message));

                throw new Exception("Unable to create key '" + sName + "'.", exp);
            }
        }

        public bool KeyExists(string sName)
        {
            try
            {
                // Children.Find throws when no such child exists; that case and a non-container
                // child are both caught and reported as false.
                DirectoryEntry oDE = _oDE.Children.Find("cn=" + sName);

                if (oDE == null)
                    return false;
                else if (oDE.SchemaClassName.ToLower() == "container")
                    return true;
                else
                    throw new Exception("Invalid object type found.");
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ValueExists(string sName)
        {
            try
            {
                DirectorySearcher DS = null;

                // The name is escaped before it goes into the filter. A match that is not a
                // serviceConnectionPoint raises an error, wrapped below, instead of returning
                // false.
                using (DS = SecureDirectory.CreateDirectorySearcher(_oDE, "(&(cn=" + EscapeLdapFilterValue(sName) + "))", new string[] { "objectclass" }, SearchScope.OneLevel))
                {
                    SearchResult SR = DS.FindOne();

                    if (SR == null)
                        return false;

                    if (SR.Properties["objectclass"].Contains("serviceConnectionPoint"))
                        return true;

                    throw new Exception("Invalid object type found.");
                }
            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occurred while checking if key '"+sName+"' exists.",exp);
            }
        }

        public dsDirectoryValue GetValue(string sName)
        {
            try
            {
                // Any failure, including a missing value, is rethrown as
                // DirectoryServicesCOMException.
                if (!ValueExists(sName))
                    throw new DirectoryServicesCOMException("Directory value '" + sName + "' does not exist.");

                return new dsDirectoryValue(this, _oDE.Children.Find("cn=" + sName));
            }
            catch (Exception exp)
            {
                throw new DirectoryServicesCOMException("An error occurred while getting value '" + sName + "'.", exp);
            }
        }

        public dsDirectoryValue CreateValue(string sName, dsDirectoryValue.e_DirectoryValueType eType, object oData)
        {
            // Creation is carried out by dsDirectoryValue under this key.
            return dsDirectoryValue.CreateValue(this, sName, eType, oData);
        }

        public dsDirectoryValue CreateValue(string sName, dsDirectoryValue.e_DirectoryValueType eType)
        {
            return dsDirectoryValue.CreateValue(this, sName, eType);
        }

        public Dictionary<string, dsDirectoryValue> GetValues()
        {
            Dictionary<string, dsDirectoryValue> dicRetValues = new Dictionary<string, dsDirectoryValue>();

            foreach (DirectoryEntry oDE in _oDE.Children)
            {
                // Only serviceConnectionPoint children are values. Each is keyed by its name
                // without the cn= prefix and reopened through GetValue, while the enumerated entry
                // is disposed.
                if (oDE.SchemaClassName.ToLower() == "serviceconnectionpoint")
                {
                    string sValueName = oDE.Name;

                    if (sValueName.ToLower().Contains("cn="))
                        sValueName = sValueName.Substring(3);

                    dicRetValues.Add(sValueName, GetValue(sValueName));
                }
                oDE.Dispose();
            }

            return dicRetValues;
        }
        #endregion
    }
}
