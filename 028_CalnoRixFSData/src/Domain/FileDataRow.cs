namespace CalnoRix.FSData.Domain
{
    /// <summary>
    /// One row of a file table: its values in column order.
    /// </summary>
    public class FileDataRow
    {
        internal FileDataRow(FileDataTable table)
        {
            Table = table;
            Properties = new RowProperties { Items = new object[table.Columns.Count] };
        }

        public FileDataTable Table { get; private set; }

        public RowProperties Properties { get; private set; }

        public object[] ItemsArray
        {
            get { return Properties.Items; }
        }

        public object this[int index]
        {
            get { return Properties.Items[index]; }
            set { Properties.Items[index] = value; }
        }

        /// <summary>
        /// The values of a row.
        /// </summary>
        public class RowProperties
        {
            public object[] Items { get; set; }
        }
    }
}
