using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib.Services
{
    /// <summary>
    /// Typed Dictionary for remoting - replacement for serializable dictionary
    /// </summary>
    public interface IAVTPropertyCollection
    {
        /// <summary>
        /// Returns false when the property is absent instead of throwing.
        /// </summary>
        bool TryGetValue(string property, out object value);
        void SetValue(string property, object value);
    }
}
