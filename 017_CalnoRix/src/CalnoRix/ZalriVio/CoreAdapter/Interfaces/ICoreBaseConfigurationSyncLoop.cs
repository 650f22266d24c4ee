/*
 * Sync loop contract. It is activated with the active components, an initial sync status, the
 * allowed offline time and the loop interval. It exposes the current sync status and raises events
 * when the offline restriction is crossed or the connection status changes.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Events;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICoreBaseConfigurationSyncLoop<in TComponent> : IDeactivatable
        where TComponent : IBaseConfigurationComponent
    {
        CoreConfigurationSyncStatus SyncStatus { get; }

        event EventHandler<OfflineRestrictionEventArgs> OfflineRestrictionCrossed;

        void Activate(IReadOnlyCollection<TComponent> activeComponents, CoreConfigurationSyncStatus syncStatus, TimeSpan allowedOfflineTime, TimeSpan syncLoopInterval);

        event EventHandler ConnectionStatusChanged;

        /// <summary>
        /// The property is nullable, so callers must handle a missing status.
        /// </summary>
        ConfigurationConnectionStatus? ConnectionStatus { get; set; }
    }
}
