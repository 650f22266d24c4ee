/*
 * Request with no fields of its own; everything it sends comes from UserAuthJsonRequest.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetManageSettingsRequest: UserAuthJsonRequest
    {
        public GetManageSettingsRequest()
        { 
        }
    }
}
