/*
 * Drives analytics reporting for one session on top of an IAnalyticService that callers must
 * assign through AnalyticService before use. ServiceFounded fetches the settings, stores them, and
 * raises GoogleAnalyticsServiceFoundedEvent only when the service is enabled and a local-machine
 * registry value does not turn analytics off. SessionEnded sends a fixed end-of-session screen
 * view, but only if the stored settings were enabled. Until ServiceFounded runs, those settings
 * are a freshly constructed response. SendReport wraps the data in a ReportEntryRequest, and skips
 * sending when the console runs in the VMware Horizon mode checked there.
 */
using log4net;
using Microsoft.Win32;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    public class GoogleAnalyticsClientHelper
    {
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE, opened read-only in IsAnalyticsDisabled.
        /// </summary>
        public const string DISABLE_ANALYTICS_PROVIDER_KEY_PATH =
      @"SOFTWARE\CalnoRix\ZalriVio\Console";

        /// <summary>
        /// Name of the value under that key; any nonzero integer there disables analytics.
        /// </summary>
        public const string DISABLE_ANALYTICS_PROVIDER_VALUE =
      "DisableAnalytics";
        private static readonly ILog logger = LogManager.GetLogger(typeof(GoogleAnalyticsClientHelper));
        

        private IZalriVioSessionProvider _provider;
        /// <summary>
        /// Replaced on every ServiceFounded call and read by SessionEnded to decide whether to
        /// report.
        /// </summary>
        private GetAnalyticSettingsResponse _serviceStatus;
        private IAnalyticService _service;
        public event EventHandler GoogleAnalyticsServiceFoundedEvent;

        public GoogleAnalyticsClientHelper(ZalriVioSession session)
        {
            _provider = session.Provider;
            _serviceStatus = new GetAnalyticSettingsResponse();
        }

        public IAnalyticService AnalyticService
        {
            get { return _service; }
            set { _service = value; }
        }



        /// <summary>
        /// Builds the report sent at session end: session fields plus fixed form and control names,
        /// a screenview event type and StartEndSession "end".
        /// </summary>
        private AnalyticData GetInitialData()
        {
            var data = new AnalyticData();
            FillSessionData(data);
            data.FormName = "VirtualClose";
            data.ControlText = "VirtualClose";
            data.StartEndSession = "end";
            data.EventType = "screenview";
            return data;
        }

        public void FillSessionData(AnalyticData data)
        {
            // InstalledUICulture is the UI language the operating system was installed with, not
            // the culture of the current thread.
            CultureInfo culture = CultureInfo.InstalledUICulture;
            data.UserLangauge = culture.Name;
            data.VersionNumber = CalnoRix.ZalriVio.Utils.Version.ToString();
            // The null-conditional chain yields an empty string when there is no current session
            // or organization context.
            data.EnviromentId = _provider.CurrentSession?.OrganizationContext?.EnvId.ToString() ?? "";
            data.OrganizationId = _provider.CurrentSession?.OrganizationContext?.Organization?.OrganizationId.ToString() ?? "";
            // Unlike the two lines above, this needs CurrentSession, AccountContext and Account to
            // be non-null.
            data.UserId = _provider.CurrentSession.AccountContext.Account.UserId.ToString();
            data.ClientIP = String.Empty;
        }

        public void SendReport(AnalyticData data)
        {
            if (ConsoleEdition.IsConsoleInCuForVMwareHorizonMode) return;
            var request = new ReportEntryRequest();
            request.Data = data;
            AnalyticService.ReportEntry(request);
        }

        public void SessionEnded()
        {
            if (_serviceStatus.IsEnabled)
            {
                var data = GetInitialData();
                SendReport(data);
            }
        }
        public void ServiceFounded()
        {
            // Settings are fetched again on each call, and the stored status follows the latest
            // answer.
            _serviceStatus = AnalyticService.GetAnalyticSettings(new GetAnalyticSettingsRequest());
            if (_serviceStatus.IsEnabled)
                if (!IsAnalyticsDisabled())
                    GoogleAnalyticsServiceFoundedEvent?.Invoke(this, new EventArgs());            
        }

        public bool IsAnalyticsDisabled()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey
                  (DISABLE_ANALYTICS_PROVIDER_KEY_PATH, false))
                {
                    if (key == null)
                        return false;
                    // GetValue returns 0 when the value is absent, and any nonzero number becomes
                    // true. For example, 1 gives true and 0 gives false.
                    if (Convert.ToBoolean(Convert.ToInt32(key.GetValue
                        (DISABLE_ANALYTICS_PROVIDER_VALUE, 0)))) return true;
                }
                return false;
            }
            catch (Exception ex) {
                logger.Error("Failed to read DisableAnalytics from SOFTWARE\\CalnoRix\\ZalriVio\\Console registry", ex);
                return false;
            }
        }
    }
}
