using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// The library files sent with an extension install (the "ExtensionData" of the install
    /// operation); empty for the extension types that need no files.
    /// </summary>
    [Serializable]
    public class ExtetnsionAssemblyCollection : List<ExtensionAssemblyData>
    {
    }
}
