/*
 * Contract that takes record add and update notifications and raises events when observables are
 * added, updated or removed. There are four Fire methods, one named for each of the four events,
 * and C# lets only the declaring type raise an event, so these methods give other code a way to
 * trigger them. The record handlers return a HashSet of strings, so no string appears twice in a
 * result.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.MonitorDataDestination;
using CalnoRix.ZalriVio.Client.Incidents.Observer;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.IncidentsViewer.Communication;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public interface ITriggersManager
    {
        event System.EventHandler<AddOrUpdateObservableEventArgs> ObservableAdded;
        event System.EventHandler<RemoveObservableEventArgs> ObservableRemoved;
        event System.EventHandler<AddOrUpdateObservableEventArgs> ObservableUpdated;
        event System.EventHandler RemoveAdvancedTriggersObservables;
        
        HashSet<string> OnRecordUpdated(UpdateRecordEventArgs e);

        HashSet<string> OnRecordAdded(AddRecordEventArgs e);

        void FireObservableAdded(AddOrUpdateObservableEventArgs e);

        void FireObservableRemoved(RemoveObservableEventArgs e);

        void FireObservableUpdated(AddOrUpdateObservableEventArgs e);

        void FireRemoveAdvancedTriggersObservables(System.EventArgs e);

        /// <summary>
        /// Add and Remove take a table name and a list of properties, while Update takes one
        /// TriggerFilterProperty instead.
        /// </summary>
        void AddObservableTrigger(string tableName, List<string> properties, IncidentTrigger trigger);

        void RemoveObservableTrigger(string tableName, List<string> properties, IncidentTrigger trigger);
        
        void UpdateObservableTrigger(string tableName, TriggerFilterProperty advancedTriggerFilterProperty, IncidentTrigger trigger);

        void FillObservablesCollection(Dictionary<string, List<IncidentTrigger>> advancedTriggersList);
    }
}
