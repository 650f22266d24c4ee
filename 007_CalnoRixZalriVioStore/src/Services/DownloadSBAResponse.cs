using CalnoRix.ZalriVio.Store.Domain;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    /// <summary>
    /// The script-based actions downloaded; null when the store returned none.
    /// </summary>
    [DataContract]
    public class DownloadSBAResponse : StoreBaseResponse
    {
        [DataMember]
        public SBADescriptorCollection SBACollection { get; set; }
    }
}
