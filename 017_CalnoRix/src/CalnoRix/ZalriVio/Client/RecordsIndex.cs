/*
 * Keeps an in-memory index for one table field, mapping each field value to the set of records
 * that hold it. Values are keys in a dictionary typed by the column's type, using a comparer
 * cached per table and field. Null values go to a separate set, because a dictionary cannot use
 * null as a key. A backlink map from record ID to the value the record was indexed under lets
 * removals and updates find the old set after the record's property has changed. AddRecord and
 * RemoveRecord take locks through a KeyedLockManager on the whole index and on the single value,
 * and return the handles they still hold through out parameters; UpdateRecord chains a remove and
 * an add.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Messages;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Properties;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client {
    public class RecordsIndex {
        public ZalriVioTableIndexDescriptor descriptor;
        /// <summary>
        /// Holds a Dictionary&lt;ColumnType, paRecordSet&gt; built by reflection in InitIndex and
        /// used through the non-generic IDictionary interface; every access to it locks syncRoot.
        /// </summary>
        private IDictionary recordsList;
        /// <summary>
        /// Set for records whose field value is null, kept outside recordsList because a dictionary
        /// cannot key on null.
        /// </summary>
        private paRecordSet nullRecordSet;
        /// <summary>
        /// Maps record ID to the value the record was last added under, guarded by
        /// backlinkSyncRoot; RemoveRecord reads the old value from here rather than from the
        /// record.
        /// </summary>
        protected Dictionary<string, object> backlink;
        protected IEqualityComparer comparer;
        protected object backlinkSyncRoot = new object();
        private object syncRoot = new object();

        /// <summary>
        /// Shared by all instances and keyed by table name and field name, so the comparer for a
        /// field is built once.
        /// </summary>
        private static MultiKeyConcurrentDictionary<string, string, IEqualityComparer> ComparerCache = new MultiKeyConcurrentDictionary<string, string, IEqualityComparer>();

        public RecordsIndex(ZalriVioTableIndexDescriptor descriptor) {
            this.descriptor = descriptor;
            InitIndex();
            backlink = new Dictionary<string, object>();
        }

        public string TableName {
            get {
                return descriptor.TableName;
            }
        }
        public string Field {
            get {
                return descriptor.FieldName;
            }
        }

        private void InitIndex() {
            ZalriVioFieldDescriptor fieldO = ZalriVioSchemaFactory.Schema.GetField(descriptor.TableName, descriptor.FieldName);
            comparer = GetValueComparer(descriptor.TableName, descriptor.FieldName);
            // For an int column this builds Dictionary<int, paRecordSet>; the one-argument
            // Activator call picks the constructor taking IEqualityComparer<TKey>, so the comparer
            // must also implement the generic interface for that type.
            Type t = typeof(Dictionary<,>).MakeGenericType(new Type[] { fieldO.ColumnType, typeof(paRecordSet) });
            recordsList = Activator.CreateInstance(t, comparer) as IDictionary;
        }

        /// <summary>
        /// Strings compare with the invariant culture and ignore case, so "Abc" and "ABC" fall into
        /// one set; any other column type gets EqualityComparer&lt;T&gt;.Default fetched through
        /// reflection.
        /// </summary>
        public static IEqualityComparer GetValueComparer(string tableName,string fieldName) {
            return ComparerCache.GetOrAdd(tableName, fieldName, () => {
                var field = ZalriVioSchemaFactory.Schema.GetField(tableName, fieldName);
                if (field.ColumnType == typeof(string))
                    return StringComparer.InvariantCultureIgnoreCase;
                //Get EqualityComparer<propertyValueType>.Default via reflection.
                var equalityComparer = typeof(EqualityComparer<>)
                    .MakeGenericType(field.ColumnType)
                    .GetProperty("Default", System.Reflection.BindingFlags.Static| System.Reflection.BindingFlags.Public)
                    .GetValue(null) as IEqualityComparer;
                return equalityComparer;
            });
        }

        /// <summary>
        /// Returns null when the record lacks the field, the predicate ignores the value, or the
        /// record is already in the set; otherwise it reports the value and whether a new set was
        /// created. Set creation uses a double check: an unlocked lookup, then the index-wide lock
        /// and a second lookup before CreateSet.
        /// </summary>
        internal virtual ValueSetEffect? AddRecord(paRecord record, KeyedLockManager frame, out LockHandle valueSetAction, out LockHandle groupCreateAction) {
            valueSetAction = null;
            groupCreateAction = null;
            try {
                if (record.Properties.TryGetValue(Field, out var property)) {
                    var value = property.Value;
                    if (descriptor.IgnoreValuePredicate != null) {
                        if (descriptor.IgnoreValuePredicate(value)) {
                            return null;
                        }
                    }
                    var set = GetSet(value);
                    // Taken from the first, unlocked lookup.
                    var setIsNew = set == null;
                    if (set == null) {
                        groupCreateAction = frame.Acquire(new IndexKey(this.descriptor));
                        set = GetSet(value);
                        if (set == null) {
                            set = CreateSet(value);
                        }
                        else {
                            // Another caller created the set between the two lookups, so the
                            // index-wide lock is released because nothing is being created here.
                            groupCreateAction.Dispose();
                            groupCreateAction = null;
                        }
                    }
                    valueSetAction = frame.Acquire(new PropertyKey(descriptor.TableName, descriptor.FieldName, value));
                    // A false result from Add means the record was already present, so the
                    // per-value lock is released straight away.
                    bool recordAlreadyInSet = !set.Add(record);
                    if (recordAlreadyInSet && valueSetAction != null) {
                        valueSetAction.Dispose();
                        valueSetAction = null;
                    }
                    // The backlink is written even when the record was already in the set.
                    lock (backlinkSyncRoot) {
                        backlink[record.ID] = value;
                    }
                    if (recordAlreadyInSet) {
                        return null;
                    }
                    return new ValueSetEffect() {
                        NewValue = value,
                        NewGroupCreated = setIsNew,
                        RecordID = record.ID
                    };
                }
                return null;
            }
            catch (Exception ex) {
                // Releases any handle still held, reports the failure, then rethrows so the
                // caller's out parameters come back null.
                ExceptionCleanup("AddIndex", ref valueSetAction, ref groupCreateAction, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Uses the backlink value, not the record's current property, and drops the backlink entry
        /// first. For example, if the set for "red" holds A and B, removing A leaves Count 1 and
        /// keeps the set; removing B then gives Count 0, RemoveSet("red") drops the key, and the
        /// effect reports GroupEmptifiedAndDeleted. Returns null if the record has no backlink, its
        /// set is missing, or the record is not in the set.
        /// </summary>
        internal virtual ValueUnsetEffect? RemoveRecord(paRecord record, KeyedLockManager frame, out LockHandle valueUnsetAction, out LockHandle setEmptifyAction) {
            valueUnsetAction = null;
            setEmptifyAction = null;
            try {
                string id = record.ID;
                object value;
                lock (backlinkSyncRoot) {
                    if (!backlink.TryGetValue(id, out value)) {
                        return null;
                    }
                    backlink.Remove(id);
                }
                paRecordSet set = null;
                // The index-wide lock is taken before the lookup because the set may be emptied
                // and removed below.
                setEmptifyAction = frame.Acquire(new IndexKey(this.descriptor));
                set = GetSet(value);
                if (set == null) {
                    setEmptifyAction.Dispose();
                    setEmptifyAction = null;
                }
                if (set == null) {
                    return null;
                }
                valueUnsetAction = frame.Acquire(new PropertyKey(descriptor.TableName, descriptor.FieldName, value));
                // recordExists is false when the ID was not in the set; the per-value lock is then
                // released.
                set.Remove(id, out bool recordExists);
                if (!recordExists && valueUnsetAction != null) {
                    valueUnsetAction.Dispose();
                    valueUnsetAction = null;
                }
                var setIsEmptyAndDeleted = set.Count == 0;
                if (setIsEmptyAndDeleted) {
                    if (setEmptifyAction == null) {
                        setEmptifyAction = frame.Acquire(new IndexKey(descriptor));
                    }
                    RemoveSet(value);
                }
                if (!recordExists) {
                    return null;
                }
                return new ValueUnsetEffect() {
                    OldValue = value,
                    GroupEmptifiedAndDeleted = setIsEmptyAndDeleted,
                    RecordID = record.ID
                };
            }
            catch (Exception ex) {
                ExceptionCleanup("RemoveIndex", ref valueUnsetAction, ref setEmptifyAction, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The parameter names reflect the remove path, but AddRecord also passes its handles here;
        /// each handle is disposed and nulled through ref, so the caller's out values end up null.
        /// The message reads "Failed to AddIndex to " or "Failed to RemoveIndex to " followed by
        /// the field name.
        /// </summary>
        private void ExceptionCleanup(string action,ref LockHandle valueUnsetAction, ref LockHandle setEmptifyAction, Exception ex) {
            if (setEmptifyAction != null) {
                setEmptifyAction.Dispose();
                setEmptifyAction = null;
            }
            if (valueUnsetAction != null) {
                valueUnsetAction.Dispose();
                valueUnsetAction = null;
            }
            ExceptionReporter.Report("Failed to " + action + " to " + Field, Field, ex);
        }

        /// <summary>
        /// If the record has no backlink, it is simply added. If the old and new values match under
        /// the comparer, nothing changes and no locks are taken: with the string comparer, "Open"
        /// to "OPEN" is a no-op and the backlink keeps "Open". Otherwise the record is removed and
        /// then re-added, or only removed when the field is gone. All lock handles are gathered in
        /// resultActions.
        /// </summary>
        internal virtual IndexUpdateEffect UpdateRecord(paRecord record, KeyedLockManager frame, out List<LockHandle> resultActions) {
            resultActions = new List<LockHandle>();
            bool recordExistedInIndexBefore;
            object o;
            lock (backlinkSyncRoot) {
                recordExistedInIndexBefore = backlink.TryGetValue(record.ID, out o);
            }
            if (!recordExistedInIndexBefore) {
                var valueSetEffect = AddRecord(record, frame, out var valueSetAction, out var groupCreateAction);
                resultActions.AddNonNullItems(valueSetAction, groupCreateAction);
                return new IndexUpdateEffect() {
                    ValueUnsetEffect = null,
                    ValueSetEffect = valueSetEffect
                };
            }
            else {
                if (record.Properties.TryGetValue(Field, out var property)) {
                    object newValue = property.Value;
                    if (comparer != null) { // if null(directory does not support comparer) the value off record is updated again to the backlink
                        if (comparer.Equals(o, newValue)) {
                            return new IndexUpdateEffect() {
                                ValueUnsetEffect = null,
                                ValueSetEffect = null
                            };
                        }
                    }
                    var valueUnsetEffect = RemoveRecord(record, frame, out var valueUnsetAction, out var setEmptifyAction);
                    resultActions.AddNonNullItems(valueUnsetAction, setEmptifyAction);
                    var valueSetEffect = AddRecord(record, frame, out var valueSetAction2, out var groupCreateAction2);
                    resultActions.AddNonNullItems(valueSetAction2, groupCreateAction2);
                    return new IndexUpdateEffect() {
                        ValueUnsetEffect = valueUnsetEffect,
                        ValueSetEffect = valueSetEffect
                    };
                }
                else {
                    var valueUnsetEffect = RemoveRecord(record, frame, out var valueUnsetAction, out var setEmptifyAction);
                    resultActions.AddNonNullItems(valueUnsetAction, setEmptifyAction);
                    return new IndexUpdateEffect() {
                        ValueUnsetEffect = valueUnsetEffect,
                        ValueSetEffect = null
                    };
                }
            }
        }

        /// <summary>
        /// Returns null when no set exists for the key, including a null key with no null set;
        /// AddRecord and RemoveRecord treat null as absent.
        /// </summary>
        internal virtual paRecordSet GetSet(object key) {
            if (key == null)
                return nullRecordSet;
            lock (syncRoot) {
                if (recordsList.Contains(key))
                    return recordsList[key] as paRecordSet;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetSet, but returns a fresh empty set instead of null; a found set is the
        /// live set stored in the index.
        /// </summary>
        public paRecordSet QueryRecordSet(object key) {
            if (key == null)
                return nullRecordSet ?? new paRecordSet();
            lock (syncRoot) {
                if (recordsList.Contains(key))
                    return recordsList[key] as paRecordSet;
            }
            return new paRecordSet();
        }

        /// <summary>
        /// Replaces any set already stored under the key, so callers look it up first while holding
        /// the index-wide lock.
        /// </summary>
        protected paRecordSet CreateSet(object key) {
            if (key == null) {
                nullRecordSet = new paRecordSet();
                return nullRecordSet;
            }
            var set = new paRecordSet();
            lock (syncRoot) {
                recordsList[key] = set;
            }
            return set;
        }

        protected void RemoveSet(object key) {
            if (key == null) {
                nullRecordSet = null;
                return;
            }
            lock (syncRoot) {
                recordsList.Remove(key);
            }
        }

        /// <summary>
        /// The set is looked up on each call, so a query sees changes made after it was created.
        /// </summary>
        public IRecordQuery CreateQuery(object key) {
            return new IndexQuery(this, key);
        }

        /// <summary>
        /// Returns a copy taken under the lock; the null value is not among the keys.
        /// </summary>
        public List<object> GetKeys() {
            lock (syncRoot) {
                return recordsList.Keys.Cast<object>().ToList();
            }
        }

        protected class IndexQuery : IRecordQuery {
            RecordsIndex index;
            object key;

            public IndexQuery(RecordsIndex index, object key) {
                this.index = index;
                this.key = key;
            }
            public paRecordSet GetAllRecords() {
                var set = index.GetSet(key);
                if (set == null)
                    set = new paRecordSet();
                return set;
            }

            public bool IsMatch(paRecord record) {
                // Tests whether the ID is in the current set for the key, whatever the record's
                // present field value.
                return GetAllRecords().Contains(record.ID);
            }
        }
    }
}
