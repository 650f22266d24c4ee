/*
 * Request contract sending a NodesInfoCollection together with an int OrganizationHashTime, beyond
 * the base request fields.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class PerformOrgTicketOperationRequest: UploaderBaseRequest
        {
            [DataMember]
            public NodesInfoCollection Nodes { get; set; }
            [DataMember]
            public int OrganizationHashTime { get; set; }
        }
}
