/*
 * Shows a folder guid in the audit trail as its path from the folder tree, falling back to the
 * guid text when no path is found.
 */
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts folder guid values to folder paths for the audit trail
    /// </summary>
    public class FolderPathTranslator : CalnoRix.ZalriVio.Client.Auditing.AuditValTranslatorWithConfig
    {
        public FolderPathTranslator(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {

        }

        public override object GetVal(object val)
        {
            // Null stays null, while an empty string maps to an empty string.
            if (val == null) return null;

            var strVal = val.ToString();

            if (string.IsNullOrEmpty(strVal))
                return string.Empty;

            var path = PublicConfiguration.FolderTree.GetFolderPath(strVal);
            if (!string.IsNullOrEmpty(path))
                return path;

            return val.ToString();
        }
    }
}
