/*
 * Counter property selectors with long values: Default is 0 and six negatives run from -20 to -15;
 * the f-prefixed names and PropertyMaxValue reuse those values.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalriVio.Common.Enums
{
    /// <summary>
    /// Enums to be used when requesting the list of counters from the Manager
    /// </summary>
    [DataContract]
    public enum CounterProperties : long
    {
        [EnumMember]
        Default = 0,
        [EnumMember]
        CurrentValue = -20,
        [EnumMember]
        Max = -19,
        [EnumMember]
        Min = -18,
        [EnumMember]
        MaxInHistory = -17,
        [EnumMember]
        Avarage = -16,
        /// <summary>
        /// XmlSerializer reads and writes this member as AvarageInHistory, while the data contract
        /// keeps the member name.
        /// </summary>
        [EnumMember]
        [XmlEnum("AvarageInHistory")]
        AverageInHistory = -15,
        PropertyMaxValue = Max,
        fCurrentValue = CurrentValue,
        fMaxValue = Max,
        fMinValue = Min,
        fMaxInHistory = MaxInHistory,
        fAvarageValue = Avarage,
        fAvarageInHistory = AverageInHistory,
    }
}
