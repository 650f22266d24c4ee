using System;
using System.Security.AccessControl;
using CalnoRix.NTFSPermissions;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The permission set behind the file master's permission dialogs: a level turned on brings
    // the levels it includes and clears the opposite access on the levels above.
    public class NTFSPermissionSetTests
    {
        [Fact]
        public void LevelsFollowEachOtherInTheShortAclText()
        {
            var folder = new NTFSPermissionSet(FileSystemObjectType.Folder);
            folder.ChangePermission(PermissionEntryType.ReadAndExecute, AccessControlType.Allow, true);
            Assert.Equal("Allow=XLR, Deny=", folder.NewACL);

            folder.ChangePermission(PermissionEntryType.FullControl, AccessControlType.Allow, true);
            folder.ChangePermission(PermissionEntryType.Write, AccessControlType.Deny, true);
            Assert.Equal("Allow=XLRW, Deny=W", folder.NewACL);

            var file = new NTFSPermissionSet(FileSystemObjectType.File);
            Assert.Throws<ArgumentException>(() => file.ChangePermission(PermissionEntryType.List, AccessControlType.Allow, true));
        }
    }
}
