/*
 * Serializes as a data contract collection of OrganizationInfo items, adding no members.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [CollectionDataContract]
    public class OrganizationInfoCollection : Collection<OrganizationInfo>
    {
    }
}
