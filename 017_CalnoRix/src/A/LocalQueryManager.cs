/*
 * Value-equality keys for remote queries. RemoteQueryKey routes IEquatable Equals and GetHashCode
 * to the abstract IsEqualTo and ComputeHashCode, and RecordQueryKey implements both over a table
 * name and a record ID.
 */
using System;

namespace A
{
	internal abstract class RemoteQueryKey : IEquatable<RemoteQueryKey>
	{
		protected abstract bool IsEqualTo(RemoteQueryKey other);

		protected abstract int ComputeHashCode();

		protected RemoteQueryKey()
		{
		}

		public bool Equals(RemoteQueryKey other)
		{
			return this.IsEqualTo(other);
		}

		public override int GetHashCode()
		{
			return this.ComputeHashCode();
		}
	}

	internal class RecordQueryKey : RemoteQueryKey
	{
		public RecordQueryKey(string tableName, string recordId)
		{
			this.TableName = tableName;
			this.RecordID = recordId;
		}

		public string TableName { get; private set; }

		public string RecordID { get; private set; }

		protected override bool IsEqualTo(RemoteQueryKey other)
		{
			RecordQueryKey recordQueryKey = other as RecordQueryKey;
			// Equal only to another RecordQueryKey with the same TableName and RecordID, compared
			// ordinally. Null or any other subclass gives false.
			return recordQueryKey != null && recordQueryKey.TableName == this.TableName && recordQueryKey.RecordID == this.RecordID;
		}

		protected override int ComputeHashCode()
		{
			// The hash combines the same two fields that equality compares, so equal keys hash
			// alike.
			HashBuilder hashBuilder = HashBuilder.Start;
			hashBuilder = hashBuilder.AddItem(this.TableName);
			hashBuilder = hashBuilder.AddItem(this.RecordID);
			return hashBuilder.Hash;
		}
	}
}
