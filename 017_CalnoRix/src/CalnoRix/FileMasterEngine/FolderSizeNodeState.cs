namespace CalnoRix.FileMasterEngine
{
    /// <summary>
    /// Where the size of one folder of one machine stands.
    /// </summary>
    public enum FolderSizeNodeState
    {
        NotCalculated,
        Calculating,
        Calculated,
        Aborted
    }
}
