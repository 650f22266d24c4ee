/*
 * Holds one field request as a plain data object for JSON: a field name, a history count and three
 * flags, each exposed as a property over a private backing field and written by Newtonsoft.Json
 * under the property's own name.
 */
namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public class FieldDescriptor
    {
        private string _field;
        private int _history;
        private bool _severityLevel;
        private bool _includeAvg;
        private bool _includeMax;

        public FieldDescriptor()
        {
        }

        /// <summary>
        /// Only this string property can be null, so only it is left out of the JSON when unset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string field
        {
            get => _field;
            set => _field = value;
        }

        /// <summary>
        /// An int cannot be null, so this value is always written, as 0 when never set; the bool
        /// properties below are likewise always written, false by default.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int history
        {
            get => _history;
            set => _history = value;
        }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool severityLevel
        {
            get => _severityLevel;
            set => _severityLevel = value;
        }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool includeAvg
        {
            get => _includeAvg;
            set => _includeAvg = value;
        }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool includeMax
        {
            get => _includeMax;
            set => _includeMax = value;
        }
    }
}
