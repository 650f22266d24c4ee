/*
 * Wraps the configuration web service client so that each call builds a new client and disposes it
 * when the call returns. Every client gets the stored address, default credentials, the default
 * timeout and the proxy, if one is set. Timeouts are in milliseconds. Status checks use their own
 * shorter timeout. ApplyChanges scales its timeout with the number of update requests.
 */
using System;
using System.Net;

using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Services.LDS;

using log4net;
using CalnoRix.Communication;
using System.Threading;

namespace CalnoRix.Configuration.Services
{
    // lightweight wrapper around client service to automatically dispose the 
    // inner service on exit
    class ConfigurationWSClientWrapper : IConfigurationService, ISupportProxy
    {
        public string Address { get; private set; }
        public IWebProxy Proxy { get; set; }
        public int DefaultTimeout { get; set; }
        public int ApplySettingsTimeout { get; set; }
        public int CheckStatusTimeout { get; set; }


        /// <summary>
        /// Defaults: 100 s for general calls, 150 s as the base for ApplyChanges and 30 s for
        /// status checks.
        /// </summary>
        public ConfigurationWSClientWrapper( string address )
        {
            Address = address;
            DefaultTimeout = 100 * 1000;
            ApplySettingsTimeout = 150 * 1000; // 2 + 0.5 min by default
            CheckStatusTimeout = 30 * 1000;
        }

        /// <summary>
        /// Adds 30 s for every full 500 elements and caps the result at 300 s. For example, 1200
        /// elements gives 150000 + 2×30000 = 210000; 2500 elements gives 300000 before the cap and
        /// stays at 300000. The cap also limits a larger ApplySettingsTimeout.
        /// </summary>
        private int GetApplyChangesTimeout( int elementCount )
        {
            int dwTimeout = ApplySettingsTimeout;
            int extra = (elementCount / 500) * (30 * 1000); // add 0.5 min for each 500 elements

            dwTimeout += extra;
            if ( dwTimeout > (300 * 1000) ) // never exceed 5 min
                dwTimeout = (300 * 1000);

            return dwTimeout;
        }

        private ConfigurationWSClient CreateInnerService()
        {
            var service = new ConfigurationWSClient();
            service.Url = Address;
            service.UseDefaultCredentials = true;
            service.Timeout = DefaultTimeout;
            // Without a proxy set, the client keeps its own default proxy; a Proxy set later
            // affects only clients created after that.
            if ( Proxy != null )
                service.Proxy = Proxy;
            return service;
        }

        #region IConfigurationService Members

        public ConfigurationPublishResult Upgrade( ConfigurationPublishRequest request )
        {
            using( ConfigurationWSClient service = CreateInnerService() )
            {
                return service.Upgrade( request );
            }
        }

        public ConfigurationLatestVersionResponse GetLatestVersion( ConfigurationRequest version )
        {
            using( ConfigurationWSClient service = CreateInnerService() )
            {
                return service.GetLatestVersion( version );
            }
        }

        public PendingUpdatesStatus GetPendingUpdatesStatus( ConfigurationRequest version )
        {
            using ( ConfigurationWSClient service = CreateInnerService() )
            {
                service.Timeout = this.CheckStatusTimeout;
                return service.GetPendingUpdatesStatus( version );
            }
        }

        public ConfigurationUpdate GetPendingUpdates( ConfigurationRequest version )
        {
            using( ConfigurationWSClient service = CreateInnerService() )
            {
                return service.GetPendingUpdates( version );
            }
        }

        public ConfigurationCheckInResponse ApplyChanges( ConfigurationCheckInRequest changes )
        {
            using( ConfigurationWSClient service = CreateInnerService() )
            {
                service.Timeout = GetApplyChangesTimeout( changes.UpdateRequestCount );
                return service.ApplyChanges( changes );
            }
        }

        public QueryAsyncProgressResponse QueryAsyncProgress( ConfigurationRequest version )
        {
            using( ConfigurationWSClient service = CreateInnerService() )
            {
                return service.QueryAsyncProgress( version );
            }
        }

        /// <summary>
        /// Any exception from creating the proxy is ignored, and the previous Proxy value stays in
        /// use.
        /// </summary>
        void ISupportProxy.RefreshProxy( ProxySettings settings )
        {
            try
            {
                Proxy = settings.CreateProxy( Address );
            }
            catch ( Exception )
            {
            }
        }

        #endregion
    }

}
