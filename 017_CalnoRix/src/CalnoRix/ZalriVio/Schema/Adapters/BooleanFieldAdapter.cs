using System;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Boolean fields: a new property starts with the given default, and the text forms
    /// "true"/"false" and the numbers 1/0 are read as booleans.
    /// </summary>
    public class BooleanFieldAdapter : ZalriVioFieldAdapter
    {
        private readonly bool defaultValue;

        public BooleanFieldAdapter(bool defaultValue)
        {
            this.defaultValue = defaultValue;
        }

        public override object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            return defaultValue;
        }

        public override object ConvertDataType(object value, ZalriVioFieldDescriptor field)
        {
            string text = value as string;
            if (text != null)
            {
                int number;
                if (int.TryParse(text, out number))
                {
                    return number != 0;
                }
                return bool.Parse(text);
            }
            return value == null ? null : (object)Convert.ToBoolean(value);
        }
    }
}
