namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A link of a named association: records of Table1 and Table2 join where Property1 and
    /// Property2 hold the same value.
    /// </summary>
    public class NamedAssoicationJoinDescriptor
    {
        public NamedAssoicationJoinDescriptor(string table1, string property1, string table2, string property2, int matchType)
        {
            Table1 = table1;
            Property1 = property1;
            Table2 = table2;
            Property2 = property2;
            MatchType = matchType;
        }

        public string Table1 { get; private set; }

        public string Property1 { get; private set; }

        public string Table2 { get; private set; }

        public string Property2 { get; private set; }

        /// <summary>
        /// 0 for a plain value match; 1 where the values are lists matched by any common item.
        /// </summary>
        public int MatchType { get; private set; }
    }
}
