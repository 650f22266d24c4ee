using System;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// IpaDisplay interface if for any object that will try to get an update to its display.
    /// </summary>
    public interface IpaDisplay : ISynchronizeInvoke
    {
        /// <summary>
        /// Gets if IpaDisplay handle was already Created.
        /// </summary>
        bool IsHandleCreated { get; }

        /// <summary>
        /// Redeclared with new so implementers can expose these on the display type itself;
        /// IsHandleCreated is meant to be checked before invoking.
        /// </summary>
        new IAsyncResult BeginInvoke(Delegate method, params object[] args);

        new object Invoke(Delegate method, params object[] args);
    }
}
