using System;
using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The paths one machine found for a file system search, with the search session they belong
    /// to.
    /// </summary>
    public class SearchResultFoundEventArgs : EventArgs
    {
        public ProviderDescriptor Description { get; set; }

        public string[] SearchResult { get; set; }

        public int SearchSessionId { get; set; }
    }
}
