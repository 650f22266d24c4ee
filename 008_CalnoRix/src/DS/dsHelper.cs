/*
 * Translates between Active Directory data and the application's own types. It maps objectClass
 * values to e_ADType and to tree icons, and builds LDAP filters from e_ADType flag sets. It also
 * reshapes distinguished names, escapes filter text and converts 64-bit directory intervals into
 * TimeSpan and DateTime. All members apart from the empty constructor are static, and the only
 * state is six icon fields that GetImage fills on first use. The three GetADType overloads all end
 * in the string overload, so a class name added there applies to entries and search results alike.
 */
namespace CalnoRix.DS
{
    using ActiveDs;
    using log4net;
    using CalnoRix.Common;
    using System;
    using System.Data.SqlClient;
    using System.DirectoryServices;
    using System.Drawing;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Dispatcher;
    using System.Text.RegularExpressions;
    using System.Timers;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using libSecureStream;

    public class dsHelper
    {
        /// <summary>
        /// Bit values of the userAccountControl attribute; a flag is set when value &amp; flag is
        /// nonzero, and dsOU.CreateUser writes ADS_UF_NORMAL_ACCOUNT alone to enable a new account.
        /// </summary>
        internal const long ADS_UF_SCRIPT = 0x1;
        internal const long ADS_UF_ACCOUNTDISABLE = 2;
        internal const long ADS_UF_HOMEDIR_REQUIRED = 0x8;
        internal const long ADS_UF_LOCKOUT = 0x10;
        internal const long ADS_UF_PASSWD_NOTREQD = 0x20;
        internal const long ADS_UF_PASSWD_CANT_CHANGE = 0x40;
        internal const long ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x80;
        internal const long ADS_UF_TEMP_DUPLICATE_ACCOUNT = 0x100;
        internal const long ADS_UF_NORMAL_ACCOUNT = 0x200;
        internal const long ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 0x800;
        internal const long ADS_UF_WORKSTATION_TRUST_ACCOUNT = 0x1000;
        internal const long ADS_UF_SERVER_TRUST_ACCOUNT = 0x2000;
        internal const long ADS_UF_DONT_EXPIRE_PASSWD = 0x10000;
        internal const long ADS_UF_MNS_LOGON_ACCOUNT = 0x20000;
        internal const long ADS_UF_SMARTCARD_REQUIRED = 0x40000;
        internal const long ADS_UF_TRUSTED_FOR_DELEGATION = 0x80000;
        internal const long ADS_UF_NOT_DELEGATED = 0x100000;
        internal const long ADS_UF_USE_DES_KEY_ONLY = 0x200000;
        internal const long ADS_UF_DONT_REQUIRE_PREAUTH = 0x400000;
        internal const long ADS_UF_PASSWORD_EXPIRED = 0x800000;
        internal const long ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 0x1000000;
        /// <summary>
        /// Offset that DateTimeToLargeInt adds after turning seconds since 1970 into ticks; the
        /// same literal is written out in that method.
        /// </summary>
        internal const long FILETIME_EPOCH_OFFSET = 0x19DB1DED53E8000;
        /// <summary>
        /// One large-integer tick is 100 nanoseconds, so multiplying a raw value by this gives
        /// seconds.
        /// </summary>
        internal const double LARGE_INT_TICK_SECONDS = 1e-07;
        /// <summary>
        /// 86400, the divisor that turns seconds into days in LargeIntToTimeSpan.
        /// </summary>
        internal const long SECONDS_IN_DAY = 0x15180L;

        /// <summary>
        /// Icon cache for GetImage: each field stays null until its class is first requested and is
        /// then reused on later calls.
        /// </summary>
        private static Image _ADDomain_16;
        private static Image _OU_16;
        private static Image _Container_16;
        private static Image _User_16;
        private static Image _Group_16;
        private static Image _Computer_16;

        public dsHelper()
        {
        }

        /// <summary>
        /// Compares case-insensitively against six schema class names and returns Other for
        /// anything else; a null name throws because ToLower is called on it.
        /// </summary>
        public static e_ADType GetADType(string sSchemaClassName)
        {
            string sClassName = sSchemaClassName.ToLower();
            if (sClassName == "domaindns")
            {
                return e_ADType.Domain;
            }
            else if (sClassName == "organizationalunit")
            {
                return e_ADType.OU;
            }
            else if (sClassName == "container")
            {
                return e_ADType.Container;
            }
            else if (sClassName == "user")
            {
                return e_ADType.User;
            }
            else if (sClassName == "group")
            {
                return e_ADType.Group;
            }
            else if (sClassName == "computer")
            {
                return e_ADType.Machine;
            }
            else
            {
                return e_ADType.Other;
            }
        }

        /// <summary>
        /// objectClass lists the class chain from general to specific, so scanning from the last
        /// value finds the most specific known class first; a computer with top, person,
        /// organizationalPerson, user, computer yields Machine rather than User.
        /// </summary>
        public static e_ADType GetADType(DirectoryEntry de)
        {
            e_ADType oType;
            PropertyValueCollection pvc;
            int i;

            pvc = de.Properties["objectClass"];

            // An absent attribute and an empty one both give Other without scanning.
            if (pvc.Value == null || pvc.Count == 0)
            {
                return e_ADType.Other;
            }

            for (i = pvc.Count - 1; i >= 0; i--)
            {
                oType = GetADType(Convert.ToString(pvc[i]));

                if (oType != e_ADType.Other)
                {
                    return oType;
                }
            }

            return e_ADType.Other;
        }

        public static e_ADType GetADType(SearchResult sr)
        {
            e_ADType oType;
            ResultPropertyValueCollection propCol;
            int i;

            propCol = sr.Properties["objectClass"];

            // objectClass is present only when the search loaded it; otherwise the object is
            // bound, classified through the DirectoryEntry overload, and the temporary entry
            // disposed.
            if (propCol == null || propCol.Count == 0)
            {
                using (DirectoryEntry de = sr.GetDirectoryEntry())
                {
                    return GetADType(de);
                }
            }

            for (i = propCol.Count - 1; i >= 0; i--)
            {
                oType = GetADType(Convert.ToString(propCol[i]));

                if (oType != e_ADType.Other)
                {
                    return oType;
                }
            }

            return e_ADType.Other;
        }

        /// <summary>
        /// Returns null when the attribute has no value, a one-element array for a single value,
        /// and otherwise a new array holding the values in their stored order.
        /// </summary>
        public static object[] GetPropertyValue(PropertyValueCollection oPVC)
        {
            object[] objResults;
            int nCounter;

            if (oPVC.Value == null)
            {
                return null;
            }

            // With one value, Value holds the value itself rather than an array, so it is wrapped
            // instead of cast.
            if (oPVC.Count == 1)
            {
                return new object[] { oPVC.Value };
            }

            objResults = new object[0];
            nCounter = 0;

            // With several values, Value is an object[]; the result array grows by one slot per
            // value.
            foreach (object oValue in (object[])oPVC.Value)
            {
                Array.Resize<object>(ref objResults, nCounter + 1);

                objResults[nCounter] = oValue;
                nCounter++;
            }

            return objResults;
        }

        /// <summary>
        /// Unknown types fall back to index 2, the container slot, matching GetImage's fallback to
        /// the container icon.
        /// </summary>
        public static int GetImageIndex(e_ADType eADType)
        {
            switch (eADType)
            {
                case e_ADType.Domain:
                    return 0;

                case e_ADType.OU:
                    return 1;

                case e_ADType.Container:
                    return 2;

                case e_ADType.User:
                    return 3;

                case e_ADType.Group:
                    return 4;

                case e_ADType.Machine:
                    return 5;

                default:
                    return 2;
            }
        }

        public static Image GetImage(string sSchemaClassName)
        {
            string sClassName = sSchemaClassName.ToLower();
            if (sClassName == "domaindns")
            {
                if (_ADDomain_16 == null)
                {
                    _ADDomain_16 = Properties.Resources.ADDomain_16;
                }

                return _ADDomain_16;
            }
            else if (sClassName == "organizationalunit")
            {
                if (_OU_16 == null)
                {
                    _OU_16 = Properties.Resources.ADOU_16;
                }

                return _OU_16;
            }
            else if (sClassName == "container")
            {
                if (_Container_16 == null)
                {
                    _Container_16 = Properties.Resources.ADContainer_16;
                }

                return _Container_16;
            }
            else if (sClassName == "user")
            {
                if (_User_16 == null)
                {
                    _User_16 = Properties.Resources.ADUser_16;
                }

                return _User_16;
            }
            else if (sClassName == "group")
            {
                if (_Group_16 == null)
                {
                    _Group_16 = Properties.Resources.ADGroup_16;
                }

                return _Group_16;
            }
            else if (sClassName == "computer")
            {
                if (_Computer_16 == null)
                {
                    _Computer_16 = Properties.Resources.ADComputer_16;
                }

                return _Computer_16;
            }
            else
            {
                // The fallback shares the container cache field, so an unknown class and
                // "container" return the same Image instance.
                if (_Container_16 == null)
                {
                    _Container_16 = Properties.Resources.ADContainer_16;
                }

                return _Container_16;
            }
        }

        /// <summary>
        /// Turns a DN into a lowercased, slash-separated path from the top container down, dropping
        /// the first RDN and the domain components. Example:
        /// "CN=John,OU=Sales,OU=HQ,DC=corp,DC=com" becomes "Sales,OU=HQ" after the cuts below,
        /// splits into "sales" and "hq", and is returned as "hq/sales".
        /// </summary>
        public static string ParseDN(string sDN)
        {
            string[] arrDN;
            string sResult;
            int i;

            // Two cuts past '=' remove the first RDN entirely and the type prefix of the second,
            // leaving that second value at the front.
            sDN = sDN.Substring(sDN.IndexOf('=') + 1);
            sDN = sDN.Substring(sDN.IndexOf('=') + 1);

            // Everything from the first ",dc=" on is removed; a DN without one makes IndexOf
            // return -1 and Substring throw.
            sDN = sDN.Substring(0, sDN.ToLower().IndexOf(",dc="));

            // RDN separators become U+FFFF to serve as a split marker; these calls also lowercase
            // the whole string.
            sDN = sDN.ToLower().Replace(",cn=", ((char)0xFFFF).ToString());
            sDN = sDN.ToLower().Replace(",ou=", ((char)0xFFFF).ToString());

            arrDN = sDN.Split((char)0xFFFF);

            // A single segment is returned as it is, already lowercased.
            if (arrDN.GetUpperBound(0) == 0)
            {
                return sDN;
            }
            sResult = "";

            // A DN runs leaf first, so segments are appended in reverse to put the top-most
            // container first; the trailing slash is trimmed afterwards.
            for (i = arrDN.GetUpperBound(0); i >= 0; i--)
            {
                sResult += arrDN[i] + "/";
            }

            sResult = sResult.Substring(0, sResult.Length - 1);
            return sResult;
        }

        /// <summary>
        /// All and Other match every object, zero yields null, and any other value ORs one clause
        /// per set flag. Example: Group | User gives
        /// "(|(objectClass=group)(&amp;(objectClass=user)(objectCategory=person)))". Flags with no
        /// clause here, such as Domain, add nothing.
        /// </summary>
        public static string GetLDAPFilter(e_ADType eType)
        {
            string sLDAPFilter;

            if (eType == e_ADType.All || eType == e_ADType.Other)
            {
                return "(objectClass=*)";
            }

            if (eType == 0)
            {
                return null;
            }

            sLDAPFilter = "(|";

            if ((eType & e_ADType.Container) == e_ADType.Container)
            {
                sLDAPFilter += "(objectClass=container)";
            }

            if ((eType & e_ADType.Group) == e_ADType.Group)
            {
                sLDAPFilter += "(objectClass=group)";
            }

            if ((eType & e_ADType.Machine) == e_ADType.Machine)
            {
                sLDAPFilter += "(objectClass=computer)";
            }

            if ((eType & e_ADType.OU) == e_ADType.OU)
            {
                sLDAPFilter += "(objectClass=organizationalUnit)";
            }

            // Computer objects also carry objectClass=user, so objectCategory=person keeps them
            // out of the user clause.
            if ((eType & e_ADType.User) == e_ADType.User)
            {
                sLDAPFilter += "(&(objectClass=user)(objectCategory=person))";
            }

            sLDAPFilter += ")";

            return sLDAPFilter;
        }

        /// <summary>
        /// The server comes from the entry's current path, while the port from that first parse is
        /// replaced by the one parsed from dn; Path is then rebuilt from these two values.
        /// </summary>
        public static void SetNewAdsPath(DirectoryEntry entry, string dn)
        {
            var helper = new smartxhelper();

            helper.ParseLDAPPath(entry.Path, out string server, out int port);

            helper.ParseLDAPPath(dn, out string dc, out port);

            entry.Path = helper.CreateLDAPPath(server, port);
        }

        /// <summary>
        /// The cast truncates to whole seconds before scaling to 100-nanosecond ticks, so
        /// sub-second parts are lost, and the DateTime's Kind is ignored. Example: 1970-01-01
        /// 00:00:01 gives 10000000 plus the offset.
        /// </summary>
        public static long DateTimeToLargeInt(DateTime inDateTime)
        {
            return ((long)(inDateTime - (new DateTime(1970, 1, 1))).TotalSeconds * 10000000) + 0x19DB1DED53E8000;
        }

        public static TimeSpan LargeIntToTimeSpan(IADsLargeInteger oLargInt)
        {
            TimeSpan ts;
            double dDays;

            // The low part is widened through uint so its sign bit does not spread into the high
            // half, and Math.Abs turns negative stored intervals positive. Example: -864000000000
            // is 86400 seconds, one day.
            dDays = Math.Abs(((long)oLargInt.HighPart << 32) + (uint)oLargInt.LowPart) * LARGE_INT_TICK_SECONDS / SECONDS_IN_DAY;
            ts = TimeSpan.FromDays(dDays);

            return ts;
        }

        /// <summary>
        /// Null gives DateTime.MinValue; otherwise the interval is added to 1601-01-01 plus the
        /// local offset from UTC as it is right now, not the offset in force on the resulting date.
        /// </summary>
        public static DateTime LargeIntToDateTime(IADsLargeInteger oLargeInt)
        {
            if (oLargeInt == null)
            {
                return DateTime.MinValue;
            }

            TimeSpan t = LargeIntToTimeSpan(oLargeInt);
            TimeSpan dif = DateTime.Now - DateTime.UtcNow;

            DateTime dtOffset = new DateTime(1601, 1, 1);

            return dtOffset.Add(t).Add(dif);
        }

        /// <summary>
        /// Any conversion error is rethrown with a fixed message and the original as inner
        /// exception.
        /// </summary>
        public static DateTime LargeIntToDateTime(string sValue)
        {
            try
            {
                return LargeIntToDateTime((object)sValue as IADsLargeInteger);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while converting Large Int To DateTime.", ex);
            }
        }

        /// <summary>
        /// Escapes filter metacharacters into the \XX hex form used in LDAP string filters.
        /// Example: "a\,b*" first becomes "a,b*", then "a,b\2a".
        /// </summary>
        public static string ReplaceLDAPEscapeChars(string sFilter)
        {
            // An escaped comma from a DN is unescaped first so its backslash is not turned into
            // \5c.
            sFilter = sFilter.Replace("\\,", ",");

            // Backslashes must be escaped before the other characters; done later, the backslashes
            // those replacements add would be escaped again.
            sFilter = sFilter.Replace("\\", "\\5c");

            sFilter = sFilter.Replace("*", "\\2a");
            sFilter = sFilter.Replace("(", "\\28");
            sFilter = sFilter.Replace(")", "\\29");
            sFilter = sFilter.Replace("\0", "\\00");

            return sFilter;
        }

        /// <summary>
        /// True only when the value equals one of the eight listed members; combined flags or All
        /// give false unless their value coincides with one of them.
        /// </summary>
        public static bool IsSpecificType(e_ADType eTypes)
        {
            return eTypes == e_ADType.User
                   || eTypes == e_ADType.Group
                   || eTypes == e_ADType.Machine
                   || eTypes == e_ADType.Domain
                   || eTypes == e_ADType.OU
                   || eTypes == e_ADType.Container
                   || eTypes == e_ADType.None
                   || eTypes == e_ADType.Other;
        }
    }
}
