using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    /// <summary>
    /// Thrown by a cluster query when the data it read changed on the way (an outdated result),
    /// carrying the original exception.
    /// </summary>
    public class ClusterDataChangedException : Exception
    {
        public ClusterDataChangedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
