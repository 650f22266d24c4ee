/*
 * Audit value translator that turns a folder id into its folder path, looked up in the folder tree
 * of PublicConfiguration.
 */
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class FolderPathTranslator : AuditValTranslatorWithConfig, IFolderPathTranslator
    {
        public FolderPathTranslator(IPublicConfiguration publicConfiguration) 
            : base(publicConfiguration)
        {
        }

        public override object GetVal(object val)
        {
            // Null stays null and an empty id becomes an empty string; when the tree gives no
            // path, the id's text is returned unchanged.
            if (val == null) return null;
            string idLower = val.ToString();
            if (string.IsNullOrEmpty(idLower)) return string.Empty;
            string folderPath = PublicConfiguration.FolderTree.GetFolderPath(idLower);
            return !string.IsNullOrEmpty(folderPath) ? folderPath : val.ToString();
        }
    }
}
