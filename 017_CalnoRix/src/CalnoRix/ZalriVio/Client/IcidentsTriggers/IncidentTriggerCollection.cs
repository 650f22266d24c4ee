/*
 * Keeps the loaded incident triggers in three synchronized indexes: one by trigger ID, one nested
 * by trigger type, then table name, then ID, and one by table view name then ID for triggers with
 * advanced settings. FillCollection builds a trigger from each configuration entry and passes it
 * to Add, which writes the indexes. RemoveByGuid finds the trigger by ID and then deletes it from
 * the ID index and the nested index. Lookups read the ID and nested indexes. Add, RemoveByGuid and
 * the two TryGet methods wrap unexpected errors in a new Exception with the original as inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    public class IncidentTriggerCollection
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Primary index keyed by TriggerID; RemoveByGuid uses it to find a trigger's type and
        /// table before it touches the nested index.
        /// </summary>
        private readonly SynchronizedDictionary<string, IncidentTrigger> _triggers;
        /// <summary>
        /// Nested index of type, then table name, then TriggerID, so all triggers of one type on
        /// one table can be fetched together. Add creates missing levels and RemoveByGuid deletes
        /// the levels it empties.
        /// </summary>
        private readonly SynchronizedDictionary<eIncidentType, SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>>  _cudTriggers;
        /// <summary>
        /// Trigger names that are marked ignored when
        /// ConsoleEdition.IsConsoleInCuForVirtualServersMode is true; filled once in the
        /// constructor.
        /// </summary>
        private readonly List<string> _triggerNamesUsedForVirtualDesktop;
        /// <summary>
        /// Trigger types that are marked ignored in that same mode, whatever the trigger's name.
        /// </summary>
        private readonly List<eIncidentType> _triggerTypsUsedForVirtualDesktop;

        /// <summary>
        /// Map from view name to TriggerID that holds only triggers whose configuration has
        /// AdvancedTriggerSettings; the view name comes from ConsoleSchemaFactory.GetTableViewName
        /// for the trigger's table.
        /// </summary>
        private SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> _advancedIncidents;

        public IncidentTriggerCollection()
        {
            _triggers = new SynchronizedDictionary<string, IncidentTrigger>();
            _cudTriggers = new SynchronizedDictionary<eIncidentType, SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>>();
            AdvancedIncidents = new SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>();

            _triggerNamesUsedForVirtualDesktop = ConsoleEdition.GetListOfIgnoredTriggersForCudMode();
            _triggerTypsUsedForVirtualDesktop = new List<eIncidentType> { eIncidentType.CpuUsage, eIncidentType.ProcessMatrix, eIncidentType.Matrix, eIncidentType.Alert, eIncidentType.ApplicationLatency };


        }

        /// <summary>
        /// Gets\Sets the AdvancedIncident collection
        /// </summary>
        public SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> AdvancedIncidents
        {
            get { return _advancedIncidents; }
            set { _advancedIncidents = value; }
        }

        /// <summary>
        /// Indexes the trigger under its ID, under its type and table, and, when it has advanced
        /// settings, under its view name. Adding an ID that is already present replaces the stored
        /// trigger in each index this call reaches. Any failure surfaces as an Exception wrapping
        /// the cause.
        /// </summary>
        public void Add(IncidentTrigger trigger)
        {
            try
            {
                // Both values are used as keys below; a trigger missing either is logged and
                // stored in no index.
                if (string.IsNullOrEmpty(trigger.TriggerID) || string.IsNullOrEmpty(trigger.TableName))
                {
                    Log.Warn($"Skipping incident trigger with null or empty key fields. TriggerID={trigger.TriggerID}, TableName={trigger.TableName}, TriggerName={trigger.TriggerName}, TriggerType={trigger.TriggerType}");
                    return;
                }

                //if the logic return true, we will mark the "IgnoredForVirtualServers" as true .
                if (ShouldTriggerBeIgnored(trigger))
                {
                    // The flag is only set here and never cleared, so a trigger object re-added
                    // outside that mode keeps a true value it already had.
                    trigger.IgnoredForVirtualServers = true;
                }

                _triggers[trigger.TriggerID] = trigger;

                // Create the type level, then the table level, on first use so the final
                // assignment always has a map to write into.
                if (!_cudTriggers.ContainsKey(trigger.TriggerType))
                {
                    _cudTriggers[trigger.TriggerType] = new SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>();
                }

                if (!_cudTriggers[trigger.TriggerType].ContainsKey(trigger.TableName))
                {
                    _cudTriggers[trigger.TriggerType][trigger.TableName] = new SynchronizedDictionary<string, IncidentTrigger>();
                }

                _cudTriggers[trigger.TriggerType][trigger.TableName][trigger.TriggerID] = trigger;

                // Only triggers carrying advanced settings are also grouped by the view name of
                // their table; for example, two such triggers on one table land in one inner map
                // under that table's view name.
                if (trigger.ConfigElement.AdvancedTriggerSettings != null)
                {
                    string viewName = ConsoleSchemaFactory.GetTableViewName(trigger.TableName);

                    if (!AdvancedIncidents.ContainsKey(viewName))
                    {
                        AdvancedIncidents[viewName] = new SynchronizedDictionary<string, IncidentTrigger>();
                    }

                    AdvancedIncidents[viewName][trigger.TriggerID] = trigger;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during add incident trigger to collection.", ex);
            }
        }

        /// <summary>
        /// True only when the console is in the virtual-servers mode and either the trigger's name
        /// is in the ignored-name list or its type is CpuUsage, ProcessMatrix, Matrix, Alert or
        /// ApplicationLatency; outside that mode no trigger is ignored.
        /// </summary>
        private bool ShouldTriggerBeIgnored(IncidentTrigger trigger)
        {
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                if (_triggerNamesUsedForVirtualDesktop.Contains(trigger.TriggerName) || _triggerTypsUsedForVirtualDesktop.Contains(trigger.TriggerType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes a trigger by its ID, and an unknown ID returns without any change. The stored
        /// trigger, not the argument, supplies the type and table used to find it in the nested
        /// index.
        /// </summary>
        public void RemoveByGuid(string triggerID)
        {
            try
            {
                IncidentTrigger trigger;

                if (!_triggers.TryGetValue(triggerID, out trigger))
                {
                    return;
                }

                _triggers.Remove(triggerID);

                SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> triggersTables;

                if (_cudTriggers.TryGetValue(trigger.TriggerType, out triggersTables))
                {
                    SynchronizedDictionary<string, IncidentTrigger> triggersMap;

                    if (triggersTables.TryGetValue(trigger.TableName, out triggersMap))
                    {
                        if (triggersMap.ContainsKey(trigger.TriggerID))
                        {
                            triggersMap.Remove(trigger.TriggerID);

                            // Empty levels are pruned from the bottom up: the table map goes when
                            // its last trigger does, and the type entry goes when its last table
                            // does, so later lookups by type or table report not found instead of
                            // returning an empty map.
                            if (triggersMap.Count == 0)
                            {
                                triggersTables.Remove(trigger.TableName);

                                if (triggersTables.Count == 0)
                                {
                                    _cudTriggers.Remove(trigger.TriggerType);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during remove incident trigger from collection.", ex);
            }
        }

        /// <summary>
        /// Looks up only the primary index by TriggerID.
        /// </summary>
        public bool TryGetIncidentById(string id, out IncidentTrigger trigger)
        {
            try
            {
                return _triggers.TryGetValue(id, out trigger);
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during try get incident trigger by id from collection.", ex);
            }
        }

        /// <summary>
        /// Gives back the inner map instance held by the nested index, not a copy, so changes a
        /// caller makes to it change this collection. An unknown type sets the map to null and
        /// returns false; an unknown table is reported by the inner TryGetValue.
        /// </summary>
        public bool TryGetIncidentByIndex(eIncidentType triggerType, string tableName, out SynchronizedDictionary<string, IncidentTrigger> triggers)
        {
            try
            {
                SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> outerSortTriggersMap;

                if (_cudTriggers.TryGetValue(triggerType, out outerSortTriggersMap))
                {
                    return outerSortTriggersMap.TryGetValue(tableName, out triggers);
                }

                triggers = null;
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during try get incident triggers by folder from collection.", ex);
            }
        }

        public void Clear()
        {
            _triggers.Clear();
            _cudTriggers.Clear();
        }

        /// <summary>
        /// Builds an IncidentTrigger from each configuration entry with the given engine and passes
        /// it to Add; a null configuration leaves the collection unchanged. Entries are added on
        /// top of what is already stored, and one that shares an ID replaces the stored trigger.
        /// </summary>
        public void FillCollection(IncidentsConfiguration incidentTriggerConfigManager, paConsoleEngine engine)
        {
            if (incidentTriggerConfigManager == null)
            {
                return;
            }

            foreach (IncidentTriggerConfig config in incidentTriggerConfigManager.Triggers.Values)
            {
                IncidentTrigger trigger = new IncidentTrigger(config, engine);
                Add(trigger);

                // This debug line is written for every entry, including entries that Add skipped
                // for a missing ID or table name.
                Log.DebugFormat("Adding trigger - Id {0} Name {1}", config.TriggerID, config.TriggerName);
            }
        }

        /// <summary>
        /// Returns a new list of the triggers in the ID index, so changes to the list do not affect
        /// the collection.
        /// </summary>
        public List<IncidentTrigger> ToList()
        {
            if (_triggers == null)
            {
                return null;
            }

            if (_triggers.Count == 0)
            {
                return new List<IncidentTrigger>();
            }

            return _triggers.Values.ToList();
        }

        /// <summary>
        /// Returns a new list of the IDs currently in the primary index.
        /// </summary>
        public List<string> GetTriggersIds()
        {
            return _triggers.Keys.ToList();
        }

        /// <summary>
        /// Flattens every table map under the given type into one list; for example, two triggers
        /// on table A and one on table B of that type give three items. An unknown type gives an
        /// empty list, and an error is logged and also yields an empty list instead of throwing.
        /// </summary>
        public List<IncidentTrigger> GetTriggerListByType(eIncidentType triggerType)
        {
            List<IncidentTrigger> triggers = new List<IncidentTrigger>();

            try
            {
                SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> outerSortTriggersMap;

                if (_cudTriggers.TryGetValue(triggerType, out outerSortTriggersMap))
                {
                    triggers = outerSortTriggersMap.SelectMany(kr => kr.Value.Values).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Error occurred in retrieve triggers by trigger type, error = {ex}");
            }

            return triggers;
        }
    }
}
