/*
 * Keyed configuration collection of CounterDescriptor entries, created empty by its parameterless
 * constructor.
 */
using System.Xml.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CounterDescriptorCollection : KeyedConfigurationCollection<CounterDescriptor>
    {
        public CounterDescriptorCollection()
        {
        }
    }
}
