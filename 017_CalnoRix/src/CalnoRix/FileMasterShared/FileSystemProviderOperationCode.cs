namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The file system operation a files action asks the agent for; it travels as the action's
    /// "opCode" property (as an int) and tells the console how to read the reply.
    /// </summary>
    public enum FileSystemProviderOperationCode
    {
        GetFolders,
        GetFiles,
        CreateFolder,
        DeleteFolder,
        CopyFolder,
        MoveFolder,
        RenameFolder,
        RenameFile,
        CopyFile,
        DeleteFile,
        MoveFile,
        Distribute,
        Gather,
        SetAttributes,
        ShowProperties,
        GetSecurityInfo,
        FolderSize,
        GetFolderSize,
        SetPermission,
        SetOwner,
        GetLoadedUsers
    }
}
