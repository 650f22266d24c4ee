using System;
using CalnoRix.General;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// The end of a registry search, with the request that started it.
    /// </summary>
    public class SearchEndedEventArgs : EventArgs
    {
        public SearchEndedEventArgs(RegistrySearchRequest request)
        {
            Request = request;
        }

        public RegistrySearchRequest Request { get; private set; }
    }
}
