/*
 * Collection of member records that the serializer treats as a list because of its collection
 * contract attribute.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts.ServiceUser {

    [CollectionDataContract]
    public class OrgUsersCollection : Collection<UserMonitorInfo> {}
}
