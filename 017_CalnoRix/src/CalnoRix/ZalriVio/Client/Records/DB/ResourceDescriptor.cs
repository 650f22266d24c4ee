namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Names what a query or an observable of the records store is about: a table (or view), a
    /// record of it by key, or the records whose index property holds the key; Scheme names the
    /// store it is read from when that is not the local one. Two descriptors naming the same
    /// resource are equal.
    /// </summary>
    public class ResourceDescriptor
    {
        public ResourceDescriptor()
        {
        }

        public ResourceDescriptor(string resourceName, RecordsDBQueryType queryType)
            : this(resourceName, null, queryType)
        {
        }

        public ResourceDescriptor(string resourceName, object key, RecordsDBQueryType queryType)
        {
            ResourceName = resourceName;
            Key = key;
            QueryType = queryType;
        }

        public string ResourceName { get; set; }

        /// <summary>
        /// The record id, or the value of IndexProperty; null for the whole resource.
        /// </summary>
        public object Key { get; set; }

        public RecordsDBQueryType QueryType { get; set; }

        public string IndexProperty { get; set; }

        public string Scheme { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as ResourceDescriptor;
            return other != null
                   && ResourceName == other.ResourceName
                   && Equals(Key, other.Key)
                   && QueryType == other.QueryType
                   && IndexProperty == other.IndexProperty
                   && Scheme == other.Scheme;
        }

        public override int GetHashCode()
        {
            var hash = ResourceName?.GetHashCode() ?? 0;
            hash = hash * 31 + (Key?.GetHashCode() ?? 0);
            hash = hash * 31 + (int)QueryType;
            hash = hash * 31 + (IndexProperty?.GetHashCode() ?? 0);
            return hash * 31 + (Scheme?.GetHashCode() ?? 0);
        }
    }
}
