/*
 * Turns several kinds of parameter objects into telemetry events and sends each through one stats
 * controller, tagged with the module name given to the constructor. Each public Report method
 * checks its input and quietly returns when a required part is null. It then flattens the fields
 * into a fixed list of name/value tuples and makes a single ReportEvent call. Most string fields
 * become empty strings when null, so every key is always present. The two monitor-management
 * overloads first build an intermediate parameters object through a private factory and then send
 * it with the same six keys.
 */
using System;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Common.Agent.TelemetryReportHelper.DataStructure;
using ZalriVio.Common.Stats;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class EventReportHelper
    {
        /// <summary>
        /// Taken from StatsController.GetController() and shared by every Report method; the helper
        /// keeps no other state between calls.
        /// </summary>
        private readonly IStatsController _statsController;
        /// <summary>
        /// Passed as the module argument of every ReportEvent call, so all events from one instance
        /// share the same module name.
        /// </summary>
        private readonly string _moduleName;

        /// <summary>
        /// Leaves both fields at their defaults; only the module constructor below obtains a
        /// controller and a module name.
        /// </summary>
        public EventReportHelper()
        {
        }

        public EventReportHelper(string module)
        {
            this._statsController = StatsController.GetController();
            this._moduleName = module;
        }

        /// <summary>
        /// Sends a general event keyed by operation and request ids; null parameters are dropped
        /// without a report, but null Identifiers or CredentialsInfo still produce an event with
        /// empty values through the null-conditional reads.
        /// </summary>
        public void ReportEvent(ReportEventParameters parameters)
        {
            if (parameters == null)
            {
                return;
            }

            // Interpolating a null nullable value yields an empty string, so is_saved_credentials
            // becomes empty when CredentialsInfo is null, and otherwise the text of SavedCreds.
            this._statsController.ReportEvent(parameters.EventName, this._moduleName, parameters.Message, new []
            {
                Tuple.Create<string, object>("operation_id", parameters.Identifiers?.OperationId ?? ""),
                Tuple.Create<string, object>("request_id", parameters.Identifiers?.RequestId ?? ""),
                Tuple.Create<string, object>("is_saved_credentials", $"{parameters.CredentialsInfo?.SavedCreds}"),
                Tuple.Create<string, object>("error", parameters.Error ?? ""),
                Tuple.Create<string, object>("state", $"{parameters.State}"),
                Tuple.Create<string, object>("notification_url", parameters.NotificationUrl ?? ""),
                Tuple.Create<string, object>("instruction_name", parameters.InstructionName ?? "")
            });
        }

        /// <summary>
        /// Reports a monitor-management event for the local node, reading its id, name and site
        /// from the LocalClusterNode object.
        /// </summary>
        public void ReportMonitorManagementEvent(string requestId, MonitorRequestType monitorRequestType, LocalClusterNode localNode
            , string eventName, string msg = null, string error = null)
        {
            // The factory returns a new object in every case, so this null check never stops the
            // report.
            var data = this.CreateMonitorManagementReportEventParameters(requestId, monitorRequestType, localNode, eventName, msg, error);
            if (data == null)
            {
                return;
            }
            // The six keys match those in the other overload, so events from both share one shape
            // whatever the node source.
            this._statsController.ReportEvent(data.EventName, this._moduleName, data.Message,
                new[]
                {
                    Tuple.Create<string, object>("request_name", data.RequestName ?? ""),
                    Tuple.Create<string, object>("request_id", data.RequestId ?? ""),
                    Tuple.Create<string, object>("current_monitor_id", data.CurrentMonitorId ?? ""),
                    Tuple.Create<string, object>("current_monitor_name", data.CurrentMonitorName ?? ""),
                    Tuple.Create<string, object>("current_site_id", data.CurrentSiteID ?? ""),
                    Tuple.Create<string, object>("error", data.Error ?? "")
                }
            );
        }

        /// <summary>
        /// Does the same as the overload above, but the node identity comes in as separate strings,
        /// for a node that need not be held as a LocalClusterNode.
        /// </summary>
        public void ReportMonitorManagementEvent(string requestId, MonitorRequestType monitorRequestType, string nodeId, string nodeName
            , string nodeSiteId, string eventName, string msg = null, string error = null)
        {
            var data = this.CreateMonitorManagementReportEventParameters(requestId, monitorRequestType, nodeId, nodeName, nodeSiteId
                , eventName, msg, error);
            if (data == null)
            {
                return;
            }
            this._statsController.ReportEvent(data.EventName, this._moduleName, data.Message,
                new[]
                {
                    Tuple.Create<string, object>("request_name", data.RequestName ?? ""),
                    Tuple.Create<string, object>("request_id", data.RequestId ?? ""),
                    Tuple.Create<string, object>("current_monitor_id", data.CurrentMonitorId ?? ""),
                    Tuple.Create<string, object>("current_monitor_name", data.CurrentMonitorName ?? ""),
                    Tuple.Create<string, object>("current_site_id", data.CurrentSiteID ?? ""),
                    Tuple.Create<string, object>("error", data.Error ?? "")
                }
            );
        }

        /// <summary>
        /// Copies the node's ID, Name and SiteId into the current monitor fields and records the
        /// request type by its enum name, e.g. the member name rather than its number.
        /// </summary>
        private MonitorManagementReportEventParameters CreateMonitorManagementReportEventParameters(string requestId
            , MonitorRequestType monitorRequestType, LocalClusterNode localNode, string eventName, string msg = null, string error = null)
        {
            MonitorManagementReportEventParameters data = new MonitorManagementReportEventParameters();
            data.EventName = eventName;
            data.CurrentMonitorId = localNode.ID;
            data.CurrentMonitorName = localNode.Name;
            data.CurrentSiteID = localNode.SiteId;
            data.RequestName = monitorRequestType.ToString();
            data.RequestId = requestId;
            // A null msg or error is not assigned, so those properties keep whatever the new
            // object holds; the caller later maps a null Error to an empty string.
            if (msg != null)
            {
                data.Message = msg;
            }
            if (error != null)
            {
                data.Error = error;
            }
            return data;
        }

        /// <summary>
        /// Builds the same parameters object as the LocalClusterNode version, but stores the given
        /// id, name and site strings as they are.
        /// </summary>
        private MonitorManagementReportEventParameters CreateMonitorManagementReportEventParameters(string requestId,
            MonitorRequestType monitorRequestType, string currentMonitorId, string currentMonitorName, string currentSiteId,
            string eventName, string msg = null, string error = null)
        {
            MonitorManagementReportEventParameters data = new MonitorManagementReportEventParameters();
            data.EventName = eventName;
            data.CurrentMonitorId = currentMonitorId;
            data.CurrentMonitorName = currentMonitorName;
            data.CurrentSiteID = currentSiteId;
            data.RequestName = monitorRequestType.ToString();
            data.RequestId = requestId;
            if (msg != null)
            {
                data.Message = msg;
            }
            if (error != null)
            {
                data.Error = error;
            }
            return data;
        }

        /// <summary>
        /// Reports an incoming request; both parameters and its Identifiers must be non-null, or
        /// nothing is sent.
        /// </summary>
        public void ReportRequestReceived(ReportRequestReceivedParameters parameters)
        {
            if (parameters?.Identifiers == null)
            {
                return;
            }

            // Record ids are joined with a comma and a space, e.g. ids "a" and "b" give "a, b"; a
            // null list leaves the value empty.
            var recordIds = string.Empty;
            if (parameters.RecordIds != null)
            {
                recordIds = string.Join(", ", parameters.RecordIds);
            }

            // Besides the ids, this event carries the table, the user input, and the upn and email
            // values passed in.
            this._statsController.ReportEvent(parameters.EventName, this._moduleName, parameters.Message, new[]
            {
                Tuple.Create<string, object>("operation_id", parameters.Identifiers.OperationId ?? ""),
                Tuple.Create<string, object>("request_id", parameters.Identifiers.RequestId ?? ""),
                Tuple.Create<string, object>("instruction_id", parameters.InstructionId ?? ""),
                Tuple.Create<string, object>("table", parameters.Table ?? ""),
                Tuple.Create<string, object>("record_ids", recordIds ?? ""),
                Tuple.Create<string, object>("user_input", $"{parameters.UserInput}"),
                Tuple.Create<string, object>("state", $"{parameters.State}"),
                Tuple.Create<string, object>("notification_url", parameters.NotificationUrl ?? ""),
                Tuple.Create<string, object>("upn", parameters.Upn ?? ""),
                Tuple.Create<string, object>("email", parameters.Email ?? "")
            });
        }

        /// <summary>
        /// Reports the result of a compose step with total and failed action counts; a missing
        /// parameters object or Identifiers skips the event.
        /// </summary>
        public void ReportCompose(ReportComposeParameters parameters)
        {
            if (parameters?.Identifiers == null)
            {
                return;
            }

            // The success count decides the reported state: Total 5 with Failures 5 gives 0, so
            // the caller's State is sent, while Total 5 with Failures 2 gives 3 and Success is
            // sent even though some actions failed.
            var succeeded = parameters.Total - parameters.Failures;
            var dispatcherType = parameters.NotificationDispatcherType;

            // The counts are sent as text through interpolation, not as numbers.
            this._statsController.ReportEvent(parameters.EventName, this._moduleName, parameters.Message,
                new[]
                {
                    Tuple.Create<string, object>("operation_id", parameters.Identifiers.OperationId ?? ""),
                    Tuple.Create<string, object>("request_id", parameters.Identifiers.RequestId ?? ""),
                    Tuple.Create<string, object>("is_saved_credentials", $"{parameters.CredentialsInfo?.SavedCreds}"),
                    Tuple.Create<string, object>("total_actions_count", $"{parameters.Total}"),
                    Tuple.Create<string, object>("failed_actions_count", $"{parameters.Failures}"),
                    Tuple.Create<string, object>("state", $"{(succeeded == 0 ? parameters.State : ExecuteActionStatusCodes.Success)}"),
                    Tuple.Create<string, object>("error", parameters.Error ?? ""),
                    Tuple.Create<string, object>("notification_url", parameters.NotificationUrl ?? ""),
                    Tuple.Create<string, object>("notification_dispatcher_type", $"{dispatcherType}")
                });
        }

        /// <summary>
        /// Reports the outcome of one action; only a null parameters object is checked, and every
        /// action field is read from parameters.ActionResult.
        /// </summary>
        public void ReportActionStatus(ReportActionStatusParameters parameters)
        {
            if (parameters == null)
            {
                return;
            }

            // error_code is interpolated, so a null code becomes an empty string, and is_notified
            // is empty when IsNotified has no value, otherwise True or False.
            this._statsController.ReportEvent(parameters.EventName, this._moduleName, parameters.Message,
                new[]
                {
                    Tuple.Create<string, object>("operation_id", parameters.ActionResult.OperationId ?? ""),
                    Tuple.Create<string, object>("request_id", parameters.ActionResult.RequestId ?? ""),
                    Tuple.Create<string, object>("action_id", parameters.ActionResult.Id ?? ""),
                    Tuple.Create<string, object>("record_id", parameters.ActionResult.RecordId ?? ""),
                    Tuple.Create<string, object>("subject_id", parameters.ActionResult.SubjectId ?? ""),
                    Tuple.Create<string, object>("error_code", $"{parameters.ActionResult.ErrorCode}"),
                    Tuple.Create<string, object>("result", parameters.ActionResult.Result ?? ""),
                    Tuple.Create<string, object>("error_message", parameters.ActionResult.ErrorMessage ?? ""),
                    Tuple.Create<string, object>("is_notified", parameters.IsNotified.HasValue ? parameters.IsNotified.Value.ToString() : string.Empty ?? ""),
                    Tuple.Create<string, object>("notification_url", parameters.NotificationUrl ?? ""),
                    Tuple.Create<string, object>("notification_dispatcher_type", $"{parameters.NotificationDispatcherType}")
                });
        }

        /// <summary>
        /// Reports a list of compose errors as one event; it needs both parameters and Identifiers
        /// to be non-null.
        /// </summary>
        public void ReportComposeErrors(ReportComposeErrorsParameters parameters)
        {
            if (parameters?.Identifiers == null)
            {
                return;
            }

            // The errors are joined with a comma and a space into one value, the same format used
            // for record ids above.
            this._statsController.ReportEvent(parameters.EventName, this._moduleName, parameters.Message,
                new[]
                {
                    Tuple.Create<string, object>("operation_id", parameters.Identifiers.OperationId ?? ""),
                    Tuple.Create<string, object>("request_id", parameters.Identifiers.RequestId ?? ""),
                    Tuple.Create<string, object>("is_saved_credentials", $"{parameters.CredentialsInfo?.SavedCreds}"),
                    Tuple.Create<string, object>("errors", string.Join(", ", parameters.Errors) ?? ""),
                    Tuple.Create<string, object>("notification_url", parameters.NotificationUrl ?? ""),
                    Tuple.Create<string, object>("notification_dispatcher_type", $"{parameters.NotificationDispatcherType}")
                });
        }
    }
}
