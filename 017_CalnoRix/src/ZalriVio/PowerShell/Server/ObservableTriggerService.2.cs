/*
 * Looks up one incident trigger by name or ID and reports the store data that refers to it.
 * GetObservableTrigger first requires the public configuration to be loaded. It then resolves the
 * argument to exactly one trigger in AlertsFactory.Current.triggersCollection. Finally it scans
 * the static TriggersStore.TriggersObservablesCollection for every table and property entry whose
 * ID set holds that trigger's ID. The response carries the single table found, the distinct
 * properties as filters, and the folder paths from the trigger's scope.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.ObservableTriggerService;
using ZalriVio.PowerShell.Common.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.PowerShell.Server
{
    public class ObservableTriggerService : BasePowerShellService<IObservableTriggerService>
    {
        private readonly IPublicConfiguration _configuration;

        public ObservableTriggerService(IPublicConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.OBSERVABLE_TRIGGER_SERVICE_URI);

        /// <summary>Retrieves a specific observable trigger instance.</summary>
        /// <param name="trigger">The name or identifier of the target trigger.</param>
        /// <returns>An <see cref="GetObservableTriggerResponse"/> instance that represents the trigger properties.</returns>
        /// <exception cref="ArgumentException">Thrown when the target trigger does not exist or when the target trigger could not be determined due to the existence of multiple objects.</exception>
        /// <exception cref="InvalidOperationException">Thrown when there is an inconsistency detected in the store collection, such as multiple tables being referenced by a single trigger.</exception>
        public GetObservableTriggerResponse GetObservableTrigger(string trigger)
        {
            // Runs before any lookup, so an unloaded configuration fails with
            // InvalidOperationException instead of reading trigger collections that may not be
            // filled yet.
            ValidatePublicConfigDefinition();
            
            IncidentTrigger targetIncidentTrigger = FindTarget(trigger);
            return ConstructResponse(targetIncidentTrigger);
        }

        private void ValidatePublicConfigDefinition()
        {
            if (!_configuration.IsPublicConfigurationLoaded)
                throw new InvalidOperationException("The public and/or common configuration has not been loaded yet.");
        }

        /// <summary>
        /// A trigger matches when the argument equals either its TriggerName or its TriggerID,
        /// ignoring case. If one trigger's name equals another trigger's ID, both match and the
        /// lookup fails as ambiguous.
        /// </summary>
        private IncidentTrigger FindTarget(string trigger)
        {
            // At least one is expected to exist, and multiple would not be permitted
            List<IncidentTrigger> matchingTriggers = AlertsFactory.Current.triggersCollection.ToList()
                .Where(x => string.Equals(x.TriggerName, trigger, StringComparison.OrdinalIgnoreCase) || string.Equals(x.TriggerID, trigger, StringComparison.OrdinalIgnoreCase)).ToList();

            if (matchingTriggers.Count == 0) 
                throw new ArgumentException($"Target trigger ({trigger}) does not exist.");
        
            if (matchingTriggers.Count > 1) 
                throw new ArgumentException($"Target trigger ({trigger}) could not be determined due to the existence of multiple objects.");
        
            // The two guards above leave exactly one element, so Single cannot throw here.
            return matchingTriggers.Single();
        }

        private static GetObservableTriggerResponse ConstructResponse(IncidentTrigger targetIncidentTrigger)
        {
            // Materialized once because the data points are read twice below, for tables and for
            // properties.
            List<DataPoint> dataPoints = FlattenStore(targetIncidentTrigger).ToList();
            List<string> uniqueTable = dataPoints.Select(x => x.Table).Distinct().ToList();
            // Each trigger is expected to observe a single table. For example, points (Alerts,
            // Status) and (Alerts, Owner) give one table, but adding (Hosts, Name) gives two and
            // throws.
            if (uniqueTable.Count > 1) 
                throw new InvalidOperationException($"Target trigger ({targetIncidentTrigger.TableName} - {targetIncidentTrigger.TriggerID}) refers to multiple tables.");

            // When the trigger has no entries in the store, the list is empty and Table in the
            // response is null, while Filters is an empty array.
            string tableUsed = uniqueTable.SingleOrDefault();
            // Properties are de-duplicated by exact string, so the same property name listed under
            // one table yields one filter.
            List<string> filtersUsed = dataPoints.Select(x => x.Property).Distinct().ToList();
            List<string> foldersInScope = RetrieveFolderRecordsInScope(targetIncidentTrigger).ToList();

            return new GetObservableTriggerResponse
            {
                Table = tableUsed,
                Filters = filtersUsed.ToArray(),
                Folders = foldersInScope.ToArray()
            };
        }

        /// <summary>
        /// Walks the three-level store of table name, then property name, then the set of trigger
        /// IDs. It yields one point for every set containing the target's ID, compared ignoring
        /// case. The iterator is lazy and reads the shared store only when enumerated.
        /// </summary>
        private static IEnumerable<DataPoint> FlattenStore(IncidentTrigger targetObj)
        {
            foreach (KeyValuePair<string, Dictionary<string, HashSet<IncidentTriggerId>>> tableEntry in TriggersStore.TriggersObservablesCollection)
            {
                foreach (KeyValuePair<string, HashSet<IncidentTriggerId>> filterEntry in tableEntry.Value)
                {
                    foreach (IncidentTriggerId incidentTriggerId in filterEntry.Value)
                    {
                        if (string.Equals(incidentTriggerId.TriggerId, targetObj.TriggerID, StringComparison.OrdinalIgnoreCase))
                        {
                            yield return new DataPoint
                            {
                                Table = tableEntry.Key,
                                Property = filterEntry.Key
                            };
                        }
                    }
                }
            }
        }

        private static IReadOnlyCollection<string> RetrieveFolderRecordsInScope(IncidentTrigger targetObj)
        {
            // Paths are copied into a new list in scope order, with no de-duplication.
            return targetObj.Scope.FolderRecordsInScope.Select(x => x.Path).ToList();
        }

        /// <summary>Re-asserts the status (aliveness) of the service.</summary>
        /// <returns>Always returns <see langword="true"/>.</returns>
        public new bool IsAlive()
        {
            // Answers true without checking configuration or the trigger store.
            return true;
        }

        // DTO containing column names
        private class DataPoint
        {
            /// <summary>
            /// Holds the outer store key (the table) and the middle store key (the property) for
            /// one match.
            /// </summary>
            public string Table { get; set; }
            public string Property { get; set; }
        }
    }
}
