/*
 * Holds one records index per indexed table field, keyed by table name and then field name, filled
 * from the schema and guarded by a private lock. BuildFromSchema must run before GetIndex can find
 * anything. The effect structs at the end describe what setting or unsetting an indexed value
 * changed.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A collection of Dictionary-like structures containing RecordIndex types
    /// </summary>
    public class RecordIndexCollection
    {
        /// <summary>
        /// Two-key map from table name and field name to that field's index; indexing it by table
        /// name alone yields the inner per-table map used by GetIndexesForTable.
        /// </summary>
        Dictionary<string, string, RecordsIndex> m_indexCollection = new Dictionary<string, string, RecordsIndex>();
        object m_IndexLock = new object();

        public RecordIndexCollection()
        {
        }


        public void BuildFromSchema()
        {
            lock (m_IndexLock)
            {
                // Walks every table in the schema and every index descriptor of that table,
                // creating one index object per descriptor.
                foreach (string tableName in ZalriVioSchemaFactory.Schema.TableNames)
                    foreach (ZalriVioTableIndexDescriptor indexField in ZalriVioSchemaFactory.Schema.GetTableIndex(tableName))
                    {
                        RecordsIndex index;

                        // Multi-value fields get a RecordsMultiIndex, which is stored through its
                        // RecordsIndex base type.
                        if (!indexField.IsMultiValue)
                            index = new RecordsIndex(indexField);
                        else
                            index = new RecordsMultiIndex(indexField);

                        m_indexCollection[indexField.TableName, indexField.FieldName] = index;
                    }
            }
        }

        public RecordsIndex GetIndex(ZalriVioFieldDescriptor field)
        {
            RecordsIndex index;

            lock (m_IndexLock)
            {
                lock (m_indexCollection)
                {
                    // Looks the index up by the field's table name and field name, the same pair
                    // BuildFromSchema used as keys.
                    m_indexCollection.TryGetValue(field.TableName, field.Name, out index);
                }
            }

            return index;
        }

        internal System.Collections.Generic.Dictionary<string, RecordsIndex> GetIndexesForTable(string tableName)
        {
            return m_indexCollection[tableName];
        }
    }

    public struct ValueUnsetEffect
    {
        /// <summary>
        /// While unsetting an index value, means that a former index has lost all of its references, and is now removed entirely.
        /// </summary>
        public bool GroupEmptifiedAndDeleted { get; set; }

        public object OldValue { get; set; }

        public string RecordID { get; set; }
    }

    public struct ValueSetEffect
    {
        public object NewValue { get; set; }
        public bool NewGroupCreated { get; set; }
        public string RecordID { get; set; }
    }

    /// <summary>
    /// Both parts are nullable, so one update can report only an unset, only a set, or both.
    /// </summary>
    public struct IndexUpdateEffect
    {
        public ValueUnsetEffect? ValueUnsetEffect { get; set; }
        public ValueSetEffect? ValueSetEffect { get; set; }
    }
}
