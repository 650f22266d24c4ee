using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// What a script run sends back to the execution host: its status, output and errors.
    /// </summary>
    [DataContract]
    public class ExecutionResult
    {
        [DataMember]
        public ExecutionStatus Status { get; set; }

        [DataMember]
        public int ExitCode { get; set; }

        [DataMember]
        public string Output { get; set; }

        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public bool HasErrorCode { get; set; }

        [DataMember]
        public int ErrorCode { get; set; }
    }
}
