/*
 * Builds an index query for a view. It loads the view's own record, reads the value of the
 * configured field from it, and uses that value as the key of a property-index lookup over the
 * first of the configured index fields within the view's resource. SetField and SetFields must
 * both be called first, since both methods read field and fields[0].
 */
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;

namespace FolderTreeSync
{
    class ObservableQueryBuilder : IQueryBuilder
    {
        public string entityName;
        public ZalriVioFieldDescriptor field;
        public ZalriVioFieldDescriptor[] fields;

        public ObservableQueryBuilder(string idEntityName)
        {
            this.entityName = idEntityName;
            
        }

        public void SetField(ZalriVioFieldDescriptor fieldDescriptor)
        {
            field = fieldDescriptor;
        }

        public void SetFields(params ZalriVioFieldDescriptor[] idFields)
        {
            fields = idFields;
        }

        public DBRecordObservable CreateObservable(IRecordsDB db, ViewDescriptor desc)
        {
            // The table comparison ignores case, so "Folders" matches "folders". A view whose
            // record belongs to another entity gets null.
            if (String.Compare(field.TableName, desc.RecordId.EntityName, true) != 0)
                return null;
            // Null is returned when no record with that entity and guid exists.
            var record = db.GetRecord(desc.RecordId.EntityName, desc.RecordId.RecordGuid.ToString());

            if (record == null)
                return null;


            var indexVal = record.GetPropertyValue(field.Name);

            // Only the first of the index fields is used as the index property.
            var ret = (DBRecordObservable)db.CreateRecordObservable(new ResourceDescriptor(desc.ResourceName, indexVal, RecordsDBQueryType.PropertyIndex) { IndexProperty = fields[0].Name });

            return ret;
        }




        /// <summary>
        /// Performs the same lookup as CreateObservable, without the table-name check, and returns
        /// the descriptor itself instead of an observable.
        /// </summary>
        public ResourceDescriptor CreateResourceDescriptor(IRecordsDB recordsDB, ViewDescriptor descriptor)
        {
            var record = recordsDB.GetRecord(descriptor.RecordId.EntityName, descriptor.RecordId.RecordGuid.ToString());
            if (record == null)
                return null;


            var indexVal = record.GetPropertyValue(field.Name);
            return new ResourceDescriptor(descriptor.ResourceName, indexVal, RecordsDBQueryType.PropertyIndex) { IndexProperty = fields[0].Name };
        }
    }
}
