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
        Side
    }

    public enum TraverseOperation
    {
        None,
        Query,
        ActionCreation
    }
}
