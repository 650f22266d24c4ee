/*
 * Keyed configuration collection of CounterPaintStyle entries, created empty by its constructor.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CounterPaintStyleCollection : KeyedConfigurationCollection<CounterPaintStyle>
    {
        public CounterPaintStyleCollection()
        {
        }
    }
}
