using System;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Helpers;
using CalnoRix.ZalriVio.Incidents;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Stored form of a trigger action. Unlike AddTriggerActionRequest, TriggerActionType and the
    /// subject flags are required non-nullable values, so unset input becomes the enum default or
    /// false. Only the settings object matching the action type is read. It has no protobuf
    /// attributes, unlike the request.
    /// </summary>
    [DataContract]
    public class TriggerAction
    {
        /// <summary>
        ///     The template to link this action to.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string TemplateId { get; set; }

        /// <summary>
        ///     Can be null or empty. Used in the UI and in logs, doesn't do anything.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string FriendlyName { get; set; }

        /// <summary>
        ///     Defines for how long should this trigger re-execute this action if the action isn't completing.
        /// </summary>
        [DataMember(IsRequired = true)]
        public TriggerActionResendBehavior ResendBehavior { get; set; }

        /// <summary>
        /// Optional; when it is not sent it stays Guid.Empty.
        /// </summary>
        [DataMember(IsRequired = false)] public Guid TriggerActionId { get; set; }

        /// <summary>
        ///     The type of this action.
        /// </summary>
        [DataMember(IsRequired = true)]
        public eIncidentTaskType TriggerActionType { get; set; }

        /// <summary>
        ///     If this trigger will execute in the compliance engine, can decide if to enrich the subject with the object
        ///     name.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool AddObjectNameToSubject { get; set; }

        /// <summary>
        ///     If this trigger will execute in the compliance engine, can decide if to enrich the subject with the trigger
        ///     itself.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool AddTriggerNameToSubject { get; set; }

        /// <summary>
        ///     Cloud email settings to add, this will only be used if the TriggerActionType is set to CloudEmail
        /// </summary>
        [DataMember(IsRequired = false)]
        public CloudEmailTriggerActionSettings CloudEmail { get; set; }

        /// <summary>
        ///     DumpToDisk settings to add, this will only be used if the TriggerActionType is set to DumpToDisk
        /// </summary>
        [DataMember(IsRequired = false)]
        public DumpToDiskTriggerActionSettings DumpToDisk { get; set; }

        /// <summary>
        ///     RecordEventLog settings to add, this will only be used if the TriggerActionType is set to RecordEventLog
        /// </summary>
        [DataMember(IsRequired = false)]
        public RecordEventLogTriggerActionSettings RecordEventLog { get; set; }

        /// <summary>
        ///     SmtpEmail settings to add, this will only be used if the TriggerActionType is set to SmtpEmail
        /// </summary>
        [DataMember(IsRequired = false)]
        public SmtpEmailTriggerActionSettings SmtpEmail { get; set; }

        /// <summary>
        ///     ScriptAction settings to add, this will only be used if the TriggerActionType is set to ScriptAction
        /// </summary>
        [DataMember(IsRequired = false)]
        public ScriptActionTriggerActionSettings ScriptAction { get; set; }

        /// <summary>
        ///     WebHook settings to add, this will only be used if the TriggerActionType is set to WebHook
        /// </summary>
        [DataMember(IsRequired = false)]
        public WebHookTriggerActionSettings WebHook { get; set; }

        /// <summary>
        /// Returns JSON for logs and display.
        /// </summary>
        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
