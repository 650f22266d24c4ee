/*
 * Extends the base headers with the caller's authorization object, username and roles, which
 * PrincipleContext.FromRequestHeaders turns into a principal; null members are left out of the
 * JSON.
 */
using ZalriVio.UserManagement.Contracts;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class JsonResquestHeaders : BaseJsonRequestHeaders
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public UserAuthorization user { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string username { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyCollection<UserRoleData> roles { get; set; }
            
        /// <summary>
        /// A bool can never be null, so this setting has no effect and the value is always written,
        /// false by default.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsDistributedMessage
        {
            get; set;

        }
    }
}
