/*
 * Holds one NTFS permission entry per PermissionEntryType, keeps those entries consistent as
 * single rights are toggled, and turns them into access rules for one identity on files and
 * folders. Each public operation reads the object's current access control and edits it in memory.
 * The edit is adding rules from the entries, removing the identity's explicit rules, or copying
 * one identity's rules to another. The result is written back, then the same is done to each
 * subdirectory when recursion is requested. Failures are caught inside each call; migration
 * reports them through events and honours an abort flag. The whole set round-trips through custom
 * XML.
 */
using System;
using System.Management;
using System.Security.Principal;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security;
using libSecureStream;
using CalnoRix.General;

namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// Represents a "NTFSPermissionSet" holds all of the NTFS permissions and ownership.
    /// The class provides methods and properties for setting the permissions.
    /// </summary>
    public class NTFSPermissionSet : IXmlSerializable
    {
        /// <summary>
        ///  All permissions were inherited message
        /// </summary>
        public const string REMOVE_PERMISSION_ALL_INHERITED_MESSAGE = "All of the rights were inherited and therefore could not remove.";
        /// <summary>
        ///  Some of the permissions were inherited message
        /// </summary>
        public const string REMOVE_PERMISSION_SOME_INHERITED_MESSAGE = "Some of the rights were inherited and therefore could not remove.";

        #region data members

        /// <summary>
        /// Written and read as the Path element; MigrateAcl uses it only as the path carried by its
        /// abort event, while every operation takes its target path as an argument.
        /// </summary>
        private string m_path;
        private string m_SourceAccount;
        private string m_SourceAccountSid;
        private string m_TargetAccount;
        private string m_TargetAccountSid;
        /// <summary>
        /// These option fields, like the account fields above, are written and read by WriteXml and
        /// ReadXml in a fixed element order.
        /// </summary>
        private bool m_Recursive = false;
        private int m_PermissionMigrationType;
        private int m_OperationType;
        private bool m_Allow;
        private bool m_Deny = false;
        /// <summary>
        /// Created by both constructors; ReadXml appends each AccountsEntry to it rather than
        /// replacing it, and WriteXml iterates it, so it must not be null when either runs.
        /// </summary>
        private MigrationAccountsCollection m_migration = null;
        /// <summary>
        /// Set by Abort and checked by MigrateAcl before each path and each subdirectory; only the
        /// IsAbort setter clears it, so once set every later MigrateAcl call stops until IsAbort is
        /// assigned false.
        /// </summary>
        private bool m_IsAbort = false;
        private FileSystemObjectType m_FileSystemObjectType;
        /// <summary>
        /// After Init it holds an entry for each of the six rights; ChangePermission, add_acl and
        /// the Permissions setter index it directly, and the indexer throws KeyNotFoundException
        /// for a missing key, so Init must keep creating all six.
        /// </summary>
        private Dictionary<PermissionEntryType, PermissionEntry> m_PermissionInfo = new Dictionary<PermissionEntryType, PermissionEntry>();

        /// <summary>
        /// Raised through OnMigrateErrorOccurred by MigrateAcl for each failed or aborted path;
        /// handlers run synchronously inside the migrating call.
        /// </summary>
        public event EventHandler<MigrateErrorOccurredEventArgs> MigrateErrorOccurred;
        public event EventHandler<MigrateProgressEventArgs> MigrateProgress;
        /// <summary>
        /// Raised only by EndMigration, carrying the set's Path in the progress argument type.
        /// </summary>
        public event EventHandler<MigrateProgressEventArgs> MigrateEnded;

        /// <summary>
        /// Initializes a new instance of the <see cref="NTFSPermissionSet"/>.
        /// </summary>
        public NTFSPermissionSet()
        {
            // Init runs before any object type is assigned, so the entries are built with the
            // enum's default FileSystemObjectType; ChangeObjectType can retag them later.
            Init();
            this.MigrationCollection = new MigrationAccountsCollection();
       }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NTFSPermissionSet"/>.
        /// </summary>
        public NTFSPermissionSet(FileSystemObjectType type)
        {
            // The type is assigned before Init so every PermissionEntry created there receives it;
            // with these two lines swapped the entries would keep the default type.
            this.FileSystemObjectType = type;
            Init();
            this.MigrationCollection = new MigrationAccountsCollection();
        }

        public string Path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        public string SourceAccount
        {
            get
            {
                return m_SourceAccount;
            }
            set
            {
                m_SourceAccount = value;
            }
        }

        public string SourceAccountSid
        {
            get
            {
                return m_SourceAccountSid;
            }
            set
            {
                m_SourceAccountSid = value;
            }
        }

        public string TargetAccount
        {
            get
            {
                return m_TargetAccount;
            }
            set
            {
                m_TargetAccount = value;
            }
        }

        public string TargetAccountSid
        {
            get
            {
                return m_TargetAccountSid;
            }
            set
            {
                m_TargetAccountSid = value;
            }
        }

        public bool Recursive
        {
            get
            {
                return m_Recursive;
            }
            set
            {
                m_Recursive = value;
            }
        }

        public int PermissionMigrationType
        {
            get
            {
                return m_PermissionMigrationType;
            }
            set
            {
                m_PermissionMigrationType = value;
            }
        }

        public int OperationType
        {
            get
            {
                return m_OperationType;
            }
            set
            {
                m_OperationType = value;
            }
        }

        public bool Allow
        {
            get
            {
                return m_Allow;
            }
            set
            {
                m_Allow = value;
            }
        }

        public bool Deny
        {
            get
            {
                return m_Deny;
            }
            set
            {
                m_Deny = value;
            }
        }

        public MigrationAccountsCollection MigrationCollection
        {
            get
            {
                return m_migration;
            }
            set
            {
                m_migration = value;
            }
        }

        public bool IsAbort
        {
            get
            {
                return m_IsAbort;
            }
            set
            {
                m_IsAbort = value;
            }
        }

        #endregion


        /// <summary>
        /// Gets a value indicating the string that represents necessary permissions to access
        /// the file or folder.
        /// </summary>
        public string NewACL
        {
            // Builds a summary such as "Allow=FR, Deny=W": each entry adds one letter to Allow, to
            // Deny or to both according to its own flags.
            get
            {
                string allow = "";
                string deny = "";
                
                // Sorting by this list makes the letters come out as F, M, X, L, R, W whatever the
                // dictionary's enumeration order; a type missing from the list gets index -1 and
                // sorts first. Example: a folder with ReadAndExecute, List and Read allowed and
                // Write denied gives "Allow=XLR, Deny=W".
                var order = new List<PermissionEntryType> {  PermissionEntryType.FullControl,  PermissionEntryType.Modify,  PermissionEntryType.ReadAndExecute,  PermissionEntryType.List,  PermissionEntryType.Read,  PermissionEntryType.Write };

                foreach (PermissionEntry permission in Permissions.OrderBy(c => order.IndexOf(c.PermissionEntryType)))
                {
                    string value = "";
                    switch (permission.PermissionEntryType)
                    {
                        case PermissionEntryType.List:
                            value = "L";
                            break;
                        case PermissionEntryType.Read:
                            value = "R";
                            break;
                        case PermissionEntryType.Write:
                            value = "W";
                            break;
                        case PermissionEntryType.ReadAndExecute:
                            value = "X";
                            break;
                        case PermissionEntryType.Modify:
                            value = "M";
                            break;
                        case PermissionEntryType.FullControl:
                            value = "F";
                            break;
                        default:
                            value = "";
                            break;
                    }

                    // Files have no List right, so its letter is dropped for them even if the
                    // entry carries flags; the same entries on a file give "Allow=XR, Deny=W".
                    if (this.FileSystemObjectType == FileSystemObjectType.File
                        && value == "L")
                    {
                        continue;
                    }

                    // The two checks are independent, so an entry flagged both ways adds its
                    // letter to both strings.
                    if (permission.Allow)
                        allow += value;
                    if (permission.Deny)
                        deny += value;
                }

                return string.Format("Allow={0}, Deny={1}", allow, deny);
            }
        }

        #region Download
        /// <summary>
        /// Replaces the dictionary with fresh entries for all six rights, each tagged with the
        /// current FileSystemObjectType; earlier entries and their flags are discarded.
        /// </summary>
        private void Init()
        {
            m_PermissionInfo = new Dictionary<PermissionEntryType, PermissionEntry>();

            InitPermission(PermissionEntryType.FullControl);
            InitPermission(PermissionEntryType.Modify);
            InitPermission(PermissionEntryType.Read);
            InitPermission(PermissionEntryType.ReadAndExecute);
            InitPermission(PermissionEntryType.Write);
            InitPermission(PermissionEntryType.List);
        }

        private void InitPermission(PermissionEntryType pt)
        {
            m_PermissionInfo[pt] = new PermissionEntry(this.FileSystemObjectType, pt);
        }

        /// <summary>
        /// Gives ChangePermission the opposite access type whose flags must be cleared;
        /// AccessControlType has only Allow and Deny, so the throw is reached only with an
        /// out-of-range cast value.
        /// </summary>
        private AccessControlType inverse_AccessType(AccessControlType at)
        {
            switch (at)
            {
                case AccessControlType.Allow:  return AccessControlType.Deny;
                case AccessControlType.Deny: return AccessControlType.Allow;
            }

            throw new ArgumentException("Invalid access type");
        }

        /// <summary>
        /// Sets or clears one flag on one right, then adjusts related rights: setting a flag clears
        /// the opposite access type on the broader rights containing it, and clearing a flag clears
        /// the same access type on those broader rights. Setting a broader right also sets the
        /// narrower rights it includes.
        /// </summary>
        public void ChangePermission(PermissionEntryType permission, AccessControlType access, bool value)
        {
            // List exists only for folders, so toggling it on a file is rejected before anything
            // changes.
            if (permission == PermissionEntryType.List && this.FileSystemObjectType == FileSystemObjectType.File)
                throw new ArgumentException("Permission type List is valid only for folders");

            //selected permission enabled
            m_PermissionInfo[permission].SetAccessControl(access, value);

            //select enables all levels
            AccessControlType enableAccess = value ? inverse_AccessType(access) : access;
            // enableAccess is the opposite type when a flag is set and the same type when it is
            // cleared. Example: (Read, Allow, true) gives Deny, so Deny is cleared on FullControl,
            // Modify, ReadAndExecute and List; (Read, Allow, false) gives Allow, so Allow is
            // cleared on FullControl, Modify and ReadAndExecute while List keeps its Allow.
            switch (permission)
            {
                // List and Read are handled as siblings: each clears the other's opposite flag
                // only when a flag is being set, and leaves it alone when one is cleared.
                case PermissionEntryType.List:
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.Modify].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.ReadAndExecute].SetAccessControl(enableAccess, false);

                    if (value)
                        m_PermissionInfo[PermissionEntryType.Read].SetAccessControl(enableAccess, false);
                    break;
                case PermissionEntryType.Read:
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.Modify].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.ReadAndExecute].SetAccessControl(enableAccess, false);

                    if (value)
                        m_PermissionInfo[PermissionEntryType.List].SetAccessControl(enableAccess, false);
                    break;
                // Only Modify and FullControl contain Write, so just those two are adjusted; the
                // read-side rights are untouched.
                case PermissionEntryType.Write:
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.Modify].SetAccessControl(enableAccess, false);
                    break;
                // Setting ReadAndExecute also sets the same access on Read and List, which it
                // includes; clearing it leaves them as they are. Example: (ReadAndExecute, Deny,
                // true) sets Deny on Read and List and clears Allow on FullControl and Modify.
                case PermissionEntryType.ReadAndExecute:
                    if (value)
                    {
                        m_PermissionInfo[PermissionEntryType.Read].SetAccessControl(access, value);
                        m_PermissionInfo[PermissionEntryType.List].SetAccessControl(access, value);
                    }
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(enableAccess, false);
                    m_PermissionInfo[PermissionEntryType.Modify].SetAccessControl(enableAccess, false);
                    break;
                // Setting Modify sets the same access on every enum value other than Modify and
                // FullControl, each of which must be a dictionary key. FullControl is then cleared
                // for both Allow and Deny whatever the value, so after any Modify change
                // FullControl carries no flags.
                case PermissionEntryType.Modify:
                    if (value)
                    {
                        foreach (PermissionEntryType pet in Enum.GetValues(typeof(PermissionEntryType)))
                        {
                            if (pet != PermissionEntryType.Modify && pet != PermissionEntryType.FullControl)
                            {
                                m_PermissionInfo[pet].SetAccessControl(access, value);
                            }
                        }
                    }
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(AccessControlType.Allow, false);
                    m_PermissionInfo[PermissionEntryType.FullControl].SetAccessControl(AccessControlType.Deny, false);
                    break;
                // Setting FullControl sets the same access on all entries, FullControl included,
                // without clearing the opposite type anywhere; clearing it changes only
                // FullControl itself.
                case PermissionEntryType.FullControl:
                    if (value)
                    {
                        foreach (PermissionEntry pe in Permissions)
                            pe.SetAccessControl(access, value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Retags the set and every existing entry with the new type while keeping their flags,
        /// returning early when the type is unchanged; the FileSystemObjectType setter alone
        /// changes only this object, not its entries.
        /// </summary>
        public void ChangeObjectType(FileSystemObjectType type)
        {
            if (type == this.FileSystemObjectType)
                return;

            this.FileSystemObjectType = type;

            foreach (PermissionEntry pe in Permissions)
                pe.FileSystemObjectType = type;
        }

        public FileSystemObjectType FileSystemObjectType
        {
            get
            {
                return m_FileSystemObjectType;
            }
            set
            {
                m_FileSystemObjectType = value;
            }
        }

        /// <summary>
        /// The getter builds a new list on each call, so adding or removing items in it does not
        /// change the set. The setter never replaces entries: it copies each given entry into the
        /// existing one of the same type, ignores null, and throws KeyNotFoundException for a type
        /// the dictionary lacks.
        /// </summary>
        [XmlIgnore]
        public List<PermissionEntry> Permissions
        {
            get
            {
                List<PermissionEntry> result = new List<PermissionEntry>();

                foreach (PermissionEntry pe in m_PermissionInfo.Values)
                {
                    result.Add(pe);
                }

                return result;
            }
            set
            {
                if (value != null)
                {
                    foreach (PermissionEntry entry in value)
                        m_PermissionInfo[entry.PermissionEntryType].CopyFrom(entry);
                }
            }
        }

        /// <summary>
        /// Turns the entries into rules for identity. A non-empty FullControl entry, or failing
        /// that a non-empty Modify entry, returns alone; otherwise ReadAndExecute, List, Read and
        /// Write are each added when non-empty. Example: Modify allowed plus Write denied yields
        /// only the Modify rule.
        /// </summary>
        private List<FileSystemAccessRule> GetAccessRules(string identity)
        {
            List<FileSystemAccessRule> result = new List<FileSystemAccessRule>();

            if (add_acl(PermissionEntryType.FullControl, identity, result))
                return result;
            if (add_acl(PermissionEntryType.Modify, identity, result))
                return result;

            bool isReadAndExecute_Added = add_acl(PermissionEntryType.ReadAndExecute, identity, result);
            bool isList_Added = add_acl(PermissionEntryType.List, identity, result);

            bool isRead_Added = add_acl(PermissionEntryType.Read, identity, result);

            add_acl(PermissionEntryType.Write, identity, result);

            return result;
        }

        /// <summary>
        /// Appends the entry's rule and returns true. It returns false when the entry is empty, or
        /// when the lookup or CreateAccessRule throws; that exception is swallowed, so a failing
        /// entry is simply left out of the list.
        /// </summary>
        private bool add_acl(PermissionEntryType type, string identity, List<FileSystemAccessRule> arr)
        {
            try
            {
                PermissionEntry pe = m_PermissionInfo[type];
                if (pe.IsEmpty())
                    return false;

                arr.Add(pe.CreateAccessRule(identity));
                return true;
            }
            //not exists
            catch (KeyNotFoundException)
            {
                return false;
            }
            //other errors
            catch (Exception)
            {
                return false;
            }
        }

        //add the permission rules to acl
        private FileSystemSecurity SetAccessRules(FileSystemSecurity acl, string identity)
        {
            // Rules are only added to the in-memory security object, and nothing reaches the disk
            // until the caller writes acl back; existing rules for the identity stay, so
            // ApplyPermissions adds to what is there.
            foreach (FileSystemAccessRule par in GetAccessRules(identity))
            {
                acl.AddAccessRule(par);
            }
            return acl;
        }

        /// <summary>
        /// Adds the set's rules for identity to one file or folder and, for a folder with
        /// recursion, to each subdirectory in turn. FileSystemObjectType, not the path, selects
        /// file or folder handling, so a directory path with type File fails the existence check.
        /// Every exception, including the explicit not-found ones, is caught at the bottom and the
        /// call returns silently.
        /// </summary>
        public void ApplyPermissions(string path, string identity, bool recoursive)
        {
            try
            {
                FileSystemSecurity acl = null;
                DirectoryInfo[] subDirInfo = null;

                if (this.FileSystemObjectType == FileSystemObjectType.File)
                {
                    FileInfo currentFile = new FileInfo(path);
                    if (!currentFile.Exists)
                        throw new Exception("Could not apply file permissions. File does not exist.");
                    else
                        acl = currentFile.GetAccessControl();
                }
                else
                {
                    DirectoryInfo currentFolder = new DirectoryInfo(path);
                    if (!currentFolder.Exists)
                        throw new Exception("Could not apply directory permissions. Directory does not exist.");
                    else
                        acl = currentFolder.GetAccessControl();

                    // Subdirectories are listed before the parent's ACL is written; only
                    // directories are visited, so files inside a folder get no rules from this
                    // call.
                    if (recoursive)
                        subDirInfo = currentFolder.GetDirectories();
                }

                acl = SetAccessRules(acl, identity);

                switch (this.FileSystemObjectType)
                {
                    case FileSystemObjectType.File:
                        // Files are written through SecureStream.SetFileAccessControl and folders
                        // through Directory.SetAccessControl; each cast matches the object read
                        // above because both follow the same FileSystemObjectType.
                        SecureStream.SetFileAccessControl(path, (FileSecurity)acl);
                        break;
                    case FileSystemObjectType.Folder:
                        Directory.SetAccessControl(path, (DirectorySecurity)acl);
                        //recourcive
                        if (recoursive)
                        {
                            // Each child call has its own try, so a failure below one subdirectory
                            // is swallowed there and the loop moves on; a failure writing the
                            // parent skips all of its children.
                            foreach (DirectoryInfo dir in subDirInfo)
                                this.ApplyPermissions(dir.FullName, identity, recoursive);
                        }
                        break;
                }


            }
            catch
            {
                return;
            }
        }
                
        //GetAccessControl().RemoveAccessRule(rule)
        private FileSystemSecurity RemoveAccessRules_Allow_Deny(FileSystemSecurity acl, string identity, bool allow, bool deny, ref string message)
        {
            // Removes the identity's explicit Allow rules, Deny rules or both. Rules are listed
            // with explicit and inherited entries, and identities are translated to the type
            // GetUserAccountType picks, so identity must be in that form, SID string or account
            // name; comparison ignores case.
            bool is_all_inherited = false;
            bool is_some_not_inherited = false;

            foreach (FileSystemAccessRule rule in acl.GetAccessRules(true, true, GetUserAccountType(identity)))
            {
                if (rule.IdentityReference.Value.ToLower() == identity.ToLower())
                {
                    // Inherited rules cannot be removed from this object's own ACL, so they are
                    // skipped and only recorded for the message.
                    if (rule.IsInherited)
                    {
                        is_all_inherited = true;
                        continue;
                    }
                    else
                        is_some_not_inherited = true;

                    // The continue after a removal keeps the same rule out of the deny branch;
                    // with allow and deny both true every explicit matching rule is removed.
                    if (allow)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow)
                        {
                            acl.RemoveAccessRule(rule);
                            continue;
                        }
                    }

                    if (deny)
                    {
                        if (rule.AccessControlType == AccessControlType.Deny)
                        {
                            acl.RemoveAccessRule(rule);
                            continue;
                        }
                    }
                }
            }

            // The message changes only when an inherited match was seen: SOME if explicit matches
            // were also found, ALL if none were; otherwise the caller's value stays. Example: one
            // inherited Allow and one explicit Deny give the SOME message.
            if (is_all_inherited)
            {
                if (is_some_not_inherited)
                    message = NTFSPermissionSet.REMOVE_PERMISSION_SOME_INHERITED_MESSAGE;
                else
                    message = NTFSPermissionSet.REMOVE_PERMISSION_ALL_INHERITED_MESSAGE;
                    
            }
            return acl;
        }

        /// <summary>
        /// Same read, edit, write and recurse pattern as ApplyPermissions, with all failures
        /// swallowed, but removing explicit rules by access type. removeFailedMsg is shared by
        /// reference through the whole recursion, so a subdirectory that meets inherited rules
        /// overwrites whatever an earlier folder set.
        /// </summary>
        public void RevokeAcl(string path, string identity, bool isAllow, bool isDeny, bool recoursive, ref string removeFailedMsg)
        {
            try
            {
                FileSystemSecurity acl = null;
                DirectoryInfo[] subDirInfo = null;

                if (this.FileSystemObjectType == FileSystemObjectType.File)
                {
                    FileInfo currentFile = new FileInfo(path);
                    if (!currentFile.Exists)
                        throw new Exception("Could not revoke file permissions. File does not exist.");
                    else
                        acl = currentFile.GetAccessControl();
                }
                else
                {
                    DirectoryInfo currentFolder = new DirectoryInfo(path);
                    if (!currentFolder.Exists)
                        throw new Exception("Could not revoke directory permissions. Directory does not exist.");
                    else
                        acl = currentFolder.GetAccessControl();

                    if (recoursive)
                        subDirInfo = currentFolder.GetDirectories();
                }

                acl = RemoveAccessRules_Allow_Deny(acl, identity, isAllow, isDeny, ref removeFailedMsg);


                switch (this.FileSystemObjectType)
                {
                    case FileSystemObjectType.File:
                        SecureStream.SetFileAccessControl(path, (FileSecurity)acl);
                        break;
                    case FileSystemObjectType.Folder:
                        Directory.SetAccessControl(path, (DirectorySecurity)acl);
                        //recourcive
                        if (recoursive)
                        {
                            foreach (DirectoryInfo dir in subDirInfo)
                                this.RevokeAcl(dir.FullName, identity, isAllow, isDeny, recoursive, ref removeFailedMsg);
                        }
                        break;
                }


            }
            catch
            {
                return;
            }
        }

        //GetAccessControl().RemoveAccessRule(rule)
        private FileSystemSecurity RemoveAllAccessRules(FileSystemSecurity acl, string identity, ref string message)
        {
            // Behaves like RemoveAccessRules_Allow_Deny with both types selected: every explicit
            // rule for the identity is removed, inherited ones are skipped and reported through
            // message by the same SOME/ALL rule.
            bool is_all_inherited = false;
            bool is_some_not_inherited = false;

            foreach (FileSystemAccessRule rule in acl.GetAccessRules(true, true, GetUserAccountType(identity)))
            {
                if (rule.IdentityReference.Value.ToLower() == identity.ToLower())
                {
                    if (rule.IsInherited)
                    {
                        is_all_inherited = true;
                        continue;
                    }
                    else
                        is_some_not_inherited = true;

                    bool removed = acl.RemoveAccessRule(rule);
                }
            }

            if (is_all_inherited)
            {
                if (is_some_not_inherited)
                    message = NTFSPermissionSet.REMOVE_PERMISSION_SOME_INHERITED_MESSAGE;
                else
                    message = NTFSPermissionSet.REMOVE_PERMISSION_ALL_INHERITED_MESSAGE;

            }
            return acl;
        }

        /// <summary>
        /// Clears the identity's explicit rules and adds the set's rules to one ACL that is written
        /// once per path, so the two steps land together; inherited rules for the identity stay in
        /// effect next to the new ones.
        /// </summary>
        public void ReplaceAcl(string path, string identity, bool recoursive, ref string removeFailedMsg)
        {
            try
            {
                FileSystemSecurity acl = null;
                DirectoryInfo[] subDirInfo = null;

                if (this.FileSystemObjectType == FileSystemObjectType.File)
                {
                    FileInfo currentFile = new FileInfo(path);
                    if (!currentFile.Exists)
                        throw new Exception("Could not revoke file permissions. File does not exist.");
                    else
                        acl = currentFile.GetAccessControl();
                }
                else
                {
                    DirectoryInfo currentFolder = new DirectoryInfo(path);
                    if (!currentFolder.Exists)
                        throw new Exception("Could not revoke directory permissions. Directory does not exist.");
                    else
                        acl = currentFolder.GetAccessControl();

                    if (recoursive)
                        subDirInfo = currentFolder.GetDirectories();
                }

                // Removal must come first; in the other order the freshly added rules would match
                // the identity and be removed as well.
                acl = RemoveAllAccessRules(acl, identity, ref removeFailedMsg);
                acl = SetAccessRules(acl, identity);                              
                
                switch (this.FileSystemObjectType)
                {
                    case FileSystemObjectType.File:
                        SecureStream.SetFileAccessControl(path, (FileSecurity)acl);
                        break;
                    case FileSystemObjectType.Folder:
                        Directory.SetAccessControl(path, (DirectorySecurity)acl);
                        //recourcive
                        if (recoursive)
                        {
                            foreach (DirectoryInfo dir in subDirInfo)
                                this.ReplaceAcl(dir.FullName, identity, recoursive, ref removeFailedMsg);
                        }
                        break;
                }


            }
            catch (Exception ex)
            {
                // Unlike ApplyPermissions and RevokeAcl, this method logs the failure through
                // sxDebug.WriteLine before returning.
                sxDebug.WriteLine("Unexpected error occurred during RevokeAcl at PermissionSet.\r\nErrorDescription:\r\n" + ex.Message);
                return;
            }
        }

        private FileSystemSecurity GetMigratedAccessRules(FileSystemSecurity acl, string sourceIdentity, string targetIdentity, MigrationType type, ref string message)
        {
            // For each rule of sourceIdentity: Add copies it to the target, Replace copies it and
            // then removes the source rule if explicit, and Remove only removes explicit source
            // rules. Copies keep rights, inheritance flags and access type but get
            // PropagationFlags.None, and a copy of an inherited source rule becomes an explicit
            // rule for the target.
            bool is_all_inherited = false;
            bool is_some_not_inherited = false;

            foreach (FileSystemAccessRule rule in acl.GetAccessRules(true, true, GetUserAccountType(sourceIdentity)))
            {
                // The target is parsed for every listed rule, matching or not and even in Remove
                // mode, so a null targetIdentity or a malformed SID string throws here and
                // MigrateAcl reports the path as failed.
                IdentityReference ntAccount = GetIdentityReferenceFromString(targetIdentity);

                if (rule.IdentityReference.Value.ToLower() == sourceIdentity.ToLower())
                {
                    switch (type)
                    {
                        case MigrationType.Add:
                            FileSystemAccessRule newRule = new FileSystemAccessRule(ntAccount, rule.FileSystemRights, rule.InheritanceFlags, PropagationFlags.None, rule.AccessControlType);
                            acl.AddAccessRule(newRule);
                            break;
                        case MigrationType.Replace:
                            newRule = new FileSystemAccessRule(ntAccount, rule.FileSystemRights, rule.InheritanceFlags, PropagationFlags.None, rule.AccessControlType);
                            acl.AddAccessRule(newRule);

                            // In Replace the copy is added before the inherited check, so
                            // inherited source rules are still copied while the source keeps them,
                            // and the message reports them as not removed.
                            if (rule.IsInherited)
                            {
                                is_all_inherited = true;
                                continue;
                            }
                            else
                                is_some_not_inherited = true;

                            acl.RemoveAccessRule(rule);
                            break;
                        case MigrationType.Remove:
                            if (rule.IsInherited)
                            {
                                is_all_inherited = true;
                                continue;
                            }
                            else
                                is_some_not_inherited = true;

                            acl.RemoveAccessRule(rule);
                            break;
                    }
                }
            }

            if (is_all_inherited)
            {
                if (is_some_not_inherited)
                    message = NTFSPermissionSet.REMOVE_PERMISSION_SOME_INHERITED_MESSAGE;
                else
                    message = NTFSPermissionSet.REMOVE_PERMISSION_ALL_INHERITED_MESSAGE;

            }
            return acl;
        }

        /// <summary>
        /// Strings starting with "S-1" become a SecurityIdentifier, whose constructor throws
        /// ArgumentException for an invalid SID; any other string becomes an NTAccount without an
        /// account lookup.
        /// </summary>
        private IdentityReference GetIdentityReferenceFromString(string sccid)
        {
            if (sccid.StartsWith("S-1"))
                return new SecurityIdentifier(sccid);
            else
                return new NTAccount(sccid);
        }

        /// <summary>
        /// Applies GetMigratedAccessRules to one file or folder and, when recursive, to each
        /// subdirectory; unlike the other operations it reports failures through
        /// MigrateErrorOccurred and stops when IsAbort is set.
        /// </summary>
        public void MigrateAcl(string path, string sourceIdentity, string targetIdentity, bool recoursive, MigrationType type, ref string removeFailedMsg)
        {
            try
            {
                FileSystemSecurity acl = null;
                DirectoryInfo[] subDirInfo = null;

                if (this.FileSystemObjectType == FileSystemObjectType.File)
                {
                    FileInfo currentFile = new FileInfo(path);
                    if (!currentFile.Exists)
                        throw new Exception("Could not revoke file permissions. File does not exist.");
                    else
                        acl = currentFile.GetAccessControl();
                }
                else
                {
                    DirectoryInfo currentFolder = new DirectoryInfo(path);
                    if (!currentFolder.Exists)
                        throw new Exception("Could not revoke directory permissions. Directory does not exist.");
                    else
                        acl = currentFolder.GetAccessControl();

                    if (recoursive)
                        subDirInfo = currentFolder.GetDirectories();
                }
                // Checked after the ACL is read but before anything changes, so an aborted path is
                // left untouched.
                if (IsAbort)
                    throw new MigrateAborteException();

                acl = GetMigratedAccessRules(acl, sourceIdentity, targetIdentity, type, ref removeFailedMsg);

                switch (this.FileSystemObjectType)
                {
                    case FileSystemObjectType.File:
                        SecureStream.SetFileAccessControl(path, (FileSecurity)acl);
                        break;
                    case FileSystemObjectType.Folder:
                        Directory.SetAccessControl(path, (DirectorySecurity)acl);
                        //recourcive
                        if (recoursive)
                        {
                            foreach (DirectoryInfo dir in subDirInfo)
                            {
                                // Checked before each child too, so an abort set through Abort
                                // while a folder is processed stops before the next subdirectory
                                // starts.
                                if (IsAbort)
                                    throw new MigrateAborteException();

                                this.MigrateAcl(dir.FullName, sourceIdentity, targetIdentity, recoursive, type, ref removeFailedMsg);
                            }
                        }
                        break;
                }
            }
            catch (MigrateAborteException)
            {
                // The abort exception is reported and rethrown at every level, so it reaches the
                // top caller and the event fires once per active call; it carries the set's Path,
                // not the current one. Example: with three nested calls active, the event is
                // raised three times.
                this.OnMigrateErrorOccurred(new MigrateErrorOccurredEventArgs("Migration Aborted", this.Path));
                throw;
            }
            catch(Exception)
            {
                // Any other failure is reported with source, target and current path and then
                // swallowed, so the parent continues with its next subdirectory.
                this.OnMigrateErrorOccurred(new MigrateErrorOccurredEventArgs(string.Format("Error occurred during Migrate Acl.\r\nSource account: {0}.\r\nTarget Account: {1}.\r\nPath: {2}", sourceIdentity, targetIdentity, path), path));
                return;
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returning null is the usual choice for IXmlSerializable; the element layout is fixed by
        /// ReadXml and WriteXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the layout WriteXml produces in the same order, and also consumes the enclosing
        /// NTFSPermissionSet element that WriteXml leaves to its caller. ReadStartElement throws
        /// XmlException when the next element has another name, so fields cannot be reordered or
        /// omitted.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keyDeserializer = new XmlSerializer(typeof(PermissionEntryType));
            XmlSerializer valueDeserializer = new XmlSerializer(typeof(PermissionEntry));
            XmlSerializer typeDeserializer = new XmlSerializer(typeof(FileSystemObjectType));
            XmlSerializer migrationDeserializer = new XmlSerializer(typeof(MigrationAccounts));
            XmlSerializer stringDeserializer = new XmlSerializer(typeof(string));
            XmlSerializer intDeserializer = new XmlSerializer(typeof(int));
            XmlSerializer boolDeserializer = new XmlSerializer(typeof(bool));


            reader.ReadStartElement("NTFSPermissionSet");

            //Read FileSystemType
            reader.ReadStartElement("FileSystemType");
            // Only the set's own type changes here; entries keep their current type unless
            // replaced by deserialized entries below.
            this.FileSystemObjectType = (FileSystemObjectType)typeDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Path
            reader.ReadStartElement("Path");
            this.Path = (string)stringDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Source Account
            reader.ReadStartElement("SourceAccount");
            this.SourceAccount = (string)stringDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Source Account Sid
            reader.ReadStartElement("SourceAccountSid");
            this.SourceAccountSid = (string)stringDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Target Account
            reader.ReadStartElement("TargetAccount");
            this.TargetAccount = (string)stringDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Target Account Sid
            reader.ReadStartElement("TargetAccountSid");
            this.TargetAccountSid = (string)stringDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Recursive
            reader.ReadStartElement("Recursive");
            this.Recursive = (bool)boolDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Allow
            reader.ReadStartElement("Allow");
            this.Allow = (bool)boolDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Deny
            reader.ReadStartElement("Deny");
            this.Deny = (bool)boolDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Permission Migration Type
            reader.ReadStartElement("PermissionMigrationType");
            this.PermissionMigrationType = (int)intDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Operation Type
            reader.ReadStartElement("OperationType");
            this.OperationType = (int)intDeserializer.Deserialize(reader);
            reader.ReadEndElement();

            //Read Accounts
            while (reader.Name == "AccountsEntry" && reader.NodeType != XmlNodeType.EndElement)
            {
                // Zero or more AccountsEntry elements, each wrapping one MigrationAccounts, are
                // appended to the existing MigrationCollection; the loop ends at the first element
                // with another name.
                reader.ReadStartElement("AccountsEntry");
                reader.ReadStartElement("MigrationAccounts");
                MigrationAccounts migration = (MigrationAccounts)migrationDeserializer.Deserialize(reader);
                reader.ReadEndElement();
                this.MigrationCollection.Add(migration);
                reader.ReadEndElement();
                reader.MoveToContent();                
            }

            //Read Permissions
            while (reader.NodeType != XmlNodeType.EndElement) { 
                // Every remaining child before the closing tag must be an Entry. Each replaces the
                // dictionary's object for its key outright instead of copying into it as the
                // Permissions setter does; rights absent from the XML keep the entries Init
                // created.
                reader.ReadStartElement("Entry");
                    reader.ReadStartElement("PermissionEntryType");
                    PermissionEntryType key = (PermissionEntryType)keyDeserializer.Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadStartElement("PermissionEntry");
                    PermissionEntry value = (PermissionEntry)valueDeserializer.Deserialize(reader);
                    reader.ReadEndElement();

                        if (m_PermissionInfo.ContainsKey(key))
                            m_PermissionInfo[key] = value;
                        else
                            m_PermissionInfo.Add(key, value);
                reader.ReadEndElement();
                reader.MoveToContent();                
            }
            // Closes the NTFSPermissionSet element opened at the start.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the scalar fields, then each migration account, then each permission entry, as
        /// children of an element opened by the caller; each value sits in its own named element
        /// and is serialized by a type-specific XmlSerializer, which is the nesting ReadXml
        /// unwraps.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(PermissionEntryType));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(PermissionEntry));
            XmlSerializer typeSerializer = new XmlSerializer(typeof(FileSystemObjectType));
            XmlSerializer migrationSerializer = new XmlSerializer(typeof(MigrationAccounts));
            XmlSerializer stringSerializer = new XmlSerializer(typeof(string));
            XmlSerializer intSerializer = new XmlSerializer(typeof(int));
            XmlSerializer boolSerializer = new XmlSerializer(typeof(bool));


            //Write FileSystemType
            writer.WriteStartElement("FileSystemType");
            typeSerializer.Serialize(writer, this.FileSystemObjectType);
            writer.WriteEndElement();

            //Write Path
            writer.WriteStartElement("Path");
            stringSerializer.Serialize(writer, this.Path);
            writer.WriteEndElement();

            //Write Source Account
            writer.WriteStartElement("SourceAccount");
            stringSerializer.Serialize(writer, this.SourceAccount);
            writer.WriteEndElement();
            
            //Write Source Account Sid
            writer.WriteStartElement("SourceAccountSid");
            stringSerializer.Serialize(writer, this.SourceAccountSid);
            writer.WriteEndElement();

            //Write Target Account
            writer.WriteStartElement("TargetAccount");
            stringSerializer.Serialize(writer, this.TargetAccount);
            writer.WriteEndElement();

            //Write Target Account Sid
            writer.WriteStartElement("TargetAccountSid");
            stringSerializer.Serialize(writer, this.TargetAccountSid);
            writer.WriteEndElement();

            //Write Recursive
            writer.WriteStartElement("Recursive");
            boolSerializer.Serialize(writer, this.Recursive);
            writer.WriteEndElement();
                        
            //Write Allow
            writer.WriteStartElement("Allow");
            boolSerializer.Serialize(writer, this.Allow);
            writer.WriteEndElement();

            //Write Deny
            writer.WriteStartElement("Deny");
            boolSerializer.Serialize(writer, this.Deny);
            writer.WriteEndElement();

            //Write PermissionMigrationType
            writer.WriteStartElement("PermissionMigrationType");
            intSerializer.Serialize(writer, this.PermissionMigrationType);
            writer.WriteEndElement();

            //Write Operation Type
            writer.WriteStartElement("OperationType");
            intSerializer.Serialize(writer, this.OperationType);
            writer.WriteEndElement();

            //Write Accounts
            foreach (MigrationAccounts migrAccount in this.MigrationCollection)
            {                    
                    writer.WriteStartElement("AccountsEntry");
                    writer.WriteStartElement("MigrationAccounts");
                    migrationSerializer.Serialize(writer, (MigrationAccounts)migrAccount);
                    writer.WriteEndElement();                        
                writer.WriteEndElement();
            }
            
            //Write Permissions
            foreach (PermissionEntryType key in this.m_PermissionInfo.Keys)
            {
                    // Entries come out in dictionary enumeration order; ReadXml matches them by
                    // key, so that order does not matter when reading back.
                    writer.WriteStartElement("Entry");
                        writer.WriteStartElement("PermissionEntryType");
                        keySerializer.Serialize(writer, key);
                        writer.WriteEndElement();
                        
                        writer.WriteStartElement("PermissionEntry");
                        PermissionEntry value = this.m_PermissionInfo[key];
                        valueSerializer.Serialize(writer, (PermissionEntry)value);
                        writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Chooses the identity type used when listing rules: strings starting with "S-" are
        /// matched as SID strings, anything else as account names.
        /// </summary>
        public static Type GetUserAccountType(string account)
        {
            Type accountType = typeof(NTAccount);
            if (account.StartsWith("S-"))
                accountType = typeof(SecurityIdentifier);
            return accountType;
        }

        /// <summary>
        /// Raises MigrateProgress only when a handler is attached; the null check avoids invoking
        /// an empty event.
        /// </summary>
        public void OnMigrateProgress(MigrateProgressEventArgs e)
        {
            if (MigrateProgress != null)
                MigrateProgress(this, e);
        }

        public void OnMigrateErrorOccurred(MigrateErrorOccurredEventArgs e)
        {
            if (MigrateErrorOccurred != null)
                MigrateErrorOccurred(this, e);
        }

        /// <summary>
        /// Only sets the flag; MigrateAcl notices it at its next check, so a write already under
        /// way finishes first.
        /// </summary>
        public void Abort()
        {
            this.IsAbort = true;
        }

        /// <summary>
        /// Ends the migration.
        /// </summary>
        public void EndMigration()
        {
            // MigrateAcl never calls this, so the caller decides when migration has ended; the
            // event carries the set's Path.
            if (MigrateEnded != null)
                MigrateEnded(this, new MigrateProgressEventArgs(Path));
        }
    }
}
