using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// What the user searches for and the instances to search on.
    /// </summary>
    public class SearchTerm
    {
        public string Term { get; set; }

        public ProviderDescriptor[] Descriptors { get; set; }
    }
}
