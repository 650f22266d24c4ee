/*
 * Resolves the URL a client is redirected to from a directory hive under the Redirector key.
 * GetUrlByIP asks ReadIPEntry for a value named after the caller's IP, under the version key that
 * GetRedirectorVersionKey picks for the client's app version, then falls back to the "any" entry
 * and finally to the configured DefaultURL. GetMinApplicationVersion reads a minimum app version
 * from the same hive.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Diagnostics;
using System.Configuration;


namespace UserManagement.Redirector
{
    public class ServiceTrafic
    {
        public static void WriteLine(string str)
        {
            CalnoRix.API.apiHelperFunctions.OutputDebugString(str);
        }

        public static string GetUrlByIP(string ip, string appVersion)
        {

            // A missing IP is looked up as the catch-all "any" entry.
            if (string.IsNullOrEmpty(ip))
            {
                ip = "any";
            }

            string sUrl;
            if (!ReadIPEntry(ip, appVersion, out sUrl))
            {
                // The configured DefaultURL is reached only on this case-insensitive branch, so
                // when ip was already "any" and its lookup failed, sUrl is returned as ReadIPEntry
                // left it.
                if (string.Compare(ip, "any", true) != 0)
                {
                    if (!ReadIPEntry("any", appVersion, out sUrl))
                    {
                        sUrl = Configuration.UserManagementSection.GetConfiguration().DefaultURL;
                    }
                }
            }

            return sUrl;
        }

        static bool ReadIPEntry(string ip, string appVersion, out string url)
        {
            url = string.Empty;
            // Resolved outside the try, so an appVersion that Version cannot parse throws out of
            // this method and out of GetUrlByIP instead of returning false.
            string sAppVersionToRedirect = GetRedirectorVersionKey(appVersion);
            try
            {
                CalnoRix.DS.dsDirectoryHive oDirectoryHive = new CalnoRix.DS.dsDirectoryHive(CalnoRix.DS.Cache.dsCache.Domains.GetDomain(),
                "CalnoRix", "ZalriVio");
                CalnoRix.DS.dsDirectoryKey oDirectoryKey = oDirectoryHive.CreateKey(string.Format("Redirector\\Versions\\{0}", sAppVersionToRedirect));

                if (oDirectoryKey.ValueExists(ip))
                {
                    url = Convert.ToString(oDirectoryKey.GetValue(ip).Data);
                    return true;
                }
                else
                {
                    // On a miss the "any" value is still copied into url, yet false is returned,
                    // so GetUrlByIP treats the lookup as not found.
                    CalnoRix.DS.dsDirectoryValue xx = oDirectoryKey.GetValue("any");
                    url = Convert.ToString(xx.Data);
                    return false;
                }
            }
            catch
            {
                // Any directory error counts as not found; url keeps the empty string unless a
                // value was assigned before the failure.
                return false;
            }
        }

        //Return the actual appVersion which will be used to redirect the client to
        static string GetRedirectorVersionKey(string version)
        {
            CalnoRix.DS.dsDirectoryHive oDirectoryHive = new CalnoRix.DS.dsDirectoryHive(CalnoRix.DS.Cache.dsCache.Domains.GetDomain(),
                "CalnoRix", "ZalriVio");
            CalnoRix.DS.dsDirectoryKey oDirectoryKey = oDirectoryHive.CreateKey("Redirector\\Versions");
            List<CalnoRix.DS.dsDirectoryKey> VerionsList = oDirectoryKey.GetSubKeys();
            WriteLine("allVersions " + VerionsList.Count);
            List<Version> allVersions = new List<Version>();
            foreach (CalnoRix.DS.dsDirectoryKey oChildKey in VerionsList)
            {
                // Subkey names that are not valid version strings are logged and skipped.
                try
                {
                    WriteLine("Version " + oChildKey.Name);
                    allVersions.Add(new Version(oChildKey.Name));
                }
                catch (Exception e)
                {
                    WriteLine("Error " + e.Message);
                }
            }

            allVersions.Sort();
            // Throws for a null or malformed version string, since only the subkey parsing is
            // guarded.
            Version Appversion = new Version(version);
            string sLow = Appversion.ToString();
            // On the ascending list, picks an exact match, else the highest listed version below
            // the app version, else the app version itself. Example: keys 1.0, 2.0, 3.0 and app
            // 2.5 set sLow to 1.0, then 2.0, then 3.0 exceeds 2.5 so "2.0" is returned; app 0.5
            // returns "0.5"; app 4.0 returns "3.0".
            for (int i = 0; i < allVersions.Count; i++)
            {
                int nResult = allVersions[i].CompareTo(Appversion);
                if (nResult == 0)
                    return allVersions[i].ToString();
                else if (nResult > 0)
                    return sLow;
                else
                    sLow = allVersions[i].ToString();
            }
            return sLow;
        }

        public static Version GetMinApplicationVersion()
        {
            try
            {
                CalnoRix.DS.dsDirectoryHive oDirectoryHive = new CalnoRix.DS.dsDirectoryHive(CalnoRix.DS.Cache.dsCache.Domains.GetDomain(),
                "CalnoRix", "ZalriVio");
                CalnoRix.DS.dsDirectoryKey oDirectoryKey = oDirectoryHive.OpenSubKey("Redirector");

                if (!oDirectoryKey.ValueExists("MinAppVersion"))
                {
                    return null;
                }

                CalnoRix.DS.dsDirectoryValue xx = oDirectoryKey.GetValue("MinAppVersion");
                return new Version(Convert.ToString(xx.Data));
            }
            catch (Exception e)
            {
                // An absent value and any read or parse failure, including a malformed
                // MinAppVersion, both yield null, so callers must handle null.
                Trace.WriteLine("An error occured while reading Application min version from AD.\r\n"
                    + CalnoRix.General.sxEventLog.GetExceptionDescription(e));
                return null;
            }
        }

        class OddsURL
        {
            public double Odds { get; set; }
            public string URL { get; set; }
        }
    }
}
