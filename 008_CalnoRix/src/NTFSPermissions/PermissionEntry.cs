using System.Security.AccessControl;

namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// One permission level of a set, allowed and/or denied, for a file or a folder. Its access
    /// rule carries the level's file system rights; a folder's rule is inherited by its
    /// subfolders and files. "List folder contents" is read and execute on folders only.
    /// </summary>
    public class PermissionEntry
    {
        public PermissionEntry()
        {
        }

        public PermissionEntry(FileSystemObjectType fileSystemObjectType, PermissionEntryType permissionEntryType)
        {
            FileSystemObjectType = fileSystemObjectType;
            PermissionEntryType = permissionEntryType;
        }

        public PermissionEntryType PermissionEntryType { get; set; }

        public FileSystemObjectType FileSystemObjectType { get; set; }

        public bool Allow { get; set; }

        public bool Deny { get; set; }

        public void SetAccessControl(AccessControlType access, bool value)
        {
            if (access == AccessControlType.Allow)
                Allow = value;
            else
                Deny = value;
        }

        /// <summary>
        /// Takes the other entry's Allow and Deny; the level and the object type stay.
        /// </summary>
        public void CopyFrom(PermissionEntry entry)
        {
            Allow = entry.Allow;
            Deny = entry.Deny;
        }

        /// <summary>
        /// Neither allowed nor denied.
        /// </summary>
        public bool IsEmpty()
        {
            return !Allow && !Deny;
        }

        /// <summary>
        /// The rule of this level for the identity: Deny when denied, else Allow.
        /// </summary>
        public FileSystemAccessRule CreateAccessRule(string identity)
        {
            AccessControlType type = Deny ? AccessControlType.Deny : AccessControlType.Allow;
            if (FileSystemObjectType == FileSystemObjectType.Folder)
            {
                InheritanceFlags inheritance = PermissionEntryType == PermissionEntryType.List
                    ? InheritanceFlags.ContainerInherit
                    : InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                return new FileSystemAccessRule(identity, GetRights(), inheritance, PropagationFlags.None, type);
            }
            return new FileSystemAccessRule(identity, GetRights(), type);
        }

        private FileSystemRights GetRights()
        {
            switch (PermissionEntryType)
            {
                case PermissionEntryType.FullControl:
                    return FileSystemRights.FullControl;
                case PermissionEntryType.Modify:
                    return FileSystemRights.Modify | FileSystemRights.Synchronize;
                case PermissionEntryType.ReadAndExecute:
                case PermissionEntryType.List:
                    return FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize;
                case PermissionEntryType.Read:
                    return FileSystemRights.Read | FileSystemRights.Synchronize;
                default:
                    return FileSystemRights.Write | FileSystemRights.Synchronize;
            }
        }
    }
}
