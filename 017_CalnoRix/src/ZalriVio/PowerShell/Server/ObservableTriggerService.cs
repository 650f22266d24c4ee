/*
 * Resolves a trigger, given by name or ID, and reports the single table it observes, the distinct
 * properties it filters on and the folder paths in its scope. GetObservableTrigger first checks
 * that configuration is loaded, then GetTriggerModel picks exactly one matching trigger from the
 * alerts factory, and CreateResponse combines observables from the triggers store with folders
 * from the trigger's scope. The service behavior makes one instance serve every call, one call at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.ObservableTriggerService;
using ZalriVio.PowerShell.Common.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Interfaces;
using GetObservableTriggerResponse = ZalriVio.PowerShell.Common.Contract.ObservableTriggerService.GetObservableTriggerResponse;

namespace ZalriVio.PowerShell.Server
{
    [System.ServiceModel.ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single)]
    public class ObservableTriggerService : BasePowerShellService<IObservableTriggerService>, IObservableTriggerService
    {
        private readonly IPublicConfiguration _configuration;

        public ObservableTriggerService(IPublicConfiguration configuration)
        {
            // Rejecting null here lets every later call use _configuration without checks.
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.OBSERVABLE_TRIGGER_SERVICE_URI);

        public GetObservableTriggerResponse GetObservableTrigger(string trigger)
        {
            ValidateConfigurationIsLoaded();
            var triggerModel = GetTriggerModel(trigger);
            var response = CreateResponse(triggerModel);
            return response;
        }

        private void ValidateConfigurationIsLoaded()
        {
            // Every lookup goes through this guard, so calls made before configuration is loaded
            // fail with InvalidOperationException.
            if (!_configuration.IsPublicConfigurationLoaded)
            {
                throw new InvalidOperationException($"The public and/or common configuration has not been loaded yet.");
            }
        }

        private IncidentTrigger GetTriggerModel(string trigger)
        {
            // A trigger matches, case-insensitively, on either its name or its ID. So "abc"
            // matches two triggers if one is named "ABC" and another has ID "abc", which gives a
            // count of 2 and an exception. The first ToList snapshots the collection before
            // filtering.
            var matchingTriggers = AlertsFactory.Current.triggersCollection
                .ToList().Where(tr =>
                    string.Equals(tr.TriggerName, trigger, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(tr.TriggerID, trigger, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (matchingTriggers.Count == 0)
            {
                throw new ArgumentException($"Target trigger ({trigger}) does not exist.");
            }

            if (matchingTriggers.Count > 1)
            {
                throw new ArgumentException($"Target trigger ({trigger}) could not be determined due to the existence of multiple objects.");
            }

            // Both checks above leave exactly one match, so Single cannot throw here.
            return matchingTriggers.Single();
        }

        private static GetObservableTriggerResponse CreateResponse(IncidentTrigger triggerModel)
        {
            // This is materialized once because it is read twice, for tables and for properties,
            // and each enumeration of the iterator rescans the whole store.
            var triggerObservables = GetTriggerObservables(triggerModel).ToList();
            var tableNames = triggerObservables.Select(x => x.Table).Distinct().ToList();
            if (tableNames.Count > 1)
            {
                throw new InvalidOperationException($"Target trigger ({triggerModel.TableName} - {triggerModel.TriggerID}) refers to multiple tables.");
            }

            // With no observables this is null and the filters are empty. With one distinct table
            // it is that table's name.
            var tableName = tableNames.SingleOrDefault();
            var filters = triggerObservables.Select(x => x.Property).Distinct().ToList();
            var folders = GetTriggerFolders(triggerModel).ToList();

            var response = new GetObservableTriggerResponse
            {
                Table = tableName,
                Filters = filters.ToArray(),
                Folders = folders.ToArray()
            };
            return response;
        }

        private static IEnumerable<TableProperty> GetTriggerObservables(IncidentTrigger triggerModel)
        {
            // The store nests table name, then property name, then entries carrying a TriggerId. A
            // table-property pair is yielded once per matching entry, so repeats can occur.
            // CreateResponse removes them with Distinct.
            var observableCollection = TriggersStore.TriggersObservablesCollection;
            foreach (var triggerEntries in observableCollection)
            {
                foreach (var propertyEntries in triggerEntries.Value)
                {
                    foreach (var triggerId in propertyEntries.Value)
                    {
                        if (!string.Equals(triggerId.TriggerId, triggerModel.TriggerID, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        yield return new TableProperty
                        {
                            Table = triggerEntries.Key,
                            Property = propertyEntries.Key
                        };
                    }
                }
            }
        }

        private static IReadOnlyCollection<string> GetTriggerFolders(IncidentTrigger triggerModel)
        {
            // Takes the paths of the folder records in the trigger's scope, in scope order, with
            // no de-duplication.
            var folders = triggerModel.Scope.FolderRecordsInScope.Select(x => x.Path).ToList();
            return folders;
        }

        public bool IsAlive()
        {
            // Serves as a liveness probe: any answer at all is true.
            return true;
        }

        /// <summary>
        /// Pairs a table name with a property name. Only the observable lookup and the response
        /// builder use it.
        /// </summary>
        private class TableProperty
        {
            public string Table { get; set; }

            public string Property { get; set; }
        }
    }
}
