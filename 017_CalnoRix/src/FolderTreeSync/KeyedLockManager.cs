/*
 * Provides a lock per key. Acquire enters the monitor of a LockHandle shared by all equal keys,
 * and disposing the handle exits that monitor and unregisters the handle once no caller holds it
 * or waits on it. The key types describe a table, a record within a table, a property value within
 * a table, or a table index, so threads that name the same thing contend on the same handle.
 * Handles are created on demand and removed when their count reaches zero, so the dictionary keeps
 * only keys that are in use.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FolderTreeSync
{
    /// <summary>
    /// Routes Equals(RecordKey2) and GetHashCode to the abstract members, so the manager's
    /// dictionary, which uses the default comparer and therefore IEquatable&lt;RecordKey2&gt;,
    /// compares keys by content.
    /// </summary>
    abstract class RecordKey2 : IEquatable<RecordKey2>
    {
        protected RecordKey2()
        {
        }

        protected abstract bool KeyEquals(RecordKey2 other);

        protected abstract int ComputeKeyHash();

        public bool Equals(RecordKey2 other)
        {
            return KeyEquals(other);
        }

        public override int GetHashCode()
        {
            return ComputeKeyHash();
        }
    }

    class TableKey : RecordKey2
    {
        public TableKey(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }

        protected override bool KeyEquals(RecordKey2 other)
        {
            // Keys of different subclasses never compare equal, even when they name the same
            // table.
            if (other is TableKey otherTableKey)
            {
                return TableName == otherTableKey.TableName;
            }
            return false;
        }

        protected override int ComputeKeyHash()
        {
            return TableName.GetHashCode();
        }
    }

    class RecordIdKey : RecordKey2
    {
        public RecordIdKey(string tableName, string recordID)
        {
            TableName = tableName;
            RecordID = recordID;
        }

        public string TableName { get; private set; }
        public string RecordID { get; private set; }

        protected override bool KeyEquals(RecordKey2 other)
        {
            if (other is RecordIdKey otherRecordKey)
            {
                if (otherRecordKey.TableName == TableName)
                {
                    return otherRecordKey.RecordID == RecordID;
                }
            }
            return false;
        }

        protected override int ComputeKeyHash()
        {
            return HashBuilder.Start
                .AddItem(TableName)
                .AddItem(RecordID)
                .Hash;
        }
    }

    class PropertyKey : RecordKey2
    {
        public PropertyKey(string tableName, string propertyName, object propertyValue)
        {
            TableName = tableName;
            PropertyName = propertyName;
            PropertyValue = propertyValue;
            // The comparer is chosen per table and property, and it decides both equality and part
            // of the hash of the value.
            m_dbProperty = CalnoRix.ZalriVio.Client.RecordsIndex.GetValueComparer(tableName, propertyName);
        }

        private IEqualityComparer m_dbProperty;

        /// <summary>
        /// Sentinel used in place of null so the comparer is never given null; two null values are
        /// compared as the sentinel against itself.
        /// </summary>
        private static object NULL = new object();

        public string TableName { get; set; }

        public string PropertyName { get; private set; }

        public object PropertyValue { get; private set; }

        protected override bool KeyEquals(RecordKey2 other)
        {
            if (other is PropertyKey otherRecordPropertyKey)
            {
                if (TableName == otherRecordPropertyKey.TableName)
                {
                    if (PropertyName == otherRecordPropertyKey.PropertyName)
                    {
                        return m_dbProperty.Equals(PropertyValue != null ? PropertyValue : NULL, otherRecordPropertyKey.PropertyValue != null ? otherRecordPropertyKey.PropertyValue : NULL);
                    }
                }
            }
            return false;
        }

        protected override int ComputeKeyHash()
        {
            return HashBuilder.Start
                .AddItem(TableName)
                .AddItem(PropertyValue)
                .AddItem(m_dbProperty.GetHashCode(PropertyValue == null ? NULL: PropertyValue))
                .Hash;
        }
    }

    class IndexKey : RecordKey2
    {
        public IndexKey(CalnoRix.ZalriVio.Schema.ZalriVioTableIndexDescriptor index)
        {
            Index = index;
        }

        public CalnoRix.ZalriVio.Schema.ZalriVioTableIndexDescriptor Index { get; private set; }

        protected override bool KeyEquals(RecordKey2 other)
        {
            if(other is IndexKey rik)
            {
                return Index.Equals(rik.Index);
            }
            return false;
        }

        protected override int ComputeKeyHash()
        {
            return Index.GetHashCode();
        }
    }

    class LockHandle : IDisposable
    {
        internal LockHandle(RecordKey2 key, KeyedLockManager parent)
        {
            this.m_parent = parent;
            this.key = key;
        }

        private KeyedLockManager m_parent;
        internal RecordKey2 key;
        /// <summary>
        /// Counts callers that hold this handle or are waiting on it, and it is changed only under
        /// the m_nodes lock.
        /// </summary>
        internal volatile int refCount = 0;
        /// <summary>
        /// Must run on the thread that called Acquire, since Monitor.Exit throws
        /// SynchronizationLockException otherwise; the monitor is released before the count drops,
        /// so a waiter may enter while the handle is still registered.
        /// </summary>
        public void Dispose()
        {
            System.Threading.Monitor.Exit(this);
            m_parent.Release(this);
        }
    }

    class KeyedLockManager
    {
        Dictionary<RecordKey2, LockHandle> m_nodes = new Dictionary<RecordKey2, LockHandle>();

        public KeyedLockManager()
        {
        }

        public LockHandle Acquire(RecordKey2 key)
        {
            LockHandle node;
            lock (m_nodes)
            {
                // The handle is found or created and its count raised under the dictionary lock,
                // before any blocking, so Release cannot remove a handle that another thread is
                // about to wait on.
                node = m_nodes.GetOrAdd(key, () => new LockHandle(key, this));
                node.refCount++;
            }
            // Blocks outside the dictionary lock, so waiting on one key does not stall other keys;
            // for example, if A and B acquire the same key the count is 2, B blocks until A
            // disposes, and A's release leaves 1, so the entry stays for B.
            System.Threading.Monitor.Enter(node);
            return node;
        }

        internal void Release(LockHandle node)
        {
            lock (m_nodes)
            {
                var key = node.key;
                node.refCount--;
                // At zero the entry is removed, and a later Acquire for an equal key creates a new
                // handle.
                if (node.refCount == 0)
                {
                    m_nodes.Remove(key);
                }
            }
        }
    }
}
