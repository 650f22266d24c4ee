using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Logging data object for auditing actions.
    /// 
    /// The Origin property is optional. Targets could use it to route messages to appropriate log
    ///     source or just ignore it.
    /// </summary>
    public class AuditEntry
    {
        public const string TokenSeperator = ", ";
        public AuditEntry()
        {
            this.ShowDetailsOnly = false;
            this.ExtraDetails = new AuditObjectDetails();
            this.Date = DateTime.Now;
        }

        #region properties

        /// <summary>
        /// The time that this audit entry took place.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets the date time string in a universal sortable format
        /// </summary>
        public string DateTimeIso
        {
            get
            {
                // A Date of MinValue means unset and is replaced by the current UTC time. Output
                // uses the round-trip "o" format in invariant culture.
                var date = this.Date != DateTime.MinValue ? this.Date : DateTime.UtcNow;
                date = date.ToUniversalTime();
                return date.ToString("o", CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// The origin of log request.
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// The name of the computer that requested this log entry.
        /// </summary>
        public string RequestingComputer { get; set; }

        /// <summary>
        /// The name of the user that requested this log entry.
        /// </summary>
        public string RequestingUser { get; set; }

        /// <summary>
        /// The email of the user that requested this log entry.
        /// </summary>
        public string RequestingUserEmail { get; set; }

        /// <summary>
        /// The SID of the user that requested this log entry.
        /// </summary>
        public string RequestingUserSID { get; set; }

        /// <summary>
        /// the credentials provided to the requesting computer
        /// </summary>
        public string Credentials { get; set; }

        /// <summary>
        /// The activity that took place (create, delete, add, etc...).
        /// </summary>
        public string Activity { get; set; }

        /// <summary>
        /// The type of the object that this log entry refers to.
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// The type of the object that the activity took place on.
        /// </summary>
        [JsonIgnore]
        public string Type { get; set; }

        /// <summary>
        /// Additional details you may want to specify regarding the type of the object
        /// that the activity took place on.
        /// </summary>
        [JsonIgnore]
        public string SubType { get; set; }

        /// <summary>
        /// The guid of the object when it is known.
        /// </summary>
        public string ObjectGuid { get; set; }

        /// <summary>
        /// The path wihtin the directory (if available) to the object
        /// </summary>
        public string ObjectFolderPath { get; set; }

        /// <summary>
        /// The name of the object that the activity took place on.
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// Indicates that only the date and details are written to the syslog string.
        /// </summary>
        public bool ShowDetailsOnly { get; set; }

        /// <summary>
        /// Allows you to specify the organization that you are logging
        /// </summary>
        public string OrganizationId { get; set; }

        /// <summary>
        /// The computer that this log entry was recorded on.
        /// </summary>
        public string ExecutingComputer { get; set; }

        /// <summary>
        /// message that will be logged as details
        /// </summary>
        [JsonIgnore]
        public string DisplayDetailsMessage { get; set; }

        /// <summary>
        /// The id of the leading instruction
        /// </summary>
        public string InstructionId { get; set; }
        /// <summary>
        /// The id of the specific instruciton - will be useful when more than one command with the same instruction id is 
        /// sent (like running two commands on servers)
        /// </summary>
        public string ActionId { get; set; }
        /// <summary>
        /// When splitting a big command to groups we'll use this as the parent group id.
        /// Splitting is needed when the total script size exceeds the maximum allowed size.
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// the error message that occured (when a command exites with a negative exit code)
        /// </summary>
        public string ErrorMessage { get; set; }
        #endregion


        #region methods

        public Dictionary<string, string> Arguments { get; set; }

        /// <summary>
        /// the properties of the logged object (what the user sees)
        /// </summary>
        public AuditObjectDetails ExtraDetails { get; set; }
        /// <summary>
        /// the raw untranslated properties of the logged object
        /// </summary>
        public AuditObjectDetails Details { get; set; }



        /// <summary>
        /// Value indicating whether or not the Details property contains JSON.
        /// </summary>
        public bool IsDetaildJson { get; set; }
        /// <summary>
        /// Serialize the contents of this object to a dictionary.
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, object> ToDictionary(bool mergeDetails = true)
        {
            var returnValue = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(this.Origin))
                returnValue.Add("Origin", this.Origin);
            if (!string.IsNullOrEmpty(this.RequestingComputer))
                returnValue.Add("RequestingComputer", this.RequestingComputer);
            if (!string.IsNullOrEmpty(this.RequestingUser))
                returnValue.Add("RequestingUser", this.RequestingUser);
            if (!string.IsNullOrEmpty(this.RequestingUserEmail))
                returnValue.Add("RequestingUserEmail", this.RequestingUserEmail);
            if (!string.IsNullOrEmpty(this.RequestingUserSID))
                returnValue.Add("RequestingUserSID", this.RequestingUserSID);
            if (!string.IsNullOrEmpty(this.Credentials))
                returnValue.Add("Credentials", Credentials);
            if (!string.IsNullOrEmpty(this.Activity))
                returnValue.Add("Activity", this.Activity);
            if (!string.IsNullOrEmpty(this.ObjectType))
                returnValue.Add("ObjectType", this.ObjectType);
            if (!string.IsNullOrEmpty(this.ObjectName))
                returnValue.Add("ObjectName", this.ObjectName);
            if (!string.IsNullOrEmpty(this.ObjectGuid))
                returnValue.Add("ObjectGuid", this.ObjectGuid);
            if(!string.IsNullOrEmpty(this.ObjectFolderPath))
                returnValue.Add("ObjectFolderPath", this.ObjectFolderPath);
            if (!string.IsNullOrEmpty(this.OrganizationId))
                returnValue.Add("OrganizationId", this.OrganizationId);
            if (!string.IsNullOrEmpty(this.ExecutingComputer))
                returnValue.Add("ExecutingComputer", this.ExecutingComputer);

            // Always present, even when every other field is empty. The key is spelled
            // "IsDetailedJson", unlike the property name.
            returnValue.Add("IsDetailedJson", this.IsDetaildJson.ToString());

            
            // ExtraDetails keys can overwrite the fixed fields above, because the indexer is used
            // instead of Add.
            if (this.ExtraDetails != null)
                foreach (var kv in this.ExtraDetails)
                    returnValue[kv.Key] = kv.Value;

            if (this.Details != null)
            {
                if (this.Details.Count > 0)
                {
                    if (mergeDetails)
                    {
                        // The merged Details keys are added at top level, so this empty "Details"
                        // entry only marks that details were present. Add throws if ExtraDetails
                        // already put a "Details" key in the map.
                        returnValue.Add("Details", string.Empty);
                        // The indexer lets raw Details overwrite ExtraDetails and fixed fields
                        // with the same key. A null value throws on ToString.
                        foreach (var kv in this.Details)
                            returnValue[kv.Key] = kv.Value.ToString();
                    }
                    else if (!string.IsNullOrEmpty(DisplayDetailsMessage))
                    {
                        returnValue.Add("Details", DisplayDetailsMessage);
                    }
                    else
                    {
                        returnValue.Add("Details", JsonConvert.SerializeObject(this.Details));
                    }
                }
            }

            if (this.Arguments != null)
                returnValue.Add("Arguments", this.Arguments);

            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                returnValue.Add("ErrorMessage", this.ErrorMessage);
            }
            // DateTime.MinValue is treated as "not set", so the culture-dependent "DateTime" key
            // is left out. "DateTimeISO" is always added and falls back to the current UTC time.
            if (Date != DateTime.MinValue)
            {
                var dt = Date;
                dt = dt.ToUniversalTime();
                returnValue.Add("DateTime", dt.ToString());
            }
            returnValue.Add("DateTimeISO", this.DateTimeIso);
            return returnValue;
        }
        /// <summary>
        /// The ZalriVio version
        /// </summary>
        public string ZalriVioVersion { get; set; }

        public bool IsInitiatedBySystem { get; set; }

        public string TriggeredBy { get; set; }
        public virtual string ToCsvString()
        {
            string details = DisplayDetailsMessage?.Trim();
            // Only the details field is quoted. A comma in any other value shifts the columns, and
            // a null value leaves an empty column.
            return RequestingComputer + "," +
                RequestingUser + "," +
                RequestingUserEmail + "," +
                Credentials + "," +
                Activity + ",\"" +
                details + "\"," +
                this.ObjectType + "," +
                this.ObjectName;
        }

        public AuditEntry ShallowCopy()
        {
            // Members are copied by reference, so the copy shares the ExtraDetails, Details and
            // Arguments instances with the original.
            return (AuditEntry)this.MemberwiseClone();
        }

        public virtual string ToSyslogString()
        {

            string details = DisplayDetailsMessage;
            // Serializes raw Details only when no display message exists. That JSON is not
            // escaped, so its quotes end up inside the "Details" string of the hand-built message.
            if (DisplayDetailsMessage == null && Details != null)
            {
                details = JsonConvert.SerializeObject(Details);
            }
            else
            {
                // Only display text and the error message are flattened to one line, which keeps
                // the message one syslog line. Quotes and backslashes in them are not escaped.
                details = RemoveNewLinesFromString(details);
            }
            var errMessage = string.Empty;
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                var errorToPrint = RemoveNewLinesFromString(ErrorMessage);
                errMessage = "," + "\"ErrorMessage\":" + "\"" +  errorToPrint + "\"";
            }
                string auditData = string.Empty;
            if (!this.ShowDetailsOnly)
            {
                // The JSON is assembled by hand. The "Date" field uses the current culture's
                // DateTime format, and "DateTimeISO" carries the sortable UTC form.
                auditData = string.Format("{{\"Date\":\"{0}\",\"DateTimeISO\":\"{1}\",\"ActionId\":\"{2}\",\"GroupId\":\"{3}\",\"Origin\":\"{4}\",\"RequestingComputer\":\"{5}\",\"RequestingUser\":\"{6}\",\"RequestingUserEmail\":\"{7}\",\"Credentials\":\"{8}\",\"Activity\":\"{9}\",\"ObjectType\":\"{10}\",\"ObjectName\":\"{11}\",\"Details\":\"{12}\"",
                    this.Date,
                    DateTimeIso,
                    ActionId,
                    GroupId,
                    this.Origin,
                    this.RequestingComputer,
                    this.RequestingUser,
                    this.RequestingUserEmail,
                    Credentials,
                    this.Activity,
                    this.ObjectType,
                    this.ObjectName,
                    details)
                    + errMessage + "}" + Environment.NewLine;
            }
            else
            {
                // With ShowDetailsOnly set, identity and object fields are left out. Only the
                // dates, details and any error remain.
                auditData = string.Format("{{\"Date\":\"{0}\",\"DateTimeISO\":\"{1}\",\"Details\":\"{2}\"", this.Date, DateTimeIso, details) + errMessage + "}" + Environment.NewLine;
            }
            return auditData;
        }

        public string RemoveNewLinesFromString(string text)
        {
            if (text == null)
                return null;

            // Collapses each CRLF plus the indentation after it into ", ", so "a\r\n   b" becomes
            // "a, b". Lone "\n" or "\r" is left in place.
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\r\n\s*", TokenSeperator, System.Text.RegularExpressions.RegexOptions.Multiline);
            // Removes the separator that the collapse above puts in front of a "Before" marker, so
            // the marker stays joined to the text before it.
            text = System.Text.RegularExpressions.Regex.Replace(text, $"{TokenSeperator}Before", "Before", System.Text.RegularExpressions.RegexOptions.Multiline);
            // Drops a leading separator left behind when the text began with a line break.
            if (text?.StartsWith(TokenSeperator) == true)
                text = text.Substring(TokenSeperator.Length);
            return text;
        }

        #endregion
    }

    [JsonConverter(typeof(BeforeAndAfterConverter))]
    public class BeforeAndAfter
    {
        public BeforeAndAfter(string path, object before, object after)
        {
            Before = before;
            After = after;
            ObjectPath = path;
        }

        [JsonIgnore]
        public string ObjectPath { get; set; }
        public object Before { get; set; }
        public object After { get; set; }

        [JsonIgnore]
        public const string REPLACE_WITH_NEW_ROW_CHARACTER = "NDRDOT";
    }

    public class BeforeAndAfterConverter : JsonConverter
    {
        private const int _indentSpaceCount = 2;
        public BeforeAndAfterConverter()
        {

        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(BeforeAndAfter);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only a JsonTextWriter exposes Path and the indent settings. With any other writer
            // nothing is written at all, which can leave the property without a value.
            var textWriter = writer as JsonTextWriter;
            if (textWriter == null)
                return;
            var dotsAndDash = value as BeforeAndAfter;

            string stringOfSpaces = string.Empty;
            // Indent depth is the number of '[' in the writer path plus two, multiplied by the
            // writer's Indentation. A path such as "a[0].b[1]" gives 3 + 2 = 5 units.
            var spaceCount = textWriter.Path.Split('[').Length + _indentSpaceCount;
            for (int i = 0; i < spaceCount * textWriter.Indentation; i++)
            {
                stringOfSpaces += textWriter.IndentChar;
            }
            // Writes a single string value with the REPLACE_WITH_NEW_ROW_CHARACTER marker in place
            // of each line break, followed by the indentation, before both Before and After.
            writer.WriteValue(string.Format("{0}{1} Before- {2}{3}{4} After- {5}", BeforeAndAfter.REPLACE_WITH_NEW_ROW_CHARACTER, stringOfSpaces, dotsAndDash.Before, BeforeAndAfter.REPLACE_WITH_NEW_ROW_CHARACTER, stringOfSpaces, dotsAndDash.After));
            writer.Flush();
        }
    }

    /// <summary>
    /// all details of an audited object (who is logging the object)
    /// </summary>
    public class AuditObjectDetails : Dictionary<string, object> //new JSON.NET version with a string comparer that is used case-insensitively for property names
    {
        public AuditObjectDetails(Dictionary<string, object> val) : base(val, StringComparer.OrdinalIgnoreCase) { }
        public AuditObjectDetails() : base(StringComparer.OrdinalIgnoreCase) { }

        [JsonIgnore]
        public string Path { get; set; }

        public void ChangeDetails(string path, string name, object before, object after)
        {
            // When no nested details carry this path, the change is recorded at the top level.
            var pathDetails = FindDetailsOfPath(path, this) ?? this;
            pathDetails[name] = new BeforeAndAfter(path, before, after);
        }

        public void SetIfNotExits(string name, object data)
        {
            if (!ContainsKey(name))
            {
                if (data != null)
                {
                    this[name] = data;
                }
            }
        }

        private Dictionary<string, object> FindDetailsOfPath(string path, AuditObjectDetails details)
        {
            // Depth-first search that returns the first dictionary, this one or any nested one,
            // whose Path equals the argument. Two null paths also count as a match.
            if (details.Path == path)
                return details;

            foreach (var item in details)
            {
                var itemDetails = item.Value as AuditObjectDetails;
                if (itemDetails != null)
                {
                    var result = FindDetailsOfPath(path, itemDetails);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        public void AddOrUpdateDetails(string path, AuditObjectDetails innerDetails, string auditName)
        {
            // An empty inner set adds nothing and never creates a key.
            if (innerDetails.Count == 0)
                return; //no need to do anything. option for when AuditObjectDetails is dynamic and object was internally created with no item

            bool valueAlreadyExists = ContainsKey(auditName);
            // When the inner details already hold an entry under auditName, that entry is stored
            // instead of the whole inner dictionary.
            bool allDetailsHasName = innerDetails.TryGetValue(auditName, out var innerDetailsAsObject);

            if (valueAlreadyExists)
            {
                AuditObjectList detailsList = Add(path, auditName);
                if (allDetailsHasName)
                {
                    // When both the existing and the incoming values are lists, nothing is
                    // appended. An incoming list is never merged into the existing one.
                    if (innerDetailsAsObject.GetType() != typeof(AuditObjectList))
                    {
                        detailsList.Add(innerDetails[auditName]);
                    }
                }
                else
                {
                    detailsList.Add(innerDetails);
                }
                // Turns a repeated auditName into a numbered list: a first "X" followed by a
                // second becomes X = {"1": first, "2": second}.
                this[auditName] = detailsList;
            }
            else if (allDetailsHasName)
            {
                this.Add(auditName, innerDetailsAsObject);
            }
            else
            {
                this.Add(auditName, innerDetails);
            }
        }

        private AuditObjectList Add(string path, string auditName)
        {
            var detailsObject = this[auditName];
            AuditObjectList detailsList = new AuditObjectList();
            //already was added since it already was added more than one inside the action (in such case we will see 1,2 inside Details -> auditName)
            if (detailsObject is AuditObjectList)
            {
                detailsList = detailsObject as AuditObjectList;
                detailsList.Path = path;
            }
            else//we don't have a list and we replaced the single item that was there
            {
                // Wraps the single existing value as item "1" so later values continue the
                // numbering from "2".
                detailsList.Add(this[auditName]);
            }

            return detailsList;
        }
    }
    /// <summary>
    /// List inside AuditObjectDetails: Details JSON array. This class represents an array under Details, when there two or more items with the same key/name parameter (like when there's no AuditName 
    /// and we eventually get more than one item added to the Details)
    /// This class is currently used in AddOrUpdateDetails function
    /// </summary>
    public class AuditObjectList : AuditObjectDetails
    {
        public AuditObjectList() : base()
        {
        }
        /// <summary>
        /// Add the value automatically with value as the key to keep numbers ordered in the dictionary/object per every key
        /// </summary>
        /// <param name="value"></param>
        public void Add(object value)
        {
            // Keys are 1-based positions. After a direct base Add with a number that is already
            // used, this Add throws a duplicate-key error.
            string name = (Count + 1).ToString();
            base.Add(name, value);
        }
    }
}
