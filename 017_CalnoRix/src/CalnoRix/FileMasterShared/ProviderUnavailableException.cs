using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A machine's provider could not be reached to answer a request.
    /// </summary>
    [Serializable]
    public class ProviderUnavailableException : Exception
    {
    }
}
