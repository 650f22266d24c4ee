/*
 * Wraps a Win32_OperatingSystem WMI object and takes a snapshot of it. wmiOperatingSystem reads
 * each value from the object on every access. The getters that read WMI catch their failures,
 * returning "N/A" for text and DateTime.MinValue for dates. Date values pass through
 * ConvertWmiTime, and Locale and OSLanguage go through ResolveLCID. wmiStaticOperatingSystem
 * queries the local machine in its constructor and copies every value into public fields once, so
 * reading those fields later does not touch WMI.
 */
using System;
using System.Management;

namespace CalnoRix.WMI
{
    public class wmiOperatingSystem
    {
        /// <summary>
        /// This instance is the source for every getter, and each getter indexes it again.
        /// </summary>
        private ManagementObject oWmiMO;

        public wmiOperatingSystem(ManagementObject wmiMO)
        {
            oWmiMO = wmiMO;
        }

        public string OSCaption
        {
            get
            {
                try
                {
                    // When the value is null, ToString throws, and the catch reports "N/A", the
                    // same result as an unknown property. Most text getters below use this
                    // pattern.
                    return oWmiMO["Caption"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Returns the country code the operating system uses. Values are based on the International 
        /// Telephone Suffix.
        /// </summary>
        public string CountryCode
        {
            get
            {
                try
                {
                    return oWmiMO["CountryCode"].ToString();
                }
                catch
                {
                    return "N/A";
                }

            }
        }

        /// <summary>
        /// String indicating the latest Service Pack installed.
        /// Example: "Service Pack 2"
        /// </summary>
        public string ServicePack
        {
            get
            {
                try
                {
                    // A null CSDVersion becomes "No Service Pack". A value that is not a string
                    // fails the cast and ends as "N/A".
                    string temp = (string)oWmiMO["CSDVersion"];
                    if (temp == null)
                        temp = "No Service Pack";
                    return temp;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string Description
        {
            get
            {
                try
                {
                    return oWmiMO["Description"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }
        /// <summary>
        /// Date and time the object was installed.
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                try
                {
                    // Convert from WMI time format 'yyyymmddHHMMSS.mmmmmmsUUU'
                    string temp = oWmiMO["InstallDate"].ToString();
                    if (temp == null)
                        return DateTime.MinValue;
                    return wmiHelperFunctions.ConvertWmiTime(temp);
                }
                catch
                {
                    // A missing or unconvertible install date gives DateTime.MinValue, which
                    // callers should treat as unknown.
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Last time that the operating system was booted.
        /// </summary>
        public DateTime LastBootUpTime
        {
            get
            {
                try
                {
                    // Convert from WMI time format 'yyyymmddHHMMSS.mmmmmmsUUU'
                    string temp = oWmiMO["LastBootUpTime"].ToString();
                    if (temp == null)
                        return DateTime.MinValue;
                    return wmiHelperFunctions.ConvertWmiTime(temp);

                }
                catch
                {
                    // Any failure gives DateTime.MinValue, which also feeds into UpTime.
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Current time of the operating system.
        /// </summary>
        public DateTime LocalDateTime
        {
            get
            {
                try
                {
                    // Convert from WMI time format 'yyyymmddHHMMSS.mmmmmmsUUU'
                    string temp = oWmiMO["LocalDateTime"].ToString();
                    if (temp == null)
                        return DateTime.MinValue;
                    return wmiHelperFunctions.ConvertWmiTime(temp);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
        }

        public TimeSpan UpTime
        {
            get
            {
                // Computed from two separate WMI reads. If LastBootUpTime falls back to
                // DateTime.MinValue while LocalDateTime is valid, the result spans roughly the
                // whole time since year 1. If only LocalDateTime fails, the result is negative.
                return LocalDateTime - LastBootUpTime;
            }
        }

        /// <summary>
        /// Language identifier the operating system uses. 
        /// </summary>
        public string Locale
        {
            get
            {
                // Locale arrives as hex text. For example, "0409" parsed in base 16 gives 0x0409 =
                // 1033, which is cast to ushort for ResolveLCID. Text that is not valid hex, or is
                // too large for Int16, ends as "N/A".
                try
                {
                    // Convert Code into Lanugage
                    return wmiHelperFunctions.ResolveLCID((ushort)Convert.ToInt16(oWmiMO["Locale"].ToString(), 16));
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string Organization
        {
            get
            {
                try
                {
                    return oWmiMO["Organization"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Language version of the operating system installed.
        /// </summary>
        public string OSLanguage
        {
            get
            {
                try
                {
                    // Unlike Locale, OSLanguage is unboxed directly as a uint, for example 1033. A
                    // boxed value of any other type fails to unbox and ends as "N/A".
                    return wmiHelperFunctions.ResolveLCID((uint)oWmiMO["OSLanguage"]);
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string RegisteredUser
        {
            get
            {
                try
                {
                    return oWmiMO["RegisteredUser"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string SystemDirectory
        {
            get
            {
                try
                {
                    return oWmiMO["SystemDirectory"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string WindowsDirectory
        {
            get
            {
                try
                {
                    return oWmiMO["WindowsDirectory"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string OSVersion
        {
            get
            {
                try
                {
                    return oWmiMO["Version"].ToString();
                }
                catch
                {
                    return "N/A";
                }
            }
        }
    }

    /// <summary>
    /// Holds a snapshot of operating system values, taken once in the constructor and afterwards
    /// independent of WMI.
    /// </summary>
    public class wmiStaticOperatingSystem
    {
        #region Private Variables
        /// <summary>
        /// Holds the last object the query returned; it is used only inside the constructor.
        /// </summary>
        private wmiOperatingSystem oWMI_REF;
        #endregion

        #region Property Variables
        public string OSCaption;
        public string CountryCode;
        public string ServicePack;
        public string Description;
        public string Locale;
        public string Organization;
        public string OSLanguage;
        public string RegisteredUser;
        public string SystemDirectory;
        public string WindowsDirectory;
        public string OSVersion;
        public DateTime InstallDate;
        public DateTime LastBootUpTime;
        public DateTime LocalDateTime;
        public TimeSpan UpTime;
        #endregion

        public wmiStaticOperatingSystem()
        {
            // When the query returns several objects, the last one wins. When it returns none,
            // oWMI_REF stays null and the first copy below throws NullReferenceException out of
            // the constructor.
            foreach (ManagementObject mo in wmiHelperFunctions.GetManagementObjectCollection(".", "win32_operatingsystem"))
            {
                oWMI_REF = new wmiOperatingSystem(mo);
            }

            CountryCode = oWMI_REF.CountryCode;
            Description = oWMI_REF.Description;
            InstallDate = oWMI_REF.InstallDate;
            LastBootUpTime = oWMI_REF.LastBootUpTime;
            LocalDateTime = oWMI_REF.LocalDateTime;
            Locale = oWMI_REF.Locale;
            Organization = oWMI_REF.Organization;
            OSCaption = oWMI_REF.OSCaption;
            OSLanguage = oWMI_REF.OSLanguage;
            OSVersion = oWMI_REF.OSVersion;
            RegisteredUser = oWMI_REF.RegisteredUser;
            ServicePack = oWMI_REF.ServicePack;
            SystemDirectory = oWMI_REF.SystemDirectory;
            // UpTime does its own fresh reads, so it may differ slightly from LocalDateTime minus
            // LastBootUpTime as copied above.
            UpTime = oWMI_REF.UpTime;
            WindowsDirectory = oWMI_REF.WindowsDirectory;
        }
    }
}
