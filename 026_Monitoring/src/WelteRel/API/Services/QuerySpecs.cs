namespace WelteRel.API.Services
{
    /// <summary>
    /// One monitor data query: the entity set, and the filter, selection and expansion to ask
    /// for. FallbackSortKey orders the pages when the paging is done by position.
    /// </summary>
    public class QuerySpecs
    {
        public string Entity { get; set; }

        public string Filter { get; set; }

        public string Select { get; set; }

        public string Expand { get; set; }

        public string FallbackSortKey { get; set; }

        /// <summary>
        /// A copy of this query with its filter replaced.
        /// </summary>
        public QuerySpecs WithFilter(string filter)
        {
            return new QuerySpecs
            {
                Entity = Entity,
                Filter = filter,
                Select = Select,
                Expand = Expand,
                FallbackSortKey = FallbackSortKey
            };
        }
    }
}
