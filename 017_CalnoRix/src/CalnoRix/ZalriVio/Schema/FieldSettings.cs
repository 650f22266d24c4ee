using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Free-form settings attached to a field (counter descriptor, filter editor, ...). Reading
    /// a setting that was never set gives null rather than throwing.
    /// </summary>
    public class FieldSettings : Dictionary<string, object>
    {
        public FieldSettings()
        {
        }

        public FieldSettings(IDictionary<string, object> settings) : base(settings)
        {
        }

        public new object this[string key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>
        /// A setting stored as JSON (as it comes from configuration) is converted to T; any other
        /// value that is not a T gives default(T).
        /// </summary>
        public T GetValueAs<T>(string key)
        {
            object value = this[key];
            if (value is T typed)
            {
                return typed;
            }
            if (value is JToken token)
            {
                return token.ToObject<T>();
            }
            return default(T);
        }
    }
}
