/*
 * Keeps counter paint styles per entity table, keyed by the table name that
 * ZalriVioSchema.EntityTypeToAssociatedTableName gives for an entity type. Each named style
 * property reads through GetTableStyle for one entity type. SetTableStyle stores a collection
 * under that same key and creates the dictionary on first use.
 */
using CalnoRix.ZalriVio.Schema;
using System.Security.Permissions;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client
{
    public class CustomCounterPaintSettings
    {
        public CustomCounterPaintSettings()
        {
            
        }

        /// <summary>
        /// Can be null until SetTableStyle runs or a caller assigns it; GetTableStyle treats null
        /// the same as having no stored styles.
        /// </summary>
        public SynchronizedDictionary<string, CounterPaintStyleCollection> TablesPaintStyles { get; set; }

        public CounterPaintStyleCollection ComputersStyle
        {
            get
            {
                return GetTableStyle(eEntityType.Machine);
            }
        }
        
        public CounterPaintStyleCollection SessionsStyle
        {
            get
            {
                return GetTableStyle(eEntityType.Session);
            }
        }
        
        public CounterPaintStyleCollection ProcessesStyle
        {
            get
            {
                return GetTableStyle(eEntityType.Process);
            }
        }

        public CounterPaintStyleCollection AccountsStyle
        {
            get
            {
                return GetTableStyle(eEntityType.Account);
            }
        }

        public CounterPaintStyleCollection ExecutablesStyle
        {
            get
            {
                return GetTableStyle(eEntityType.ProcessGroup);
            }
        }

        public CounterPaintStyleCollection FoldersStyle
        {
            get
            {
                return GetTableStyle(eEntityType.Folder);
            }
        }

        /// <summary>
        /// Replaces any collection already stored for the table, so the last call for an entity
        /// type wins.
        /// </summary>
        public void SetTableStyle(eEntityType entityType, CounterPaintStyleCollection tableStyle)
        {
            if (TablesPaintStyles == null)
            {
                TablesPaintStyles = new SynchronizedDictionary<string, CounterPaintStyleCollection>();
            }
            
            var tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(entityType);
            TablesPaintStyles[tableName] = tableStyle;
        }

        /// <summary>
        /// When there is no dictionary or the table has no entry, returns a new empty collection
        /// without storing it, so changes made to that result are lost unless it is passed to
        /// SetTableStyle.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterPaintStyleCollection GetTableStyle(eEntityType eEntityType)
        {
            var tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(eEntityType);
            CounterPaintStyleCollection tableStyle = null;
            
            if (TablesPaintStyles == null || !TablesPaintStyles.TryGetValue(tableName, out tableStyle))
            {
                tableStyle = new CounterPaintStyleCollection();
            }

            return tableStyle;
        }
    }

    

}
