/*
 * Response contract wrapping an UploadSummary, itself a data contract, so its three members
 * serialize nested inside the response.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class PerformOrgTicketOperationResponse : UploaderBaseResponse
    {
        [DataMember]
        public UploadSummary UploadSummary{ get; set; }

    }
    [DataContract]
    public class UploadSummary
    {
        /// <summary>
        /// The operation travels as a bare int code rather than an enum.
        /// </summary>
        [DataMember]
        public int OrgTicketOperation { get; set; }
        [DataMember]
        public bool ContinueUpload { get; set; }
        [DataMember]
        public DateTime LastUploadTime { get; set; }
    }

}
