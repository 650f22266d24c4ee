using System;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Builds a table schema field by field. Calls chain, so a table is described in one
    /// statement: new ZalriVioTableBuilder { TableName = "T" }.AppendField("a").AppendField("b", typeof(int)).
    /// </summary>
    public class ZalriVioTableBuilder
    {
        public ZalriVioTableBuilder()
            : this((ZalriVioTableSchema)null)
        {
        }

        /// <summary>
        /// Continues an existing table; a null table starts a new one.
        /// </summary>
        public ZalriVioTableBuilder(ZalriVioTableSchema table)
        {
            Table = table ?? new ZalriVioTableSchema();
        }

        public ZalriVioTableSchema Table { get; private set; }

        /// <summary>
        /// The name of the table being built; fields appended afterwards carry it.
        /// </summary>
        public string TableName
        {
            get { return Table.Name; }
            set { Table.Name = value; }
        }

        /// <summary>
        /// Appends a field. With no type the field holds strings, and with no header its name is
        /// shown.
        /// </summary>
        public ZalriVioTableBuilder AppendField(string name, Type type = null, string header = null, string description = null, SchemaRole flags = SchemaRole.None)
        {
            var field = new ZalriVioFieldDescriptor(TableName, name, type ?? typeof(string))
            {
                Header = header ?? name,
                Description = description,
                SchemaRole = flags,
            };
            Table.Add(field);
            return this;
        }
    }
}
