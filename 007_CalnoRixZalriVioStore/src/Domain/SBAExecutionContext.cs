/*
 * Four execution contexts stored as ushort, numbered from 0 with TargetComputer first.
 */
using System;

namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum SBAExecutionContext : ushort
    {
        TargetComputer,
        Console,
        UserSession,
        OtherComputer
    }
}
