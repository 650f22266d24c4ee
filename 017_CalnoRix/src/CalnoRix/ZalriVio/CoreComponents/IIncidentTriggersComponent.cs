/*
 * Incident trigger contract: asynchronous changeset submission plus seven events for added,
 * updated and removed triggers and for changes to schedule settings, scope folders, enabled state
 * and filters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IIncidentTriggersComponent
    {
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerAdded;
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerUpdated;
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerRemoved;
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScheduleSettingsUpdated;
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScopeFoldersUpdated;
        event EventHandler<IncidentTriggerEventArgs> IncidentTriggerEnabledUpdated;
        /// <summary>
        /// Only the filter event uses IncidentTriggerFilterEventArgs; the other six share
        /// IncidentTriggerEventArgs.
        /// </summary>
        event EventHandler<IncidentTriggerFilterEventArgs> IncidentTriggerFilterUpdated;

        /// <summary>
        /// Gets a list of all triggers
        /// </summary>
        IReadOnlyCollection<IncidentTriggerModel> GetAllTriggers();

        /// <summary>
        /// Submits a Changeset of trigger models; the background and sync flags default to false.
        /// </summary>
        Task SubmitChanges(Changeset<IncidentTriggerModel> update, bool isBackgroundOperation = false, bool isSyncMode = false);
    }
}
