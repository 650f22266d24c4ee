/*
 * Diffs newly received configurations against the previously received set and writes one audit
 * entry per change. Each entry is an Add, an Edit or a Remove, and all entries from one call share
 * a fresh batch id. Entries are queued as task factories and started together only after all are
 * built. Any failed insert clears a health flag, and the method returns that flag. The static
 * batch table is shared by every instance under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Auditing;
using Auditing;
using Auditing.Extensions;
using Auditing.Interfaces;
using Auditing.SharedLogic;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public partial class ConfigurationControllerAudit : IConfigurationControllerAudit
    {
        /// <summary>
        /// Previous configurations keyed by configuration id. Each id in deletedConfigIds must
        /// exist here, or the lookup throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, IConfigurationContract> _previousReceivedConfigurations = new Dictionary<string, IConfigurationContract>();

        /// <summary>
        /// Cleared when an insert fails; SendCompareAudits reports it.
        /// </summary>
        private bool _auditingDataStorageProviderIsOperational = true;

        /// <summary>
        /// The batch id and entry count of the batch each controller is sending, guarded by the
        /// shared lock below.
        /// </summary>
        private static readonly Dictionary<ConfigurationControllerAudit, Tuple<string, int>> _configurationAuditBatchesInProgress = new Dictionary<ConfigurationControllerAudit, Tuple<string, int>>();
        /// <summary>
        /// Static, so a single lock covers the batch table for all instances.
        /// </summary>
        private static readonly object _auditingBatchesInProgressLock = new object();

        /// <summary>
        /// Types that are not IConfigurationAuditElement queue nothing and just return the current
        /// flag. Once the flag is false, nothing in this method sets it back to true.
        /// </summary>
        public async Task<bool> SendCompareAudits<T>(Dictionary<string, T> currentReceivedConfigurations, HashSet<string> deletedConfigIds) where T : IConfigurationContract
        {
            // Factories rather than started tasks, so no insert begins before the whole batch is
            // counted.
            var tasks = new Queue<Func<Task<bool>>>();
            if (typeof(IConfigurationAuditElement).IsAssignableFrom(typeof(T)))
            {
                var auditEntries = new List<ActionAuditLogEntry>();
                var previousReceivedConfigurations = _previousReceivedConfigurations;
                var guid = Guid.NewGuid();
                var batchId = guid.ToString();

                foreach (var kvp in currentReceivedConfigurations)
                {
                    IConfigurationContract previousConfiguration;
                    var previousExists = previousReceivedConfigurations.TryGetValue(kvp.Key, out previousConfiguration);
                    var configurationAuditElement = kvp.Value as IConfigurationAuditElement;
                    // Created as "Edit" and then relabelled. For a config whose Type is "Rule",
                    // the activity becomes "Edit Rule" if the id was seen before, else "Add Rule".
                    var auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>("Edit", configurationAuditElement, batchId, User, Origin);
                    auditEntry.Activity = previousExists ? "Edit" : "Add";
                    auditEntry.Activity += $" {configurationAuditElement.Type}";
                    // Serialized to JSON so every property can be compared by name.
                    var config = JObject.FromObject(kvp.Value);
                    if (previousExists)
                    {
                        var previousConfig = JObject.FromObject(previousConfiguration);
                        // iterate over the JObject instead of the dictionary it is based on to access ALL properties
                        foreach (var item in config)
                        {
                            JToken previousVal = null;
                            previousConfig.TryGetValue(item.Key, out previousVal);
                            // Values are compared by their string form, so a number 5 and a string
                            // "5" count as equal.
                            if (previousVal.Value<string>() != item.Value.Value<string>())
                            {
                                AuditEntryCreator.AddChangeToDetails(auditEntry.Details, item.Key, previousVal, item.Value);
                            }
                        }
                        // An edit with no differing property writes no entry.
                        if (auditEntry.Details.Count > 0)
                        {
                            tasks.Enqueue(() => _auditManager.InsertLogEntry(auditEntry));
                        }
                    }
                    else
                    {
                        foreach (var item in config)
                        {
                            // New configurations record only properties whose string value is
                            // non-empty.
                            if (!string.IsNullOrEmpty(item.Value.Value<string>()))
                            {
                                auditEntry.Details.Add(item.Key, item.Value);
                            }
                        }
                        tasks.Enqueue(() => _auditManager.InsertLogEntry(auditEntry));
                    }
                }
                foreach (var id in deletedConfigIds)
                {
                    // The Remove entry is built from the previous configuration, because the
                    // current set no longer holds it.
                    var auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>("Remove", _previousReceivedConfigurations[id] as IConfigurationAuditElement, batchId, User, Origin);
                    tasks.Enqueue(() => _auditManager.InsertLogEntry(auditEntry));
                }
                if (tasks.Count() > 0)
                {
                    lock (_auditingBatchesInProgressLock)
                    {
                        // Records this controller's batch id and entry count, replacing any
                        // earlier batch. For example, two edits plus one removal store (batchId,
                        // 3).
                        _configurationAuditBatchesInProgress[this] = new Tuple<string, int>(batchId, tasks.Count);
                    }
                    // Each insert runs on the thread pool. WhenAll waits for all of them and
                    // yields their bool results in queue order.
                    var results = await Task.WhenAll(tasks.Select(task => Task.Run(() => task()))).ConfigureAwait(false);
                    if (results.Contains(false))
                    {
                        _auditingDataStorageProviderIsOperational = false;
                    }
                }
            }
            return _auditingDataStorageProviderIsOperational;
        }
    }
}
