/*
 * Plain data holder for the settings of an SBA action: who changed it and who it is assigned to,
 * which trigger started it, the target object, credentials, a template id, and whether it is sent
 * by SMTP and to the cloud.
 */
namespace CalnoRix.ZalriVio.Instructions.SBA
{
  
  public class SbaActionParameters
  {
    public SbaActionParameters() { }
    public string ModifiedBy { get; set; }
    public string ExecutionContext { get; set; }
    public string TargetType { get; set; }
    public string AssignedTo { get; set; }
    public string TriggerId { get; set; }
    public string TriggerName { get; set; }
    public string TriggerType { get; set; }
    public string TriggerSchedulerType { get; set; }
    public string TriggerNameForTitle { get; set; }
    public string ObjectName { get; set; }
    /// <summary>
    /// Both delivery flags default to false when left unset, and the SmtpTo and SmtpCC strings
    /// default to null.
    /// </summary>
    public bool ShouldSendSMTP { get; set; }
    public bool ShouldSendCloud { get; set; }
    public string SmtpTo { get; set; }
    public string SmtpCC { get; set; }
    public string ExecutingComputer { get; set; }
    public string TriggerStartObject { get; set; }
    public string TriggerStartObjectUserName { get; set; }
    public string Credentials { get; set; }
    public string TemplateId { get; set; }    
    /// <summary>
    /// Defaults to null, like every other reference property here, until the caller assigns it.
    /// </summary>
    public TriggerRelatedParameters TriggerRelatedParameters { get; set; }
  }

}
