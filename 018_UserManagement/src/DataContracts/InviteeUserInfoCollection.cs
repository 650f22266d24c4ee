/*
 * CollectionDataContract makes this serialize as a plain list of InviteeUserInfo items.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [CollectionDataContract]
    public class InviteeUserInfoCollection : Collection<InviteeUserInfo>
    {
    }
}
