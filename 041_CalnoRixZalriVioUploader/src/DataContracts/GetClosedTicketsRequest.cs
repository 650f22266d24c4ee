/*
 * Request contract whose only field of its own is OrgId, serialized as a DataMember.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class GetClosedTicketsRequest : UploaderBaseRequest
        {
            [DataMember]
            public Guid OrgId { get; set; }
        }
}
