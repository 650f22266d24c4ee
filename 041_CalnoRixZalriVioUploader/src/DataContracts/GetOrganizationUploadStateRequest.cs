/*
 * Request contract naming one organization by OrganizationId, on top of the fields from
 * UploaderBaseRequest.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class GetOrganizationUploadStateRequest : UploaderBaseRequest
        {
            [DataMember]
            public Guid OrganizationId { get; set; }

        }
}
