/*
 * Turns queued incident tasks into IncidentData records and collects them in one IncidentDataBatch
 * for sending. Adapt walks the tasks and passes each one to IncidentDataConvert. That method
 * copies the identifier, request, key-descriptor and trigger fields, maps the two source enums
 * through the private Adapt overloads, and flattens four property dictionaries into one string map
 * through MergeDictionaries. A task whose conversion throws is logged and left out, so the batch
 * can be shorter than the input. Each converted record is also logged as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using log4net;
using ZalriVio.IncidentsReporter.Contracts;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public class IncidentDataAdapter
    {
        /// <summary>
        /// Uses the dispatcher's logger name, so entries from this class appear under
        /// IncidentReporterDispatcher.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("IncidentReporterDispatcher");

        /// <summary>
        /// Null input returns a new batch without assigning Incidents. An empty collection returns
        /// a batch whose Incidents is an empty collection.
        /// </summary>
        public static IncidentDataBatch Adapt(Collection<IncidentQueueTask> changedIncidentQueueTasks)
        {
            var resIncidentDataBatch = new IncidentDataBatch();
            var resIncidentDatas = new Collection<IncidentData>();
            if (changedIncidentQueueTasks == null)
            {
                return resIncidentDataBatch;
            }
            foreach (var incidentQueueTask in changedIncidentQueueTasks)
            {
                // The try sits inside the loop so that one malformed task cannot drop the rest.
                // For example, a null Request or BasicData throws NullReferenceException, and that
                // task is only logged and skipped.
                try
                {
                    resIncidentDatas.Add(IncidentDataConvert(incidentQueueTask));
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            // Assigned after the loop, so Incidents holds only the tasks that converted without an
            // exception.
            resIncidentDataBatch.Incidents = resIncidentDatas;

            return resIncidentDataBatch;
        }

        /// <summary>
        /// Reads nested members of Request, BasicData and Incident with no null checks. A missing
        /// level throws, and the loop in Adapt catches it.
        /// </summary>
        private static IncidentData IncidentDataConvert(IncidentQueueTask incidentQueueTask)
        {
            // TimeZoneSecondOffset is the machine's local UTC offset at the moment this runs, not
            // the offset that applied at IncidentTimeUTC. In a UTC+2 zone it is 7200, and in UTC-5
            // it is -18000. Type comes from the task's state and IncidentType from its key
            // descriptor, both through the Adapt overloads below.
            var res = new IncidentData
            {
                // Request id
                OrganizationId = incidentQueueTask.Request.Identifier.OrganizationId,
                OrganizationName = incidentQueueTask.Request.Identifier.OrganizationName,
                CallerId = incidentQueueTask.Request.Identifier.CallerId,
                IsMonitor = incidentQueueTask.Request.Identifier.IsMonitor,
                NotifierDescription = incidentQueueTask.Request.Identifier.NotifierDescription,
                DBFriendlyName = incidentQueueTask.Request.DBFriendlyName,

                // Task reqest
                AppVersion = incidentQueueTask.Request.AppVersion,
                Type = Adapt(incidentQueueTask.BasicData.IncidentState),
                ServerIncidentId = incidentQueueTask.BasicData.Identifier.ServrIncidentId,

                // Basic data
                TriggerId = incidentQueueTask.BasicData.Identifier.KeyDescriptor.TriggerId,
                RecordGlobalId = incidentQueueTask.BasicData.Identifier.KeyDescriptor.RecordGlobalId,
                IncidentType = Adapt(incidentQueueTask.BasicData.Identifier.KeyDescriptor.IncidentType),
                IncidentTimeUTC = incidentQueueTask.BasicData.Identifier.KeyDescriptor.IncidentTimeUTC,
                TimeZoneSecondOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds,
                SecondsBetweenIncidents = incidentQueueTask.BasicData.Identifier.KeyDescriptor.SecondsBetweenIncidents,
                IsContinues = incidentQueueTask.BasicData.Identifier.KeyDescriptor.IsContinues,

                // Incident
                Key = incidentQueueTask.Incident.Key,
                TriggerName = incidentQueueTask.Incident.Trigger.TriggerName,
                IncidentTriggerConfig =
                        JsonHelper.ConvertToJson(incidentQueueTask.Incident.Trigger.ConfigElement),
            };

            // The order matters. Metadata comes first, then counters, then additional properties,
            // then incident properties, and a later dictionary overwrites an earlier one's value
            // for the same key.
            var incidentValues = MergeDictionaries(incidentQueueTask.Incident.metedateTypeValueMapper,
                incidentQueueTask.Incident.countersTypeValueMapper,
                incidentQueueTask.Incident.AdditionalProperties,
                incidentQueueTask.Incident.IncidentsProperties);

            res.IncidentsProperties = incidentValues;

            // Logs the whole record at Info level for every converted task, including the merged
            // properties and the trigger config JSON.
            _log.Info(JsonHelper.ConvertToJson(res));
            return res;
        }

        /// <summary>
        /// excluding null or empty values
        /// </summary>
        /// <param name="dict1"></param>
        /// <param name="dict2"></param>
        /// <param name="dict3"></param>
        /// <param name="dict4"></param>
        public static Dictionary<string, string> MergeDictionaries(IDictionary<string, string> dict1, IDictionary<string, string> dict2, IDictionary<string, object> dict3, IDictionary<string, object> dict4)
        {
            // Example: dict1 {a:"1", b:""} and dict3 {a:"2", c:5} give {a:"2"}. b is skipped
            // because it is empty, c is skipped because 5 is not a string, and dict3's a replaces
            // dict1's a. A null argument throws NullReferenceException inside Merge.
            var results = new Dictionary<string, string>();
            Merge(dict1, ref results);
            Merge(dict2, ref results);
            Merge(dict3, ref results);
            Merge(dict4, ref results);
            return results;
        }

        /// <summary>
        /// Maps the source lifecycle state to the reporter's state: Created becomes Active, Alive
        /// becomes Updated, and Closed becomes Ended.
        /// </summary>
        private static IncidentState Adapt(CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState value)
        {
            switch (value)
            {
                case CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState.Created:
                    return IncidentState.Active;
                case CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState.Alive:
                    return IncidentState.Updated;
                case CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState.Closed:
                    return IncidentState.Ended;
                // Any other state is reported as Active after a warning. Downstream, such a value
                // looks the same as a newly created incident.
                default:
                    _log.Warn(("No corresponding target value found for this source value."));
                    return IncidentState.Active;
            }
        }

        /// <summary>
        /// Each source incident type maps to the reporter member with the same name. A source value
        /// with no case here falls through to the default.
        /// </summary>
        private static IncidentType Adapt(CalnoRix.ZalriVio.Incidents.eIncidentType value)
        {
            switch (value)
            {
                case CalnoRix.ZalriVio.Incidents.eIncidentType.RemoteScript:
                    return IncidentType.RemoteScript;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.RemoteAlertingScript:
                    return IncidentType.RemoteAlertingScript;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.LocalScript:
                    return IncidentType.LocalScript;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.LocalAlertingScript:
                    return IncidentType.LocalAlertingScript;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ConnectedUserNotResponding:
                    return IncidentType.ConnectedUserNotResponding;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.WindowsProductActivation:
                    return IncidentType.WindowsProductActivation;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.OfficeLicense:
                    return IncidentType.OfficeLicense;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.OutLookLicenseKeyExpiration:
                    return IncidentType.OutLookLicenseKeyExpiration;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.OfficeResiliency:
                    return IncidentType.OfficeResiliency;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.GPO:
                    return IncidentType.GPO;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ProfileUpload:
                    return IncidentType.ProfileUpload;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ProfileDownload:
                    return IncidentType.ProfileDownload;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ProfileSize:
                    return IncidentType.ProfileSize;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ProfileItems:
                    return IncidentType.ProfileItems;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.SmtpConnectionFailure:
                    return IncidentType.SmtpConnectionFailure;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.MemoryDumpCount:
                    return IncidentType.MemoryDumpCount;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.RecordDelta:
                    return IncidentType.RecordDelta;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.Signin:
                    return IncidentType.Signin;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.Communication:
                    return IncidentType.Communication;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.MachineStateChange:
                    return IncidentType.MachineStateChange;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.DownTime:
                    return IncidentType.DownTime;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.Disconnect:
                    return IncidentType.Disconnect;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.Reconnect:
                    return IncidentType.Reconnect;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ConnectionLeft:
                    return IncidentType.ConnectionLeft;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ConnectionEstablished:
                    return IncidentType.ConnectionEstablished;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.SessionLogoff:
                    return IncidentType.SessionLogoff;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.SessionLogon:
                    return IncidentType.SessionLogon;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.AgentDisconnected:
                    return IncidentType.AgentDisconnected;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.AlertingSystem:
                    return IncidentType.AlertingSystem;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.SessionCount:
                    return IncidentType.SessionCount;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.RetrieveHorizonEventsFailure:
                    return IncidentType.RetrieveHorizonEventsFailure;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.VDIMachinePendingRemapping:
                    return IncidentType.VDIMachinePendingRemapping;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.VDIConnectionToFarmFailure:
                    return IncidentType.VDIConnectionToFarmFailure;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.PostCube:
                    return IncidentType.PostCube;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.BadAuthentication:
                    return IncidentType.BadAuthentication;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.ConnectedUserNotRespondingEnded:
                    return IncidentType.ConnectedUserNotRespondingEnded;
                case CalnoRix.ZalriVio.Incidents.eIncidentType.RegisteredNetworkConnection:
                    return IncidentType.RegisteredNetworkConnection;
                // An unmatched source type becomes Unknown after a warning instead of throwing, so
                // the rest of the task's conversion continues.
                default:
                    _log.Warn(("No corresponding target value found for this source value."));
                    return IncidentType.Unknown;
            }
        }

        /// <summary>
        /// Copies string entries into results and skips null and empty values. An existing key is
        /// overwritten, so the caller's order decides which value wins.
        /// </summary>
        private static void Merge(IDictionary<string, string> dict1, ref Dictionary<string, string> results)
        {
            foreach (KeyValuePair<string, string> kvp in dict1)
            {
                if (String.IsNullOrEmpty(kvp.Value))
                {
                    continue;
                }
                // The indexer adds or replaces, so a key repeated across dictionaries never
                // throws.
                results[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// In this object-valued variant, "as string" yields null for non-string values such as
        /// numbers or booleans. Those entries are dropped rather than converted with ToString.
        /// </summary>
        private static void Merge(IDictionary<string, object> dict1, ref Dictionary<string, string> results)
        {
            foreach (KeyValuePair<string, object> kvp in dict1)
            {
                string value = kvp.Value as string;
                if (String.IsNullOrEmpty(value))
                {
                    continue;
                }
                results[kvp.Key] = value;
            }
        }
    }
}
