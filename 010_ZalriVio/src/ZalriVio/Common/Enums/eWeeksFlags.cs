/*
 * Week-of-month flags: First 1 through Fourth 8, then Last 0x10.
 */
using System;

namespace ZalriVio.Common.Enums
{
    [Flags]
    public enum eWeeksFlags
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 4,        
        Fourth = 8,
        Last = 0x10
    }
}
