/*
 * Keys for KeyedLockManager's dictionary: LockKey routes IEquatable equality and GetHashCode to
 * abstract members, so each subclass decides what counts as the same key. Keys of different
 * subclasses never compare equal, because each IsEqualTo first checks the other key's type, so a
 * table key and a record key for the same table lock separately.
 */
using System;
using System.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;

namespace paClient.Core.Locking
{
    internal abstract class LockKey : IEquatable<LockKey>
    {
        protected abstract bool IsEqualTo(LockKey other);
        protected abstract int ComputeHash();

        public bool Equals(LockKey other)
        {
            return IsEqualTo(other);
        }

        public override int GetHashCode()
        {
            return ComputeHash();
        }
    }

    internal class TableLockKey : LockKey
    {
        public TableLockKey(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }

        protected override bool IsEqualTo(LockKey other)
        {
            // String == is ordinal and case-sensitive, so "Hosts" and "hosts" are different keys.
            return other is TableLockKey key && TableName == key.TableName;
        }

        protected override int ComputeHash()
        {
            return TableName.GetHashCode();
        }
    }

    internal class RecordLockKey : LockKey
    {
        public RecordLockKey(string tableName, string recordId)
        {
            TableName = tableName;
            RecordID = recordId;
        }

        public string TableName { get; private set; }

        public string RecordID { get; private set; }

        protected override bool IsEqualTo(LockKey other)
        {
            var key = other as RecordLockKey;
            // Both table name and record ID must match.
            return key != null && key.TableName == TableName && key.RecordID == RecordID;
        }

        protected override int ComputeHash()
        {
            HashBuilder hash = HashBuilder.Start;
            hash = hash.AddItem<string>(TableName);
            hash = hash.AddItem<string>(RecordID);
            return hash.Hash;
        }
    }

    internal class PropertyValueLockKey : LockKey
    {
        /// <summary>
        /// Shared sentinel used in place of a null value, so the comparer is never handed null.
        /// </summary>
        private static readonly object NullValue = new object();
        private readonly IEqualityComparer _valueComparer;

        public PropertyValueLockKey(string tableName, string propertyName, object propertyValue)
        {
            TableName = tableName;
            PropertyName = propertyName;
            PropertyValue = propertyValue;
            // The comparer is chosen from the table and property names once, when the key is
            // built, and the key uses its own comparer when checking another.
            _valueComparer = RecordsIndex.GetValueComparer(tableName, propertyName);
        }

        public string TableName { get; set; }

        public string PropertyName { get; private set; }

        public object PropertyValue { get; private set; }

        protected override bool IsEqualTo(LockKey other)
        {
            var key = other as PropertyValueLockKey;
            if (key != null && TableName == key.TableName && PropertyName == key.PropertyName)
            {
                // Values are compared with the property's comparer rather than object.Equals,
                // after table and property names match.
                return _valueComparer.Equals(PropertyValue ?? NullValue, key.PropertyValue ?? NullValue);
            }

            return false;
        }

        protected override int ComputeHash()
        {
            HashBuilder hash = HashBuilder.Start;
            hash = hash.AddItem<string>(TableName);
            hash = hash.AddItem<object>(PropertyValue);
            hash = hash.AddItem<int>(_valueComparer.GetHashCode(PropertyValue ?? NullValue));
            return hash.Hash;
        }
    }

    internal class IndexLockKey : LockKey
    {
        public IndexLockKey(ZalriVioTableIndexDescriptor index)
        {
            Index = index;
        }

        public ZalriVioTableIndexDescriptor Index { get; private set; }

        protected override bool IsEqualTo(LockKey other)
        {
            // Equality and hash are whatever the index descriptor defines.
            return other is IndexLockKey key && Index.Equals(key.Index);
        }

        protected override int ComputeHash()
        {
            return Index.GetHashCode();
        }
    }
}
