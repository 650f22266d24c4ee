/*
 * Converts a record property's value into a ProcessAffinityClass for storage. An existing instance
 * is returned unchanged, and any other value must be a boxed ulong that becomes the new instance's
 * affinity.
 */
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public class ProcessAffinityFieldAdapter : DefaultFieldAdapter
    {
        public ProcessAffinityFieldAdapter()
        {
        } // ctor
        public override object GetDBObject(RecordProperty property)
        {
            if (property.Value is ProcessAffinityClass)
            {
                // already in the right type
                return property.Value;
            }
            var affinity = new ProcessAffinityClass();
            // An unboxing cast: a boxed long or int, or a null value, throws here instead of
            // converting.
            affinity.SetAffinity((ulong)property.Value);
            return affinity;
        } //GetDBObject
    } //class
}
