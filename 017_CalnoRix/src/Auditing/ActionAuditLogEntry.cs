/*
 * Holds the result of one executed action as an audit entry and renders it three ways.
 * ToDictionary gives a key/value map for storage, ToCsvString gives one comma-joined row, and
 * ToSyslogString gives a single JSON-shaped line. Optional string fields are emitted only when
 * they are non-empty, while status and counts are always present.
 */
using Newtonsoft.Json;
using CalnoRix.Core.Auditing;
using System;
using System.Collections.Generic;

namespace Auditing
{
    public class ActionAuditLogEntry : AuditEntry
    {
        private ActionStatus _Status;
        private string _Output;
        private string _RollbackInstructions;
        private string _CompressedSnapshot;
        private string _IsPairedOnClient;
        private int _AuditsCount = 1; //all audit entries are with an audit count of 1, only the group audit entry that represents the entire group will have a count of more than one

        public ActionAuditLogEntry() : base()
        {
            // Starts every entry in the full syslog form; ToSyslogString switches to the short
            // Date/DateTimeISO/Details form only when a caller sets this to true.
            ShowDetailsOnly = false;
        }

        public ActionStatus Status { get => _Status; set => _Status = value; }

        public string Output { get => _Output; set => _Output = value; }

        public string RollbackInstructions { get => _RollbackInstructions; set => _RollbackInstructions = value; }

        public int AuditsCount { get => _AuditsCount; set => _AuditsCount = value; }

        public string CompressedSnapshot { get => _CompressedSnapshot; set => _CompressedSnapshot = value; }

        public string IsPairedOnClient { get => _IsPairedOnClient; set => _IsPairedOnClient = value; }

        /// <summary>
        /// Extends the base map with action-specific keys. Each optional string is added only when
        /// it is non-null and non-empty, so consumers must treat missing keys as empty values. The
        /// snapshot is stored under "Snapshot", not under its property name.
        /// </summary>
        public override Dictionary<string, object> ToDictionary(bool mergeDetails = true)
        {
            var dict = base.ToDictionary(mergeDetails);

            if (!string.IsNullOrEmpty(InstructionId)) dict.Add("InstructionId", InstructionId);
            if (!string.IsNullOrEmpty(ActionId)) dict.Add("ActionId", ActionId);
            if (!string.IsNullOrEmpty(GroupId)) dict.Add("GroupId", GroupId);
            if (!string.IsNullOrEmpty(Output)) dict.Add("Output", Output);
            if (!string.IsNullOrEmpty(RollbackInstructions)) dict.Add("RollbackInstructions", RollbackInstructions);
            if (!string.IsNullOrEmpty(CompressedSnapshot)) dict.Add("Snapshot", CompressedSnapshot);
            if (!string.IsNullOrEmpty(ZalriVioVersion)) dict.Add("ZalriVioVersion", ZalriVioVersion);

            if (!string.IsNullOrEmpty(IsPairedOnClient)) dict.Add("IsPairedOnClient", IsPairedOnClient);


            // Always present, as the text "True" or "False".
            dict.Add("IsInitiatedBySystem", IsInitiatedBySystem.ToString());
            if (!string.IsNullOrEmpty(TriggeredBy)) dict.Add("TriggeredBy", TriggeredBy);

            // Status is stored as the enum member name, while AuditsCount stays an int rather than
            // text.
            dict.Add("Status", Status.ToString());
            dict.Add("AuditsCount", AuditsCount);

            return dict;
        }

        /// <summary>
        /// Column order is Date, ActionId, Origin, Status, RequestingComputer, RequestingUser,
        /// RequestingUserEmail, Credentials, Activity, details, ObjectType, ObjectName, Output.
        /// Only the details column is wrapped in double quotes and trimmed. Null members become
        /// empty columns through string concatenation.
        /// </summary>
        public override string ToCsvString()
        {
            string detailsStr = DisplayDetailsMessage;
            return $"{Date},{ActionId},{Origin},{Status}," + RequestingComputer + "," + RequestingUser + "," + RequestingUserEmail + "," + Credentials + "," + Activity + ",\"" + detailsStr?.Trim() + "\"," + ObjectType + "," + ObjectName + "," + Output;
        }

        public override string ToSyslogString()
        {
            string detailsStr = DisplayDetailsMessage;
            // Falls back to JSON-serializing the Details object only when no display message
            // exists. Otherwise the display message is kept, with its newlines removed so the
            // record stays on one syslog line.
            if (DisplayDetailsMessage == null && Details != null)
            {
                detailsStr = JsonConvert.SerializeObject(Details);
            }
            else
            {
                detailsStr = RemoveNewLinesFromString(detailsStr);
            }
            string errorMessage = string.Empty;
            // The ErrorMessage key is appended only when an error exists, so successful entries
            // have no such key at all.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                string errorMessageStr = RemoveNewLinesFromString(ErrorMessage);
                errorMessage = $",\"ErrorMessage\":\"{errorMessageStr}\"";
            }

            string message = string.Empty;
            if (ShowDetailsOnly == false)
            {
                // Full form: every identifying field in a fixed order, terminated by the platform
                // newline.
                message = $"{{\"Date\":\"{Date}\",\"DateTimeISO\":\"{DateTimeIso}\",\"ActionID\":\"{ActionId}\",\"GroupID\":\"{GroupId}\",\"Origin\":\"{Origin}\",\"Status\":\"{Status}\",\"RequestingComputer\":\"{RequestingComputer}\",\"ExecutingComputer\":\"{ExecutingComputer}\",\"RequestingUser\":\"{RequestingUser}\",\"RequestingUserEmail\":\"{RequestingUserEmail}\",\"Credentials\":\"{Credentials}\",\"Activity\":\"{Activity}\",\"ObjectType\":\"{ObjectType}\",\"ObjectName\":\"{ObjectName}\",\"Details\":\"{detailsStr}\"" + errorMessage + $"}}{Environment.NewLine}";
            }
            else
            {
                message = $"{{\"Date\":\"{Date}\",\"DateTimeISO\":\"{DateTimeIso}\",\"Details\":\"{detailsStr}\"" + errorMessage + $"}}{Environment.NewLine}";
            }
            return message;
        }
    }
}
