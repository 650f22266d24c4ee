/*
 * Wraps a configuration web-service client behind IConfigurationService. Each service method
 * builds a fresh client through CreateClient, which sets its URL, credentials and DefaultTimeout.
 * Some methods then swap in their own timeout before the call is forwarded, and the client is
 * disposed at the end of the method. Every call copies the client's outgoing message size into
 * LastOutgoingMessageSize in a finally block, so the size is recorded even when the call throws.
 * The timeout values are ordinary settable properties, read when each call starts, so a change
 * takes effect from the next call.
 */
using log4net;
using CalnoRix.Communication;
using CalnoRix.Configuration.Services.LDS;
using CalnoRix.Core.Services;
using CalnoRix.WebServices;
using System;
using System.Web.Services.Protocols;

namespace CalnoRix.Configuration.Communicaton
{
    internal class ConfigurationWSClientWrapper :IConfigurationService,ISupportProxy,ITrackSoapMessageSize, ISuppressStatusFailures
    {
        /// <summary>
        /// Address is fixed for the life of the wrapper, while the timeout defaults set here can be
        /// replaced through the public setters before any call.
        /// </summary>
        public ConfigurationWSClientWrapper(String address)
        {
            Address = address;

            DefaultTimeout = 100000;
            ApplySettingsTimeout = 150000;
            CheckStatusTimeout = 30000;
            LatestVersionTimeout = 300000;
            StatusRetries = 3;
        }

        static ILog logger = LogManager.GetLogger("ConfigurationWSClientWrapper");

        public String Address { get; private set; }
        public int DefaultTimeout { get; set; }
        public int ApplySettingsTimeout { get; set; }
        public int CheckStatusTimeout { get; set; }
        public int LatestVersionTimeout { get; set; }
        public int StatusRetries { get; set; }

        /// <summary>
        /// Adds 30000 to ApplySettingsTimeout for every full 500 elements and caps the sum at
        /// 300000. For example, 1200 elements give 1200 / 500 = 2 steps, so the result is 150000 +
        /// 60000 = 210000. 5000 elements give 150000 + 300000, which is cut to 300000. Fewer than
        /// 500 elements leave the base value unchanged.
        /// </summary>
        int CalculateApplyTimeout(int oldElementCount)
        {
            int result = ApplySettingsTimeout;

            int reactorSize = oldElementCount / 500;
            reactorSize *= 30000;

            result += reactorSize;

            // The cap applies to the total, so an ApplySettingsTimeout set above 300000 is also
            // lowered to 300000.
            if (result > 300000)
                result = 300000;

            return result;
        }

        /// <summary>
        /// Default credentials are used unless the shared WebServicesController holds service
        /// credentials, in which case those replace them.
        /// </summary>
        ConfigurationWSClient CreateClient()
        {
            ConfigurationWSClient client = new ConfigurationWSClient();
            client.Url = Address;
            client.UseDefaultCredentials = true;
            client.Timeout = DefaultTimeout;
            if (WebServicesController.Controller.ServiceCredentials != null)
            {
                client.Credentials = WebServicesController.Controller.ServiceCredentials;
            }
            return client;
        }

        #region IConfigurationService Members

        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    return client.Upgrade(request);
                }
                finally
                {
                    // The finally block sits inside the using block, so it runs before the client
                    // is disposed and the size can still be read; it also runs when the call
                    // fails.
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {

            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    // Fetching the latest version uses its own, longer timeout instead of
                    // DefaultTimeout. The two debug lines log the requested value and the value
                    // the client actually holds.
                    logger.Debug($"Setting latest version timeout to {LatestVersionTimeout}");
                    client.Timeout = LatestVersionTimeout;
                    logger.Debug($"Latest version timeout was set to {client.Timeout}");
                    return client.GetLatestVersion(version);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    // Status checks use the shorter CheckStatusTimeout in place of DefaultTimeout.
                    client.Timeout = CheckStatusTimeout;
                    return client.GetPendingUpdatesStatus(version);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }


        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    return client.GetPendingUpdates(version);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    // The timeout grows with the number of changes in the request, as computed by
                    // CalculateApplyTimeout; changes must not be null because ChangeCount is read
                    // from it.
                    client.Timeout = CalculateApplyTimeout(changes.ChangeCount);
                    return client.ApplyChanges(changes);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest version)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    return client.QueryAsyncProgress(version);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            using (ConfigurationWSClient client = CreateClient())
            {
                try
                {
                    return client.UpgrateConfigurationVersion(request);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }
        #endregion


        #region ISupportProxy Members

        void ISupportProxy.RefreshProxy(ProxySettings settings)
        {
            
        }

        #endregion

        #region ITrackSoapMessageSize Members

        /// <summary>
        /// Holds the size from the most recent call on this wrapper. All calls write the same
        /// property, so after overlapping calls it shows the size from whichever finally block ran
        /// last.
        /// </summary>
        public int LastOutgoingMessageSize { get; private set; }

        public void RecordLastOutgoingMessageSize(int size) { }

        #endregion

    }
}
