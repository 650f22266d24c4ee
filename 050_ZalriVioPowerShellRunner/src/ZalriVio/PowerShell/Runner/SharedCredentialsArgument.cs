using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Shared credentials passed to a script, named when ParameterName is set, else by position.
    /// </summary>
    [DataContract]
    public class SharedCredentialsArgument
    {
        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public int Position { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
