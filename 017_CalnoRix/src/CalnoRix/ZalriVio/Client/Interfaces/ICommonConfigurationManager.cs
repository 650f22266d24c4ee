/*
 * Splits common configuration into a read side and a manager side. The read side holds the current
 * config, a loaded flag and load and unload events. The manager side adds HandleConfigLoad and
 * HandleUnload.
 */
using ZalriVio.Configuration.Client;
using CalnoRix.Configuration;
using System;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ICommonConfiguration
    {
        CommonConfiguration CommonConfig { get; }
        bool IsCommonConfigurationLoaded { get; }

        event EventHandler<ConfigurationEventArgs<CommonConfiguration>> CommonConfigurationLoaded;
        event EventHandler<ConfigurationEventArgs<CommonConfiguration>> CommonConfigurationUnloaded;
    }

    public interface ICommonConfigurationManager : ICommonConfiguration
    {
        void HandleConfigLoad(CommonConfiguration commonConfiguration);
        void HandleUnload();
    }
}
