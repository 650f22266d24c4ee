/*
 * Describes how a counter column is shown: display type, scale range, which counter property
 * drives the display, a number format and an optional divide factor. The constants are .NET
 * numeric format strings and composite templates that callers can assign to NumberFormat or use
 * directly. The parameterless constructor selects the default formatter, and each style is keyed
 * by counter name in its collection.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
	public class CounterPaintStyle : IKeyedItem
	{
		/// <summary>
		/// In these patterns the backslash makes % a literal character, so the value is not
		/// multiplied by 100: 42 formats as "42%", and the leading #0 keeps a single 0 for a zero
		/// value.
		/// </summary>
		public const string IntPrecentNumberFormat = @"#0\%";
		public const string PercentNumberFormat = @"#0\%";
		public const string MemoryNumberFormat = @"Bytes";
		/// <summary>
		/// Composite template rather than a numeric pattern: string.Format with 512 gives "512
		/// (MB)".
		/// </summary>
		public const string MBMemoryFormat = @"{0} (MB)";
		public const string DecimalPoint0 = @"#0";
		/// <summary>
		/// Digits marked # after the point are optional: with #0.## the value 3.456 prints as 3.46,
		/// and 3 prints as 3.
		/// </summary>
		public const string DecimalPoint1 = @"#0.#";
		public const string DecimalPoint2 = @"#0.##";
		public const string DecimalPoint2InMS = "#0.## ms";
		public const string DecimalPoint3 = @"#0.###";
		public const string MHzPoint0 = "##,# MHz";
		public const string Miliseconds = "#0 ms";
		public const string KiloBytesFixed = "#0 KB/s";
		public const string KiloBytesPerSec = "#0 KB/s";
		public const string KiloBitsPerSec = "#0 Kb/s";
		public const string MegaBitsPerSec2DecimalPoint = "#0.## Mbps";
		public const string Mbps = "Mbps";
		private const string MHz = "MHz";
		public const string HyperVDiskCountersSuffix = " ({0})";
		public const string TimeDurationInSec = "#0 sec";
		public const string Seconds_1DecimalPlace = "#0.0 sec";
		public const string Seconds_3DecimalPlace = "#0.000 sec";
		public const string TimeDurationInMS = "#0 ms";
		public const string NetKiloPerSeconds = "Net KB/s";
		public const string CentsFormat = "Cents";
		public const string ShowDecimalFormat = "0.00";
		public const string IOPSFormat = "#0.# IOPS";
		public const string IOPS = "IOPS";
		public const string ThousandSeprator = "#,###,0";
		public const string DecimalFormatOnlyForUnderKilo = "IOPS";
        public const string ThousandSepratorMbps = "#,###,0 Mbps";

        public const string ThousandSepratorPercentage = "#,###,0 %";
        public const string ThousandSepratorMs = "#,###,0 ms";
        public const string Days = "#0 days";
		public CounterPaintStyle()
		{
			// Set default values
			FormatterName = CounterFormmaterName.CounterFormatter;
        }

		public CounterPaintStyle(string name) : this()
		{
			CounterName = name;
		}

		public string CounterName { get; set; }
		public eCounterDisplayType DisplayType { get; set; }

        public uint MinScale { get; set; }

		public long MaxScale { get; set; }

		public CounterProperties DisplayBy { get; set; }

		public string NumberFormat { get; set; }

		public bool AppendTagToDisplay { get; set; }

		public string TagDisplayFormat { get; set; }

		public bool IgnoreMaxInHistory { get; set; }

		public ulong DevideFactor { get; set; }

		/// <summary>
		/// A zero DevideFactor, which is the default for a new style, means no divide factor is
		/// set.
		/// </summary>
		public bool HasDevideFactor => DevideFactor > 0;
		public string GetKey()
		{
			return CounterName;
		}

		public CounterFormmaterName FormatterName { get; set; }
	}

	public partial class CounterPaintStyleCollection : KeyedConfigurationCollection<CounterPaintStyle>
	{
	}
}
