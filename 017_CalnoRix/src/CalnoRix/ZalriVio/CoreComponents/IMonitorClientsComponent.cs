/*
 * Monitor client contract: lookup by client id, a read-only Model collection, asynchronous add,
 * update and delete, and events for added clients, updated clients, deleted clients and template
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IMonitorClientsComponent
    {
        MonitorClientModel GetMonitorClient(string clientId);
        /// <summary>
        /// Add and update each have single and batch overloads; syncMode defaults to false, while
        /// backgroundOperation must always be given.
        /// </summary>
        Task AddMonitorClient(MonitorClientModel client, bool backgroundOperation, bool syncMode = false);
        Task AddMonitorClient(IEnumerable<MonitorClientModel> clients, bool backgroundOperation, bool syncMode = false);
        Task UpdateMonitorClient(MonitorClientModel client, bool backgroundOperation, bool syncMode = false);
        Task UpdateMonitorClient(IEnumerable<MonitorClientModel> clients, bool backgroundOperation, bool syncMode = false);
        /// <summary>
        /// Delete takes only a client id and backgroundOperation and has no syncMode.
        /// </summary>
        Task DeleteMonitorClient(string clientId, bool backgroundOperation);

        IReadOnlyCollection<MonitorClientModel> Model { get; }

        event EventHandler<MonitorClientsAddedEventArgs> MonitorClientsAdded;
        event EventHandler<MonitorClientsUpdatedEventArgs> MonitorClientsUpdated;
        event EventHandler<MonitorClientsDeletedEventArgs> MonitorClientsDeleted;
        /// <summary>
        /// Template updates reuse MonitorClientsUpdatedEventArgs, so handlers tell them apart by
        /// the event they subscribe to, not by the argument type.
        /// </summary>
        event EventHandler<MonitorClientsUpdatedEventArgs> MonitorClientsTemplateUpdate;
    }
}
