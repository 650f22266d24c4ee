using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A property collection that answers from other records: a name it does not hold itself is
    /// asked of its owner through QueryProperty, and its names through QueryAllProperties (an
    /// association answers from its member records).
    /// </summary>
    public class PropertyCollectionProxy : RecordPropertyCollection
    {
        public event EventHandler<QueryPropertyEventArgs> QueryProperty;

        public event EventHandler<QueryPropertyEventArgs> QueryAllProperties;

        /// <summary>
        /// The proxy's own store: a property set here is held by the proxy itself and is not asked
        /// of its owner.
        /// </summary>
        public RecordPropertyCollection OwnProperties => this;

        public override ICollection<string> Keys
        {
            get
            {
                var e = new QueryPropertyEventArgs(null);
                QueryAllProperties?.Invoke(this, e);
                return e.Handled ? e.AvailableProperties : base.Keys;
            }
        }

        protected override bool TryGetValueInternal(string name, out RecordProperty property)
        {
            if (base.TryGetValueInternal(name, out property))
            {
                return true;
            }

            var e = new QueryPropertyEventArgs(name);
            QueryProperty?.Invoke(this, e);
            property = e.Property;
            return e.Handled && property != null;
        }
    }
}
