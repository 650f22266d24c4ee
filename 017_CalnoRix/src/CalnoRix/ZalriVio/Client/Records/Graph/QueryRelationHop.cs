/*
 * Finds local target records by matching a value read from the current record against a field on
 * the target table, then optionally filters each pair of current and candidate record.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class QueryRelationHop : LocalRelationHop
    {
        public string IndexedFieldOnTarget { get; set; }

        public string ValueFieldOnSource { get; set; }


        public Func<paRecord,paRecord,bool> Filter { get; set; }



        protected override IEnumerable<paRecord> GetRelatedRecords(paRecord current) {
            var db = Source.Graph.RecordsDB;
            var value = current.GetPropertyValue(ValueFieldOnSource);
            IEnumerable<paRecord> records = null;
            // An empty field name or ObjectGuid means the value is the record key, so a single
            // GetRecord lookup is made and its result passed through ItemToList.
            if (string.IsNullOrEmpty(IndexedFieldOnTarget) || IndexedFieldOnTarget =="ObjectGuid") {
                records = db.GetRecord(Target.TableName, $"{value}").ItemToList(true);
            }
            else
            {
                records = db.QueryRecordsByPropertyValue(Target.TableName, IndexedFieldOnTarget, value);
            }

            if (Filter != null)
            {
                // ToList runs the filter once here rather than on each later enumeration.
                records = records.Where(rec => Filter(current,rec)).ToList();
            }

            return records;
        }
    }
}
