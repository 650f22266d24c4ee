using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	/// <summary>
	/// Maps each value, including null through NullObject, to an accumulated weight. AddOrUpdate
	/// sums the weights for repeated values, so adding 2.5 with weight 3 and then with weight 2
	/// holds 5.
	/// </summary>
	public class WeightedSummary : Dictionary<NullObject<float?>, int>, System.ICloneable
	{

		public void AddOrUpdate(float? key, int weight)
		{
			if (ContainsKey(key))
			{
				this[key] = this[key] + weight;
			}
			else
			{
				this[key] = weight;
			}
		}


		public object Clone()
		{
			WeightedSummary clone = new WeightedSummary();

			foreach (var record in this)
			{
				clone.Add(record.Key, record.Value);
			}
			return clone;
		}


		/// <summary>
		/// Yields null when the summary is null or empty; otherwise returns whichever key
		/// enumeration yields first.
		/// </summary>
		public static implicit operator float?(WeightedSummary summary)
		{
			if (summary == null || summary.Count == 0)
			{
				return new float?();
			}

			foreach (var pair in summary.Keys)
			{
				return pair.Item;
			}

			return new float?();
		}
	}

}
