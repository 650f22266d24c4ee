using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;

    /// <summary>
    /// Each settings block configures one action kind; a null block sends nothing for that kind.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateTriggerActionRequest
    {
        /// <summary>
        /// Template id to add to the trigger action.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string TemplateId { get; set; }

        /// <summary>
        /// [Required]
        /// Trigger action resend behavior.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public Data.TriggerActionResendBehavior ResendBehavior { get; set; }


        /// <summary>
        /// True if we should prepend the friendly name of the object that was affected to the email's subject.
        /// eg: [Bob's Workstation] Administrator ALERT - SessionStateChanged!
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public bool? AddObjectNameToSubject { get; set; }

        /// <summary>
        /// True if we should prepend the trigger name to the email's subject.
        /// eg: [Bob's Monitor] Administrator ALERT - SessionStateChanged!
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public bool? AddTriggerNameToSubject { get; set; }


        /// <summary>
        /// Configures the cloud email action settings.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public Data.CloudEmailTriggerActionSettings CloudEmail { get; set; }

        /// <summary>
        /// Configures the dump to disk action settings.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public Data.DumpToDiskTriggerActionSettings DumpToDisk { get; set; }

        /// <summary>
        /// Configures the record event log action settings.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public RecordEventLogTriggerActionSettingsRequest RecordEventLog { get; set; }

        /// <summary>
        /// Configures the email (SMTP) action settings.
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public Data.SmtpEmailTriggerActionSettings SmtpEmail { get; set; }

        /// <summary>
        /// Configures the script nction settings.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public ScriptActionTriggerActionSettingsRequest ScriptAction { get; set; }

        /// <summary>
        /// Configures the web hook action settings.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public Data.WebHookTriggerActionSettings WebHook { get; set; }

    }
}
