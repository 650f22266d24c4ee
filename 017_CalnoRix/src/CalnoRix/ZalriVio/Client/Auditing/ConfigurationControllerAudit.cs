/*
 * Records configuration-change audits in two phases, keyed by a ModelVersion.
 * AuditConfigurationRequest compares pending updates against the server model and queues one
 * action entry per add, changed edit and removal under a shared transaction id. It stores that id
 * and the queued count in a lock-guarded dictionary, then inserts all entries concurrently.
 * AuditConfigurationResponse later takes and removes the stored pair for the same version and
 * inserts one completion entry carrying the id, the count and the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.Configuration.Communicaton.Models;
using Auditing.Interfaces;
using Auditing;
using log4net;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public partial class ConfigurationControllerAudit : IConfigurationControllerAudit
    {
        private IAuditingManager _auditManager;
        /// <summary>
        /// Maps a version to its transaction id and number of queued sub-entries; the request side
        /// writes it, the response side reads and removes it.
        /// </summary>
        private Dictionary<ModelVersion, Tuple<string, int>> _pendingAudits = new Dictionary<ModelVersion, Tuple<string, int>>();
        /// <summary>
        /// Guards every access to the pending dictionary, since request and response audits run on
        /// separate tasks.
        /// </summary>
        private readonly object _pendingAuditsLock = new object();
        private readonly ILog _log = LogManager.GetLogger("ConfigurationControllerAudit");

        public ConfigurationControllerAudit(IAuditingManager manager)
        {
            _auditManager = manager;
        }

        /// <summary>
        /// Writes a completion entry only if a request for this version stored a pending pair;
        /// otherwise it does nothing.
        /// </summary>
        public void AuditConfigurationResponse(ModelVersion version, bool succes, string error)
        {            
            _auditManager.RunAudit(async () =>
            {                                
                await Task.Delay(1);
                Tuple<string, int> pendingData = null;
                // Read and remove happen under one lock, so each stored pair is consumed once and
                // a repeated response for the version finds nothing.
                lock (_pendingAuditsLock)
                {
                    if (_pendingAudits.ContainsKey(version))
                    {
                        pendingData = _pendingAudits[version];
                        _pendingAudits.Remove(version);
                    }
                }
                if (pendingData != null)
                {
                    var auditEntry = AuditEntryCreator.CreateConfigurationCompleteAuditEntry(pendingData.Item1, error, succes, version.User, version.Origin);
                    // Links the completion entry to how many sub-entries the request queued under
                    // the same transaction id.
                    auditEntry.AuditsCount = pendingData.Item2;
                    var success = await _auditManager.InsertLogEntry(auditEntry);
                }
            });
        }

        /// <summary>
        /// Returns false if any queued insert reports false or the wait throws, otherwise true,
        /// including when nothing was queued.
        /// </summary>
        public bool AuditConfigurationRequest<TContract>(ModelVersion version, Dictionary<string, TContract> pendingUpdates, HashSet<string> pendindRemoval,
            Dictionary<string, TContract> serverModel) where TContract:IConfigurationContract
        {
            // Captured by the audit lambda, which can set it to false.
            bool result = true; 
            try
            {
                // The caller blocks on Wait until the task started here completes.
                Task.Run(() => _auditManager.RunAudit(async () =>
                {
                    //first create sub transactions
                    var auditsList = new Queue<Func<Task<bool>>>();
                    // Contracts that don't implement the audit element interface queue nothing, so
                    // no pending pair is stored and the later response writes nothing.
                    if (typeof(IConfigurationAuditElement).IsAssignableFrom(typeof(TContract)))
                    {
                        // One id shared by every sub-entry and the completion entry of this
                        // request.
                        var transcationId = System.Guid.NewGuid().ToString();
                        foreach (var item in pendingUpdates)
                        {
                            TContract element;
                            // A key already in the server model counts as an edit, otherwise as an
                            // add.
                            bool isUpdate = serverModel.TryGetValue(item.Key, out element);
                            var newElement = item.Value as IConfigurationAuditElement;
                            ActionAuditLogEntry auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>("Edit", newElement, transcationId, version.User, version.Origin);
                            auditEntry.Activity = isUpdate ? "Edit" : "Add";
                            // For example, an added element gets the activity "Add" followed by a
                            // space and its Type.
                            auditEntry.Activity += " " + newElement.Type;                        
                            var modelJSON = Newtonsoft.Json.Linq.JObject.FromObject(item.Value);
                            if (isUpdate)
                            {
                                var elementJSON = Newtonsoft.Json.Linq.JObject.FromObject(element);
                                foreach (var prop in modelJSON)
                                {
                                    Newtonsoft.Json.Linq.JToken servervalue = null;
                                    elementJSON.TryGetValue(prop.Key, out servervalue);
                                    // Properties are compared by string value, and only differing
                                    // ones are recorded in Details with old and new values.
                                    if (servervalue.Value<string>() != prop.Value.Value<string>())
                                    {
                                        AuditEntryCreator.AddChangeToDetails(auditEntry.Details,prop.Key, servervalue, prop.Value);                                    
                                    }
                                }
                                // An edit with no differing properties writes no entry and is not
                                // counted.
                                if (auditEntry.Details.Count > 0)
                                {
                                    auditsList.Enqueue(async () => { return await _auditManager.InsertLogEntry(auditEntry); });
                                }
                            }
                            else
                            {
                                foreach (var prop in modelJSON)
                                {
                                    // Adds record only properties whose string value is non-empty.
                                    if (!string.IsNullOrEmpty(prop.Value.Value<string>()))
                                    {
                                        auditEntry.Details.Add(prop.Key, prop.Value);
                                    }
                                }
                                auditsList.Enqueue(async () => { return await _auditManager.InsertLogEntry(auditEntry); });
                            }
                        }
                        // Removed keys are looked up in the server model, which supplies the
                        // element being removed.
                        foreach (var item in pendindRemoval)
                        {
                            var removeEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>("Remove", serverModel[item] as IConfigurationAuditElement, transcationId, version.User, version.Origin);
                            auditsList.Enqueue(async () =>
                            {
                                return await _auditManager.InsertLogEntry(removeEntry).ConfigureAwait(false);
                            });
                        }
                        // Example: one changed edit, one unchanged edit, one add and one removal
                        // queue three entries, so the stored pair is (id, 3).
                        if (auditsList.Count() > 0)
                        {
                            lock (_pendingAuditsLock)
                            {
                                _pendingAudits[version] = new Tuple<string, int>(transcationId, auditsList.Count());
                            }
                        }
                    }
                    //run all sub transactions
                    var r = await Task.WhenAll(auditsList.Select((f) => Task.Run(f))).ConfigureAwait(false);
                    //check if any of the audits failed
                    if (r.Contains(false))
                    {
                        // An empty queue yields an empty result array, so the result stays true.
                        result = false;
                    }
                })).Wait();
            }
            catch
            {
                // Any exception that surfaces from the wait marks the request as failed.
                result = false;
            }
            return result;
        }
    }
}
