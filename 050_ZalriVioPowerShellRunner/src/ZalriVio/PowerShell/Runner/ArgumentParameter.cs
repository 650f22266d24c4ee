using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// One script argument: named when Name is set, else passed by position.
    /// </summary>
    [DataContract]
    public class ArgumentParameter
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public int Position { get; set; }
    }
}
