using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class GetAllTagsResponse : StoreBaseResponse
    {
    }
}
