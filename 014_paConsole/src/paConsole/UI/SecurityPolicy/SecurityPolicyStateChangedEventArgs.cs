/*
 * Carries one permission role state transition, the old and new PermissionRoleState, to
 * subscribers of the picker and cell change events. It also carries the identifiers of the cell
 * and entry the change concerns and whether a user selection caused it. The picker raises it with
 * null identifiers; the cell fills them from its own CellId and EntryId when it raises it again.
 */
namespace paConsole.UI.SecurityPolicy
{
    using ZalriVio.Common.Enums;
    using System;

    public class SecurityPolicyStateChangedEventArgs : EventArgs
    {
        public SecurityPolicyStateChangedEventArgs(PermissionRoleState oldState,
                                                   PermissionRoleState newState,
                                                   string cellId,
                                                   string entryId,
                                                   bool isUserSource)
        {
            this.OldState = oldState;
            this.NewState = newState;
            this.CellId = cellId;
            this.EntryId = entryId;
            this.IsUserSource = isUserSource;
        }

        public PermissionRoleState OldState { get; set; }

        public PermissionRoleState NewState { get; set; }

        string cellId;
        public string CellId
        {
            get => this.cellId;
            set => this.cellId = value;
        }

        private string entryId;
        public string EntryId
        {
            get => this.entryId;
            set => this.entryId = value;
        }

        private bool isUserSource;
        public bool IsUserSource
        {
            get => this.isUserSource;
            set => this.isUserSource = value;
        }
    }
}
