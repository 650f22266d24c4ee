/*
 * Two contracts. The first is a read side exposing a PublicConfiguration, its int revision, two
 * load-state flags and three events. The second extends it with calls for loading, unloading and
 * setting the revision.
 */
using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IPublicConfiguration
    {
        event EventHandler<ConfigurationEventArgs<PublicConfiguration>> PublicConfigurationLoaded;
        event EventHandler<ConfigurationEventArgs<PublicConfiguration>> PublicConfigurationUnloaded;
        event EventHandler PublicConfigurationLoadedFinished;
        PublicConfiguration PublicConfig { get; }
        int Revision { get; }
        bool IsPublicConfigurationLoaded { get; }
        bool IsLegacyPublicConfigurationLoaded { get; }
    }

    public interface IPublicConfigurationManager : IPublicConfiguration
        {
            void HandleConfigLoad();
            /// <summary>
            /// Unlike the two parameterless load calls, this one takes the configuration and its
            /// revision from the caller.
            /// </summary>
            void HandleLegacyConfigLoad(PublicConfiguration publicConfiguration, int revision);
            void HandleCoreConfigLoad();
            void HandleUnload();
            void ChangeRevision(int revision);
        }
}
