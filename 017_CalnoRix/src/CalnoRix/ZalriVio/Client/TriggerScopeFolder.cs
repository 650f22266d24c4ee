/*
 * Represents one folder in a trigger's scope, keyed by FolderGuid, with a parent folder guid and
 * relative path for volatile folders. Each of the three properties is marked for triggers export
 * and given an audit name. Both guid properties pass their audit values through the folder path
 * translator.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class TriggerScopeFolder : IKeyedItem
    {
        public TriggerScopeFolder()
        {
        }

        /// <summary>
        /// Folder Guid
        /// </summary>
        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(IFolderPathTranslator), AuditName = "Folder")]
        public string FolderGuid { get; set; }

        /// <summary>
        /// Folder Guid for Volatile Folder Parent
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(IFolderPathTranslator), AuditName = "Parent for Volatile Folder")]
        [IncludeIntoTriggersExport]
        public string ParentGuidForVolatileFolder { get; set; }


        /// <summary>
        /// Relative Path of Volatile Folder
        /// </summary>
        [ConfigAttribute( AuditName = "Relative Path for Volatile Folder")]
        [IncludeIntoTriggersExport]
        public string RelativePathForVolatileFolder { get; set; }

        #region IKeyItem Members

        /// <summary>
        /// The key is FolderGuid alone, so the volatile parent guid and relative path never affect
        /// it. An unset FolderGuid gives a null key.
        /// </summary>
        public string GetKey()
        {
            return FolderGuid;
        }

        #endregion
    }
}
