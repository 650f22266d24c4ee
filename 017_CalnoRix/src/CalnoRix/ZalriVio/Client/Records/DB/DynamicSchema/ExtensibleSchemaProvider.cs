/*
 * Wraps a custom schema created by the shared schema factory, answers table, index and association
 * lookups from it, and writes every added table or index both to that custom schema and to the
 * factory's global schema. Its main work turns a named association into per-member update options.
 * Members are ranked by priority, and each field of the first member's table gets a builder. Other
 * members add default feed priorities for fields with matching names. The association's
 * customizations are then applied, and the builders' results are merged into masks and override
 * sets for each member.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema
{
    public class ExtensibleSchemaProvider : ISchemaProvider, IExtensibleSchema
    {
        private ZalriVioSchema _schema;
        private string _schemaName;

        public ExtensibleSchemaProvider(string schemaName)
        {
            _schemaName = schemaName;
            // The provider keeps its own schema object from the factory, and the name is stored
            // separately so Name needs no schema lookup.
            _schema = ZalriVioSchemaFactory.Factory.CreateCustomSchema(schemaName);
        }

        public ICollection<ZalriVioTableSchema> Tables => _schema.Tables;

        public ZalriVioTableSchema GetTableSchema(string tableName)
        {
            return _schema[tableName];
        }

        public CalnoRix.ZalriVio.Schema.Properties.RecordPropertyCollection BuildPropertySet(string tableName)
        {
            ZalriVioTableSchema s = _schema[tableName];
            // A null from the indexer means the table is unknown; callers then get an empty
            // collection instead of null, while a known table gets a lazily filled one.
            if (s is null)
            {
                return new RecordPropertyCollection();
            }

            return new LazyRecordPropertyCollection(s);
        }

        public List<ZalriVioTableIndexDescriptor> GetSecondaryIndexes(string tableName)
        {
            return _schema.GetTableIndex(tableName);
        }

        public NamedAssociationDescriptor GetNamedAssoication(string name)
        {
            return _schema.GetNamedAssoication(name);
        }

        public IEnumerable<string> TablesAndViews
        {
            get
            {
                // A new list is built on each call, so a caller that changes it does not change
                // the schema's table names.
                var list = new List<string>();
                list.AddRange(_schema.TableNames);
                return list;
            }
        }

        public string Name
        {
            get {return _schemaName;}
        }

        public AssociationItemOptions[] GetAssociationMemebersOptions(NamedAssociationDescriptor NamedAssoication)
        {
            //order the participating tables by priority
            NamedAssociationMemeber[] memebers = NamedAssoication.Memebers.OrderBy(m => m.Priority).ToArray();
            // The position in ret is the member's position after sorting by Priority, and later
            // steps use it as the table id; an association with no members fails when memebers[0]
            // is read below.
            AssociationItemOptions[] ret = new AssociationItemOptions[memebers.Length];

            Dictionary<string, int> tableIds = new Dictionary<string, int>();

            //create the options for each of the Association members
            for (int i = 0; i < memebers.Length; i++)
            {
                // If two members name the same table, the later (higher-priority-value) index
                // replaces the earlier one.
                tableIds[memebers[i].Table] = i; //map table names to table indexes
                ret[i] = new AssociationItemOptions(memebers[i].Table, i);
            }

            //build masks for helping us checking overide provenance
            int[] masks = new int[memebers.Length];

            int mask = 1;
            for (int i = 0; i < masks.Length; i++)
            {
                // Each member gets one bit: with three members the masks are 1, 2 and 4, so a set
                // covering members 0 and 2 is 5.
                masks[i] = mask << i;
            }

            //Now going over the fields of the main table,
            //                            and create a feed priority option for each of them
            ZalriVioTableSchema mainTable = this.GetTableSchema(memebers[0].Table);
            Dictionary<string, FieldUpdateOptionsBuilder> builders = new Dictionary<string, FieldUpdateOptionsBuilder>();

            // Only fields of the first-ranked table get builders, so a field found only in other
            // members never appears in the result.
            foreach (ZalriVioFieldDescriptor field in mainTable.GetFields())
            {
                FieldUpdateOptionsBuilder builder = new FieldUpdateOptionsBuilder(field, tableIds, masks);
                builders[builder.Name] = builder;
            }

            for (int i = 1; i < memebers.Length; i++)
            {
                ZalriVioTableSchema table = this.GetTableSchema(memebers[i].Table);

                foreach (ZalriVioFieldDescriptor field in table.GetFields())
                {
                    FieldUpdateOptionsBuilder builder;
                    if (builders.TryGetValue(field.Name, out builder))
                    {
                        // Fields flagged as auxiliary feeds take part in matching but add no
                        // default feed priority.
                        if (!field.IsAuxiliaryFeed)
                        {
                            builder.AddDefaultFeedPriority(table.Name);
                        }
                    }
                }
            }

            //now apply the Association overrides 
            foreach (CustomizedFieldFeedOptions fieldCustomization in NamedAssoication.CustomFeedOptions
                                                                                      .ToDictionary(opt => opt.FieldName)
                                                                                      .Values)
            {
                // The customizations are keyed by field name through ToDictionary, so a field name
                // that repeats throws ArgumentException, and a customization for a field outside
                // the main table is skipped.
                FieldUpdateOptionsBuilder builder;
                if (builders.TryGetValue(fieldCustomization.FieldName, out builder))
                {
                    builder.Customize(fieldCustomization);
                }
            }

            // merge the custmization with the defaults to create the FieldFeedMask's in the AssociationFeedOptions
            for (int i = 0; i < ret.Length; i++)
            {
                AssociationItemOptions memberOptions = ret[i];
                foreach (FieldUpdateOptionsBuilder builder in builders.Values)
                {
                    // The feed mask does not depend on i, so every member gets the same value for
                    // a given field.
                    memberOptions.FieldsFeedMask[builder.Name] = builder.GetFeedMask();

                    int conditionalMask = builder.GetFilterMask(i);
                    // A zero filter mask means this member has no conditional update for the
                    // field, so no flag or override is recorded.
                    if (conditionalMask != 0)
                    {
                        memberOptions.FieldsConditionalUpdateFlags[builder.Name] = conditionalMask;

                        List<int> overridenTables = builder.GetOverridenTables(i);
                        if (overridenTables.Count > 0)
                        {
                            foreach (int tableId in overridenTables)
                            {
                                // Table ids are sorted positions, so they index ret directly;
                                // overrides are grouped by that member's table name, and the
                                // HashSet drops repeated field names.
                                AssociationItemOptions overridenMemberOptions = ret[tableId];

                                HashSet<string> tableOverrides;
                                if (!memberOptions.PerTableOverrides.TryGetValue(overridenMemberOptions.TableName, out tableOverrides))
                                {
                                    tableOverrides = new HashSet<string>();
                                    memberOptions.PerTableOverrides[overridenMemberOptions.TableName] = tableOverrides;
                                }

                                tableOverrides.Add(builder.Name);
                            }
                        }
                    } //if (conditionalMask != 0)
                } //foreach (FieldUpdateOptionsBuilder builder in builders.Values)
            } // for

            return ret;
        }

        public void AddVirtualTable(IVirtualTableDescriptor virtualTable)
        {
            ZalriVioTableSchema schema = virtualTable.Describe();
            // The virtual table is registered with the factory under its described name before the
            // table itself is added.
            ZalriVioSchemaFactory.Factory.AddVirtualTable(schema.Name, virtualTable);
            this.AddTable(schema);
        }

        public void AddTable(ZalriVioTableSchema table)
        {
            _schema.Add(table);

            foreach(ZalriVioFieldDescriptor field in table.GetFields())
            {
                // Each field is initialized through the factory after the table joins this schema
                // and before it joins the global schema.
                ZalriVioSchemaFactory.Factory.InitializeField(field);
            }

            ZalriVioSchemaFactory.Schema.Add(table);
        }

        public void AddIndex(ZalriVioTableIndexDescriptor index)
        {
            _schema.AddIndex(index);
            // The index is added to this provider's schema and to the factory's global schema, the
            // same order AddTable uses.
            ZalriVioSchemaFactory.Schema.AddIndex(index);
        }

        public ZalriVioSchema GetSchema() {return _schema;}
    }
}
