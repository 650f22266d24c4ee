using System;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Display and severity settings of one counter column: how it is drawn, which of its values
    /// is shown and judged, its scale and its mid and high severity thresholds.
    /// </summary>
    public class CounterConfig
    {
        public const string PercentNumberFormat = CounterPaintStyle.PercentNumberFormat;
        public const string IntPrecentNumberFormat = CounterPaintStyle.IntPrecentNumberFormat;
        public const string MemoryNumberFormat = CounterPaintStyle.MemoryNumberFormat;

        public CounterConfig()
        {
            NumberFormat = String.Empty;
        }

        public CounterConfig(ulong severityMidValue, ulong severityHighValue, eCounterDisplayType type, int minScale, int maxScale)
            : this()
        {
            SeverityMidValue = severityMidValue;
            SeverityHighValue = severityHighValue;
            eType = type;
            iMinScale = minScale;
            iMaxScale = maxScale;
        }

        /// <summary>
        /// A new object on every access, so a caller that changes it changes nothing shared.
        /// </summary>
        public static CounterConfig Default
        {
            get
            {
                return new CounterConfig
                {
                    eType = eCounterDisplayType.Text,
                    DisplayValue = CounterProperties.CurrentValue,
                    SeverityValue = CounterProperties.CurrentValue
                };
            }
        }

        [ConfigAttribute]
        public string Name { get; set; }

        [ConfigAttribute]
        public eCounterDisplayType eType { get; set; }

        [ConfigAttribute]
        public CounterProperties DisplayValue { get; set; }

        [ConfigAttribute]
        public CounterProperties SeverityValue { get; set; }

        [ConfigAttribute]
        public long iMinScale { get; set; }

        [ConfigAttribute]
        public int iMaxScale { get; set; }

        [ConfigAttribute]
        public ulong SeverityMidValue { get; set; }

        [ConfigAttribute]
        public ulong SeverityHighValue { get; set; }

        [ConfigAttribute]
        public string NumberFormat { get; set; }

        [ConfigAttribute]
        public bool IsInStress { get; set; }

        /// <summary>
        /// Takes every setting of the other config; the name stays.
        /// </summary>
        public void SetValues(CounterConfig other)
        {
            eType = other.eType;
            DisplayValue = other.DisplayValue;
            SeverityValue = other.SeverityValue;
            iMinScale = other.iMinScale;
            iMaxScale = other.iMaxScale;
            SeverityMidValue = other.SeverityMidValue;
            SeverityHighValue = other.SeverityHighValue;
            NumberFormat = other.NumberFormat;
            IsInStress = other.IsInStress;
        }
    }
}
