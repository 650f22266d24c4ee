/*
 * Implements an alerts dispatcher that assembles a multi-line text report in a StringBuilder for
 * incident start, end and keep-alive notifications. Each public entry point writes a banner with a
 * running count or a title. It then calls private helpers that append record details, incident
 * properties or resend action details to the same builder. Every helper catches its own exceptions
 * and logs them at error level, so a failure in one section keeps the text built so far and the
 * caller goes on to the next section. The two counters are instance state and count upward from
 * zero for the life of the dispatcher.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using CalnoRix.General;
using System;
using System.Text;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentsLogDispatcher : IAlertsDispatcher
    {
        /// <summary>
        /// One logger shared by all instances and named by a fixed category string. It is used for
        /// the debug trace on start and for every caught error.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("Performance.Incidents.Dispatcher");


        /// <summary>
        /// Counts IncidentStarted calls on this instance. It is incremented before formatting, so
        /// the first report shows 1.
        /// </summary>
        private int _incidentsStarted = 0;


        /// <summary>
        /// Counts IncidentEnded calls independently of the started count.
        /// </summary>
        private int _incidentsEnded = 0;


        public void IncidentStarted(IncidentsEventArgs e)
        {
            // Trigger id and name are read with null-conditional access, so the debug line never
            // throws when the incident or trigger is null; an absent value prints as nothing
            // between the brackets.
            string text = e.Incident?.TriggerId;
            Incident incident = e.Incident;
            string triggerName = ((incident != null) ? incident.Trigger?.TriggerName : null);
            IncidentsLogDispatcher.Log.Debug("[" + text + "] [" + triggerName + "] IncidentsLogDispatcher started");
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("\r\n######################\r\n");
                stringBuilder.AppendFormat("----------------\r\n");
                // The prefix increment bumps the counter before any details are appended, so the
                // count reflects calls, not fully written reports.
                stringBuilder.AppendFormat("Incident Started (incidents started: {0})\r\n", ++this._incidentsStarted);
                stringBuilder.AppendFormat("----------------\r\n");
                // Record details come before incident details. Both helpers catch their own
                // errors, so the outer catch mainly covers the banner lines.
                this.AppendRecordDetails(e, stringBuilder);
                this.AppendIncidentDetails(e, stringBuilder);
                stringBuilder.AppendFormat("\r\n######################\r\n");
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        /// <summary>
        /// Writes the time, global id, trigger name and record type, then type-specific lines
        /// chosen by the record's EntityType. Assumes e.Incident, its Trigger and its Record are
        /// non-null. A null there, or an `as` cast that yields null, throws inside the try and is
        /// logged, and the builder keeps whatever lines were appended before the failure.
        /// </summary>
        private void AppendRecordDetails(IncidentsEventArgs e, StringBuilder builder)
        {
            try
            {
                // Local time from DateTime.Now, formatted with the current culture's default
                // ToString.
                builder.AppendFormat("Time: {0}\r\n", DateTime.Now.ToString());
                builder.AppendFormat("Global Identity: {0}\r\n", e.Incident.RecordGlobalId);
                builder.AppendFormat("Trigger Name: {0}\r\n", e.Incident.Trigger.TriggerName);
                builder.AppendFormat("Record Type: {0}\r\n", e.Incident.Record.EntityType.ToString());
                // Entity types not listed here add no extra line. The folder-like types all read
                // sName through the folder record type.
                switch (e.Incident.Record.EntityType)
                {
                    case eEntityType.Organization:
                    case eEntityType.Folder:
                    case eEntityType.HostsFolder:
                    case eEntityType.HFolder:
                    case eEntityType.DataCenter:
                    case eEntityType.Cluster:
                    case eEntityType.SiteFolder:
                    case eEntityType.CloudFolder:
                        builder.AppendFormat("Record Folder Name: {0}\r\n", (e.Incident.Record as Records.paFolderRecord).sName);
                        break;
                    case eEntityType.Machine:
                        {
                            // A machine entity can arrive as the machine record itself or as an
                            // association whose Owner is the machine. The direct cast is tried
                            // first, then the association's owner. If the record is neither, a
                            // dereference throws and the error is logged.
                            Records.paMachineRecord machineRecord = e.Incident.Record as Records.paMachineRecord;
                            if (machineRecord == null)
                            {
                                machineRecord = (e.Incident.Record as Records.AssociationRecord).Owner as Records.paMachineRecord;
                            }
                            builder.AppendFormat("Record Machine Name: {0}\r\n", machineRecord.sName);
                            break;
                        }
                    case eEntityType.VirtualMachine:
                        {
                            // Same two-step lookup as the machine case; the name is read from
                            // oData.VmName.
                            Records.Hypervisors.paVirtualMachineRecord virtualMachineRecord = e.Incident.Record as Records.Hypervisors.paVirtualMachineRecord;
                            if (virtualMachineRecord == null)
                            {
                                virtualMachineRecord = (e.Incident.Record as Records.AssociationRecord).Owner as Records.Hypervisors.paVirtualMachineRecord;
                            }
                            builder.AppendFormat("Record Virtual machine Name: {0}\r\n", virtualMachineRecord.oData.VmName);
                            break;
                        }
                    case eEntityType.Session:
                        {
                            Records.paSessionRecord sessionRecord = e.Incident.Record as Records.paSessionRecord;
                            // Unlike the machine and VM cases, a pattern match guards the
                            // association cast. A record that is not an association leaves
                            // sessionRecord null, and the failure surfaces on the name lines
                            // instead, where it is caught and logged.
                            if (sessionRecord == null && (e.Incident.Record is Records.AssociationRecord sessionAssociation))
                            {
                                sessionRecord = sessionAssociation.Owner as Records.paSessionRecord;
                            }
                            builder.AppendFormat("Record Session Name: {0}\r\n", sessionRecord.oData.sSessionName);
                            builder.AppendFormat("Record Session User Name: {0}\r\n", sessionRecord.oData.sUserName);
                            builder.AppendFormat("Record Session Machine Name: {0}\r\n", sessionRecord.oData.sServerName);
                            break;
                        }
                    case eEntityType.Process:
                        // Process records get no association fallback, and the record is cast once
                        // for each line.
                        builder.AppendFormat("Record Process Image Name: {0}\r\n", (e.Incident.Record as Records.paProcessRecord).oData.sEXEName);
                        builder.AppendFormat("Record Process Machine Name: {0}\r\n", (e.Incident.Record as Records.paProcessRecord).oData.sServerName);
                        break;
                    case eEntityType.Account:
                        {
                            Records.paAccountRecord accountRecord = e.Incident.Record as Records.paAccountRecord;
                            if (accountRecord == null && (e.Incident.Record is Records.AssociationRecord accountAssociation))
                            {
                                accountRecord = accountAssociation.Owner as Records.paAccountRecord;
                            }
                            builder.AppendFormat("Record Account Name: {0}\r\n", accountRecord.oData.sName);
                            break;
                        }
                    case eEntityType.ProcessGroup:
                        builder.AppendFormat("Record Executable Name: {0}\r\n", (e.Incident.Record as Records.paProcessGroupRecord).oData.sName);
                        break;
                }
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        /// <summary>
        /// Writes the incident type, then one "name: value" line per property from
        /// GetIncidentInfo(). A StressCountersEmptyException is dropped without logging, leaving
        /// the header and any properties already written; other exceptions are logged.
        /// </summary>
        private void AppendIncidentDetails(IncidentsEventArgs e, StringBuilder builder)
        {
            try
            {
                builder.AppendFormat("Incident Type: {0}\r\n", e.Incident.IncidentType.ToString());
                builder.AppendFormat("Properties\r\n");
                foreach (IncidentProperty incidentProperty in e.Incident.GetIncidentInfo().IncidentProperties)
                {
                    builder.AppendFormat("{0}: {1}\r\n", incidentProperty.PropertyName, incidentProperty.Value);
                }
            }
            catch (StressCountersEmptyException)
            {
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        /// <summary>
        /// Ended reports carry only the banner and record details, with no incident properties.
        /// </summary>
        public void IncidentEnded(IncidentsEventArgs e)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("\r\n######################\r\n");
                stringBuilder.AppendFormat("----------------\r\n");
                stringBuilder.AppendFormat("Incident Ended (incidents ended: {0})\r\n", ++this._incidentsEnded);
                stringBuilder.AppendFormat("----------------\r\n");
                this.AppendRecordDetails(e, stringBuilder);
                stringBuilder.AppendFormat("\r\n######################\r\n");
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        /// <summary>
        /// Keep-alive reports carry no counter. They add the record details and, when one is set,
        /// the resend action.
        /// </summary>
        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("\r\n######################\r\n");
                stringBuilder.AppendFormat("----------------\r\n");
                stringBuilder.AppendFormat("Notify Is Alive\r\n");
                stringBuilder.AppendFormat("----------------\r\n");
                this.AppendRecordDetails(e, stringBuilder);
                this.AppendResendActionDetails(e, stringBuilder);
                stringBuilder.AppendFormat("\r\n######################\r\n");
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        private void AppendResendActionDetails(IncidentsEventArgs e, StringBuilder builder)
        {
            try
            {
                // With no resend action nothing is appended, not even the section heading.
                if (e.ResendAction == null)
                {
                    return;
                }
                builder.AppendFormat("\r\nResend Action\r\n");
                builder.AppendFormat("Action Name: {0}\r\n", e.ResendAction.FriendlyName);
                builder.AppendFormat("Action ID: {0}\r\n", e.ResendAction.TriggerActionID);
                builder.AppendFormat("Action Type: {0}\r\n", e.ResendAction.TriggerActionType);
                builder.AppendFormat("\r\nAction Properties\r\n");
                // Iterates the property dictionary's values, so the keys are not printed and the
                // order follows the dictionary's enumeration.
                foreach (TriggerActionProperty value in e.ResendAction.Properties.Values)
                {
                    builder.AppendFormat("{0}: {1}\r\n", value.Name, value.Value);
                }
                // Interval and MaxRepettions are written only when a resend behavior is set.
                if (e.ResendAction.ResendBehavior != null)
                {
                    builder.AppendFormat("\r\nAction Resend Interval: {0}\r\n", e.ResendAction.ResendBehavior.Interval.ToString());
                    builder.AppendFormat("Action Resend Max Repetitions: {0}\r\n", e.ResendAction.ResendBehavior.MaxRepettions.ToString());
                }
            }
            catch (Exception ex)
            {
                IncidentsLogDispatcher.Log.ErrorFormat("Unexpected error occurred during dispatchr log.\r\n{0}\r\n", sxEventLog.GetExceptionDescription(ex, showTypes: true));
            }
        }


        /// <summary>
        /// Resets both counters to zero, matching their field initializers, so each new dispatcher
        /// numbers its reports from 1.
        /// </summary>
        public IncidentsLogDispatcher()
        {
            this._incidentsStarted = 0;
            this._incidentsEnded = 0;
        }
    }
}
