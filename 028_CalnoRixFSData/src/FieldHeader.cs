/*
 * Describes one stored field by its data type, size and name.
 */
using System.Data;

namespace CalnoRix.FSData {
    public struct FieldHeader {
        public DbType FieldType;
        public ushort FieldSize;
        public string FieldName;
    }
}
