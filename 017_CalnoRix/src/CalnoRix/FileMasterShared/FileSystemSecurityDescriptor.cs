using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The security information of one file or folder path as the machine returns it to
    /// IFileSystemProvider.GetSecurityInfo (the "response" property of the action). No caller
    /// reads any of its members yet.
    /// </summary>
    [Serializable]
    public class FileSystemSecurityDescriptor
    {
    }
}
