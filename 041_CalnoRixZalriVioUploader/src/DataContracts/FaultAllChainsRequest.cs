/*
 * Request contract that adds a single serialized OrganizationId to the fields inherited from
 * UploaderBaseRequest.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class FaultAllChainsRequest : UploaderBaseRequest
        {
            [DataMember]
            public Guid OrganizationId { get; set; }

        }
}
