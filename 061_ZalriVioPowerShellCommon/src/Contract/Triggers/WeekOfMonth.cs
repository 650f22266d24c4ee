/*
 * Picks a week within a month: First to Fourth are 1 to 4 and Last is 5. No member is 0, so
 * default(WeekOfMonth) names no week.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum WeekOfMonth
    {
        [EnumMember] 
        First = 1,
        
        [EnumMember] 
        Second = 2,
        
        [EnumMember] 
        Third = 3,
        
        [EnumMember] 
        Fourth = 4,
        
        [EnumMember] 
        Last = 5
    }
}
