using System.Collections.Generic;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.Common.Enums;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // Editing a permission entry's role states: only real changes count, and None takes the role out.
    public class PermissionEntryDataTests
    {
        private static PermissionEntryData Entry() => new PermissionEntryData("Connect", "folder1", "Connect", null,
            PermissionEntryType.Permission, false, false, new Dictionary<string, PermissionRoleState> { ["helpdesk"] = PermissionRoleState.Deny });

        [Fact]
        public void AllowingARoleChangesTheEntryAndItsModelOnce()
        {
            var entry = Entry();

            Assert.True(entry.SetRoleState("helpdesk", PermissionRoleState.Allow));
            Assert.False(entry.SetRoleState("helpdesk", PermissionRoleState.Allow));
            Assert.Equal(PermissionRoleState.Allow, entry.ToModel().PermissionRoleStates["helpdesk"]);
        }

        [Fact]
        public void SettingNoneRemovesTheRole()
        {
            var entry = Entry();

            Assert.True(entry.SetRoleState("helpdesk", PermissionRoleState.None));
            Assert.False(entry.TryGetStateForRole("helpdesk", out var state));
            Assert.Equal(PermissionRoleState.None, state);
            Assert.False(entry.SetRoleState("helpdesk", PermissionRoleState.None));
        }
    }
}
