using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.General;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// An advanced trigger's "from" filter: an LDAP filter over the property values a record had
    /// before its update.
    /// </summary>
    public class RecordLDAPFromFilter : sxLDAPQueryString<RecordPropertyCollection, RecordLDAPFromQueryNode>
    {
        public RecordLDAPFromFilter(string sLDAPString, IDictionary<string, bool> expressions = null)
            : base(sLDAPString, expressions)
        {
        }
    }

    public class RecordLDAPFromQueryNode : sxLDAPQueryNode<RecordPropertyCollection>
    {
        protected override string GetInstanceValue(RecordPropertyCollection instance)
        {
            return GetPropertyString(instance, _sAttribute);
        }

        /// <summary>
        /// The property's value as text, found by name in any case; null when the property or its
        /// value is missing, so the object matches as having no value.
        /// </summary>
        internal static string GetPropertyString(RecordPropertyCollection properties, string name)
        {
            if (properties == null)
                return null;
            RecordProperty property;
            if (!properties.TryGetValue(name, out property))
            {
                var key = properties.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
                if (key == null || !properties.TryGetValue(key, out property))
                    return null;
            }
            return property?.Value?.ToString();
        }
    }
}
