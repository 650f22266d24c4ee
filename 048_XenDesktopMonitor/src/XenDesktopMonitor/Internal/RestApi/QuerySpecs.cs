/*
 * A mutable description of an OData query (entity set, filter, select and expand) that
 * MonitorDataQueryUrlFactory turns into a URL. Clone copies all four strings, so callers can
 * change a copy without altering the shared static specs.
 */
namespace XenDesktopMonitor.Internal.RestApi
{
    internal class QuerySpecs
    {
        public string Entity { get; set; }

        public string Filter { get; set; }

        public string Select { get; set; }

        public string Expand { get; set; }

        public QuerySpecs Clone()
        {
            return new QuerySpecs
            {
                Entity = Entity,
                Filter = Filter,
                Select = Select,
                Expand = Expand
            };
        }
    }
}
