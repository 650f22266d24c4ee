/*
 * Carries the paging, search and sorting details that accompany a list response. Json.NET reads
 * them from snake_case keys into simple backed properties, and nothing here checks one value
 * against another.
 */
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class Metadata
    {
        private long _count;
        private long _end_index;
        private string _filter_criteria;
        private long _grand_total_entities;
        private string _next_cursor;
        private long _page;
        private string _previous_cursor;
        private string _search_string;
        private string _sort_criteria;
        private long _start_index;
        private long _total_entities;

        /// <summary>
        /// Every numeric property here is a non-nullable long. An absent key leaves 0 and a JSON
        /// null makes Json.NET throw, so 0 cannot tell a missing value from a real zero.
        /// </summary>
        [JsonProperty("count")]
        public long Count
        {
            get { return _count; }
            set { _count = value; }
        }

        [JsonProperty("end_index")]
        public long EndIndex
        {
            get { return _end_index; }
            set { _end_index = value; }
        }

        [JsonProperty("filter_criteria")]
        public string FilterCriteria
        {
            get { return _filter_criteria; }
            set { _filter_criteria = value; }
        }

        /// <summary>
        /// GrandTotalEntities and TotalEntities are stored independently, and nothing here keeps
        /// them consistent with Count or with the start and end indexes.
        /// </summary>
        [JsonProperty("grand_total_entities")]
        public long GrandTotalEntities
        {
            get { return _grand_total_entities; }
            set { _grand_total_entities = value; }
        }

        /// <summary>
        /// The cursor and criteria strings stay null when their keys are absent. Any value is
        /// stored exactly as received, without parsing.
        /// </summary>
        [JsonProperty("next_cursor")]
        public string NextCursor
        {
            get { return _next_cursor; }
            set { _next_cursor = value; }
        }

        [JsonProperty("page")]
        public long Page
        {
            get { return _page; }
            set { _page = value; }
        }

        [JsonProperty("previous_cursor")]
        public string PreviousCursor
        {
            get { return _previous_cursor; }
            set { _previous_cursor = value; }
        }

        [JsonProperty("search_string")]
        public string SearchString
        {
            get { return _search_string; }
            set { _search_string = value; }
        }

        [JsonProperty("sort_criteria")]
        public string SortCriteria
        {
            get { return _sort_criteria; }
            set { _sort_criteria = value; }
        }

        [JsonProperty("start_index")]
        public long StartIndex
        {
            get { return _start_index; }
            set { _start_index = value; }
        }

        [JsonProperty("total_entities")]
        public long TotalEntities
        {
            get { return _total_entities; }
            set { _total_entities = value; }
        }
    }
}
