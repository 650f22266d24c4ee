/*
 * Ordered list of FileContentInfo items, serialized as a collection data contract.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;


namespace UserManagement.DataContracts
{
    [CollectionDataContract]
    public class FileContentInfoCollection : Collection<FileContentInfo>
    {}
}
