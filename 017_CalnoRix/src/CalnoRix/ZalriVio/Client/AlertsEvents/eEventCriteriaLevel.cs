/*
 * Flags enum of event criteria levels, so a single value can select any mix of Low, Medium, High
 * and Critical.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    [Flags]
    public enum eEventCriteriaLevel : ushort
    {
        None = 0,
        Low = 1 << 0,
        Medium = 1 << 1,
        High = 1 << 2,
        Critical = 1 << 3,
        /// <summary>
        /// All is 1|2|4|8 = 15.
        /// </summary>
        All = Low | Medium | High | Critical
    }
}
