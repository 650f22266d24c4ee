/*
 * Turns a trigger's configured action and the incident record it fires for into a typed task
 * object, with one subclass per task kind. Each subclass constructor hands the TriggerAction and
 * paRecord to the IncidentAction base, which stores them and then calls the subclass's
 * SetProperties to copy named entries from the action's Properties dictionary into typed members.
 * Each subclass also reports a fixed task type and the site type it runs at. The file also
 * declares an exception for missing stress counters and a flag holder for email recipient
 * settings.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The exception that is thrown when the stress counters is missing.
    /// </summary>
    [Serializable()]
    public class StressCountersEmptyException : Exception
    {
        public StressCountersEmptyException() { }
        public StressCountersEmptyException(string message) : base(message) { }
        public StressCountersEmptyException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor required by the [Serializable] pattern, so the exception can
        /// be rebuilt from SerializationInfo when it crosses a serialization boundary.
        /// </summary>
        protected StressCountersEmptyException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Plain data holder: the four flags start false and smtpTo and smtpCC start null until a
    /// caller assigns them.
    /// </summary>
    public class EmailRecipents
    {
        public bool addObject = false;
        public bool addTriggerName = false;
        public bool hasCloudEmails = false;
        public bool hasSMTP = false;
        public string smtpTo;
        public string smtpCC;
    }

    /// <summary>
    /// Base for every incident task: keeps the source action and record, and leaves task type, site
    /// type and property parsing to subclasses.
    /// </summary>
    public abstract class IncidentAction
    {
        protected TriggerAction _action;
        protected paRecord _record;

        /// <summary>
        /// Fields are assigned before SetProperties runs, because every override reads
        /// _action.Properties; a subclass constructor body runs only after this whole constructor
        /// has returned.
        /// </summary>
        protected IncidentAction(TriggerAction action, paRecord record)
        {
            _action = action;
            _record = record;
            // Virtual call from the base constructor, so the override runs before the derived
            // constructor's own body; members assigned there are not yet set while SetProperties
            // executes.
            this.SetProperties();
        }

        public abstract eIncidentTaskType TaskType { get; }

        protected abstract ActionSiteType GetActionType();

        /// <summary>
        /// Computed on each read from the subclass's fixed GetActionType result.
        /// </summary>
        public ActionSiteType ActionSiteType
        {
            get { return this.GetActionType(); }
        }

        /// <summary>
        /// Reads through to the stored action on every access, so nothing is copied at
        /// construction.
        /// </summary>
        public bool IsAddObjectNameToSubject
        {
            get { return this._action.IsAddObjectNameToSubject; }
        }

        public bool isAddTriggerNameToSubject
        {
            get { return this._action.IsAddTriggerNameToSubject; }
        }

        public string TemplateID
        {
            get { return this._action.TemplateId; }
        }

        /// <summary>
        /// Replaces property references inside the message text with values taken from this
        /// record's Properties, using the schema factory's expansion.
        /// </summary>
        protected string ParseMessage(string message)
        {
            return ZalriVioSchemaFactory.Factory.ExpandPropertiesValue(message, _record.Properties);
        }
        protected abstract void SetProperties();
    }

    public class IncidentAudibleAlertsAction : IncidentAction
    {
        public IncidentAudibleAlertsAction(TriggerAction action, paRecord record)
            : base(action, record)
        { }

        public String Sound { get; private set; }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.AudibleAlerts; } }

        /// <summary>
        /// Sound stays null when the action has no "Sound" entry.
        /// </summary>
        protected override void SetProperties()
        {
            TriggerActionProperty prop;
            if (this._action.Properties.TryGetValue("Sound", out prop))
            {
                this.Sound = prop.Value;
            }
        }

        protected override ActionSiteType GetActionType() { return ActionSiteType.OrganizationSite; }
    }
    public class IncidentDumpToDiskAction : IncidentAction
    {
        public IncidentDumpToDiskAction(TriggerAction action, paRecord record)
            : base(action, record)
        { }

        public bool DumpFolders { get; private set; }
        public bool DumpComputers { get; private set; }
        public bool DumpSessions { get; private set; }
        public bool DumpProcesses { get; private set; }
        public bool DumpAccounts { get; private set; }
        public bool DumpExecutables { get; private set; }
        public bool DumpHosts { get; set; }
        public bool DumpDataStorage { get; private set; }
        public bool DumpDSHA { get; private set; }
        public bool DumpVDisks { get; private set; }
        public bool DumpLogicalDisks { get; set; }
        public bool DumpFsLogixDisks { get; set; } 
        public bool DumpNetScalers { get; set; }
        public bool DumpLoadBalancers { get; set; }
        public bool DumpLBServiceGroups { get; set; }
        public bool DumpLBServices { get; set; }
        public bool DumpHDXSessions { get; set; }
        public bool DumpGateways { get; set; }
        public bool DumpSTAs { get; set; }
        public bool DumpNICs { get; set; }

        public string FilePath { get; private set; }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.DumpToDisk; } }

        /// <summary>
        /// Each flag is false unless the matching "Has..." entry exists and parses as true.
        /// </summary>
        protected override void SetProperties()
        {
            this.DumpFolders = GetBooleanProperty("HasFolders");
            this.DumpComputers = GetBooleanProperty("HasComputers");
            this.DumpSessions = GetBooleanProperty("HasSessions");
            this.DumpProcesses = GetBooleanProperty("HasProcesses");
            this.DumpAccounts = GetBooleanProperty("HasAccounts");
            this.DumpExecutables = GetBooleanProperty("HasExecutables");
            this.DumpHosts = GetBooleanProperty("HasHosts");
            this.DumpDataStorage = GetBooleanProperty("HasDatastores");
            this.DumpDSHA = GetBooleanProperty("HasDSHA");
            this.DumpLogicalDisks = GetBooleanProperty("HasLogicalDisk");
            this.DumpFsLogixDisks = GetBooleanProperty("HasFsLogixDisk");
            this.DumpVDisks = GetBooleanProperty("HasVDisks");
            this.DumpNetScalers = GetBooleanProperty("HasNetScalers");
            this.DumpLoadBalancers = GetBooleanProperty("HasLoadBalancers");
            this.DumpLBServiceGroups = GetBooleanProperty("HasLBServiceGroups");
            this.DumpLBServices = GetBooleanProperty("HasLBServices");
            this.DumpHDXSessions = GetBooleanProperty("HasHDXSessions");
            this.DumpGateways = GetBooleanProperty("HasGateways");
            this.DumpSTAs = GetBooleanProperty("HasSTAs");
            this.DumpNICs = GetBooleanProperty("HasNICs");

            // FilePath stays null when no "LocationPath" entry exists.
            TriggerActionProperty prop;
            if (this._action.Properties.TryGetValue("LocationPath", out prop))
            {
                this.FilePath = prop.Value;
            }
        }

        /// <summary>
        /// Missing key gives false; otherwise Convert.ToBoolean parses the text case-insensitively,
        /// so "True" or "true" gives true, a null value gives false, and any other text such as "1"
        /// throws FormatException.
        /// </summary>
        bool GetBooleanProperty(string name)
        {
            TriggerActionProperty prop;
            return this._action.Properties.TryGetValue(name, out prop) ? Convert.ToBoolean(prop.Value) : false;
        }

        protected override ActionSiteType GetActionType() { return ActionSiteType.OrganizationSite; }
    }

    public class IncidentEmailAction : IncidentAction
    {
        /// <summary>
        /// The base constructor has already filled ActionParameters by the time this body runs.
        /// </summary>
        public IncidentEmailAction(TriggerAction action, paRecord record)
            : base(action, record)
        {
            this.ResendBehavior = action.ResendBehavior;
            // A missing resend behavior becomes a default instance, so readers of ResendBehavior
            // never see null for email actions.
            if (this.ResendBehavior == null)
            {
                this.ResendBehavior = new TriggerActionResendBehavior();
            }
        }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.Email; } }

        public TriggerActionResendBehavior ResendBehavior { get; private set; } 

        public Dictionary<string, string> ActionParameters { get; private set; }

        /// <summary>
        /// Copies every property by its Name; Dictionary.Add throws ArgumentException if two
        /// properties share a Name.
        /// </summary>
        protected override void SetProperties()
        {
            this.ActionParameters = new Dictionary<string, string>();

            foreach (TriggerActionProperty prop in _action.Properties.Values)
            {
                this.ActionParameters.Add(prop.Name, prop.Value);
            }
        }

        protected override ActionSiteType GetActionType() { return ActionSiteType.ServerSite; }
    }

    public class IncidentEventLogEntryAction : IncidentAction
    {
        public IncidentEventLogEntryAction(TriggerAction action, paRecord record)
            : base(action, record)
        { }

        public System.Diagnostics.EventLogEntryType EntryType { get; private set; }
        public string Message { get; set; }
        public UInt16 EventId { get; private set; }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.EventLogEntry; } }

        /// <summary>
        /// Each value is left at its default when its key is absent: EntryType at 0 and EventId at
        /// 0.
        /// </summary>
        protected override void SetProperties()
        {
            TriggerActionProperty prop;
            if (this._action.Properties.TryGetValue("EventType", out prop))
            {
                // The text must be an integer and is cast without range checks, so "2" becomes
                // EventLogEntryType.Warning and "4" becomes Information, while an undefined number
                // is kept as a raw enum value.
                int val = Convert.ToInt32(prop.Value);
                this.EntryType = (System.Diagnostics.EventLogEntryType)val;
            }

            if (this._action.Properties.TryGetValue("EventId", out prop))
            {
                // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, for
                // example "70000" or "-1".
                this.EventId = Convert.ToUInt16(prop.Value);
            }
        }

        protected override ActionSiteType GetActionType() { return ActionSiteType.OrganizationSite; }
    }

    public class IncidentPushNotificationAction : IncidentAction
    {
        public IncidentPushNotificationAction(TriggerAction action, paRecord record)
            : base(action, record)
        {
            // Unlike the email action, the action's ResendBehavior is taken as is and stays null
            // when the action has none.
            this.ResendBehavior =  _action.ResendBehavior;
        }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.SendPushNotification; } }

        public TriggerActionResendBehavior ResendBehavior { get; private set; }

        public Dictionary<string, string> ActionParameters { get; private set; }

        protected override void SetProperties()
        {
            this.ActionParameters = new Dictionary<string, string>();

            foreach (TriggerActionProperty prop in _action.Properties.Values)
            {
                this.ActionParameters.Add(prop.Name, prop.Value);
            }
        }

        protected override ActionSiteType GetActionType() { return ActionSiteType.ServerSite; }
    }

    public class IncidentSMTPAction : IncidentAction
    {
        public IncidentSMTPAction(TriggerAction action, paRecord record)
            : base(action, record)
        { }

        /// <summary>
        /// These message fields are not filled by SetProperties; they remain null until a caller
        /// sets them, while the raw settings are available in ActionParameters.
        /// </summary>
        public string To { get; set; }
        public string CC { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string Attachment { get; set; }
        public string AttachmentName { get; set; }
        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.SendSMTP; } }
        public Dictionary<string, string> ActionParameters { get; private set; }

        protected override void SetProperties()
        {
            this.ActionParameters = new Dictionary<string, string>();

            foreach (TriggerActionProperty prop in _action.Properties.Values)
            {
                this.ActionParameters.Add(prop.Name, prop.Value);
            }
        }

        /// <summary>
        /// The only task kind here that reports ActionSiteType.None instead of an organization or
        /// server site.
        /// </summary>
        protected override ActionSiteType GetActionType() { return ActionSiteType.None; }
    }

    public class IncidentSnapshotAction : IncidentAction
    {
        public IncidentSnapshotAction(TriggerAction action, paRecord record)
            : base(action, record)
        { }

        public override eIncidentTaskType TaskType { get { return eIncidentTaskType.RecordSnapshot; } }

        /// <summary>
        /// A snapshot reads no action properties; only its task and site types matter.
        /// </summary>
        protected override void SetProperties()
        { }

        protected override ActionSiteType GetActionType() { return ActionSiteType.OrganizationSite; }
    }


}
