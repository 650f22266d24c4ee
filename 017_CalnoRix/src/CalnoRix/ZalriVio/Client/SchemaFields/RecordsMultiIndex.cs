/*
 * Keeps an index in which a record's field value is split into pieces and the record joins one
 * record set per piece, so one record can sit in several sets. The unsplit value last indexed for
 * each record is kept in `backlink` by record ID; removal and update read it back to know which
 * sets to leave, and update adds or removes only the pieces that changed. Set lookup, creation and
 * deletion run while a handle on the index-level key is held. Each membership change runs under a
 * handle on that piece's property key. Every helper disposes its handle before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using FolderTreeSync;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
   public class RecordsMultiIndex : RecordsIndex
   {
      /// <summary>
      /// Taken from the descriptor; only ever called with a non-empty string. It must give the same
      /// pieces for the same value, because removal re-splits the stored backlink value to find the
      /// sets the record joined.
      /// </summary>
      private Func<string, string[]> _splitterFunc;

      public RecordsMultiIndex(ZalriVioTableIndexDescriptor descriptor) : base(descriptor)
      {
         _splitterFunc = descriptor.DescriptorSplitterFunc;
      }

      private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Returns null, and leaves the index and backlink untouched, when the field is missing, its
      /// text form is empty (a null value converts to empty), or the ignore predicate matches. Both
      /// out handles always come back null, since each helper disposes and clears its handle.
      /// </summary>
      internal override ValueSetEffect? AddRecord(paRecord record, KeyedLockManager recordUpdateContext, out LockHandle updatedGroup,
         out LockHandle createdGroup)
      {
         createdGroup = null;
         updatedGroup = null;
         if (record.Properties.TryGetValue(Field, out var property))
         {
            var value = property.Value;
            var valueAsString = Convert.ToString(value);
            var newEffectualValues = new List<string>();

            if (!string.IsNullOrEmpty(valueAsString))
            {
               // Ignored values get no backlink entry, so a later RemoveRecord for this record
               // returns null, and UpdateRecord routes it back through AddRecord.
               if (descriptor.IgnoreValuePredicate != null && descriptor.IgnoreValuePredicate(value))
                  return null;

               var newGroupCreated = false;
               var recordsSetGroupExists = false;
               // Each piece is handled on its own. For example, a splitter giving ["a","b"] puts
               // the record in the "a" set and the "b" set, creating either set if it is missing.
               foreach (var splitValue in _splitterFunc(valueAsString))
               {
                  var paRecords = GetSet(splitValue);
                  // Sticky: once any piece had no set before EnsureSet, NewGroupCreated stays true
                  // for the whole call.
                  newGroupCreated = paRecords == null || newGroupCreated;
                  EnsureSet(recordUpdateContext, ref createdGroup, splitValue, ref paRecords);
                  var effectualValueAdded = false;
                  // The flag comes back true when the set's Add returned false. Only pieces whose
                  // Add returned true are listed in NewValue.
                  AddToSet(record, recordUpdateContext, out updatedGroup, splitValue, ref paRecords, out effectualValueAdded);
                  recordsSetGroupExists |= effectualValueAdded;
                  if (!effectualValueAdded)
                     newEffectualValues.Add(splitValue);
               }


               // The original object is stored, not the split pieces, so removal re-runs the
               // splitter on it.
               lock (backlinkSyncRoot)
               {
                  backlink[record.ID] = value;
               }

               // If the set's Add returned false for any piece, no effect is reported, even though
               // the other pieces were still added.
               if (recordsSetGroupExists)
                  return null;

               return new ValueSetEffect()
               {
                  NewValue = newEffectualValues.ToArray(),
                  NewGroupCreated = newGroupCreated,
                  RecordID = record.ID
               };
            }
         }

         return null;
      }

      /// <summary>
      /// The backlink entry is removed first, under its own lock, so the record counts as unindexed
      /// even if no set reports a removal. Returns null when there was no backlink or no set
      /// reported removing the record.
      /// </summary>
      internal override ValueUnsetEffect? RemoveRecord(paRecord record,
         KeyedLockManager recordUpdateContext,
         out LockHandle groupEmptified, out LockHandle groupDeleted)
      {
         groupEmptified = null;
         groupDeleted = null;
         var recordID = record.ID;

         object valueOfRemovedProperty;

         lock (backlinkSyncRoot)
         {
            if (!backlink.TryGetValue(recordID, out valueOfRemovedProperty))
               return null;

            var removed = backlink.Remove(recordID);
            Debug.Assert(removed);
         }

         paRecordSet recordSet = null;
         bool anyValueRemoved = false;
         bool anyGroupDeleted = false;
         var oldValueAsString = Convert.ToString(valueOfRemovedProperty);
         var removedEffectualValues = new List<string>();

         if (!string.IsNullOrEmpty(oldValueAsString))
         {
            // For each piece, the set is looked up under the index-key handle, the record is
            // removed under the piece's property-key handle, and an emptied set is then deleted
            // under a fresh index-key handle. The handle is cleared after the lookup so
            // RemoveSetIfEmpty acquires its own.
            foreach (var splitValue in _splitterFunc(oldValueAsString))
            {
               groupDeleted = recordUpdateContext.Acquire(new IndexKey(descriptor));
               recordSet = GetSet(splitValue);
               groupDeleted?.Dispose(); groupDeleted = null;
               if (recordSet != null)
               {
                  var junk = false;
                  RemoveFromSet(recordUpdateContext, out groupEmptified, recordID, splitValue, recordSet, out junk);
                  anyValueRemoved |= junk;
                  if (junk)
                     removedEffectualValues.Add(splitValue);
                  // Runs only when the set was found, so a piece without a set is skipped
                  // entirely.
                  var effectualValueRemoved = RemoveSetIfEmpty(recordUpdateContext, ref groupDeleted, recordSet, splitValue);
                  anyGroupDeleted |= effectualValueRemoved;
               }

            }
         }

         if (!anyValueRemoved)
            return null;

         return new ValueUnsetEffect()
         {
            OldValue = removedEffectualValues.ToArray(),
            GroupEmptifiedAndDeleted = anyGroupDeleted,
            RecordID = record.ID
         };
      }

      /// <summary>
      /// Deletes the piece's set only when its Count is zero, and returns whether it did. A handle
      /// passed in is reused; otherwise an index-key handle is acquired. Either way the handle is
      /// disposed and set to null before returning.
      /// </summary>
      private bool RemoveSetIfEmpty(KeyedLockManager recordUpdateContext,
         ref LockHandle groupDeleted, paRecordSet recordSet,
         string splitValue)
      {
         bool deletedSetRemovalRequired = recordSet.Count == 0;
         if (deletedSetRemovalRequired)
         {
            if (groupDeleted == null)
            {
               groupDeleted = recordUpdateContext.Acquire(
                  new IndexKey(descriptor));
            }

            RemoveSet(splitValue);

            if (groupDeleted != null)
            {
               groupDeleted.Dispose();
               groupDeleted = null;
            }

         }

         return deletedSetRemovalRequired;
      }

      /// <summary>
      /// Holds the property-key handle for this piece only during the Remove call. The out handle
      /// always ends null, and valueRemoved reports what the set's Remove said.
      /// </summary>
      private void RemoveFromSet(KeyedLockManager recordUpdateContext, out LockHandle groupEmptified,
      string recordID, object splitValue, paRecordSet recordSet,
         out bool valueRemoved)
      {
         groupEmptified =
            recordUpdateContext.Acquire(
               new PropertyKey(descriptor.TableName, descriptor.FieldName,
                  splitValue));
         recordSet.Remove(recordID, out valueRemoved);
         groupEmptified?.Dispose();
         groupEmptified = null;
      }

      /// <summary>
      /// Empty or null values split to no pieces, so the splitter never sees an empty string.
      /// Except works set-wise and drops duplicates. Example: old pieces ["a","b"] and new pieces
      /// ["b","c"] give removed ["a"] and added ["c"]; "b" is left alone.
      /// </summary>
      private void ComputeValueDiff(object oldValue, object newValue,
         out List<string> removedValues, out List<string> addedValues)
      {
         removedValues = new List<string>();
         addedValues = new List<string>();
         var oldValueAsString = Convert.ToString(oldValue);
         var newValueAsString = Convert.ToString(newValue);
         var oldValues = string.IsNullOrEmpty(oldValueAsString)
            ? new string[0]
            : _splitterFunc(oldValueAsString);
         var newValues = string.IsNullOrEmpty(newValueAsString)
            ? new string[0]
            : _splitterFunc(newValueAsString);
         removedValues = oldValues.Except(newValues).ToList();
         addedValues = newValues.Except(oldValues).ToList();
      }

      /// <summary>
      /// A record with no backlink is treated as a fresh add. Otherwise, when the comparer calls
      /// old and new values equal, it returns an effect with both parts null and changes nothing.
      /// </summary>
      internal override IndexUpdateEffect UpdateRecord(paRecord record, KeyedLockManager recordUpdateContext, out List<LockHandle> groups)
      {
         groups = new List<LockHandle>();
         object previousValue;
         bool hasBacklink;

         lock (backlinkSyncRoot)
         {
            hasBacklink = backlink.TryGetValue(record.ID, out previousValue);
         }

         if (!hasBacklink)
         {
            var valueSetEffect =
               AddRecord(record, recordUpdateContext, out var updatedGroup, out var addedGroup);
            groups.AddNonNullItems(updatedGroup, addedGroup);


            return
               new IndexUpdateEffect
               {
                  ValueUnsetEffect = null,
                  ValueSetEffect = valueSetEffect
               };
         }
         if (record.Properties.TryGetValue(Field, out var property))
         {
            var newValue = property.Value;

            if (comparer != null && comparer.Equals(previousValue, newValue))
               return new IndexUpdateEffect { ValueUnsetEffect = null, ValueSetEffect = null };

            LockHandle createdGroup = null;
            LockHandle emptifiedGroup = null;
            var newGroupCreated = false;
            var groupEmptified = false;

            // Only changed pieces are touched. Removal runs before addition, and the backlink is
            // written only after both, so it always holds the value the sets now reflect.
            ComputeValueDiff(previousValue, newValue, out var removedValues, out var addedValues);
            var valueUnsetEffect =
               RemoveValues(record, recordUpdateContext, newValue, ref emptifiedGroup, ref createdGroup, ref newGroupCreated, ref groupEmptified, removedValues);



            var valueSetEffect =
               AddValues(record, recordUpdateContext, ref emptifiedGroup, ref createdGroup, addedValues);
            lock (backlinkSyncRoot)
            {
               // Stored even when the new value is empty. In that case every old piece was
               // removed, and a later RemoveRecord finds no pieces and returns null.
               backlink[record.ID] = newValue;
            }

            return
               new IndexUpdateEffect
               {
                  ValueUnsetEffect = valueUnsetEffect,
                  ValueSetEffect = valueSetEffect
               };
         }
         else
         {
            //this should not happen if we have a valid backlink
            Debug.Assert(false);
            LockHandle memberRemovedUpdateRequest, memberAddedUpdateRequest;
            var valueUnsetEffect =
               RemoveRecord(record, recordUpdateContext, out memberRemovedUpdateRequest, out memberAddedUpdateRequest);
            groups.AddNonNullItems(memberRemovedUpdateRequest, memberAddedUpdateRequest);


            return
               new IndexUpdateEffect
               {
                  ValueUnsetEffect = valueUnsetEffect,
                  ValueSetEffect = null
               };
         }
      }

      /// <summary>
      /// NewGroupCreated is true if any added piece had no set beforehand. The effect is null when
      /// the set's Add returned false for any piece.
      /// </summary>
      private ValueSetEffect? AddValues(paRecord record,
         KeyedLockManager recordUpdateContext,
         ref LockHandle emptifiedGroup, ref LockHandle createdGroup,
         List<string> addedValues)
      {
         var newGroupCreated = false;
         var groupEmptified = false;
         List<string> newEffectualValues = new List<string>();

         foreach (var splitValue in addedValues)
         {
            var paRecords = GetSet(splitValue);
            newGroupCreated = newGroupCreated || paRecords == null;
            EnsureSet(recordUpdateContext, ref createdGroup, splitValue, ref paRecords);
            bool groupEffectualValueAdded;
            AddToSet(record, recordUpdateContext, out emptifiedGroup, splitValue, ref paRecords, out groupEffectualValueAdded);
            groupEmptified |= groupEffectualValueAdded;
            if (!groupEffectualValueAdded)
               newEffectualValues.Add(splitValue);
         }

         ValueSetEffect? valueSetEffect = null;
         if (!groupEmptified)
            valueSetEffect = new ValueSetEffect() { NewGroupCreated = newGroupCreated, NewValue = newEffectualValues.ToArray(), RecordID = record.ID };
         return valueSetEffect;
      }

      /// <summary>
      /// The two flag parameters belong to the caller and are OR-ed across all pieces. OldValue
      /// lists only the pieces whose set reported removing the record.
      /// </summary>
      private ValueUnsetEffect? RemoveValues(paRecord record,
         KeyedLockManager recordUpdateContext, object newValue,
         ref LockHandle emptifiedGroup, ref LockHandle createdGroup, ref bool anyValueRemoved,
         ref bool anyGroupDeleted, List<string> removedValues)
      {
         var newEffectualValues = new List<string>();
         foreach (var splitValue in removedValues)
         {
            // The set lookup happens under an index-key handle that is released right away. The
            // cleared handle is then passed to RemoveSetIfEmpty, which acquires its own.
            createdGroup = recordUpdateContext.Acquire(new IndexKey(descriptor));
            var paRecords = GetSet(splitValue);
            createdGroup?.Dispose(); createdGroup = null;
            var groupHasEffectualValueRemoved = false;
            if (paRecords != null)
               RemoveFromSet(recordUpdateContext, out emptifiedGroup, record.ID, splitValue, paRecords,
                  out groupHasEffectualValueRemoved);
            anyValueRemoved = anyValueRemoved || groupHasEffectualValueRemoved;
            if (groupHasEffectualValueRemoved)
               newEffectualValues.Add(splitValue);

            var groupDeleted = RemoveSetIfEmpty(recordUpdateContext, ref createdGroup, paRecords,
               splitValue);
            anyGroupDeleted = anyGroupDeleted || groupDeleted;
         }

         ValueUnsetEffect? valueUnsetEffect = null;
         if (anyValueRemoved)
            valueUnsetEffect = new ValueUnsetEffect()
            {
               OldValue = newEffectualValues.ToArray(),
               RecordID = record.ID,
               GroupEmptifiedAndDeleted = anyGroupDeleted
            };
         return valueUnsetEffect;
      }



      /// <summary>
      /// Forwards to the base lookup unchanged.
      /// </summary>
      internal override paRecordSet GetSet(object recordSetFieldValue)
      {
         return base.GetSet(recordSetFieldValue);
      }

      /// <summary>
      /// The record is added under the piece's property-key handle, which is disposed straight
      /// after. The out flag is the negation of Add's result.
      /// </summary>
      private void AddToSet(paRecord record, KeyedLockManager recordUpdateContext,
         out LockHandle groupEmptified, object recordSetFieldValue, ref paRecordSet recordSet,
         out bool groupHasEffectualValueAdded)
      {
         groupEmptified =
            recordUpdateContext.Acquire(
               new PropertyKey(descriptor.TableName, descriptor.FieldName, recordSetFieldValue));
         groupHasEffectualValueAdded = !recordSet.Add(record);
         groupEmptified?.Dispose();
         groupEmptified = null;
      }

      /// <summary>
      /// Does nothing when a set was already found. Otherwise it looks up again after acquiring the
      /// index-key handle, creates the set only if it is still absent, and then releases and clears
      /// the handle.
      /// </summary>
      private void EnsureSet(KeyedLockManager recordUpdateContext,
         ref LockHandle groupCreated, object recordSetFieldValue, ref paRecordSet recordSet)
      {
         if (recordSet == null)
         {
            groupCreated = recordUpdateContext.Acquire(new IndexKey(descriptor));
            recordSet = GetSet(recordSetFieldValue);

            if (recordSet == null)
               recordSet = CreateSet(recordSetFieldValue);

            groupCreated.Dispose();
            groupCreated = null;
         }
      }
   }
}
