/*
 * Completes the common configuration component manager with its shutdown, offline-time and
 * cache-location behaviour. Deactivate lets the base shut down first, then disposes the common
 * configuration service client factory and clears the instance descriptor. The allowed offline
 * time has no limit, and cached data is kept under the persistent folder.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Configuration.Client.Components;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ServiceDiscovery.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Factories;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Properties;
using CalnoRix.ZalriVio.CoreAdapter.Configuration;
using CalnoRix.ZalriVio.CoreAdapter.Configuration.Providers;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using log4net;
using System;
using System.IO;

namespace CalnoRix.ZalriVio.CoreAdapter
{


    public partial class CoreCommonConfigurationComponentManager : CoreBaseConfigurationComponentManager<ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport, ICommonConfigurationServiceClient>, ICoreCommonConfigurationComponentManager
    {
        protected override ILog Log => _Log;

        #region GenericConfigurationComponentManager<T>

        public override void Deactivate()
        {
            base.Deactivate();
            // Disposes the factory and nulls it before dropping the descriptor; the
            // null-conditional check skips this step when the descriptor or the factory is already
            // cleared.
            if (InstanceDescriptor?.CommonConfigurationServiceClientFactory != null)
            {
                InstanceDescriptor.CommonConfigurationServiceClientFactory.Dispose();
                InstanceDescriptor.CommonConfigurationServiceClientFactory = null;
            }

            InstanceDescriptor = null;
        }

        protected override TimeSpan GetAllowedOfflineTime(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            // Ignores the descriptor, so common configuration may stay offline for any length of
            // time.
            return TimeSpan.MaxValue;
        }

        #endregion //GenericConfigurationComponentManager<T>

        protected override string GetCacheDirectoryPath()
        {
            // Joins three parts: the persistent folder, then the common directory, then its cache
            // subdirectory.
            return Path.Combine(Utils.PersistentFolder, CacheDirectoryNames.CommonDirectory, CacheDirectoryNames.CommonCacheDirectory);
        }
    }


}
