using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// A group users join, known by its id.
    /// </summary>
    [DataContract]
    public class UserGroup
    {
        [DataMember]
        public Guid GroupId { get; set; }
    }
}
