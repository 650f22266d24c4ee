/*
 * Script concurrency modes as ushort: None 0, Single 1, Multiple 2.
 */
using System;

namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum ScriptConcurrencyMode : ushort
    {
        None,
        Single,
        Multiple
    }
}
