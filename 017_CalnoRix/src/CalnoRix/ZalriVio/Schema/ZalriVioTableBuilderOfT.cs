namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A table builder for a table whose rows are read from TModel objects; it appends fields
    /// to the same table as the builder it continues.
    /// </summary>
    public class ZalriVioTableBuilder<TModel> : ZalriVioTableBuilder
    {
        /// <summary>
        /// Continues an existing table; a null table starts a new one.
        /// </summary>
        public ZalriVioTableBuilder(ZalriVioTableSchema table)
            : base(table)
        {
        }
    }
}
