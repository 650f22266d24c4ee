using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Holds the program's schema and the customisations applied to its fields: replaced column
    /// types, field adapters, computed (virtual) fields and virtual tables. A derived factory
    /// registers its customisations in InitCustomizations; BuildSchema applies them to every
    /// field. Records get their property collections from here.
    /// </summary>
    public class ZalriVioSchemaFactory
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ZalriVioSchema schema = new ZalriVioSchema("Main");

        private readonly Collections.Dictionary<string, string, Type> customTypes = new Collections.Dictionary<string, string, Type>();
        private readonly Collections.Dictionary<string, string, ZalriVioFieldAdapter> customAdapters = new Collections.Dictionary<string, string, ZalriVioFieldAdapter>();
        private readonly Dictionary<Type, KeyValuePair<Type, ZalriVioFieldAdapter>> typeReplacements = new Dictionary<Type, KeyValuePair<Type, ZalriVioFieldAdapter>>();
        private readonly Dictionary<string, IVirtualTableDescriptor> virtualTables = new Dictionary<string, IVirtualTableDescriptor>();

        /// <summary>
        /// Builders of computed fields by table and field name; the table "*" stands for every
        /// table.
        /// </summary>
        protected readonly Collections.Dictionary<string, string, IPropertyGetterBuilder> propertyGetters = new Collections.Dictionary<string, string, IPropertyGetterBuilder>();

        static ZalriVioSchemaFactory()
        {
            DefaultSearchColumns = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// The factory of the program; a derived factory sets itself here when it is built.
        /// </summary>
        public static ZalriVioSchemaFactory Factory { get; protected set; }

        /// <summary>
        /// The tables of the program.
        /// </summary>
        public static ZalriVioSchema Schema
        {
            get { return schema; }
        }

        /// <summary>
        /// The columns searched by default, by table.
        /// </summary>
        public static Dictionary<string, List<string>> DefaultSearchColumns { get; protected set; }

        public static ILog GetLogger()
        {
            return log;
        }

        /// <summary>
        /// Appends the table's column names, comma separated, in the table's order: the fields
        /// in the given role, or every field that is not internal when the role is None.
        /// </summary>
        public static void AppendTableColumns(StringBuilder line, ZalriVioTableSchema table, SchemaRole role)
        {
            var names = table.GetFields()
                .Where(f => role == SchemaRole.None ? !f.InternalProperty : f.IsInRole(role))
                .Select(f => f.Name);
            line.Append(string.Join(",", names));
        }

        /// <summary>
        /// The role of the program this factory serves.
        /// </summary>
        public SchemaRole Role { get; protected set; }

        /// <summary>
        /// Registers the customisations; runs at the start of BuildSchema.
        /// </summary>
        protected virtual void InitCustomizations()
        {
        }

        /// <summary>
        /// Registers the customisations and applies them to every field of the schema.
        /// </summary>
        public void BuildSchema()
        {
            InitCustomizations();
            foreach (var table in Schema.Tables)
            {
                foreach (var field in table.GetFields())
                {
                    InitializeField(field);
                }
            }
        }

        /// <summary>
        /// Applies the registered customisations to one field: type replacements, then the
        /// field's own type and adapter, then its getter when it is computed.
        /// </summary>
        public void InitializeField(ZalriVioFieldDescriptor field)
        {
            KeyValuePair<Type, ZalriVioFieldAdapter> replacement;
            if (field.ColumnType != null && typeReplacements.TryGetValue(field.ColumnType, out replacement))
            {
                field.ColumnType = replacement.Key;
                if (replacement.Value != null)
                {
                    field.Adapter = replacement.Value;
                }
            }

            Type type;
            if (HasCustomType(field, out type))
            {
                field.ColumnType = type;
            }
            ZalriVioFieldAdapter adapter;
            if (HasCustomAdapter(field, out adapter))
            {
                field.Adapter = adapter;
            }

            IVirtualTableDescriptor virtualTable;
            if (field.TableName != null && virtualTables.TryGetValue(field.TableName, out virtualTable))
            {
                field.GetterBuilder = new VirtualFieldGetterBuilder(virtualTable, field);
            }
            else
            {
                field.GetterBuilder = propertyGetters[field.TableName ?? string.Empty, field.Name] ?? propertyGetters["*", field.Name];
            }
            if (field.GetterBuilder != null)
            {
                field.IsVirtual = true;
            }
        }

        /// <summary>
        /// Every field of the one type gets the other type (and the adapter, when given).
        /// </summary>
        protected void ReplaceAllTypes(Type fromType, Type toType, ZalriVioFieldAdapter adapter)
        {
            typeReplacements[fromType] = new KeyValuePair<Type, ZalriVioFieldAdapter>(toType, adapter);
        }

        protected void ReplaceFieldType(string tableName, string fieldName, Type type)
        {
            customTypes[tableName, fieldName] = type;
        }

        protected void ReplaceFieldType(string tableName, string fieldName, Type type, ZalriVioFieldAdapter adapter)
        {
            ReplaceFieldType(tableName, fieldName, type);
            AddCustomFieldAdapter(tableName, fieldName, adapter);
        }

        protected void AddCustomFieldAdapter(string tableName, string fieldName, ZalriVioFieldAdapter adapter)
        {
            customAdapters[tableName, fieldName] = adapter;
        }

        protected bool HasCustomType(ZalriVioFieldDescriptor field, out Type type)
        {
            type = customTypes[field.TableName, field.Name];
            return type != null;
        }

        protected bool HasCustomAdapter(ZalriVioFieldDescriptor field, out ZalriVioFieldAdapter adapter)
        {
            adapter = customAdapters[field.TableName, field.Name];
            return adapter != null;
        }

        protected void AddPropertyGetter(string tableName, string fieldName, IPropertyGetterBuilder builder)
        {
            propertyGetters[tableName, fieldName] = builder;
        }

        /// <summary>
        /// The fields of the named table read their values from the virtual table's source
        /// objects.
        /// </summary>
        public void AddVirtualTable(string tableName, IVirtualTableDescriptor virtualTable)
        {
            virtualTables[tableName] = virtualTable;
        }

        /// <summary>
        /// The virtual table added under the name; null when there is none.
        /// </summary>
        public IVirtualTableDescriptor TryGetVirtualTable(string tableName)
        {
            IVirtualTableDescriptor virtualTable;
            return virtualTables.TryGetValue(tableName, out virtualTable) ? virtualTable : null;
        }

        /// <summary>
        /// A property for each field of the table; null for a table the schema does not have.
        /// </summary>
        public RecordPropertyCollection TryCreatePropertyCollection(string tableName)
        {
            var table = Schema[tableName];
            return table == null ? null : new RecordPropertyCollection(table);
        }

        /// <summary>
        /// The message with each variable "$(name)" that names one of the properties replaced by
        /// that property's value; any other variable, and one whose value is null, stays as it stands.
        /// </summary>
        public string ExpandPropertiesValue(string message, RecordPropertyCollection properties)
        {
            if (string.IsNullOrEmpty(message) || properties == null)
            {
                return message;
            }

            return System.Text.RegularExpressions.Regex.Replace(message, @"\$\((.*?)\)", match =>
            {
                RecordProperty property;
                return properties.TryGetValue(match.Groups[1].Value, out property) && property.Value != null
                    ? Convert.ToString(property.Value)
                    : match.Value;
            });
        }

        /// <summary>
        /// A separate, empty schema of the given name, for tables that are not the program's own.
        /// </summary>
        public ZalriVioSchema CreateCustomSchema(string schemaName)
        {
            return new ZalriVioSchema(schemaName);
        }

        /// <summary>
        /// Reads the four quoted fields that start a cached event row (time stamp, event type,
        /// table and record id, each followed by a comma); the event type is not kept.
        /// </summary>
        public RecordEventMetaData ParseRecordEventMetaData(string row)
        {
            var fields = new string[4];
            int pos = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                int end = pos < row.Length && row[pos] == '"' ? row.IndexOf("\",", pos + 1, StringComparison.Ordinal) : -1;
                if (end < 0)
                    throw new FormatException("Not an event row: " + row);
                fields[i] = row.Substring(pos + 1, end - pos - 1);
                pos = end + 2;
            }
            return new RecordEventMetaData { TimeStamp = DateTime.Parse(fields[0]), TableName = fields[2], RecordId = fields[3] };
        }

        private sealed class VirtualFieldGetterBuilder : IPropertyGetterBuilder
        {
            private readonly IVirtualTableDescriptor table;
            private readonly ZalriVioFieldDescriptor field;

            public VirtualFieldGetterBuilder(IVirtualTableDescriptor table, ZalriVioFieldDescriptor field)
            {
                this.table = table;
                this.field = field;
            }

            public IPropertyGetter BuildGetter(CacheCreationContext context)
            {
                return table.CreateField(field, context);
            }
        }
    }
}
