using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// What the execution host hands a runner for one action: the script and its arguments.
    /// </summary>
    [DataContract]
    public class ExecutionParams
    {
        [DataMember]
        public string ScriptBody { get; set; }

        [DataMember]
        public ArgumentParameter[] ArgumentParameters { get; set; }

        [DataMember]
        public SharedCredentialsArgument[] SharedCredentialsArguments { get; set; }

        /// <summary>
        /// Set when a trigger started the action; the script reads it as $CUTriggerObject.
        /// </summary>
        [DataMember]
        public TriggerParameters TriggerParameters { get; set; }
    }
}
