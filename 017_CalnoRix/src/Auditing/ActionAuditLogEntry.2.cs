/*
 * Represents one action audit record and renders it three ways: as a key-value dictionary layered
 * on the base entry's dictionary, as a single CSV line, and as a one-line JSON-style syslog
 * message. Each renderer reads the same properties, so a value set on the entry appears in every
 * format that includes it. ShowDetailsOnly, which the constructor sets to false, shortens only the
 * syslog form, cutting it down to the date, the ISO date, the details and any error message.
 */
using CalnoRix.Core.Auditing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Auditing
{
    /// <summary>
    /// ZalriVio action audit log row in DB
    /// </summary>
    public partial class ActionAuditLogEntry : AuditEntry
    {
        /// <summary>
        /// Each new entry starts as one audit action with the full syslog output. The base
        /// constructor runs first.
        /// </summary>
        public ActionAuditLogEntry() : base()
        {
            AuditsCount = 1;
            ShowDetailsOnly = false;
        }

        /// <summary>
        /// Backing field for AuditsCount. The initializer and the constructor both set it to 1.
        /// </summary>
        private int auditsCount = 1;

        /// <summary>
        /// Script Output
        /// </summary>
        public string Output { get; set; }
       
        /// <summary>
        /// Rollback instructions
        /// </summary>
        public string RollbackInstructions { get; set; }

        /// <summary>
        /// Count of generated audit actions
        /// </summary>
        public int AuditsCount
        {
            get { return auditsCount; }
            set { auditsCount = value;}
        }

        /// <summary>
        /// Snapshot Optional
        /// </summary>
        public string CompressedSnapshot { get; set; }
        
        /// <summary>
        /// Is Paired On Client
        /// </summary>
        public string IsPairedOnClient { get; set; }
        
        public override Dictionary<string, object> ToDictionary(bool mergeDetails = true)
        {
            // Starts from the base entry's keys. Dictionary.Add throws ArgumentException if a key
            // added below already came from the base, so the keys added here must stay distinct
            // from the base's keys.
            Dictionary<string, object> jsonObject = base.ToDictionary(mergeDetails);

            // Instruction Id
            if (!String.IsNullOrEmpty(InstructionId))
            {
                jsonObject.Add("InstructionId", InstructionId);
            }

            if (!String.IsNullOrEmpty(ActionId))
            {
                // Action Id
                jsonObject.Add("ActionId", ActionId);
            }

            // Group Id
            if (!String.IsNullOrEmpty(GroupId))
            {
                jsonObject.Add("GroupId", GroupId);
            }
            if (!String.IsNullOrEmpty(Output))
            {
                // Output if exist
                jsonObject.Add("Output", Output);
            }

            // Rollback instructions if exist
            if (!String.IsNullOrEmpty(RollbackInstructions))
            {
                jsonObject.Add("RollbackInstructions", RollbackInstructions);
            }

            // Snapshot if exist
            if (!String.IsNullOrEmpty(CompressedSnapshot))
            {
                // The value is published under the key Snapshot, not CompressedSnapshot.
                jsonObject.Add("Snapshot", CompressedSnapshot);
            }

            // ZalriVioVersion if exist
            if (!String.IsNullOrEmpty(ZalriVioVersion))
            {
                jsonObject.Add("ZalriVioVersion", ZalriVioVersion);
            }

            if (!string.IsNullOrEmpty(IsPairedOnClient))
            {
                jsonObject.Add("IsPairedOnClient", IsPairedOnClient);
            }

            // IsInitiatedBySystem, Status and AuditsCount are added on every call, whatever their
            // values. The first two go in as strings and AuditsCount as a boxed int.
            jsonObject.Add("IsInitiatedBySystem", IsInitiatedBySystem.ToString());

            if (!String.IsNullOrEmpty(TriggeredBy))
            {
                jsonObject.Add("TriggeredBy", TriggeredBy);
            }

            jsonObject.Add("Status", Status.ToString());
            jsonObject.Add("AuditsCount", AuditsCount);

            return jsonObject;
        }

        public override String ToCsvString()
        {
            string _details = DisplayDetailsMessage;

            // Only the details field is wrapped in double quotes and trimmed. A null details
            // message yields an empty quoted pair, and a null value in any other field becomes an
            // empty field. Output is the last column.
            String csvString = String.Format("{0},{1},{2},{3},", Date, this.ActionId,
                                             Origin, Status) +
                               RequestingComputer + "," + RequestingUser + "," + RequestingUserEmail + "," + Credentials + "," + Activity + ",\""
                               + _details?.Trim() + "\"," + ObjectType + "," + ObjectName+","+Output;

            return csvString;
        }

        public override String ToSyslogString()
        {
            string detailsJson = DisplayDetailsMessage;
            // Details come from the raw Details object, serialized to JSON, only when the display
            // message is null and Details is not. In every other case, including when both are
            // null, the display message is passed through RemoveNewLinesFromString to keep the
            // record on one line.
            if (DisplayDetailsMessage == null && Details != null)
            {
                detailsJson = Newtonsoft.Json.JsonConvert.SerializeObject(Details);
            }
            else
            {
                detailsJson = RemoveNewLinesFromString(detailsJson);
            }

            // Error Message
            string errorMessageJson = string.Empty;
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                string errMessage = RemoveNewLinesFromString(ErrorMessage);
                // The error field carries its own leading comma, so it can be appended straight
                // after the Details value and before the closing brace.
                errorMessageJson = ",\"ErrorMessage\":\"" + errMessage + "\"";
            }

            string syslogMessage = String.Empty;

            if (!ShowDetailsOnly)
            {
                // Doubled braces in the format produce literal braces. Every value is placed
                // inside quotes as given, and each message ends with Environment.NewLine.
                syslogMessage = String.Format(@"{{""Date"":""{0}"",""DateTimeISO"":""{1}"",""ActionID"":""{2}"",""GroupID"":""{3}"",""Origin"":""{4}"",""Status"":""{5}"",""RequestingComputer"":""{6}"",""ExecutingComputer"":""{7}"",""RequestingUser"":""{8}"",""RequestingUserEmail"":""{9}"",""Credentials"":""{10}"",""Activity"":""{11}"",""ObjectType"":""{12}"",""ObjectName"":""{13}"",""Details"":""{14}""",
                                                       Date, DateTimeIso, ActionId, GroupId, Origin, Status, RequestingComputer, ExecutingComputer, RequestingUser, RequestingUserEmail, Credentials,
                                                       Activity, ObjectType, ObjectName, detailsJson) + errorMessageJson + "}" + Environment.NewLine;
            } else
            {
                // The details-only form uses the same framing but carries just Date, DateTimeISO,
                // Details and any ErrorMessage.
                syslogMessage = String.Format(@"{{""Date"":""{0}"",""DateTimeISO"":""{1}"",""Details"":""{2}""",
                                                       Date, DateTimeIso, detailsJson) + errorMessageJson + "}" + Environment.NewLine;
            }

            return syslogMessage;
        }
    }
}
