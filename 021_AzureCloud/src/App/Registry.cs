/*
 * Registry location and value names for the AVD data collection settings. Inside namespace App, an
 * unqualified Registry resolves to this class rather than Microsoft.Win32.Registry, because
 * members of the enclosing namespace take precedence over types brought in by using directives.
 */
namespace App
{
    internal static class Registry
    {
        public static class CollectionKeys
        {
            /// <summary>
            /// This path is relative to a hive. CollectionRegistryPath is the same path prefixed
            /// with HKEY_LOCAL_MACHINE, so the two must change together.
            /// </summary>
            public const string CollectionPath = @"Software\CalnoRix\ZalriVio\Agent\AVD Data Collection";
            public const string CollectionRegistryPath = @"HKEY_LOCAL_MACHINE\Software\CalnoRix\ZalriVio\Agent\AVD Data Collection";
            public static class CollectionValueNames
            {
                public const string DataCollectionInterval2 = "DataCollectionInterval(sec)";
                public const string DisableAvdCollection = "DisableAVDCollection";
                public const string DisableAvdWorkspacesCollection = "DisableAVDWorkspacesCollection";
                public const string DisableAvdApplicationGroupsCollection = "DisableAVDApplicationGroupsCollection";
                public const string DisableAvdRemoteAppsCollection = "DisableAVDRemoteAppsCollection";
                public const string DisableAvdHostPoolsCollection = "DisableAVDHostPoolsCollection";
                public const string DisableAvdSessionHostsCollection = "DisableAVDSessionHostsCollection";
                public const string DisableAvdUserSessionsCollection = "DisableAVDUSerSessionsCollection";
            }
        }
    }
}
