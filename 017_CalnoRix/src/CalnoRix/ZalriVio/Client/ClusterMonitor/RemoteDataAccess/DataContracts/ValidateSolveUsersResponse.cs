/*
 * Reply listing UseSolveInfo entries from the data key; it does not inherit BaseResponse, so it
 * exposes no success or error fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class ValidateSolveUsersResponse
    {
        public ValidateSolveUsersResponse()
        {
            
        }

        [JsonProperty(PropertyName = "data")]
        public ICollection<UseSolveInfo> UsersInfo { get; set; }
        
        public string RequestId { get; set; }
    }
}
