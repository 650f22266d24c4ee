/*
 * Extension methods that turn record values and numbers into CounterStat objects and fold
 * sequences of them into one. Each aggregate keeps a running Total, adds up Count, ORs HasErrors
 * and keeps the last item's Tag. It returns null when the summed Count is zero, so no data stays
 * apart from a zero value. CalcByPredicate picks one extreme counter across records along with a
 * tag from the same record. GetVsanDiskConfiguration merges per-datastore vSAN disk configurations
 * into one label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public static class StatsExtensions
	{
		private const string PIMNotCompliant = "ERR";
		private const string NA = "N/A";

		#region Value To Stat

		public static CounterStat Stat(this paRecord record, string field)
		{
			// Counter properties hold PerfData and become a stat wrapping it; other values go
			// through Convert.ToSingle, which throws on values it cannot convert.
			RecordProperty property = record.Properties[field];
			if (property.MetaData.IsCounter)
			{
				return ((PerfData)property.Value).Stat();
			}
			return Convert.ToSingle(property.Value).Stat();
		}

		public static CounterStat Stat(this PerfData value)
		{
			return new CounterStat(value);
		}

		public static CounterStat Stat(this double value)
		{
			// Narrowing to float can lose precision for large or very exact doubles.
			return new CounterStat((float)value);
		}

		public static CounterStat Stat(this int value)
		{
			return new CounterStat((float)value);
		}

		public static CounterStat Stat(this long value)
		{
			return new CounterStat((float)value);
		}

		public static CounterStat Stat(this float value)
		{
			return new CounterStat(value);
		}

		/// <summary>
		/// The share of total that count makes, in percent: 3 of 12 gives 25. The callers check
		/// that total is above zero.
		/// </summary>
		public static float GetPercentage(this int count, int total)
		{
			// Count is cast to float before the division, so 1 of 3 gives about 33.33 instead of
			// an integer 0; a zero total gives Infinity, or NaN when count is also zero.
			return (float)count * 100 / total;
		}

		#endregion

		#region Aggregation Methods

		public static CounterStat AggSum(this IEnumerable<CounterStat> items)
		{
			CounterStat result = new CounterStat();
			foreach (CounterStat item in items)
			{
				result.Total += item.Total;
				result.Count += item.Count;
				result.HasErrors |= item.HasErrors;
				// Each item overwrites the tag, so the result carries the last item's tag.
				result.Tag = item.Tag;
			}
			if (result.Count == 0)
			{
				return null;
			}
			return result;
		}

		public static CounterStat AggMin(this IEnumerable<CounterStat> items)
		{
			CounterStat result = new CounterStat();
			foreach (CounterStat item in items)
			{
				// The first counted item seeds the minimum, since the starting Total of 0 would
				// otherwise beat positive values; an item with Count zero leaves result.Count at
				// zero, so the next item replaces its Total.
				if (result.Count == 0)
				{
					result.Total = item.Total;
				}
				else
				{
					result.Total = Math.Min(result.Total, item.Total);
				}
				result.Count += item.Count;
				result.HasErrors |= item.HasErrors;
				result.Tag = item.Tag;
			}
			if (result.Count == 0)
			{
				return null;
			}
			return result;
		}

		public static CounterStat AggMinIgnoringNA(this IEnumerable<CounterStat> items)
		{
			CounterStat result = new CounterStat();
			foreach (CounterStat item in items)
			{
				// Items with Count zero are skipped entirely, so their Total, errors and Tag are
				// not counted.
				if (item.Count != 0)
				{
					result.Total = ((result.Count == 0) ? item.Total : Math.Min(result.Total, item.Total));
					result.Count += item.Count;
					result.HasErrors |= item.HasErrors;
					result.Tag = item.Tag;
				}
			}
			if (result.Count != 0)
			{
				return result;
			}
			return null;
		}

		public static CounterStat AggMax(this IEnumerable<CounterStat> items)
		{
			CounterStat result = new CounterStat();
			foreach (CounterStat item in items)
			{
				// Total starts at 0, so when every item's Total is negative the result is 0:
				// totals of -3 and -7 give 0.
				result.Total = Math.Max(result.Total, item.Total);
				result.Count += item.Count;
				result.HasErrors |= item.HasErrors;
				result.Tag = item.Tag;
			}
			if (result.Count == 0)
			{
				return null;
			}
			return result;
		}

		public static CounterStat Avg(this CounterStat stat)
		{
			// Null passes through, so a null from an aggregate stays null.
			if (stat == null)
			{
				return null;
			}
			CounterStat result = new CounterStat();
			result.Count = stat.Count;
			// With Count zero the Total stays at its default and no division happens; Total 30
			// over Count 4 gives 7.5. The Tag is not copied.
			if (result.Count > 0)
			{
				result.Total = stat.Total / result.Count;
			}
			result.HasErrors = stat.HasErrors;
			return result;
		}

		public static CounterStat SumAll(params CounterStat[] items)
		{
			// With no arguments this returns null, like any sum of zero counts.
			return items.AggSum();
		}

		#endregion

		#region Complex Calculations

		public static CounterStat CalcByPredicate(this IEnumerable<paRecord> records, string counterProp, string tagProp, float edgeValue, Func<float, float, bool> Calcfunc)
		{
			// Calcfunc(current, candidate) returning true makes the candidate the new extreme,
			// seeded with edgeValue. With edgeValue 0, (c, v) => v > c and values 3, 7, 5, Total
			// is 7, Tag comes from the record holding 7, and Count is 3.
			CounterStat result = new CounterStat();
			string taggedValue = null;
			float currentValue = edgeValue;
			foreach (paRecord item in records)
			{
				PerfCounter counter = item.GetCounter(counterProp);
				if (counter == null)
				{
					continue;
				}
				// Counters tagged ERR or N/A, ignoring case, are skipped and not counted; untagged
				// or other tagged counters are kept.
				if (!string.IsNullOrEmpty(((PerfData)counter).Tag) && IsNotAvailable(counter))
				{
					continue;
				}
				if (Calcfunc(currentValue, ((PerfData)counter).fCurrentValue))
				{
					currentValue = ((PerfData)counter).fCurrentValue;
					taggedValue = item.GetValue(tagProp) as string;
				}
				// Every usable counter is counted, not only those that won the comparison.
				result.Count++;
			}
			// If no value beat the seed, or the winner equals edgeValue, Total keeps its default.
			if (currentValue != edgeValue)
			{
				result.Total = currentValue;
			}
			result.Tag = taggedValue;
			if (result.Count == 0)
			{
				return null;
			}
			// With a single counted record, the tag is blanked.
			if (result.Count == 1)
			{
				result.Tag = string.Empty;
			}
			return result;
		}

		private static bool IsNotAvailable(PerfData perfData)
		{
			// The caller has already checked that Tag is not null or empty.
			if (!perfData.Tag.Equals(StatsExtensions.PIMNotCompliant, StringComparison.OrdinalIgnoreCase))
			{
				return perfData.Tag.Equals(StatsExtensions.NA, StringComparison.OrdinalIgnoreCase);
			}
			return true;
		}

		public static string GetVsanDiskConfiguration(this IEnumerable<paRecord> vsanDatastores)
		{
			List<string> vsanDiskConfigurationValues = new List<string>();
			foreach (paRecord vsanDatastore in vsanDatastores)
			{
				string vSanDiskConfiguration = vsanDatastore.GetValue("vSANDiskConfiguration") as string;
				if (!string.IsNullOrEmpty(vSanDiskConfiguration))
				{
					vsanDiskConfigurationValues.Add(vSanDiskConfiguration);
				}
			}
			return AddUpAllConfiguration(vsanDiskConfigurationValues);
		}

		private static string AddUpAllConfiguration(List<string> vsanDiskConfigurationValues)
		{
			// An empty list gives an empty string, and one value is returned unchanged.
			if (vsanDiskConfigurationValues.Count == 0)
			{
				return string.Empty;
			}
			if (vsanDiskConfigurationValues.Count == 1)
			{
				return vsanDiskConfigurationValues.First();
			}
			// With two or more values the result is "Hybrid" only if all of them equal hybrid
			// after ToLower. Any other mix, even two "All Flash" values, gives "All Flash/Hybrid".
			if (!vsanDiskConfigurationValues.All((string value) => value.ToLower().Equals("hybrid")))
			{
				return "All Flash/Hybrid";
			}
			return "Hybrid";
		}
		#endregion
	}
}
