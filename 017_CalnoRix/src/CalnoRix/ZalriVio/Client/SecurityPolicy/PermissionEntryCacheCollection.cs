/*
 * Gives a named type to a string-keyed dictionary of PermissionEntryCache objects, built on the
 * synchronized dictionary base and adding no members of its own.
 */
using ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.StructuredScripts;
using CalnoRix.ZalriVio.EntitlementPrecheck;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class PermissionEntryCacheCollection : CalnoRix.Collections.SynchronizedDictionary<string, PermissionEntryCache>
    {
    }
}
