/*
 * Publishes the incidents that the console engine's trigger observer reports as opened as a
 * virtual table named "OpenedIncidents". Discover streams the observations lazily, and
 * DefineFields maps each observation to columns through projection lambdas. Two helpers derive
 * columns: a label for the incident type, and whether the record is an auxiliary association
 * member. The second uses a table-to-priority map built once from the schema's named associations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using paCommon.Core;
using CalnoRix.ZalriVio.Incidents.MasterObservations;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Logging;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Generates and returns open incidents
    /// </summary>
    public class OpenIncidentsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// For each table, the priority of its first member entry across all named associations is
        /// kept, and later entries for the same table are ignored. The map is built on first use,
        /// so the schema is read at most once per instance.
        /// </summary>
        private Lazy<Dictionary<string, int>> _associationPriorities =
            new Lazy<Dictionary<string, int>>(() =>
            CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory.Schema.GetNamedAssoications()
            .SelectMany(namedAssoication => namedAssoication.Memebers)
            .Select(item => (table: item.Table, priority: item.Priority))
            .GroupBy(item => item.table)
            .ToDictionary(item => item.Key, item => item.First().priority));

        public OpenIncidentsVirtualTable()
        {
        }

        public override IEnumerable Discover()
        {
            // If the service is missing or is not a paConsoleEngine, the cast gives null.
            var masterObserver = ServiceDirector.TryGetService<ISystem>() as paConsoleEngine;

            var observer = masterObserver?.TriggersObserver;

            // With no engine or no observer, the table is empty and no error is raised.
            if (observer == null)
                yield break;

            foreach (var obs in observer.GetAllOpenedIncidents())
            {
                yield return obs;
            }
        }

        public override string Name
        {
            get { return "OpenedIncidents"; }
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<ContinuedIncidentsObservation, string>(builder, "RecordId", item => item.Record.ID, null, "The record object guid");
            Define<ContinuedIncidentsObservation, string>(builder, "TableName", item => item.Record.EntityName, null, "The record table");
            Define<ContinuedIncidentsObservation, DateTime>(builder, "CreationUTC", item => item.CreationTime.ToUniversalTime(), null, "Time in UTC when the incident was detected");
            Define<ContinuedIncidentsObservation, string>(builder, "IncidentType", item => GetTriggerType(item.Trigger), null, "Descriptove incident type");
            Define<ContinuedIncidentsObservation, string>(builder, "TriggerId", item => item.Trigger.TriggerID, null, "The trigger config guid");
            Define<ContinuedIncidentsObservation, string>(builder, "TriggerName", item => item.Trigger.TriggerName, null, "Trigger name");
            Define<ContinuedIncidentsObservation, string>(builder, "IncidentState", item => item.State.ToString(), null, "Incident state");
            // Any state other than Closed reports true; only closed incidents report their own
            // Valid flag.
            Define<ContinuedIncidentsObservation, bool>(builder, "Valid", item => item.State == eIncidentsObservationState.Closed ? item.Valid : true, null, "Wasn't closed, or if its closed then the time passed from creation is smaller than MTBI");
            Define<ContinuedIncidentsObservation, double>(builder, "MDT", item => item.StressDuration.TotalMinutes, null, "Minimum duation time in minutes");
            Define<ContinuedIncidentsObservation, double>(builder, "MTBI", item => item.MinTimeBetweenIncidents.TotalMinutes, null, "Minimum Time Between Incidents");
            Define<ContinuedIncidentsObservation, int>(builder, "AssociationMask", item => item.Record.GetPropertyData<int>("AssociationMask"), null, "For association related tables shows the association mask. For other tables 0");
            
            Define<ContinuedIncidentsObservation, bool>(builder, "IsAux", item => GetIsAux(item.Record), null, "True if the record is an association member - which is not the owner (e.g. VDA associated with agent)");
        }

        private bool GetIsAux(paRecord rec)
        {
            // Tables absent from the association map are never auxiliary.
            if (_associationPriorities.Value.TryGetValue(rec.EntityName, out var priority))
            {
                int assoMask = rec.GetPropertyData<int>("AssociationMask");
                var mask = 0;
                // Sets the low priority bits. For example, priority 3 gives mask 7 (binary 111),
                // so an AssociationMask with bit 0, 1 or 2 set counts as auxiliary. A priority of
                // 0 or less gives mask 0, so the result is false.
                for (int i = 0; i < priority; i++)
                {
                    mask |= 1 << i;
                }

                return (assoMask & mask) != 0;
            }

            return false;
        }

        private string GetTriggerType(IncidentTrigger obs)
        {
            // Order matters: advanced settings win over scheduled, and the enum description is
            // used only after both checks. A null ConfigElement falls through to the enum
            // description.
            if (obs.ConfigElement?.AdvancedTriggerSettings != null)
                return "Advanced";

            if (obs.ConfigElement?.IsScheduledTrigger ?? false)
                return "Scheduled";

            return IncidentEnumPropertyReader.GetEnumDescription(obs.TriggerType, true);
        }
    }
}
