namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The operations of the files dashboard whose results it reports.
    /// </summary>
    public enum FilesControllerOperationCode
    {
        FilesController,
        CreateFolder,
        DeleteFolder,
        MoveFolder,
        CopyFolder,
        RenameFolder,
        CopyFile,
        MoveFile,
        DeleteFile,
        RenameFile,
        Delete,
        SetAttributes,
        SetFileAttributes,
        Permissions,
        SetOwner,
        DistributeFile,
        GatherFile,
        StopFile
    }
}
