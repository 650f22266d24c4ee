/*
 * A record set that also indexes its records by GetResourceId(), using the add, remove and clear
 * hooks so the int lookup stays in step with the base collection.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paMachineResourceRecordSet<T> : paRecordSet<T> where T : paMachineResourceRecord
    {
		/// <summary>
		/// Holds one record per id; a later record with the same id replaces the earlier one here.
		/// </summary>
		Dictionary<int, T> rec2PA = new Dictionary<int, T>();

		public paMachineResourceRecordSet()
			: base()
		{
		}

		public T this[int key]
		{
			get
			{
				// An unknown id gives default(T), null for these record types, instead of
				// throwing.
				T ret ;
				TryGetRecord(key, out ret);
				return (ret);
			}
		}	
	
		public bool TryGetRecord(int resourceId, out T record)
		{
			return (rec2PA.TryGetValue(resourceId, out record));
		}

		protected override void OnItemAdded(T record)
		{
			rec2PA[record.GetResourceId()] = record;
			base.OnItemAdded(record);
		}

		protected override void OnItemRemoved(T ret)
		{
			base.OnItemRemoved(ret);
			rec2PA.Remove(ret.GetResourceId());
		}

		protected override void OnClear()
		{
			base.OnClear();
			rec2PA.Clear();
		}
	}
}
