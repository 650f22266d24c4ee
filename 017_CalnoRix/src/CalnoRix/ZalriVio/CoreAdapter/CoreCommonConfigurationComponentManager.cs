/*
 * Adapts the generic configuration component manager to the common configuration service by
 * passing every dependency straight to the base class and overriding only a few hooks. It supplies
 * its own logger, places the on-disk cache under the persistent folder, and returns an unlimited
 * allowed offline time. On deactivation it runs the base teardown first, then disposes the
 * instance descriptor's service client factory and clears the descriptor.
 */
using System;
using System.IO;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Contracts;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class CoreCommonConfigurationComponentManager :
        CoreBaseConfigurationComponentManager<ICommonConfigurationComponent,
            ICommonConfigurationComponentWithLegacyModeSupport, ICommonConfigurationServiceClient>,
        ICoreCommonConfigurationComponentManager,
        IDeactivatable
    {
        /// <summary>
        /// Logger named after this class; the base class reaches it through the overridden Log
        /// property.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(typeof(CoreCommonConfigurationComponentManager));        
        
        /// <summary>
        /// Adds no logic of its own; all wiring lives in the base constructor.
        /// </summary>
        public CoreCommonConfigurationComponentManager(
            IPublicConfiguration publicConfiguration,
            ICommonConfigurationComponent[] components,
            IReadCoreCommonConfigurationClient readCoreConfigurationClient,
            IConfigurationCache configurationCache,
            ICoreCommonConfigurationComponentsHelper configurationComponentsHelper,
            ICoreCommonConfigurationSyncLoop configurationSyncLoop,
            ICoreCommonConfigurationStatsInspector configurationStatsInspector,
            ISaveConfigurationCacheJob saveConfigurationCacheJob
            ) : base(publicConfiguration, components, readCoreConfigurationClient, configurationCache,
            configurationComponentsHelper, configurationSyncLoop, configurationStatsInspector, saveConfigurationCacheJob)
        {
        }

        protected override ILog Log
        {
            get { return _log; }
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // The null-conditional check lets Deactivate run when no descriptor was ever set;
            // because the descriptor is cleared below, a second call skips the dispose.
            if (InstanceDescriptor?.CommonConfigurationServiceClientFactory != null)
            {
                InstanceDescriptor.CommonConfigurationServiceClientFactory.Dispose();
                InstanceDescriptor.CommonConfigurationServiceClientFactory = null;
            }
            InstanceDescriptor = null;
        }

        /// <summary>
        /// Ignores the descriptor and returns TimeSpan.MaxValue, so any offline duration stays
        /// within the allowed limit.
        /// </summary>
        protected override TimeSpan GetAllowedOfflineTime(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            return TimeSpan.MaxValue;
        }

        protected override string GetCacheDirectoryPath()
        {
            // Joins the persistent folder, the configuration segment and the common segment, in
            // that order.
            return Path.Combine(Utils.PersistentFolder, ServiceNameSegments.ConfigurationSegment, ServiceNameSegments.CommonSegment);
        }
    }
}
