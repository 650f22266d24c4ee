/*
 * Data holder for a user authorization entry serialized with Newtonsoft.Json, which exposes type,
 * upn and email under those lowercase JSON names.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class UserAuthorization
    {
        private int typeField;

        private string upnField;

        private string emailField;

        /// <summary>
        /// Because type is a non-nullable int it is never null and is always written, as 0 if never
        /// set. The Ignore setting only omits upn or email when they are null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string upn
        {
            get
            {
                return this.upnField;
            }
            set
            {
                this.upnField = value;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        public UserAuthorization()
        {
        }
    }
}
