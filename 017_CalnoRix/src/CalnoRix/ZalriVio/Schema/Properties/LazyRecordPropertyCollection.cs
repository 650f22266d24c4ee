namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A property collection of a table that creates each property only when it is first asked
    /// for, so records of wide tables carry just the fields they use.
    /// </summary>
    public class LazyRecordPropertyCollection : RecordPropertyCollection
    {
        private readonly ZalriVioTableSchema table;
        private CacheCreationContext context;

        public LazyRecordPropertyCollection(ZalriVioTableSchema table)
        {
            this.table = table;
        }

        protected override bool TryGetValueInternal(string name, out RecordProperty property)
        {
            if (base.TryGetValueInternal(name, out property))
            {
                return true;
            }
            ZalriVioFieldDescriptor field;
            if (!table.TryGetValue(name, out field))
            {
                return false;
            }
            property = new RecordProperty(field);
            if (context != null)
            {
                InitProperty(property, context);
            }
            Add(name, property);
            return true;
        }

        /// <summary>
        /// Remembers the context for the properties created later.
        /// </summary>
        public override void CreateDefualtValues(CacheCreationContext context)
        {
            this.context = context;
            base.CreateDefualtValues(context);
        }
    }
}
