/*
 * Wraps a value with a null flag fixed at construction, so that null, such as an empty float?, can
 * serve as a dictionary key. Implicit conversions let callers pass and read the bare value.
 */
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public struct NullObject<T>
	{
		[DefaultValue(true)]
		private readonly bool mNull;

		public T Item { get; private set; }

		private NullObject(T item, bool isNull) : this()
		{
			mNull = isNull;
			Item = item;
		}


		/// <summary>
		/// Boxing an empty nullable yields null, so new NullObject&lt;float?&gt;(null) is flagged
		/// as null.
		/// </summary>
		public NullObject(T item) : this(item, Equals(item, null))
		{
		}

		public static NullObject<T> Null()
		{
			return new NullObject<T>();
		}

		public bool IsNull()
		{
			return mNull;
		}

		public static implicit operator T(NullObject<T> nullObject)
		{
			return nullObject.Item;
		}

		public static implicit operator NullObject<T>(T item)
		{
			return new NullObject<T>(item);
		}

		public override string ToString()
		{
			if (Equals(Item, null))
			{
				return "NULL";
			}

			return Item.ToString();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return IsNull();
			}

			if ((obj is NullObject<T>) == false)
			{
				return false;
			}

			NullObject<T> other = (NullObject<T>)obj;

			if (IsNull())
			{
				return other.IsNull();
			}

			if (other.IsNull())
			{
				return false;
			}

			return Item.Equals(other.Item);
		}

		/// <summary>
		/// Reserves 0 for null wrappers by shifting non-negative hashes up by one: 0 becomes 1,
		/// while -5 stays -5.
		/// </summary>
		public override int GetHashCode()
		{
			if (mNull)
			{
				return 0;
			}

			int hashCode = Item.GetHashCode();
			if (hashCode >= 0)
			{
				hashCode += 1;
			}

			return hashCode;
		}
	}
}
