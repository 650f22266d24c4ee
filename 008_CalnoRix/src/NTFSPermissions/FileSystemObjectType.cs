namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// Whether a permission set is for a file or for a folder.
    /// </summary>
    public enum FileSystemObjectType
    {
        File,
        Folder
    }
}
