using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// A group that grants its members permissions.
    /// </summary>
    [DataContract]
    public class UserPermissionGroup : UserGroup
    {
    }
}
