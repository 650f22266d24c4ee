namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    /// <summary>
    /// Direction of a graph traversal step; None is the default.
    /// </summary>
    public enum TraverseDirection
    {
        None,
        Up,
        Down,
        Side,
        /// <summary>
        /// Both directions: callers take the path search without a direction for it.
        /// </summary>
        All
    }

    public enum TraverseOperation
    {
        None,
        Query,
        ActionCreation
    }
}
