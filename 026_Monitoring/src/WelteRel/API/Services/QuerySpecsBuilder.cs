namespace WelteRel.API.Services
{
    /// <summary>
    /// Collects the parts of a monitor data query and builds it.
    /// </summary>
    public class QuerySpecsBuilder
    {
        public string Entity { get; set; }

        public string Filter { get; set; }

        public string Select { get; set; }

        public string Expand { get; set; }

        public string FallbackSortKey { get; set; }

        public QuerySpecs Build()
        {
            return new QuerySpecs
            {
                Entity = Entity,
                Filter = Filter,
                Select = Select,
                Expand = Expand,
                FallbackSortKey = FallbackSortKey
            };
        }
    }
}
