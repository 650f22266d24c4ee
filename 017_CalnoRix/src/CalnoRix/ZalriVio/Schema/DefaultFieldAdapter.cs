using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The adapter of fields whose type needs no special handling: values are converted to the
    /// field's type and stored as they are.
    /// </summary>
    public class DefaultFieldAdapter : ZalriVioFieldAdapter
    {
    }
}
