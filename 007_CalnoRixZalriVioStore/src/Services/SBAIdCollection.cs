using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    /// <summary>
    /// The ids, as GUID strings, of the script-based actions a request is about.
    /// </summary>
    [CollectionDataContract]
    public class SBAIdCollection : Collection<string>
    {
    }
}
