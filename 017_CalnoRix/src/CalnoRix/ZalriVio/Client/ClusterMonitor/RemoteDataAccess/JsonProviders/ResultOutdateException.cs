using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    /// <summary>
    /// A query result that is outdated; the cluster query turns it into a ClusterDataChangedException.
    /// </summary>
    public class ResultOutdateException : Exception
    {
    }
}
