using System;

namespace CalnoRix.FSData.Domain
{
    /// <summary>
    /// Wraps a field header; Name and FieldType read and write the header directly, so changes show
    /// in the header.
    /// </summary>
    public class FileDataColumn
    {
        internal FileDataColumn(FieldHeader header)
        {
            this.Header = header;
        }

        /// <summary>
        ///  The header of the file data column.
        /// </summary>
        public FieldHeader Header;

        /// <summary>
        /// The index to the list of columns as related to a data table.
        /// </summary>
        public int Index;
        /// <summary>
        /// The name of the file data column.
        /// </summary>
        public string Name { get { return Header.FieldName; } set { Header.FieldName = value; } }

        /// <summary>
        /// The data type of the file data column.
        /// </summary>
        public System.Data.DbType FieldType
        {
            get { return Header.FieldType; }
            set { Header.FieldType = value; }
        }
    }
}
