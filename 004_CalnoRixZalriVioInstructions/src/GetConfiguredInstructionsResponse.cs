using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The configured instructions, in the form SaveConfiguredInstructions takes them.
    /// </summary>
    [DataContract]
    public class GetConfiguredInstructionsResponse
    {
        [DataMember]
        public List<InstructionInfoConfiguration> InstrcutionsConfiguration { get; set; }
    }
}
