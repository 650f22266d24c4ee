/*
 * Keeps a shared index from table name to property name to the set of incident triggers whose
 * filters read that property, and answers which triggers a record insert or update should fire.
 * Triggers enter the index through FillObservablesCollection or AddObservableTrigger and leave or
 * change through RemoveObservableTrigger and UpdateObservableTrigger. Those edits raise added,
 * updated or removed events when a table is first watched, gains or loses a watched property, or
 * stops being watched; the constructor wires these events to the engine's observer. The index is
 * static, so every instance shares the one dictionary that the latest constructor created.
 */
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Expressions;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class TriggersStore : ITriggersManager
    {
        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection, so every
        /// method logs under the same name.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static object lockObject = new object();

        /// <summary>
        /// Shape is table name, then property name, then trigger ids. The code removes a property
        /// key once its set is empty, and RemoveObservableTrigger also drops a table once it has no
        /// properties left, so lookups can treat a present key as actively watched.
        /// </summary>
        public static Dictionary<string, Dictionary<string, HashSet<IncidentTriggerId>>> TriggersObservablesCollection { get; set; }

        public event EventHandler<ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs> ObservableAdded;
        public event EventHandler<ZalriVio.Client.Incidents.Observer.RemoveObservableEventArgs> ObservableRemoved;
        public event EventHandler<ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs> ObservableUpdated;
        public event EventHandler RemoveAdvancedTriggersObservables;

        /// <summary>
        /// Each construction replaces the shared static index with an empty one, so any triggers
        /// indexed by an earlier instance are lost and the collection must be refilled afterwards.
        /// </summary>
        public TriggersStore(paConsoleEngine engine)
        {
            TriggersObservablesCollection = new Dictionary<string, Dictionary<string, HashSet<IncidentTriggerId>>>();

            // Without an observer on the engine the events have no subscribers, and the Fire
            // methods then do nothing because of their null-conditional invokes.
            if (engine.TriggersObserver != null)
            {
                ObservableAdded += engine.TriggersObserver.OnObservableAdded;
                ObservableRemoved += engine.TriggersObserver.OnObservableRemoved;
                ObservableUpdated += engine.TriggersObserver.OnObservableUpdated;
                RemoveAdvancedTriggersObservables += engine.TriggersObserver.OnRemoveAdvancedTriggersObservables;
            }
        }

        /// <summary>
        /// Returns null when the record's table is not watched or has no entity name, but an empty
        /// set when the table is watched and none of the affected properties has triggers, so
        /// callers can tell the two cases apart.
        /// </summary>
        public HashSet<string> OnRecordUpdated(UpdateRecordEventArgs e)
        {
            HashSet<string> triggersIds = new HashSet<string>();
            try
            {
                string entityName = e?.Record?.EntityName;
                if (string.IsNullOrEmpty(entityName) || !TriggersObservablesCollection.ContainsKey(entityName))
                {
                    return null;
                }
                // Only the properties the update reported as changed are checked. If table "T"
                // maps property "X" to triggers 1 and 2, an update touching only "Y" yields an
                // empty set.
                foreach (var propertyName in e.Results.AffectedProperties)
                {
                    AddPropertyToTriggerObservable(entityName, propertyName, triggersIds);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the ids gathered before the failure are still
                // returned.
                Logger.Error($"OnRecordUpdated - error {ex}");
            }

            return triggersIds;
        }

        /// <summary>
        /// Same contract as OnRecordUpdated, including null for an unwatched table.
        /// </summary>
        public HashSet<string> OnRecordAdded(AddRecordEventArgs e)
        {
            HashSet<string> triggersIds = new HashSet<string>();
            try
            {
                string entityName = e?.Record?.EntityName;
                if (string.IsNullOrEmpty(entityName) || !TriggersObservablesCollection.ContainsKey(entityName))
                {
                    return null;
                }
                // A new record has no changed-property list, so every property key on the record
                // is checked against the index.
                foreach (var property in e.Record.Properties)
                {
                    AddPropertyToTriggerObservable(entityName, property.Key, triggersIds);
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"OnRecordAdded - error {ex}");
            }
            return triggersIds;
        }

        /// <summary>
        /// Appends into the caller's set, so ids found across several properties accumulate in a
        /// single result. The caller has already confirmed that recordType is in the index.
        /// </summary>
        private void AddPropertyToTriggerObservable(string recordType, string propertyName, HashSet<string> triggersIds)
        {
            try
            {
                if (!TriggersObservablesCollection[recordType].ContainsKey(propertyName))
                {
                    return;
                }

                foreach (var incidentTriggerId in TriggersObservablesCollection[recordType][propertyName])
                {
                    // A trigger watching two changed properties is reported once.
                    // Automation-compliance triggers stay in the index but are never returned from
                    // here.
                    if (triggersIds.Contains(incidentTriggerId.TriggerId) || incidentTriggerId.TriggerType == CalnoRix.ZalriVio.Incidents.eIncidentType.AutomationCompliance)
                    {
                        continue;
                    }

                    triggersIds.Add(incidentTriggerId.TriggerId);
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"AddPropertyToTriggerObservable - error {ex}");
            }
        }

        /// <summary>
        /// These four helpers raise the matching event only when it has at least one subscriber.
        /// </summary>
        public void FireObservableAdded(ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs e)
        {
            ObservableAdded?.Invoke(this, e);
        }

        public void FireObservableRemoved(ZalriVio.Client.Incidents.Observer.RemoveObservableEventArgs e)
        {
            ObservableRemoved?.Invoke(this, e);
        }

        public void FireObservableUpdated(ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs e)
        {
            ObservableUpdated?.Invoke(this, e);
        }

        public void FireRemoveAdvancedTriggersObservables(EventArgs e)
        {
            RemoveAdvancedTriggersObservables?.Invoke(this, e);
        }

        /// <summary>
        /// Registers one trigger against a table and its filter properties. The change is ignored
        /// when the property list is null or the trigger is disabled, and any exception, such as a
        /// null trigger, is logged rather than thrown.
        /// </summary>
        public void AddObservableTrigger(string tableName, List<string> properties, IncidentTrigger trigger)
        {
            try
            {
                if (properties == null)
                {
                    return;
                }

                bool isNewTable = false;
                bool isNewPropertyAdded = false;

                if (!trigger.Enabled)
                { 
                    return; 
                }

                // The id pairs the trigger's id with its type. Adding and removing match entries
                // through IncidentTriggerId's own equality.
                IncidentTriggerId incidentTriggerId = new IncidentTriggerId() { TriggerId = trigger.TriggerID, TriggerType = trigger.TriggerType };

                if (!TriggersObservablesCollection.ContainsKey(tableName))
                {
                    TriggersObservablesCollection[tableName] = new Dictionary<string, HashSet<IncidentTriggerId>>();
                    isNewTable = true;
                    Logger.Debug($"AddObservableTrigger - ObservableAdded,  name = {tableName}");
                    // The added event carries only the properties passed in. Properties added to
                    // an already watched table are reported instead by the updated event below,
                    // which sends the table's full key list.
                    FireObservableAdded(new ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs() { TableName = tableName, Properties = properties });
                }

                foreach (var propertyName in properties)
                {
                    if (!TriggersObservablesCollection[tableName].ContainsKey(propertyName))
                    {
                        TriggersObservablesCollection[tableName][propertyName] = new HashSet<IncidentTriggerId>();
                        isNewPropertyAdded = true;
                        Logger.Debug($"AddObservableTrigger - property added to table {tableName}, name = {propertyName}");
                    }
                    // Re-adding a trigger that is already indexed changes nothing and logs
                    // nothing.
                    if (!TriggersObservablesCollection[tableName][propertyName].Contains(incidentTriggerId))
                    {
                        TriggersObservablesCollection[tableName][propertyName].Add(incidentTriggerId);
                        Logger.Debug($"AddObservableTrigger - trigger added, name = {trigger.TriggerName}, id = {trigger.TriggerID}");
                    }
                }

                // fire the update event only for new properties added (no new triggers for the same property)
                if (!isNewTable && isNewPropertyAdded)
                {
                    // Example: table "T" already watches "A" and a trigger adds "A" and "B". Only
                    // "B" is new, so the updated event is fired once with ["A", "B"]. Had both
                    // been present already, no event would fire.
                    var updatedProperties = TriggersObservablesCollection[tableName].Keys.ToList();
                    Logger.Debug($"AddObservableTrigger - ObservableUpdated, table name = {tableName}");
                    FireObservableUpdated(new ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs() { TableName = tableName, Properties = updatedProperties });
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"AddObservableTrigger - error {ex}");
            }
        }

        /// <summary>
        /// Unregisters a trigger from the listed properties of a table. Unknown tables and a null
        /// list return without change.
        /// </summary>
        public void RemoveObservableTrigger(string tableName, List<string> properties, IncidentTrigger trigger)
        {
            try
            {
                if (!TriggersObservablesCollection.ContainsKey(tableName))
                {
                    return;
                }

                if (properties == null)
                {
                    return;
                }

                IncidentTriggerId incidentTriggerId = new IncidentTriggerId() { TriggerId = trigger.TriggerID, TriggerType = trigger.TriggerType };

                // Properties not in the index are skipped, so the list may name properties this
                // trigger never registered.
                foreach (var propertyName in properties)
                {
                    if (!TriggersObservablesCollection[tableName].ContainsKey(propertyName))
                    {
                        continue;
                    }

                    // Other triggers on the same property keep it watched. Only an empty set
                    // causes the property to be dropped.
                    if (TriggersObservablesCollection[tableName][propertyName].Contains(incidentTriggerId))
                    {
                        TriggersObservablesCollection[tableName][propertyName].Remove(incidentTriggerId);
                    }

                    // no more triggers for the recordType.property, remove it from the collection
                    if (!TriggersObservablesCollection[tableName][propertyName].Any())
                    {
                        TriggersObservablesCollection[tableName].Remove(propertyName);

                        // no more properties to observe in this table, remove the table
                        if (TriggersObservablesCollection[tableName].Count == 0)
                        {
                            // Removing the last property removes the whole table and tells
                            // observers to stop watching it.
                            TriggersObservablesCollection.Remove(tableName);
                            Logger.Debug($"RemoveObservableTrigger - ObservableRemoved, table name = {tableName}");
                            FireObservableRemoved(new ZalriVio.Client.Incidents.Observer.RemoveObservableEventArgs() { TableName = tableName });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"RemoveObservableTrigger - error {ex}");
            }
        }

        /// <summary>
        /// Applies an edited trigger filter by comparing the attribute names in the old and new
        /// filter XML. Properties present only in the new filter gain this trigger, and properties
        /// present only in the old filter lose it. The table must already be watched, or nothing
        /// happens.
        /// </summary>
        public void UpdateObservableTrigger(string tableName, TriggerFilterProperty triggerFilterProperty, IncidentTrigger trigger)
        {
            try
            {
                if (!TriggersObservablesCollection.ContainsKey(tableName))
                {
                    return;
                }

                bool isObservableUpdated = false;
                List<string> oldPropertiesNames = new List<string>();
                List<string> newPropertiesNames = new List<string>();

                // filter could be empty when no filter is defined in the incident
                RecordLDAPFilter recordLDAPFilter = FilterNodeDescriptor.FilterFromXml(triggerFilterProperty.OldValue);
                if (recordLDAPFilter != null)
                {
                    // Each atomic node of the parsed filter contributes its attribute name, so a
                    // filter over two attributes gives two names. A filter with no nodes gives an
                    // empty list.
                    oldPropertiesNames.AddRange(recordLDAPFilter.oAtomicNodes.Select(x => x.Value.sAttribute).ToList());
                }

                recordLDAPFilter = FilterNodeDescriptor.FilterFromXml(triggerFilterProperty.NewValue);
                if (recordLDAPFilter != null)
                {
                    newPropertiesNames.AddRange(recordLDAPFilter.oAtomicNodes.Select(x => x.Value.sAttribute).ToList());
                }

                IncidentTriggerId incidentTriggerId = new IncidentTriggerId() { TriggerId = trigger.TriggerID, TriggerType = trigger.TriggerType };

                // Example: the old filter reads A and B and the new one reads B and C. C gets this
                // trigger, B keeps or gains it, and A loses it. Any property created or dropped
                // along the way leads to a single updated event at the end.
                foreach (var propertyName in newPropertiesNames)
                {
                    // add new properties
                    if (!oldPropertiesNames.Contains(propertyName))
                    {
                        // A property already watched by other triggers is not a new observable, so
                        // it does not set the update flag. It is still linked to this trigger by
                        // the check that follows.
                        if (!TriggersObservablesCollection[tableName].ContainsKey(propertyName))
                        {
                            TriggersObservablesCollection[tableName][propertyName] = new HashSet<IncidentTriggerId>() { incidentTriggerId };
                            isObservableUpdated = true;
                        }
                        // else - property already exists
                    }

                    // This also covers names found in both filters, so the trigger is linked to
                    // them if it was missing.
                    if (TriggersObservablesCollection[tableName].ContainsKey(propertyName))
                    {
                        // same property with new trigger id
                        if (!TriggersObservablesCollection[tableName][propertyName].Contains(incidentTriggerId))
                        {
                            TriggersObservablesCollection[tableName][propertyName].Add(incidentTriggerId);
                        }
                    }
                }

                // remove old properties
                foreach (var propertyName in oldPropertiesNames)
                {
                    if (!newPropertiesNames.Contains(propertyName))
                    {
                        // remove trigger id
                        if (TriggersObservablesCollection[tableName].ContainsKey(propertyName))
                        {
                            // Only this trigger's id is removed. Other triggers on the property
                            // are unaffected.
                            TriggersObservablesCollection[tableName][propertyName].Remove(incidentTriggerId);
                        }
                       
                        // remove property
                        if (!TriggersObservablesCollection[tableName][propertyName].Any())
                        {
                            // Dropping the last trigger from a property changes the table's
                            // watched set, so observers are told through the updated event.
                            TriggersObservablesCollection[tableName].Remove(propertyName);
                            isObservableUpdated = true;

                            // no more properties to observe in this table
                            if (TriggersObservablesCollection[tableName].Count == 0)
                            {
                                // Once the table has no properties, observers get a removed event
                                // in its place, and the flag is cleared so that no updated event
                                // is fired with an empty list.
                                isObservableUpdated = false;
                                Logger.Debug($"UpdateObservableTrigger - ObservableRemoved, table name = {tableName}");
                                FireObservableRemoved(new ZalriVio.Client.Incidents.Observer.RemoveObservableEventArgs() { TableName = tableName });
                            }
                        }
                    }
                }

                if (isObservableUpdated)
                {
                    // The event always carries the table's full current property list, not just
                    // the properties that changed.
                    var updatedProperties = TriggersObservablesCollection[tableName].Keys.ToList();
                    Logger.Debug($"UpdateObservableTrigger - ObservableUpdated, table name = {tableName}");
                    FireObservableUpdated(new ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs() { TableName = tableName, Properties = updatedProperties });
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"UpdateObservableTrigger - error {ex}");
            }
        }

        /// <summary>
        /// Builds the index in bulk from a map of table name to that table's triggers, passing each
        /// trigger through AddObservableTrigger, so disabled triggers are skipped there and the
        /// same events fire as for single additions.
        /// </summary>
        public void FillObservablesCollection(Dictionary<string, List<IncidentTrigger>> observableTriggersList)
        {
            try
            {
                foreach (var observableTriggers in observableTriggersList)
                {
                    foreach (var trigger in observableTriggers.Value)
                    {
                        // A trigger whose filter properties cannot be obtained is logged and
                        // skipped, and the remaining triggers are still indexed.
                        var filterProperties = trigger.GetFilterProperties();
                        if (filterProperties == null)
                        {
                            Logger.Error($"FillObservablesCollection - filterProperties is null, trigger id = {trigger.TriggerID}");
                            continue;
                        }

                        AddObservableTrigger(observableTriggers.Key, filterProperties, trigger);
                    }
                }
            }
            catch (Exception ex)
            {
                // AddObservableTrigger handles its own errors, so an exception reaching here comes
                // from enumerating the map or reading filter properties, and it stops the
                // remaining entries from being processed.
                Logger.Error($"FillObservablesCollection - error {ex}");
            }
        }
    }
}
