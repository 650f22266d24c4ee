/*
 * Keeps a load figure built from values reported per key and sub-key. SetValue stores a value
 * under a sub-key in that key's own aggregator, then writes the aggregator's sum into the totals
 * under the key. Value reports the sum or the average of those per-key sums, as chosen at
 * construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace paClient.Core
{
	internal class LoadAggregator
	{
		public LoadAggregator()
		{
		}

		/// <summary>
		/// The parameterless constructor leaves useAverage false, so Value gives the sum.
		/// </summary>
		public LoadAggregator(bool useAverage)
		{
			this.useAverage = useAverage;
		}

		public void SetValue(string key, int subKey, float value)
		{
			if (!this.perKey.ContainsKey(key))
			{
				this.perKey.Add(key, new LoadAggregator.ValueAggregator<int>());
			}
			this.perKey[key].Set(subKey, value);
			this.totals.Set(key, this.perKey[key].Sum);
		}

		public void RemoveValue(string key, int subKey)
		{
			if (!this.perKey.ContainsKey(key))
			{
				return;
			}
			this.perKey[key].Remove(subKey);
			// A key leaves the totals only when its last sub-key goes. Remove touches only the
			// totals, so the emptied per-key aggregator stays and a later SetValue for that key
			// reuses it.
			if (this.perKey[key].Count == 0)
			{
				this.Remove(key);
			}
		}

		public void Remove(string key)
		{
			this.totals.Remove(key);
		}

		public float Value
		{
			get
			{
				if (!this.useAverage)
				{
					return this.totals.Sum;
				}
				return this.totals.Average;
			}
		}

		private bool useAverage;

		private LoadAggregator.ValueAggregator<string> totals = new LoadAggregator.ValueAggregator<string>();

		private Dictionary<string, LoadAggregator.ValueAggregator<int>> perKey = new Dictionary<string, LoadAggregator.ValueAggregator<int>>();

		private class ValueAggregator<TKey>
		{
			public ValueAggregator()
			{
			}

			public int Count
			{
				get
				{
					return this.values.Count;
				}
			}

			public void Set(TKey key, float value)
			{
				float delta = 0f;
				int added = 0;
				if (!this.values.ContainsKey(key))
				{
					this.values.Add(key, value);
					added = 1;
					this.sum += value;
					delta = value;
				}
				else
				{
					delta = value - this.values[key];
					this.sum += delta;
					this.values[key] = value;
				}
				if (this.Count > 0)
				{
					// Running average, starting empty: Set(a, 4) gives (0*0+4)/1 = 4. Set(b, 2)
					// gives (4*1+2)/2 = 3. Set(a, 6) has delta 2 and added 0, which gives
					// (3*2+2)/2 = 4.
					this.average = (this.average * (float)(this.Count - added) + delta) / (float)this.Count;
					return;
				}
				this.average = 0f;
			}

			public void Remove(TKey key)
			{
				if (!this.values.ContainsKey(key))
				{
					return;
				}
				float removed = this.values[key];
				this.values.Remove(key);
				this.sum -= removed;
				if (this.Count > 0)
				{
					// This backs out one value. With a=6 and b=2 averaging 4, Remove(b) gives
					// (4*2-2)/1 = 6.
					this.average = (this.average * (float)(this.Count + 1) - removed) / (float)this.Count;
					return;
				}
				this.average = 0f;
			}

			public float Sum
			{
				get
				{
					return this.sum;
				}
			}

			public float Average
			{
				get
				{
					return this.average;
				}
			}

			private float sum;

			private float average;

			private Dictionary<TKey, float> values = new Dictionary<TKey, float>();
		}
	}
}
