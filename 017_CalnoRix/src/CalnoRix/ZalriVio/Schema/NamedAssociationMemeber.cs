namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A table taking part in a named association. The member with the lowest position is the
    /// view's main table.
    /// </summary>
    public class NamedAssociationMemeber
    {
        public NamedAssociationMemeber(string table, int position, string folderPathField)
        {
            Table = table;
            Position = position;
            FolderPathField = folderPathField;
        }

        public string Table { get; private set; }

        public int Position { get; private set; }

        /// <summary>
        /// The same number as Position: members feed the view in this order.
        /// </summary>
        public int Priority
        {
            get { return Position; }
        }

        /// <summary>
        /// The member's field that holds its folder path; empty when it gives none.
        /// </summary>
        public string FolderPathField { get; private set; }
    }
}
