using System;

namespace CalnoRix.ZalriVio.CommonTypes
{
    /// <summary>
    /// .NET Framework versions, as flags: an agent reports the set it has.
    /// </summary>
    [Flags]
    public enum eFrameworkVersionFlags : short
    {
        v4_8 = 0x0100,
    }
}
