/*
 * Holds one object's identifier with its old and new extension identifiers, all set once by the
 * constructor and then read-only.
 */
namespace CalnoRix.ZalriVio.Client.Records.Folders
{
    public class ExtensionGuidChangeEventArgs
    {
        /// <summary>
        /// Stores the three strings as given, with no null or format checks.
        /// </summary>
        public ExtensionGuidChangeEventArgs(string objectGuid, string oldExtensionGuid, string newExtensionGuid)
        {
            ObjectGuid = objectGuid;
            OldExtensionGuid = oldExtensionGuid;
            NewExtensionGuid = newExtensionGuid;
        }
    
        public string ObjectGuid { get; }

        public string OldExtensionGuid { get; }

        public string NewExtensionGuid { get; }
    }
}
