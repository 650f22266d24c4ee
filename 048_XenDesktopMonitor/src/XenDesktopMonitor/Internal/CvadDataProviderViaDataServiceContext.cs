/*
 * Base for providers that read CVAD monitoring data from the Monitor OData service through a
 * DataServiceContext. The constructor resolves the server base URL from registry settings once and
 * keeps the credentials. Derived classes supply VersionNumber, which ServiceRoot turns into the
 * endpoint. They must pass every context they create to ConfigureDataServiceContext before
 * querying.
 */
using System;
using System.Data.Services.Client;
using System.Net;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;

namespace XenDesktopMonitor.Internal
{
    /// <summary>
    /// Provider of CVAD data via dataServiceContext.
    /// See pages https://developer.cloud.com/citrixworkspace/virtual-apps-and-desktops/monitor/docs/overview,
    /// https://support.citrix.com/article/CTX320687/monitoring-data-model
    /// </summary>
    internal abstract class CvadDataProviderViaDataServiceContext : ICvadDataProvider
    {
        private readonly Uri _serverUrl;
        private readonly NetworkCredential _credentials;

        protected CvadDataProviderViaDataServiceContext(string serverAddress, NetworkCredential credentials)
        {
            _serverUrl = SettingsProvider.GetServerUrl(serverAddress);
            // Null credentials fail here at construction instead of at the first request.
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }

        protected abstract int VersionNumber { get; }

        protected Uri ServiceRoot => new Uri($"{_serverUrl}Citrix/Monitor/OData/v{VersionNumber}/Data");

        public abstract bool TestConnection();

        public abstract bool SupportsODataInstances();

        public abstract MonitorDataUnit GetData(XDCollectingSettings dataSettings, PSClasses psClasses, bool getPublishedApps);

        protected void ConfigureDataServiceContext(DataServiceContext dataServiceContext)
        {
            dataServiceContext.Credentials = _credentials;

            // NoTracking returns fresh entity objects per query without identity tracking.
            dataServiceContext.MergeOption = MergeOption.NoTracking;

            // DataServiceContext.Timeout is in seconds, so this sets 180.
            dataServiceContext.Timeout = (int)TimeSpan.FromMinutes(3).TotalSeconds;
        }
    }
}
