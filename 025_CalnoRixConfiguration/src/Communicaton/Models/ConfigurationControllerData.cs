using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
    /// <summary>
    /// The data of one configuration controller, as the cache processor saves it to a local file
    /// and loads it back.
    /// </summary>
    [DataContract]
    public class ConfigurationControllerData
    {
    }
}
