/*
 * Holds one record's pending update as a name-to-value map, with typed lookups that report whether
 * a property is part of the update. It also gathers the indexed fields marked dirty and the
 * counter severity changes raised during the update. Dispose hands the context back to its record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Performance;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
        public class RecordPropertyUpdateContext : PropertyUpdateContext, IDisposable
        {
            #region Thread Static Object
            /// <summary>
            /// ThreadStatic gives each thread its own copy, so a context set on one thread is
            /// invisible to the others. A thread that never assigned it reads null.
            /// </summary>
            [ThreadStatic]
            internal static RecordPropertyUpdateContext CurrentThreadContext;

            public static RecordPropertyUpdateContext CurrentContext
            {
                get
                {
                    return CurrentThreadContext;
                }
            } //CurrentContext
            #endregion
    
            #region Constructors
            #region  New 
            /// <summary>
            /// A null record is allowed: RecordId then yields an empty string, the HasUpdate
            /// warning logs an empty entity name, and Dispose skips the notification.
            /// </summary>
            public RecordPropertyUpdateContext(paRecord record)
            {
                this.Record = record;
                this.HashTable = new Dictionary<string, object>();
                this.CounterSeverityChanges = new List<CounterSeverityChangedEventArgs>();
            } //New
            #endregion
            #endregion
    
            #region Properties
            #region RecordId
            public string RecordId
            {
                get
                {
                    if (this.Record != null)
                    {
                        return this.Record.recordGuid.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            } //RecordId
            #endregion
            
            #region  Record 
            private paRecord _record;
            public paRecord Record
            {
                get
                {
                    return _record;
                }
                private set
                {
                    _record = value;
                }
            } //Record
            #endregion
            
            #region  HashTable 
            private Dictionary<string, object> _HashTable = new Dictionary<string, object>();
            public Dictionary<string, object> HashTable
            {
                get
                {
                    return _HashTable;
                }
                private set
                {
                    _HashTable = value;
                }
            } //HashTable
            #endregion
                
            #region  UpdateType 
            private RecordEventType _UpdateType;
            public RecordEventType UpdateType
            {
                get 
                {
                    return _UpdateType;
                }
                set
                {
                    _UpdateType = value;
                }
            } //UpdateType
            #endregion
    
            #region  Tag 
            private object _Tag;
            public object Tag
            {
                get 
                {
                    return _Tag;
                }
                set
                {
                    _Tag = value;
                }
            } //Tag_Value_Writable
            #endregion
            #endregion
    
            #region Functions
            #region GetCacheCreationContext
            public override CacheCreationContext GetCacheCreationContext()
            {
                return new RecordCacheCreationContext(this.Record);
            } //GetCacheCreationContext
            #endregion
            #region HasUpdateOn
            /// <summary>
            /// Tests only that the key exists, so a property stored with a null value still counts
            /// as updated.
            /// </summary>
            public bool HasUpdateOn(string propertyName)
            {
                return HashTable.ContainsKey(propertyName);
            } //HasUpdateOn
            #endregion
            #region HasStringUpdate
            public bool HasStringUpdate(string propertyName, out string value)
            {
                // Callers get an empty string rather than null when the property is absent.
                value = string.Empty; // init;
                
                object iValue;
                if (HashTable.TryGetValue(propertyName, out iValue))
                {
                    // Convert.ToString turns a stored null into an empty string, so a present null
                    // and a missing key both give "". Only the return value tells them apart.
                    value = Convert.ToString(iValue);
                    return true;
                }
                return false;
            } //HasStringUpdate
            #endregion
            #region HasUpdate
            /// <summary>
            /// Reports true only when the stored value is already exactly a T. The "is" test does
            /// no numeric widening, so a boxed int queried as long returns false. A stored null
            /// also fails the test and takes the warning path.
            /// </summary>
            public bool HasUpdate<T>(string propertyName, out T value)
            {
                value = default(T);

                object iValue;
                if (HashTable.TryGetValue(propertyName, out iValue))
                {
                    if (iValue is T)
                    {
                        value = (T)iValue;
                        return true;
                    }
                    else
                    {
                        // property name is there but value is wrong type, log and continue.
                        ZalriVioSchemaFactory.GetLogger().WarnFormat("A wrong property type was queried for a record update. property name {0},queried type {1},record type {2}",
                           propertyName,
                           typeof(T).Name,
                           this.Record != null ? this.Record.EntityName : "");
                    }
                    
                }
                // Reached both when the name is absent and when the value has the wrong type, so
                // false alone does not tell the two apart.
                return false;
            } //HasUpdate
            #endregion
            #endregion
    
            #region Dispose Pattern
            /// <summary>
            /// Dispose(false) does nothing, so the finalizer never notifies the record.
            /// </summary>
            ~RecordPropertyUpdateContext()
            {
                Dispose(false);
            }
    
            public void Dispose()
            {
                Dispose(true);
            }
            /// <summary>
            /// Only an explicit Dispose notifies the record. Finalization is suppressed once that
            /// is done, so the finalizer will not run afterwards.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (this.Record != null)
                    {
                        this.Record.OnRecordPropertyUpdateContextDisposed(this);
                    }
                    GC.SuppressFinalize(this);
                }
            } //Dispose
            #endregion

            #region  IsAddUpdate 
            /// <summary>
            /// Virtual so a derived context can decide differently what counts as an add.
            /// </summary>
            public virtual bool IsAddUpdate
            {
                get 
                {
                    return this.UpdateType == RecordEventType.Add;
                }
            } //IsAddUpdate
            #endregion

            #region Indexed Fields

            private Dictionary<string, ZalriVioFieldDescriptor> _dirtyIndexedFields = new Dictionary<string, ZalriVioFieldDescriptor>();

            /// <summary>
            /// Keyed by field name, so marking the same name twice keeps only the latest
            /// descriptor.
            /// </summary>
            internal void AddDirtyField(ZalriVioFieldDescriptor field)
               => _dirtyIndexedFields[field.Name] = field;



            #region MarkUpdated
            /// <summary>
            /// Returns the fieldss that contributed to the indices update.
            /// </summary>
            public IEnumerable<ZalriVioFieldDescriptor> GetDirtyIndexedFields()
                => _dirtyIndexedFields.Values;
            /// <summary>
            /// Returns the names of the incides that were changed.
            /// </summary>
            public IEnumerable<string> GetDirtyIncidesNames()
                => _dirtyIndexedFields.Keys.OrderBy(r=> r);

            #endregion

            #region CounterSeverityChanges

            private List<CounterSeverityChangedEventArgs> _counterSeverityChanges;
            public List<CounterSeverityChangedEventArgs> CounterSeverityChanges
            {
                get { return _counterSeverityChanges; }
                private set { _counterSeverityChanges = value; }
            }
            /// <summary>
            /// Kept in the order added, and duplicate events are not filtered.
            /// </summary>
            internal void AddCounterSeverityChange(CounterSeverityChangedEventArgs counterSeverityChangeEvent)
            {
                this.CounterSeverityChanges.Add(counterSeverityChangeEvent);
            }
            #endregion
            #endregion

        }
}
