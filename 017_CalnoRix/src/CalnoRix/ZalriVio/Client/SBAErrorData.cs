namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Why a script action that a trigger started could not run, with what the failure mail
    /// reports of it.
    /// </summary>
    public class SBAErrorData
    {
        public string LastModifiedBy { get; set; }
        public string Credentials { get; set; }
        public string TargetType { get; set; }
        public string TargetName { get; set; }
        public string Activity { get; set; }
        public string Object { get; set; }
        public string Trigger { get; set; }
        public string ScriptAction { get; set; }
        public string AssignedTo { get; set; }
        public string ExecutionContext { get; set; }
        public string Error { get; set; }
    }
}
