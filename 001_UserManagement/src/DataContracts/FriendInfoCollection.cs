using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [CollectionDataContract]
    public class FriendInfoCollection : Collection<FriendInfo>
    {
    }
}
