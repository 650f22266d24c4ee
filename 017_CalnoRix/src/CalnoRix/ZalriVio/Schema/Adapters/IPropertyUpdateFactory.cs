using System;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Makes the typed update that carries a value of the given type.
    /// </summary>
    public interface IPropertyUpdateFactory
    {
        PropertyUpdate GetPropertyUpdateByType(Type type);
    }
}
