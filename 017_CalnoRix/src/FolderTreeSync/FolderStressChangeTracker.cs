/*
 * Collects, per folder tree record, which cached stress data needs refreshing: either everything,
 * or specific fields listed by table name and, where the table maps to an entity type, by entity
 * type. Callers record changes through MarkRefreshAll and AddSpecificField and read the
 * accumulated map through AffectedRecords. IsEmpty tells whether anything was recorded.
 */
using System.Collections.Generic;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace FolderTreeSync
{
    internal class FolderStressChangeTracker
    {
        /// <summary>
        /// An entry is created the first time a folder is mentioned and is never removed by this
        /// class.
        /// </summary>
        private readonly Dictionary<paTreeContainerEntityRecord, FolderStressCacheChanges> _affectedRecords;

        public FolderStressChangeTracker()
        {
            _affectedRecords = new Dictionary<paTreeContainerEntityRecord, FolderStressCacheChanges>();
        }

        public Dictionary<paTreeContainerEntityRecord, FolderStressCacheChanges> AffectedRecords
        {
            get { return _affectedRecords; }
        }

        public bool IsEmpty
        {
            get { return AffectedRecords.Count == 0; }
        }

        /// <summary>
        /// Sets RefreshAll without clearing any field lists recorded earlier for the same folder.
        /// </summary>
        public void MarkRefreshAll(paTreeContainerEntityRecord folderRecord)
        {
            FolderStressCacheChanges changes;

            if (!AffectedRecords.TryGetValue(folderRecord, out changes))
            {
                changes = new FolderStressCacheChanges();
                AffectedRecords[folderRecord] = changes;
            }
            changes.RefreshAll = true;
        }

        /// <summary>
        /// Once a folder is marked RefreshAll, further fields are ignored, although an entry is
        /// still created for a folder seen for the first time. Field names are appended without a
        /// duplicate check, so a field added twice appears twice in each list.
        /// </summary>
        public void AddSpecificField(paTreeContainerEntityRecord folderRecord, string tableName, string fieldName, string fieldValue)
        {
            FolderStressCacheChanges changes;

            if (!AffectedRecords.TryGetValue(folderRecord, out changes))
            {
                changes = new FolderStressCacheChanges();
                AffectedRecords[folderRecord] = changes;
            }

            if (changes.RefreshAll)
            {
                return;
            }
            
            List<string> columns;
            if (!changes.SpecificFieldsByTables.TryGetValue(tableName, out columns))
            {
                columns = new List<string>();
                changes.SpecificFieldsByTables[tableName] = columns;
            }
            columns.Add(fieldName);

            var eEntityType = CalnoRix.ZalriVio.Schema.ZalriVioSchema.TableNameToEntityType(tableName);
            // Zero means the table has no entity type mapping. In that case the field is kept only
            // under its table name.
            if (eEntityType == 0)
            {
                return;
            }
            if (!changes.SpecificColumns.TryGetValue(eEntityType, out columns))
            {
                columns = new List<string>();
                changes.SpecificColumns[eEntityType] = columns;
            }
            columns.Add(fieldName);
        }
    }
}
