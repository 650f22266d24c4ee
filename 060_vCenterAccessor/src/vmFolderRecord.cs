namespace vCenterAccessor
{
    /// <summary>
    /// Folder record over a property-collector result.
    /// </summary>
    public class vmFolderRecord : vmTreeRecord
    {
        public vmFolderRecord(Vim25Api.ObjectContent data)
            : base(data)
        { }
    }
}
