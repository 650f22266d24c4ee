/*
 * Stands in for the uploader service when no remote upload is allowed: every operation answers at
 * once with a failed response carrying error code 18 and never sends anything. The descriptor
 * installs it when the session is in offline mode, and a provider builds it for the Offline
 * service type.
 */
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class HRUploaderOfflineService : IUploaderService
    {
        public HRUploaderOfflineService()
        { 
        
        }
        #region IUploaderService Members

        public CreatePackageUploadTicketResponse CreatePackageUploadTicket(CreatePackageUploadTicketRequest request)
        {
            // The request is never read, so a null request gives the same failed result; callers
            // that check IsSuccess see each operation fail the same way.
            return new CreatePackageUploadTicketResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        public UploadPackageFragmentResponse UploadPackageFragment(UploadPackageFragmentRequest request)
        {
            return new UploadPackageFragmentResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        public ResumeUploaderResponse ResumeUploader(ResumeUploaderRequest request)
        {
            return new ResumeUploaderResponse() { IsSuccess = false, ErrorCode = 18 };        
        }

        public UploaderBaseResponse CheckConnection(UploaderBaseRequest request)
        {
            return new UploaderBaseResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        public GetSchemaResponse GetSchema(GetSchemaRequest request)
        {
            return new GetSchemaResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        public CloseTicketResponse CloseTicket(CloseTicketRequest request)
        {
            return new CloseTicketResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        public FailedUploadPackageFragmentResponse FailedUploadPackageFragment(FailedUploadPackageFragmentRequest request)
        {
            return new FailedUploadPackageFragmentResponse() { IsSuccess = false, ErrorCode = 18 };
        }

        #endregion
        /// <summary>
        /// Returns a fixed label rather than an address, because this service has no endpoint.
        /// </summary>
        public override string ToString()
        {
            return "Offline";
        }
    }
}
