/*
 * Event-argument types for the login wizard that carry a session limit, license data with an
 * environment GUID, or the GUID alone. Each constructor copies its arguments into public settable
 * properties, so a handler can read or overwrite them.
 */
using System;
using License.WS.Shared.DataContracts;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public class SetSessionsLimitEventArgs : EventArgs
    {
        public SetSessionsLimitEventArgs(int iLimit)
        {
            Limit = iLimit;
        }

        public int Limit { get; set; }
    }

    public class SetLicenseInfoEventArgs : EventArgs
    {
        public SetLicenseInfoEventArgs(LicenseInfo info, string sEnvGuid)
        {
            LicenseInfo = info;
            EnvironmentGuid = sEnvGuid;
        }


        public LicenseInfo LicenseInfo { set; get; }
        public string EnvironmentGuid { set; get; }
    }

    public class SetEnvGuidEventArgs : EventArgs
    {
        public SetEnvGuidEventArgs(string sEnvGuid)
        {
            EnvironmentGuid = sEnvGuid;
        }

        public string EnvironmentGuid { set; get; }
    }
}
