/*
 * Holds five format strings, serialized as data contract members, that each turn a counter name
 * into one aggregated counter name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader
{
    [DataContract]
    public class CountersAggrigationFormats
    {
        public CountersAggrigationFormats() { }
        public CountersAggrigationFormats(string avg, string max, string min, string last, string tag) {
            AVG = avg;
            Max = max;
            Min = min;
            Last = last;
            Tag = tag;

        }
        [DataMember]
        public string AVG
        {
            get;
            set;
        }
        [DataMember]
        public string Max
        {
            get;
            set;
        }
        [DataMember]
        public string Min
        {
            get;
            set;
        }
        [DataMember]
        public string Last
        {
            get;
            set;
        }
        [DataMember]
        public string Tag
        {
            get;
            set;
        }

        /// <summary>
        /// Substitutes counterName for each format's {0} placeholder, in the fixed order AVG, Max,
        /// Min, Last, Tag; for example, an AVG of "{0}_avg" with "cpu" gives "cpu_avg". A null
        /// format throws ArgumentNullException, and a malformed one throws FormatException.
        /// </summary>
        public IEnumerable<string> GetAllFormats(string counterName) {
            return new List<string> { string.Format(AVG, counterName ), string.Format(Max, counterName), string.Format(Min, counterName), string.Format(Last, counterName), string.Format(Tag, counterName) };
        }
    }
}
