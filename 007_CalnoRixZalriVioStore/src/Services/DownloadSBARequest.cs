using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    /// <summary>
    /// Asks the store for the script-based actions with the given ids, for the named user.
    /// </summary>
    [DataContract]
    public class DownloadSBARequest : StoreBaseRequest
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public SBAIdCollection IdCollection { get; set; }
    }
}
