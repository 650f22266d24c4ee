/*
 * Names a table and lists the headers of its fields in order.
 */
namespace CalnoRix.FSData {
    public struct TableHeader {
        public string TableName;
        public FieldHeader[] Fields;
    }
}
