/*
 * Represents one folder assigned to a trigger: its id, whether subfolders are included, and a
 * volatile flag. Each property is marked for triggers export, and the flag is also set with
 * IsShouldAudit = false. The item's key is the folder id.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class TriggerFolderAssignment : IKeyedItem
    {
        public TriggerFolderAssignment()
        {
        }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(IFolderPathTranslator), AuditName = "Folder")]
        public string FolderId { get; set; }
        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(IIncludeSubfoldersAuditTranslator))]
        public bool IncludeSubfolders { get; set; }
        [IncludeIntoTriggersExport]
        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsVolatileFolder { get; set; }
        #region IKeyItem Members

        /// <summary>
        /// Returns FolderId unchanged, so assignments with the same folder id share a key, and an
        /// unset FolderId yields a null key.
        /// </summary>
        public string GetKey()
        {
            return FolderId;
        }

        #endregion
    }
}
