/*
 * Response to a fragment upload that adds no members, so it reports only the success, error and
 * UploaderInfo fields of UploaderBaseResponse.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.MasterService.Contracts;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract()]
    public class UploadPackageFragmentResponse : UploaderBaseResponse
    {
    }
}
