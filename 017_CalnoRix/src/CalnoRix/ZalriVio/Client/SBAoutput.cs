using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The output of a script action run by a trigger, with what its follow-up mail needs: the
    /// recipients (by the cloud service or over SMTP), the template and the values of its
    /// variables, and an attachment.
    /// </summary>
    public class SBAoutput
    {
        public string ScriptAction { get; set; }
        public string Message { get; set; }
        public string ExitCode { get; set; }
        public string ExitCodeOrStatus { get; set; }
        public string ScriptStatus { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string LastModified { get; set; }
        public string ExecutionContext { get; set; }
        public string AssignedTo { get; set; }
        public string Credentials { get; set; }
        public string TriggerNameForTitle { get; set; }
        public string ObjectName { get; set; }
        public string TargetName { get; set; }
        public string TargetType { get; set; }
        public string TemplateId { get; set; }
        public bool ShouldSendCloud { get; set; }
        public bool ShouldSendSmtp { get; set; }
        public string Emails { get; set; }
        public string SmtpTo { get; set; }
        public string SmtpCC { get; set; }
        public string Attachment { get; set; }
        public string AttachmentName { get; set; }
    }
}
