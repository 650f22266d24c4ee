/*
 * Sends configuration-service calls to a SOAP web service at a fixed address. Each call gets a
 * fresh client from CreateService and disposes it when the call ends. Each call also picks its own
 * timeout: status checks, latest-version requests and change submissions replace the default set
 * on the new client, and the timeout for change submissions grows with the number of changes.
 * After every call that obtained a client, whether it returned or threw, the client's outgoing
 * message size is copied into LastOutgoingMessageSize, so that property holds the size from the
 * latest such call.
 */
using log4net;

using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;

using CalnoRix.Configuration.Services.LDS;
using CalnoRix.WebServices;
using CalnoRix.Core.Logging;
using CalnoRix.Configuration.Services;
using CalnoRix.Configuration;
using System.Web.Services.Protocols;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Communication;
using CalnoRix.Core.Services;


namespace CalnoRix.Configuration.Services
{
    class ConfigurationWSClientWrapper : CalnoRix.Configuration.Communicaton.IConfigurationService,
        ISupportProxy, ITrackSoapMessageSize, ISuppressStatusFailures
    {
        static log4net.ILog log =
                log4net.LogManager.GetLogger("ConfigurationWSClientWrapper");

        private string address;
        public string Address
        {
            get
            {
                return address;
            }
            private set
            {
                address = value;
            }
        }

        /// <summary>
        /// Each new wrapper starts with these timeouts. Every call reads them afresh when building
        /// its client, so a change through the public setters takes effect on the next call.
        /// </summary>
        public ConfigurationWSClientWrapper(string serviceAddress)
        {
            Address = serviceAddress;
            DefaultTimeout = 100000;
            ApplySettingsTimeout = 150000;
            CheckStatusTimeout = 30000;
            LatestVersionTimeout = 300 * 1000;
            StatusRetries = 3;
        }

        private int defaultTimeout;
        public int DefaultTimeout
        {
            get
            {
                return defaultTimeout;
            }
            set
            {
                defaultTimeout = value;
            }
        }
        private int applySettingsTimeout;
        public int ApplySettingsTimeout
        {
            get
            {
                return applySettingsTimeout;
            }
            set
            {
                applySettingsTimeout = value;
            }


        }
        private int checkStatusTimeout;
        public int CheckStatusTimeout
        {
            get
            {
                return checkStatusTimeout;
            }
            set
            {
                checkStatusTimeout = value;
            }
        }
        private int latestVersionTimeout;
        public int LatestVersionTimeout
        {
            get
            {
                return latestVersionTimeout;
            }
            set
            {
                latestVersionTimeout = value;
            }
        }

        private int statusRetries;
        public int StatusRetries
        {
            get
            {
                return statusRetries;
            }
            set
            {
                statusRetries = value;
            }
        }

        /// <summary>
        /// Adds 30000 to ApplySettingsTimeout for each full 500 changes and caps the sum at 300000.
        /// With the default of 150000, 499 changes stay at 150000 because of integer division. 1200
        /// changes give 2 * 30000 + 150000 = 210000. 5000 changes give 450000, which is cut to
        /// 300000.
        /// </summary>
        int GetApplyChangesTimeout(int changesCount)
        {
            int toReturn = ApplySettingsTimeout;
            int count = changesCount / 500;
            count *= 30 * 1000;
            toReturn += count;

            if (toReturn > 300 * 1000)
                toReturn = 300 * 1000;

            return toReturn;
        }

        /// <summary>
        /// Builds a client pointed at Address with DefaultTimeout and the current user's default
        /// credentials. Explicit credentials from the shared WebServicesController are assigned
        /// afterwards, so they take the place of the default ones. The caller owns the returned
        /// client and must dispose it.
        /// </summary>
        private ConfigurationWSClient CreateService()
        {
            ConfigurationWSClient service =
                new ConfigurationWSClient();
            
                    service.Url = Address;
            service.UseDefaultCredentials = true;
            service.Timeout = DefaultTimeout;
            if (WebServicesController.Controller.ServiceCredentials
                != null)
            {
                service.Credentials =
                    WebServicesController.Controller.ServiceCredentials;
            }

            return service;
        }

        #region IConfigurationService Members

        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // No timeout override here, so the upgrade runs with DefaultTimeout from
                    // CreateService.
                    return service.Upgrade(request);
                }
                finally
                {
                    // Sits in finally so the size is recorded even when the call throws a SOAP or
                    // network error.
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }
        }

        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            using(ConfigurationWSClient service =
                CreateService())
            {
                try
                {

                    log.Debug(string.Format("Setting latest version timeout to {0}", LatestVersionTimeout));
                    // Latest-version requests replace the default of 100000 with
                    // LatestVersionTimeout, which is 300000 unless changed. The debug lines log
                    // the value before and after the assignment.
                    service.Timeout = LatestVersionTimeout;
                    log.Debug(string.Format("Latest version timeout was set to {0}", service.Timeout));
                    return service.GetLatestVersion(version);
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;

                }
            }
        }

        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // Status checks use the shorter CheckStatusTimeout, 30000 by default, in place
                    // of the default timeout.
                    service.Timeout =
                        CheckStatusTimeout;
                    return service.GetPendingUpdatesStatus(version);
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }

        }

        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // Keeps DefaultTimeout; only status, latest-version and apply calls change the
                    // client's timeout.
                    return service.GetPendingUpdates(version);
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }

        }

        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // The timeout scales with ChangeCount through GetApplyChangesTimeout. The
                    // changes argument must be non-null, because ChangeCount is read before the
                    // service is called.
                    service.Timeout =
                        GetApplyChangesTimeout(changes.ChangeCount);
                    return service.ApplyChanges(changes);
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }
        }

        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest version)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // Uses DefaultTimeout, as set by CreateService.
                    return service.QueryAsyncProgress(version);
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }
        
        }

        public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            using (ConfigurationWSClient service =
                CreateService())
            {
                try
                {
                    // Also uses DefaultTimeout, although a version upgrade is a single request.
                    return service.UpgrateConfigurationVersion(request);
                    
                }
                finally
                {
                    LastOutgoingMessageSize =
                        service.LastOutgoingMessageSize;
                }
            }
        }

        #endregion

        #region ISupportProxy Members

        void ISupportProxy.RefreshProxy(ProxySettings proxySettings)
        {

        }

        #endregion

        int lastOutgoingMessageSize;
        /// <summary>
        /// Every service call overwrites this value, so read it right after the call whose message
        /// size is wanted.
        /// </summary>
        public int LastOutgoingMessageSize
        {
            get
            {
                return lastOutgoingMessageSize;
            }
            private set
            {
                lastOutgoingMessageSize = value;
            }
        }

        public void RecordLastOutgoingMessageSize(int size)
        {
            
        }
    }
}
