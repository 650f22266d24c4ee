/*
 * Empty response contract; all its content comes from UploaderBaseResponse.
 */
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class UploadOrgInputFilesResponse : UploaderBaseResponse
        {
        }
}
