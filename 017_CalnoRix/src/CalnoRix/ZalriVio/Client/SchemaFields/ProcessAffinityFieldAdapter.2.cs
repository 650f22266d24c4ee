/*
 * Converts a record property's value into the ProcessAffinityClass object that is stored, passing
 * an existing instance through and wrapping a raw mask in a new one otherwise.
 */
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public class ProcessAffinityFieldAdapter : DefaultFieldAdapter
    {
        public override object GetDBObject(RecordProperty property)
        {
            if (property.Value is ProcessAffinityClass)
            {
                return property.Value;
            }
            else
            {
                ProcessAffinityClass affinity = new ProcessAffinityClass();
                // Unboxing needs a boxed ulong here, so any other boxed numeric type, or null,
                // throws.
                affinity.SetAffinity((ulong)property.Value);
                return affinity;
            }
        }
    }
}
