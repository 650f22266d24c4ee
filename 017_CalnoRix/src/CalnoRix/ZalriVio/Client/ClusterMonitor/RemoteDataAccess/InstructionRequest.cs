/*
 * Carries an action id and an instruction id as plain strings for JSON; Newtonsoft.Json leaves out
 * either property when it is null, so an unset request serializes to an empty object.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class InstructionRequest
    {
        private string _action;
        private string _id;

        public InstructionRequest()
        {

        }

        /// <summary>
        /// the action id
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string action { get => _action; set => _action = value; }
        /// <summary>
        /// the instruction id
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string id { get => _id; set => _id = value; }
    }
}
