/*
 * Event data that hands the keys of changed permission entries to the handlers of a security
 * policy update.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityPoliciesUpdatedEventArgs : EventArgs
    {
        private readonly IEnumerable<PermissionEntryKey> _updatedPermissionEntries;

        public SecurityPoliciesUpdatedEventArgs(IEnumerable<PermissionEntryKey> updatedPermissionEntries)
        {
            // Stores the reference as given, so a lazy sequence is evaluated again each time a
            // handler enumerates it.
            _updatedPermissionEntries = updatedPermissionEntries;
        }

        public IEnumerable<PermissionEntryKey> UpdatedPermissionEntries => _updatedPermissionEntries;
    }
}
