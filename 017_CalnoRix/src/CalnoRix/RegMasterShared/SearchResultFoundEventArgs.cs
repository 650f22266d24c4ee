using System;
using CalnoRix.General;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// A registry search match, as a provider reports it for the search session it belongs to.
    /// </summary>
    public class SearchResultFoundEventArgs : EventArgs
    {
        public SearchResultFoundEventArgs()
        {
            SearchResult = new RegistrySearchResult[1];
        }

        public RegistrySearchResult[] SearchResult { get; set; }

        public int SearchSessionId { get; set; }
    }
}
