using System;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{

    /// <summary>
    /// Object
    /// </summary>
    public class AuthRequest
    {

        /// <summary>
        /// Domain of which user is a part of
        /// </summary>
        [JsonProperty("domain")]
        public String Domain { get; set; }


        /// <summary>
        /// Username of user
        /// </summary>
        [JsonProperty("username")]
        public String Username { get; set; }

        /// <summary>
        /// Password of user
        /// </summary>
        [JsonProperty("password")]
        public String Password { get; set; }

    }
}
