namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// The NTFS permission levels that an NTFSPermissionSet holds, as the Security tab shows them.
    /// </summary>
    public enum PermissionEntryType
    {
        FullControl,
        Modify,
        ReadAndExecute,
        List,
        Read,
        Write
    }
}
