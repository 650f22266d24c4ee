/*
 * WCF contract for the uploader, in which each operation takes a single request object and returns
 * a single response object. The fragment request and response derive from UploaderBaseRequest and
 * UploaderBaseResponse. As a result, they send identity and schema version and get back IsSuccess,
 * error fields and UploaderInfo.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Uploader
{
    [ServiceContract()]
    public interface IUploaderService
    {
        /// <summary>
        /// Returns the bare base response, so a connection check reports only success, error fields
        /// and UploaderInfo.
        /// </summary>
        [OperationContract()]
        UploaderBaseResponse CheckConnection(UploaderBaseRequest request);
        [OperationContract()]
        GetSchemaResponse GetSchema(GetSchemaRequest request);
        [OperationContract()]
        CreatePackageUploadTicketResponse CreatePackageUploadTicket(CreatePackageUploadTicketRequest request);
        [OperationContract()]
        UploadPackageFragmentResponse UploadPackageFragment(UploadPackageFragmentRequest request);
        [OperationContract()]
        FailedUploadPackageFragmentResponse FailedUploadPackageFragment(FailedUploadPackageFragmentRequest request);
        [OperationContract()]
        ResumeUploaderResponse ResumeUploader(ResumeUploaderRequest request);
        [OperationContract()]
        CloseTicketResponse CloseTicket(CloseTicketRequest request);
    }
}
