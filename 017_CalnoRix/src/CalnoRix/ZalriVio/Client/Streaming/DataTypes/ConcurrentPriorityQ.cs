/*
 * Adapts ConcurrentPriorityQueue to IProducerConsumerCollection. Each item is stored as a pair
 * whose key and value are both the item, and enumeration, ToArray, TryDequeue, TryPeek and the
 * typed CopyTo project those pairs back to bare values. Count, SyncRoot, IsSynchronized and the
 * non-generic CopyTo go straight to the wrapped queue.
 */
using log4net;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class ConcurrentPriorityQ<TValue> : IProducerConsumerCollection<TValue>
		where TValue : IComparable<TValue>
	{
		private readonly ConcurrentPriorityQueue<TValue, TValue> _queue = new ConcurrentPriorityQueue<TValue, TValue>();
		private static readonly ILog _log = LogManager.GetLogger("ConcurrentPriorityQ");

		/// <summary>
		/// Any exception from Enqueue is caught and reported as false instead of propagating.
		/// </summary>
		public bool TryAdd(TValue item)
		{
			try
			{
				Enqueue(item);
			}
			catch
			{
				return false;
			}

			return true;
		}
		public bool TryTake(out TValue item)
		{
			return TryDequeue(out item);
		}
		public int Count { get { return _queue.Count; } }
		public object SyncRoot { get { return ((ICollection)_queue).SyncRoot; } }
		public bool IsSynchronized { get { return ((ICollection)_queue).IsSynchronized; } }
		public void CopyTo(Array array, int index) { ((ICollection)_queue).CopyTo(array, index); }

		public IEnumerator<TValue> GetEnumerator()
		{
			IEnumerable<TValue> en = _queue.Select(e => e.Value);

			return en.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			IEnumerable<TValue> en = _queue.Select(e => e.Value);

			IEnumerator<TValue> ien = en.GetEnumerator();

			return ien;
		}

		/// <summary>
		/// Snapshots the values into a new array first, then copies it; Array.CopyTo throws if the
		/// destination lacks room from index onward.
		/// </summary>
		public void CopyTo(TValue[] array, int index)
		{
			IEnumerable<TValue> vals = _queue.Select(v => v.Value);
			TValue[] arr = vals.ToArray();
			arr.CopyTo(array, index);
		}
		public TValue[] ToArray()
		{
			TValue[] valsArr = _queue.Select(v => v.Value).ToArray();

			return valsArr;
		}


		public void Enqueue(TValue value)
		{
			_queue.Enqueue(new KeyValuePair<TValue, TValue>(value, value));
		}

		/// <summary>
		/// On an empty queue, returns false with result set to default.
		/// </summary>
		public bool TryDequeue(out TValue result)
		{
			KeyValuePair<TValue, TValue> pair;
			if (_queue.TryDequeue(out pair))
			{
				result = pair.Value;
				return true;
			}

			result = default(TValue);
			return false;
		}

		public bool TryPeek(out TValue result)
		{
			KeyValuePair<TValue, TValue> pair;
			if (_queue.TryPeek(out pair))
			{
				result = pair.Value;
				return true;
			}

			result = default(TValue);
			return false;
		}

		public void Clear()
		{
			_queue.Clear();
		}

		/// <summary>
		/// Copies the raw key/value pairs rather than bare values.
		/// </summary>
		public void CopyTo(KeyValuePair<TValue, TValue>[] array, int index)
		{
			((IProducerConsumerCollection<KeyValuePair<TValue, TValue>>)_queue).CopyTo(array, index);
		}
	}
}
