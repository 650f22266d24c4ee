namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// How an AWS connection lays out its machines: by the folder hierarchy of its tags, or filtered
    /// by computer name.
    /// </summary>
    public enum AwsConnectionType
    {
        FolderHierarchy = 0,
        ComputerNameFilter = 1
    }
}
