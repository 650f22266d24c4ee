/*
 * Request with no fields of its own; its content comes entirely from BaseJsonRequest.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetPublicKeyRequest : BaseJsonRequest
    {
        public GetPublicKeyRequest()
        {
        }
    }
}
