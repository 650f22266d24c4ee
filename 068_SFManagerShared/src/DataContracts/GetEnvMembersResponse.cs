/*
 * Wraps a list of EnvMemberInfo records in one response, and the constructor creates the list so a
 * newly built response starts empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class GetEnvMembersResponse
    {
        public GetEnvMembersResponse()
        {
            EnvMembers = new List<EnvMemberInfo>();
        }

        /// <summary>
        /// A deserialized response skips the constructor, so this list can be null when the element
        /// is absent.
        /// </summary>
        [DataMember]
        public List<EnvMemberInfo> EnvMembers { get; set; }
    }
}
