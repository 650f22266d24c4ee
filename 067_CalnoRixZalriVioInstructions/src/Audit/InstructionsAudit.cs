/*
 * Writes action audits to the Windows event log. A singleton created on first use makes sure the
 * event source exists and opens a log handle. GetAuditEntry creates or returns a cached entry for
 * each ActionId. FinalizeAction removes that entry and, if it is auditable, writes one event with
 * the outcome, general details and properties. An action that never went through GetAuditEntry is
 * never logged, and failures go to debug output or trace instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using CalnoRix.General;
using CalnoRix.Reflection;

namespace CalnoRix.ZalriVio.Instructions.Audit
{
    public class InstructionsAudit
    {
        private static object guard = new object();
        private static InstructionsAudit _instance;
        private string logName = "Application";
        /// <summary>
        /// Every audit event is written with this event id.
        /// </summary>
        public const int AuditEventId = 5000; 
        public const string sSourceName = "ZalriVio action auditing";
        /// <summary>
        /// Open audit entries keyed by ActionId, guarded by a lock on the dictionary itself; each
        /// stays until FinalizeAction.
        /// </summary>
        Dictionary<string, ActionAuditEntry> entries = new Dictionary<string, ActionAuditEntry>();

        public static InstructionsAudit Instance
        {
            get
            {
                // The lock is taken on every access, so only one instance is ever created.
                lock (guard)
                {
                    if (_instance == null)
                    {
                        _instance = new InstructionsAudit();
                    }

                    return _instance;
                }
            }
        }

        private EventLog el;

        private InstructionsAudit()
        {
            InitEventLog();
        }

        private void InitEventLog()
        {
            // If the existence check throws, logExists stays false and creating the source is
            // tried anyway.
            bool logExists = false;
            try
            {
                logExists = EventLog.SourceExists(sSourceName);
            }
            catch (Exception e)
            {
                // In case we cannot determini whether source exists, we will try to create source.
                API.apiHelperFunctions.OutputDebugString(string.Format("Error determinig source existance. Source '{0}' for log name {1}\r\nException:\r\n{2}", sSourceName, logName, sxDebug.GetRecursiveException(e)));
            }

            try
            {

                if (!logExists)
                {
                    API.apiHelperFunctions.OutputDebugString(string.Format("Creating event log source '{0}' for log name {1}", sSourceName, logName));
                    EventLog.CreateEventSource(sSourceName, logName);
                }
            }
            catch (Exception)
            {
                API.apiHelperFunctions.OutputDebugString(string.Format("Failed to create event log source '{0}' for log {1}", sSourceName, logName));
            }

            try
            {
                // If this fails, el stays null and each later write fails inside LogToEventLog's
                // try block, which reports it to debug output.
                el = new EventLog(logName, Environment.MachineName, sSourceName);
            }
            catch (Exception ex)
            {
                API.apiHelperFunctions.OutputDebugString(string.Format("Failed to create event log instance (source '{0}' for log {1})\r\n{2}", sSourceName, logName, sxEventLog.GetExceptionDescription(ex)));
            }
        }

        public ActionAuditEntry GetAuditEntry(paAction action)
        {
            try
            {
                // A null action gets the shared Empty entry, which is not cached.
                if (action == null)
                {

                    return ActionAuditEntry.Empty;
                }


                ActionAuditEntry entry = null;
                lock (entries)
                {
                    if (entries.TryGetValue(action.ActionId, out entry))
                    {
                        return entry;
                    }

                    entry = new ActionAuditEntry(action);
                    entries[entry.Id] = entry;
                }

                // The hook runs outside the lock and only for newly created entries.
                OnAuditEntryCreated(entry);
                return entry;
            }
            catch (Exception)
            {
                // Any failure, such as a throwing ActionAuditEntry constructor, returns Empty.
                return ActionAuditEntry.Empty;
            }
        }

        public void FinalizeAction(paAction action)
        {
            ActionAuditEntry entry = null;
            try
            {
                lock (entries)
                {
                    if (!entries.TryGetValue(action.ActionId, out entry))
                    {
                        return;
                    }
                    // The entry is removed before logging, so each action is logged at most once.
                    entries.Remove(entry.Id);
                }
                OnActionDone(entry);
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("An error occure while auditing action results: {0}", sxEventLog.GetExceptionDescription(e)));
            }
        }

        private void OnActionDone(ActionAuditEntry entry)
        {
            // Entries that are not auditable are dropped without writing anything.
            if (!entry.IsAuditable)
                return;

            LogToEventLog(entry);
        }


        public void LogToEventLog(ActionAuditEntry entry)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Action completed "));

            EventLogEntryType etype = EventLogEntryType.Information;
            switch (entry.Action.eResult)
            {
                case eActionResult.None:
                    // A None result is changed to Success on the action itself, not only in the
                    // text.
                    entry.Action.eResult = eActionResult.Success;
                    sb.Append("successfully.");
                    break;
                case eActionResult.Success:
                    sb.Append("successfully.");
                    break;
                case eActionResult.Warning:
                    etype = EventLogEntryType.Warning;
                    sb.Append("with warnings.");
                    break;
                case eActionResult.Error:
                case eActionResult.CompleteWithError:
                    etype = EventLogEntryType.Error;
                    sb.Append("with errors.");
                    break;
            }

            AppendGeneralInformation(entry, sb);
            ActionPropertyBag properyBag = entry.Action.PropertyBag;
            AppendPropertiesInfo(sb, properyBag);

            try
            {
                el.WriteEntry(sb.ToString(), etype, AuditEventId);
            }
            catch (Exception e)
            {
                API.apiHelperFunctions.OutputDebugString(string.Format("Failed to log action completed audit.\r\nAudit data:\r\n{0}\r\nAudit Exception details:\r\n{1}", sb.ToString(), sxEventLog.GetExceptionDescription(e)));
            }
        }

        private static void AppendGeneralInformation(ActionAuditEntry entry, StringBuilder sb)
        {
            sb.AppendLine();
            sb.AppendLine(string.Format("Action: {0}", entry.Action.Title));
            sb.AppendLine(string.Format("Description: {0}", entry.Action.Description));
            sb.AppendLine(string.Format("User Id: {0}", entry.UserId));
            sb.AppendLine(string.Format("Source computer: {0}", entry.SourceComputer));
            sb.AppendLine(string.Format("Result: {0}", entry.Action.eResult));

            // Session lines are written only when SessionId is zero or more, so the default of -1
            // leaves them out.
            if (entry.SessionId >= 0)
            {
                sb.AppendFormat("Target session id: {0}\r\n", entry.SessionId);

                if (!string.IsNullOrEmpty(entry.SessionUserName))
                {
                    sb.AppendFormat("Target session user: {0}\r\n", entry.SessionUserName);
                }
            }

            // Any result other than Success adds the message line, even if the message is empty.
            if (entry.Action.eResult != eActionResult.Success)
            {
                sb.AppendLine(string.Format("Message: {0}", entry.Action.sMessage));
            }

            if (!String.IsNullOrEmpty(entry.Action.ExceptionDescription))
            {
                sb.AppendLine(string.Format("Exception: {0}", entry.Action.ExceptionDescription));
            }

            sb.AppendLine();
        }

        private static void AppendPropertiesInfo(StringBuilder sb, ActionPropertyBag properyBag)
        {
            if (properyBag != null && properyBag.Count > 0)
            {
                sb.AppendLine("Properties:");
                sb.AppendLine("------------");
                foreach (ActionProperty pr in properyBag.Values)
                {
                    try
                    {
                        PrimitiveTypeCode type = (PrimitiveTypeCode)pr.TypeCode;
                        // Object-typed and Internal properties are left out, and secured values
                        // are written as ten asterisks.
                        if (type == PrimitiveTypeCode.Object || pr.PropertyType == ActionPropertyType.Internal)
                            continue;

                        sb.Append(string.Format("[{0}]: ", pr.Name));
                        if (pr.IsSecured)
                        {
                            sb.Append("**********");
                        }
                        else
                        {
                            object valueObj = pr.GetValue();
                            string valueStr = Convert.ToString(valueObj);
                            // Values longer than 100 characters are cut to 97 and get "..." added,
                            // for 100 in total; a 150-character value keeps its first 97.
                            if (!string.IsNullOrEmpty(valueStr) && valueStr.Length > 100)
                            {
                                valueStr = string.Format("{0}...", valueStr.Substring(0, 97));
                            }
                            sb.Append(valueStr);
                        }

                        sb.AppendLine();

                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Called once for each newly cached entry; it does nothing at present.
        /// </summary>
        private void OnAuditEntryCreated(ActionAuditEntry entry)
        {
            
        }
    }
}
