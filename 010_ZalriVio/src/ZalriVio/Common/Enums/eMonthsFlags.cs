/*
 * Month flags with January at bit 0 through December at bit 11; All combines the twelve into
 * 0xFFF, or 4095.
 */
using System;

namespace ZalriVio.Common.Enums
{
    [Flags]
    public enum eMonthsFlags
    {
        None = 0,
        January = 1,
        February = 2,
        March = 4,        
        April = 8,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800,
        All = January|February|March|April|May|June|July|August|September|October|November|December
    }
}
