using System;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Marks an open of a client that failed because a connect to the same machine was already in
    /// progress; callers tell it apart by its type (a remote agent operation does not retry on
    /// it), as they do ClientOpenAbortedException.
    /// </summary>
    [Serializable]
    public class ClientAlreadyConnectingException : Exception
    {
    }
}
