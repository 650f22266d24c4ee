using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVioEvents.Lib;
using CalnoRix.ZalriVio.Communication.Data;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Schema.Extensions
{
    /// <summary>
    /// Database extension methods for IRecordsDB and It's operations of Select\Insert\Update\Delete.
    /// </summary>
    public static class RecordsDBExtensions
    {
        /// <summary>
        /// Builds records db table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tb">The table builder.</param>
        public static void BuildFromType<T>(this ZalriVioTableBuilder tb)
        {
            foreach (var prop in typeof(T).GetProperties())
            {
                // The lookup includes inherited attributes, and only the first
                // ZalriVioFieldAttribute found is used.
                var attr = prop.GetCustomAttributes(typeof(ZalriVioFieldAttribute), true).Cast<ZalriVioFieldAttribute>().FirstOrDefault();
                if (attr != null)
                {
                    // A null AltName falls back to the property name, so the field and
                    // FillProperties use the same key.
                    tb.AppendField(attr.AltName ?? prop.Name, prop.PropertyType, attr.Header, attr.Description, attr.Flags);
                }
                else //If the property is not tagged then just add it with the simple name
                {

                    // Untagged properties get no header, description or flags, only a name and
                    // type.
                    tb.AppendField(prop.Name, prop.PropertyType);
                }

            }
        }

        /// <summary>
        /// Inserts a new record into DB.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="data">The data.</param>
        public static void Insert(this IRecordsDB db, ZalriVioRecordData data)
        {
            // The record is built before the transaction is opened, and the transaction is
            // committed at once, so each call is a separate unit of work.
            var recordCreationParams = db.CreateCreationParams(data);
            var paRec = db.CreateRecord(recordCreationParams);
            var trans = db.CreateTransaction();
            trans.AddRecord(paRec);
            trans.Commit();
        }

        /// <summary>
        /// Inserts a new record into DB.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="record">The paRecord entity.</param>
        public static void Insert(this IRecordsDB db, paRecord record)
        {
            // This opens and commits its own transaction, so it cannot be combined with other
            // changes. Use the DBTransaction overload to batch inserts.
            var trans = db.CreateTransaction();
            trans.AddRecord(record);
            trans.Commit();
        }

        /// <summary>
        /// Updates a record in DB.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="record">The data.</param>
        public static void Update(this IRecordsDB db, ZalriVioRecordData record)
        {
            var trans = db.CreateTransaction();
            trans.Update(record);
            trans.Commit();
        }

        /// <summary>
        /// Removes a record in DB.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="record">The data.</param>
        public static void Delete(this IRecordsDB db, paRecord record)
        {
            var trans = db.CreateTransaction();
            trans.RemoveRecord(record.EntityName, record.ID);
            trans.Commit();
        }

        /// <summary>
        /// Deletes the batch.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="records">The records.</param>
        public static void DeleteBatch(this IRecordsDB db, IEnumerable<paRecord> records)
        {
            var trans = db.CreateTransaction();
            // One transaction is used for the whole batch, so every removal is committed together.
            // An empty sequence still commits an empty transaction.
            records.ForEach(record => trans.RemoveRecord(record.EntityName, record.ID));
            trans.Commit();
        }

        /// <summary>
        /// Deletes the batch.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="records">The records.</param>
        public static void DeleteBatch(this IRecordsDB db, IEnumerable<ZalriVioRecordData> records)
        {
            var trans = db.CreateTransaction();
            records.ForEach(record => trans.RemoveRecord(record.TableName, record.RecordId));
            trans.Commit();
        }

        /// <summary>
        /// Deletes the batch using existing transaction.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="records">The records.</param>
        /// <param name="transaction">The transaction.</param>
        public static void DeleteBatchExistingTransaction(this IRecordsDB db, IEnumerable<ZalriVioRecordData> records, DBTransaction transaction)
        {
            var trans = transaction;
            if (trans == null)
            { // create a new one only if it wasn't passed as argument
                trans = db.CreateTransaction();
            }
            records.ForEach(record => trans.RemoveRecord(record.TableName, record.RecordId));
            // This commits even a transaction supplied by the caller, so that transaction is
            // finished when the method returns. Changes added to it earlier are committed here
            // too.
            trans.Commit();
        }

        /// <summary>
        /// Deletes the batch.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="records">The records accessors.</param>
        public static void DeleteBatch(this IRecordsDB db, IEnumerable<BaseAccessor> records)
        {
            // GetDirtyData supplies the TableName and RecordId used for each removal. The sequence
            // is lazy and is enumerated inside the delegated DeleteBatch.
            DeleteBatch(db, records.Select(c => c.GetDirtyData()));
        }

        /// <summary>
        /// Deletes the specified record.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="data">The data.</param>
        public static void Delete(this IRecordsDB db, ZalriVioRecordData data)
        {
            var trans = db.CreateTransaction();
            trans.RemoveRecord(data.TableName, data.RecordId);
            trans.Commit();
        }

        /// <summary>
        /// Deletes the specified record.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="id">The identifier.</param>
        public static void Delete(this IRecordsDB db, string tableName, string id)
        {
            var trans = db.CreateTransaction();
            trans.RemoveRecord(tableName, id);
            trans.Commit();
        }

        /// <summary>
        /// Creates the record.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="data">The data.</param>
        /// <returns>paRecord.</returns>
        public static paRecord CreateRecord(this IRecordsDB db, ZalriVioRecordData data)
        {
            // This only builds the record and does not add it to any transaction.
            var recordCreationParams = db.CreateCreationParams(data);
            return db.CreateRecord(recordCreationParams);
        }

        /// <summary>
        /// Inserts the specified transaction.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="db">The database.</param>
        /// <param name="data">The data.</param>
        public static void Insert(this DBTransaction transaction, IRecordsDB db, ZalriVioRecordData data)
        {
            var recordCreationParams = db.CreateCreationParams(data);
            var paRec = db.CreateRecord(recordCreationParams);
            // This only adds the record to the given transaction. Committing it is left to the
            // caller.
            transaction.AddRecord(paRec);
        }

        /// <summary>
        /// Bulks insert a collection of records as a transaction.
        /// </summary>
        /// <param name="db">The records DB.</param>
        /// <param name="collection">The collection of records to insert.</param>
        /// <returns></returns>
        public static List<paRecord> BulkInsert(this IRecordsDB db, IEnumerable<ZalriVioRecordData> collection)
        {
            var transaction = db.CreateTransaction();
            var insertedRecords = collection.Select(c =>
            {
                var recordCreationParams = db.CreateCreationParams(c);
                var paRec = db.CreateRecord(recordCreationParams);
                transaction.AddRecord(paRec);
                return paRec;
            }).ToList();
            // All records are committed in one transaction. The returned list holds the created
            // paRecord objects in input order.
            transaction.Commit();
            return insertedRecords;
        }

        public static void BulkDelete(this IRecordsDB db, IEnumerable<paRecord> collection)
        {
            var transaction = db.CreateTransaction();
            collection.ForEach(record => transaction.RemoveRecord(record.EntityName, record.ID));
            transaction.Commit();
        }

        public static void BulkUpdate(this IRecordsDB db, IEnumerable<ZalriVioRecordData> collection)
        {
            var transaction = db.CreateTransaction();
            collection.ForEach(record => transaction.Update(record));
            transaction.Commit();
        }

        /// <summary>
        /// Fills the instance with public properties and attributes as ZalriVioRecordData for DB insertion.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The record.</param>
        /// <param name="item">The item.</param>
        public static void FillProperties<T>(this ZalriVioRecordData data, T item)
        {
            foreach (var propInfo in typeof(T).GetProperties())
            {
                // The naming rule is the same as in BuildFromType (AltName, else the property
                // name). This keeps the property keys matching the field names of a table built
                // from the same type.
                string propName = (propInfo.GetCustomAttributes(typeof(ZalriVioFieldAttribute), true)
                    .Cast<ZalriVioFieldAttribute>().FirstOrDefault())?.AltName ?? propInfo.Name;
                // Every public property is copied, tagged or not, just as BuildFromType appends
                // every property as a field.
                var value = propInfo.GetValue(item);
                data.AddOrUpdateProperty(propName, value);
            }
        }

        /// <summary>
        /// Merges the snapshot's state with the database's state of instances belonging to the target.
        /// Snapshot records whose ID is not in the DB are inserted, records whose ID is already in the DB
        /// are updated, and DB records of the target whose ID is not in the snapshot are removed.
        /// </summary>
        /// <param name="db">The DB context.</param>
        /// <param name="target">The target.</param>
        /// <param name="snapshot">The inspected target's snapshot - contains everything the target manages.</param>
        /// <returns> A transaction that contains all missing records and removal of rooted objects</returns>
        /// <exception cref="System.ArgumentNullException">snapshot</exception>
        public static DBTransaction Merge(this IRecordsDB db, ResourceDescriptor target, IEnumerable<ZalriVioRecordData> snapshot)
        {
            if (snapshot == null)
            {
                throw new ArgumentNullException("Invalid input for synching the target DB state. Recent data is null");
            }
            // The query results are cast to paRecord, so any result of another type throws
            // InvalidCastException here. Only the IDs are kept, which means a match is decided by
            // RecordId alone.
            var instances = db.Query(target).Cast<paRecord>().Select(i => i.ID).ToHashSet();
            var activeAccessors = snapshot.Select(s => s.RecordId).ToHashSet();
            // GroupBy is deferred, so the split into Add and Update runs when the foreach
            // enumerates it. This works because instances is already filled by then. A snapshot
            // with the same RecordId twice puts both entries in one group, so that ID is inserted
            // or updated twice.
            var all = snapshot.GroupBy(i =>
            {
                if (!instances.Contains(i.RecordId))
                {
                    return RecordEventType.Add;
                }
                return RecordEventType.Update;
            });
            // This is lazy and runs only at the ForEach below, against the two sets built above.
            // For example, DB IDs {a,b} and snapshot IDs {b,c} give c as Add, b as Update and a as
            // unused.
            var unused = instances.Where(i => !activeAccessors.Contains(i));
            var trans = db.CreateTransaction();
            foreach (var rs in all)
            {
                if (rs.Key == RecordEventType.Add)
                {
                    rs.ForEach(r => trans.Insert(db, r));
                }
                else
                {
                    rs.ForEach(r =>
                    {
                        trans.Update(r);
                    });
                }
            }

            // Stale records are removed from the table named by target.ResourceName. MergeOptions
            // instead uses each record's own EntityName.
            unused.ForEach(u => trans.RemoveRecord(target.ResourceName, u));

            // The transaction is returned without Commit, so nothing reaches the store until the
            // caller commits it. Callers can add further changes first so everything is applied
            // together.
            return trans;
        }

        /// <summary>
        /// Merges the source's state with the database's state of instances belonging to the target,
        /// with optional handlers for each case:
        ///     1. A source record not found in the DB is inserted, or passed to onNoTargetMatch if given.
        ///     2. A source record found in the DB is updated, or passed with the matched DB record to onMatch if given.
        ///     3. A DB record not found in the source is removed, or passed to onNoSourceMatch if given.
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="onNoTargetMatch">Handler for source records that have no DB record.</param>
        /// <param name="onMatch">Handler for source records that match a DB record.</param>
        /// <param name="onNoSourceMatch">Handler for DB records that have no source record.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static DBTransaction MergeOptions(this IRecordsDB db, ResourceDescriptor target, IEnumerable<ZalriVioRecordData> source, Action<DBTransaction, ZalriVioRecordData> onNoTargetMatch = null, Action<DBTransaction, paRecord, ZalriVioRecordData> onMatch = null, Action<DBTransaction, paRecord> onNoSourceMatch = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException("Invalid input for synching the target DB state. Recent data is null");
            }
            // ToDictionary throws ArgumentException if the query returns two records with the same
            // ID. The full records are kept, not just the IDs, so onMatch and onNoSourceMatch can
            // receive the stored paRecord.
            var instances = db.Query(target).Cast<paRecord>().ToDictionary(c => c.ID);
            var activeAccessors = source.Select(s => s.RecordId).ToHashSet();
            var snapshotGroup = source.GroupBy(i =>
            {
                if (!instances.ContainsKey(i.RecordId))
                {
                    return RecordEventType.Add;
                }
                return RecordEventType.Update;
            });

            // This is deferred like the grouping and is enumerated once in the branch chosen
            // below. Handlers receive the stored paRecord rather than the snapshot data.
            var unusedinstances = instances.Where(i => !activeAccessors.Contains(i.Key)).Select(i => i.Value);

            var trans = db.CreateTransaction();
            foreach (var rs in snapshotGroup)
            {
                if (rs.Key == RecordEventType.Add)
                {
                    // When a handler is given, it replaces the default insert for that case. The
                    // handler must add the record to trans itself if it should be stored.
                    if (onNoTargetMatch == null)
                    {
                        rs.ForEach(r => trans.Insert(db, r));
                    }
                    else
                    {
                        rs.ForEach(r => onNoTargetMatch(trans, r));
                    }
                }
                else
                {
                    if (onMatch == null)
                    {
                        rs.ForEach(r =>
                        {
                            trans.Update(r);
                        });
                    }
                    else
                    {
                        rs.ForEach(newState =>
                        {
                            // The indexer cannot miss here, because the Update group only holds
                            // RecordIds that ContainsKey found in instances.
                            var matched = instances[newState.RecordId];
                            onMatch(trans, matched, newState);
                        });
                    }
                }
            }
            if (onNoSourceMatch == null)
            {
                unusedinstances.ForEach(u => trans.RemoveRecord(u.EntityName, u.ID));
            }
            else
            {
                unusedinstances.ForEach(u => onNoSourceMatch(trans, u));
            }

            // As with Merge, the caller owns the returned transaction and must commit it.
            return trans;
        }


    }
}
