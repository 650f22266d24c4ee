using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The custom fields the monitor hands an agent when it registers; they travel as XML.
    /// </summary>
    [DataContract]
    public class CustomFieldsCollection
    {
    }
}
