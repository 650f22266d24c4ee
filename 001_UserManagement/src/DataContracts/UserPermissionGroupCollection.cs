/*
 * Collection of UserPermissionGroup items that CollectionDataContract serializes as a plain list.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [CollectionDataContract]
    public class UserPermissionGroupCollection : Collection<UserPermissionGroup>
    {
        public UserPermissionGroupCollection()
            : base()
        {
        }
    }
}
