using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Asks the instructions service for the instructions configured for the caller.
    /// </summary>
    [DataContract]
    public class GetConfiguredInstructionsRequest
    {
    }
}
