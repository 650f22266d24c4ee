using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ProtoBuf;
using CalnoRix.ZalriVio.Incidents;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    /// <summary>
    /// Request to attach one action to a trigger. Protobuf field numbers 1 to 11 are the wire
    /// identity of each member, so they must never be renumbered or reused. Only the settings
    /// object matching TriggerActionType is read; others are ignored. The optional members are
    /// nullable so an unset value differs from false or a default.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddTriggerActionRequest
    {
        /// <summary>
        ///     The template to link this action to.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string TemplateId { get; set; }

        /// <summary>
        ///     Defines for how long should this trigger re-execute this action if the action isn't completing.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public TriggerActionResendBehavior ResendBehavior { get; set; }

        /// <summary>
        ///     Can be null if only adding settings for one type of action, e.g. email settings.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(3)]
        public eIncidentTaskType? TriggerActionType { get; set; }

        /// <summary>
        ///     If this trigger will execute in the compliance engine, can decide if to enrich the subject with the object
        ///     name.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(4)]
        public bool? AddObjectNameToSubject { get; set; }

        /// <summary>
        ///     If this trigger will execute in the compliance engine, can decide if to enrich the subject with the trigger
        ///     itself.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(5)]
        public bool? AddTriggerNameToSubject { get; set; }

        /// <summary>
        ///     Cloud email settings to add, this will only be used if the TriggerActionType is set to CloudEmail
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(6)]
        public CloudEmailTriggerActionSettings CloudEmail { get; set; }

        /// <summary>
        ///     DumpToDisk settings to add, this will only be used if the TriggerActionType is set to DumpToDisk
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(7)]
        public DumpToDiskTriggerActionSettings DumpToDisk { get; set; }

        /// <summary>
        ///     RecordEventLog settings to add, this will only be used if the TriggerActionType is set to RecordEventLog
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(8)]
        public RecordEventLogTriggerActionSettingsRequest RecordEventLog { get; set; }

        /// <summary>
        ///     SmtpEmail settings to add, this will only be used if the TriggerActionType is set to SmtpEmail
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(9)]
        public SmtpEmailTriggerActionSettings SmtpEmail { get; set; }

        /// <summary>
        ///     ScriptActionTriggerActionSettings settings to add, this will only be used if the TriggerActionType is set to
        ///     ScriptAction
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(10)]
        public ScriptActionTriggerActionSettingsRequest ScriptAction { get; set; }

        /// <summary>
        ///     WebHook settings to add, this will only be used if the TriggerActionType is set to WebHook
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(11)]
        public WebHookTriggerActionSettings WebHook { get; set; }
    }
}
