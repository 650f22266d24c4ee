using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The custom instructions, as they are saved to and read from their file.
    /// </summary>
    [CollectionDataContract]
    public class InstructionInfoCollection : Collection<InstructionInfo>
    {
    }
}
