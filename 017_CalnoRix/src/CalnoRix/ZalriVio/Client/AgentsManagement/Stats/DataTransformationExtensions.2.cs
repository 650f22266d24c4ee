/*
 * Collapses records into one summary record per group, with the group key written as that record's
 * id. The output follows the order in which keys first occur.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public static partial class DataTransformationExtensions
    {
       

        /// <summary>
        /// Each group's records are mapped by recordFunction, then merged by the other Reduce
        /// overload with memberSignatureFunction and false.
        /// </summary>
        public static List<ZalriVioRecordData> Reduce<T>(this IEnumerable<T> ouput, Func<T, string> groupKeyFunction, Func<T, ZalriVioRecordData> recordFunction, Func<ZalriVioRecordData, Object> memberSignatureFunction) where T : paRecord
        {
            return ouput.GroupBy(groupKeyFunction)
                .Select(I => RecordExtensions.WriteId(Reduce(I.Select(recordFunction), memberSignatureFunction, false), I.Key)).ToList();
        }        
                

        /// <summary>
        /// Groups by full runtime type name, so input holding two record types yields two records.
        /// </summary>
        public static List<ZalriVioRecordData> Reduce<T>(this IEnumerable<T> ouput, Func<IEnumerable<T>, ZalriVioRecordData> reducer) where T : paRecord
        {
            return ouput.GroupBy(I => I.GetType().ToString())
                .Select(I => RecordExtensions.WriteId(reducer(I), I.Key)).ToList();
        }
    }
}
