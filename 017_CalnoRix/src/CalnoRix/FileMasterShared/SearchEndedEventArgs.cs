using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The end of a machine's file system search, for the search session of the request that
    /// started it.
    /// </summary>
    public class SearchEndedEventArgs : EventArgs
    {
        private readonly FileSystemSearchRequest request;

        public SearchEndedEventArgs(FileSystemSearchRequest request)
        {
            this.request = request;
        }

        public int SearchSessionId
        {
            get { return request.SearchSessionId; }
        }
    }
}
