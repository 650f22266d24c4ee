/*
 * Base for cmdlets that dump data selected by an observable trigger. ProcessRecord fetches the
 * trigger and rejects it if its filter list or folder list is empty. It then runs a query cmdlet
 * in a nested PowerShell instance, passing the trigger's table as Table and its filters as Fields.
 * Subclasses choose that cmdlet through MonitorQueryInfo and add their own arguments through
 * MonitorQueryParameters. The single object the query returns is written out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.ObservableTriggerService;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.ObservableTrigger.Dump
{
    public abstract class BaseObservableTriggerDump : ZalriVioPSCmdlet
    {
        #region [ Parameters ]

        [Parameter(Mandatory = true, Position = 1)]
        public string Trigger { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public string Focus { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IObservableTriggerService svc) =>
            {
                GetObservableTriggerResponse trigger = GetObservableTrigger(service: svc);
                PSObject result = ExecuteMonitorQueryCommand(trigger);
                WriteObject(result);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }

        private GetObservableTriggerResponse GetObservableTrigger(IObservableTriggerService service)
        {
            WriteDebug("Retrieving Observable Trigger...");
            var trigger = service.GetObservableTrigger(trigger: Trigger);
            WriteDebug("Observable Trigger has been retrieved successfully!");
            // Checked before any query runs; a null Filters or Folders would make Any() throw
            // ArgumentNullException instead of the messages below.
            if (!trigger.Filters.Any())
            {
                throw new InvalidOperationException($"Target trigger ({Trigger}) has an empty observable filter list.");
            }
            if (!trigger.Folders.Any())
            {
                throw new InvalidOperationException($"Target trigger ({Trigger}) has an empty scope.");
            }
            return trigger;
        }

        protected virtual PSObject ExecuteMonitorQueryCommand(GetObservableTriggerResponse trigger)
        {
            // A new PowerShell instance is created for each record, and the query cmdlet runs
            // inside it rather than in the caller's pipeline.
            System.Management.Automation.PowerShell powerShell = System.Management.Automation.PowerShell.Create();
            string tableName = trigger.Table;
            string[] filters = trigger.Filters.ToArray();
            powerShell.AddCommand(MonitorQueryInfo);
            powerShell.AddParameter("Table", tableName);
            powerShell.AddParameter("Fields", filters);
            // Focus is bound only when supplied, so no Focus parameter reaches the query cmdlet
            // otherwise.
            if(Focus != null)
            {
                powerShell.AddParameter("Focus", Focus);
            }
            // Subclass arguments are added after Table, Fields and Focus, and the derived property
            // builds a fresh dictionary on each read.
            powerShell.AddParameters(MonitorQueryParameters);
            WriteDebug("Executing Monitor Query...");
            WriteDebug($"Query Table - '{tableName}'.");
            WriteDebug($"Query Fields - '{string.Join(", ", filters)}'.");
            // Single() demands exactly one output object; zero or several results throw
            // InvalidOperationException.
            PSObject result = powerShell.Invoke().Single();
            WriteDebug("Monitor Query has been executed successfully!");
            return result;
        }

        protected abstract CmdletInfo MonitorQueryInfo { get; }
        protected abstract Dictionary<string, object> MonitorQueryParameters { get; }

        /// <summary>
        /// Skips null values, so optional parameters left unset, including nullable ones, are not
        /// passed at all; a repeated name throws from Dictionary.Add.
        /// </summary>
        protected void AddQueryParameter(Dictionary<string, object> parameters, string parameterName, object parameterValue)
        {
            if (parameterValue != null)
            {
                parameters.Add(parameterName, parameterValue);
            }
        }
    }
}
