namespace CalnoRix.ZalriVio.Client.Interfaces
{
    using ClusterMonitor.RemoteDataAccess;
    /// <summary>
    /// Parameters passed to engines..
    /// </summary>
    public class EngineCreationParams
    {
        /// <summary>
        /// Indicates whether the Engine is running in a Cluster Env.
        /// </summary>
        public bool IsInCluster { get; set; }

        /// <summary>
        /// Gets the database catalog. 
        /// </summary>
        public DBCatalog DbCatalog { get; set; }
    }
}
