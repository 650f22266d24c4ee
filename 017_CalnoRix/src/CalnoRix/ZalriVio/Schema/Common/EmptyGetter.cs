using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Schema.Common
{
    /// <summary>
    /// The getter used when no record is at hand: it always yields null.
    /// </summary>
    public sealed class EmptyGetter : IPropertyGetter
    {
        public static readonly EmptyGetter Empty = new EmptyGetter();

        private EmptyGetter()
        {
        }

        public object GetPropertyValue()
        {
            return null;
        }
    }
}
