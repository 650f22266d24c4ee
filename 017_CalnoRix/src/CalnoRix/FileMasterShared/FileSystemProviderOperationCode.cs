namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The operation a file system provider asks the agent for; it travels as the action's "opCode"
    /// property (as an int) and ParseResponse reads it back to choose how to decode the reply.
    /// </summary>
    public enum FileSystemProviderOperationCode
    {
        GetFolders,
        CreateFolder,
        DeleteFolder,
        CopyFolder,
        MoveFolder,
        RenameFolder,
        RenameFile,
        GetFiles,
        CopyFile,
        DeleteFile,
        MoveFile,
        SetAttributes,
        ShowProperties,
        GetSecurityInfo,
        Distribute,
        Gather,
        GetFolderSize,
        SetPermission,
        SetOwner,
        FolderSize,
        GetLoadedUsers
    }
}
