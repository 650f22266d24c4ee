using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// An organization's configuration as the service returns it with the authentication message.
    /// </summary>
    [DataContract]
    public class OrganizationConfig
    {
    }
}
