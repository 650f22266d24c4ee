/*
 * Wraps one Active Directory entry that describes a license class and reads or writes its cn,
 * objectGUID, display name and session limit through ADSI, committing each write at once. Static
 * helpers build LDAP paths from the configured AD domain to open a class by version and class
 * name, or to open a version's OU, whose children are all its classes. The latest version comes
 * from app settings, and the free class is the one whose cn is A. GetLicenseTable turns a
 * version's children into a LicenseTable, which GetTableLicenseEncrypted encrypts into a string.
 * Each instance owns its entry and disposes it.
 */
using System;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.DirectoryServices;
using CalnoRix.General;
using System.Diagnostics;
using System.Configuration;
using UserManagement.Configuration;
using CalnoRix.DS;
using libCalnoRixCommon.CalnoRix.Crypto;
using libCalnoRixCommon.CalnoRix.Configuration;
using License.WS.Shared.DataContracts;


namespace UserManagement.License
{
    public class cuLicenseClass : IDisposable
    {
        /// <summary>
        /// Owned by this instance and disposed in Dispose. The parameterless constructor leaves it
        /// null, so the property accessors then have no entry to read.
        /// </summary>
        DirectoryEntry _oDE;
        public static readonly string LicenseClassName = "sx-paum-LicenseClassDefinition";
        private static readonly string Const_PROP_SessionLimit = "sx-paum-SessionLimit";
        /// <summary>
        /// The class name is the entry's cn, so LicenseClass returns the same text as the CN part
        /// of the path built in GetLicenseClassDE.
        /// </summary>
        private static readonly string Const_PROP_LicenseClass = "cn";
        private static readonly string Const_PROP_LicenseId = "objectGUID";
        /// <summary>
        /// The cn of the free license class, used by GetFreeLicenseClassByVersion and
        /// GetLatestFreeLicenseClass.
        /// </summary>
        public static readonly string Const_PROP_FreeLicenseClass = "A";
        private static readonly string Const_PROP_displayName = "displayName";

        /// <summary>
        /// ADsPath of the licenses OU, filled on the first GetLicensesOU call and then reused for
        /// the rest of the process by every caller.
        /// </summary>
        private static string LicenseOU;

        public cuLicenseClass()
        {
        }

        public cuLicenseClass(DirectoryEntry oDE)
        {
            _oDE = oDE;
        }
        /// <summary>
        /// Returns the full licensing model 
        /// version.class name in string.
        /// </summary>
        public string LicenseClass
        {
            get
            {
                // Convert.ToString(object) turns a null result into an empty string.
                return Convert.ToString(GetADProp(Const_PROP_LicenseClass));
            }
        }
        public string LicenseId
        {
            get
            {
                // objectGUID is read as a byte array, and new Guid accepts only exactly 16 bytes,
                // throwing ArgumentException otherwise.
                Guid licenseId = new Guid((byte[])(GetADProp(Const_PROP_LicenseId)));
                return licenseId.ToString();
            }
        }
        public string DisplayName
        {
            get { return Convert.ToString(GetADProp(Const_PROP_displayName)); }
            set
            {
                SetADProp(Const_PROP_displayName, value);
            }
        }
        public int SessionLimit
        {
            // Convert.ToInt32 maps a null value to 0.
            get { return Convert.ToInt32(GetADProp(Const_PROP_SessionLimit)); }
            set
            {
                SetADProp(Const_PROP_SessionLimit, value);
            }
        }

        /// <summary>
        /// Failures are rethrown with the attribute name and the entry's path in the message,
        /// keeping the original as the inner exception.
        /// </summary>
        private object GetADProp(string sPropName)
        {
            try
            {
                return _oDE.InvokeGet(sPropName);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to retrieve property '" + sPropName + "' for object '" + _oDE.Path + "'." , ex);
            }
        }

        /// <summary>
        /// Commits right after setting, so each setter call is its own directory write. Setting
        /// both DisplayName and SessionLimit costs two commits.
        /// </summary>
        private void SetADProp(string sPropName, object value)
        {
            _oDE.InvokeSet(sPropName, new object[] { value });
            _oDE.CommitChanges();
        }

        /// <summary>
        /// Only the first call resolves the OU through UserManagementConfiguration.GetOU. Later
        /// calls open a fresh entry at the cached path, and the caller is responsible for disposing
        /// it.
        /// </summary>
        private static DirectoryEntry GetLicensesOU()
        {
            try
            {
                if (string.IsNullOrEmpty(LicenseOU))
                {
                    StringBuilder sb = new StringBuilder();
                    // Each label of the domain becomes a DC part. For example "corp.example.com"
                    // gives OU=Licenses,OU=ZalriVio,DC=corp,DC=example,DC=com.
                    sb.Append("OU=Licenses,OU=ZalriVio");
                    string sSLD = UserManagementConfiguration.Section.ADSettings.Domain;
                    string[] aSLD = sSLD.Split('.');
                    foreach (string sLD in aSLD)
                    {
                        sb.Append(",DC=" + sLD);
                    }
                    dsOU oLicensesOU = UserManagementConfiguration.GetOU(sb.ToString(), true);
                    LicenseOU = oLicensesOU.oDE.Path;
                }
                DirectoryEntry oDE = new DirectoryEntry(LicenseOU);
                return oDE;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLicenseOU. ", ex);
            }
        }

        private static DirectoryEntry GetLicenseClassDE(string sVersion, string sLicenseClass)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("CN={0},OU={1},", sLicenseClass, sVersion));
                sb.Append("OU=Versions,OU=Licenses,OU=ZalriVio");
                string sSLD = UserManagementConfiguration.Section.ADSettings.Domain;
                string[] aSLD = sSLD.Split('.');
                foreach (string sLD in aSLD)
                {
                    sb.Append(",DC=" + sLD);
                }
                string sLdapPath = string.Format("LDAP://{0}/{1}", UserManagementConfiguration.Section.ADSettings.Domain, sb.ToString());
                DirectoryEntry oDE = new DirectoryEntry(sLdapPath);
                return oDE;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLicenseClassDE. ", ex);
            }

        }

        /// <summary>
        /// Builds the same path as GetLicenseClassDE without the CN part, pointing at the version's
        /// OU whose children are the license classes.
        /// </summary>
        private static DirectoryEntry GetLicensesByVersionDE(string sVersion)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("OU={0},", sVersion));
                sb.Append("OU=Versions,OU=Licenses,OU=ZalriVio");
                string sSLD = UserManagementConfiguration.Section.ADSettings.Domain;
                string[] aSLD = sSLD.Split('.');
                foreach (string sLD in aSLD)
                {
                    sb.Append(",DC=" + sLD);
                }
                string sLdapPath = string.Format("LDAP://{0}/{1}", UserManagementConfiguration.Section.ADSettings.Domain, sb.ToString());
                DirectoryEntry oDE = new DirectoryEntry(sLdapPath);
                return oDE;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLicensesByVersionDE. ", ex);
            }
        }

        /// <summary>
        /// Errors while disposing the entry are traced and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_oDE != null)
                {
                    _oDE.Dispose();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during dispose cuLicenseClass. " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// The returned instance owns its entry and should be disposed. Any failure, including one
        /// from building the path, is rethrown wrapped.
        /// </summary>
        public static cuLicenseClass GetLicenseClass(string sVersion, string sLicenseClass)
        {
            try
            {
                cuLicenseClass oLicenseClass = null;
                DirectoryEntry oDE = GetLicenseClassDE(sVersion, sLicenseClass);
                if (oDE != null)
                {
                    oLicenseClass = new cuLicenseClass(oDE);
                }
                return oLicenseClass;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLicenseClass in cuLicenseClass.", ex);
            }
        }

        public static cuLicenseClass GetFreeLicenseClassByVersion(string sLicenseVersion)
        {
            try
            {
                return GetLicenseClass(sLicenseVersion, Const_PROP_FreeLicenseClass);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetFreeLicenseClassByVersion in cuLicenseClass.", ex);
            }
        }

        /// <summary>
        /// sLatestVersion reports which version the lookup used.
        /// </summary>
        public static cuLicenseClass GetLatestFreeLicenseClass(out string sLatestVersion)
        {
            try
            {
                sLatestVersion = GetLatestVersion();
                Trace.WriteLine("Free LatestVersion is " + sLatestVersion);
                return GetLicenseClass(sLatestVersion, Const_PROP_FreeLicenseClass);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLatestFreeLicenseClassByVersion in cuLicenseClass.", ex);
            }
        }

        public static string GetLatestVersion()
        {
            try
            {
                return Convert.ToString(ConfigurationManager.AppSettings["LatestLicenseVersion"]);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during GetLatestVersion in cuLicenseClass.\n" + ex.Message);
                return "1.0.0.0";
            }
        }

        /// <summary>
        /// Returns null for an empty version. Otherwise each child of the version OU becomes one
        /// LicenseRow holding its cn parsed as an eLicenseClass, its session limit and its display
        /// name. Enum.Parse here is case-sensitive and throws for a non-numeric cn that matches no
        /// member, which aborts the whole table with a wrapped exception.
        /// </summary>
        public static LicenseTable GetLicenseTable(string sVersion)
        {
            try
            {
                if (string.IsNullOrEmpty(sVersion))
                {
                    return null;
                }
                LicenseTable oLicenseTable = new LicenseTable();
                oLicenseTable.LicenseTableVersion = sVersion;
                DirectoryEntry oDE = GetLicensesByVersionDE(sVersion);
                if (oDE != null)
                {
                    foreach (DirectoryEntry oChld in oDE.Children)
                    {
                        // Disposing each wrapper also disposes the child entry it holds.
                        using (cuLicenseClass oLicenseClass = new cuLicenseClass(oChld))
                        {
                            LicenseRow stRow = new LicenseRow();
                            stRow.ClassType = (eLicenseClass)(Enum.Parse(typeof(eLicenseClass), oLicenseClass.LicenseClass));
                            stRow.SessionsLimit = oLicenseClass.SessionLimit;
                            stRow.LicenseFriendlyName = oLicenseClass.DisplayName;
                            LicenseRow oLicenceRow = stRow;
                            oLicenseTable.Licenses.Add(oLicenceRow);
                        }
                    }
                }
                return oLicenseTable;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLicenseTable.", ex);
            }
        }

        /// <summary>
        /// With an empty version, GetLicenseTable returns null, so the count trace below throws and
        /// the caller receives the wrapped exception. Otherwise the whole table is encrypted by
        /// sxObjectEncryptor into one string.
        /// </summary>
        public static string GetTableLicenseEncrypted(string sVersion)
        {
            try
            {
                LicenseTable oLicenseTable = GetLicenseTable(sVersion);
                Trace.WriteLine("LicenseTable count : " + oLicenseTable.Licenses.Count);
                string res = sxObjectEncryptor.EncryptObj(oLicenseTable);
                return res;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetTableLicenseEncrypted.", ex);
            }
        }

        /// <summary>
        /// Looks up the class at the version configured as latest. If that setting is missing, the
        /// null version formats as an empty OU= component in the path.
        /// </summary>
        public static cuLicenseClass GetLatestLicenseClass(string sLicenseClass)
        {
            try
            {
                string sLatestVersion = GetLatestVersion();
                return GetLicenseClass(sLatestVersion, sLicenseClass);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLatestGetLicenseClass in cuLicenseClass.", ex);
            }
        }
    }
}
