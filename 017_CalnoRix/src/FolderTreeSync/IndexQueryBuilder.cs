/*
 * Implements record queries: one matches a single record by guid, the other unites any number of
 * sub-queries.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System.Collections.Generic;

namespace FolderTreeSync
{
    class CompositeRecordQuery : CalnoRix.ZalriVio.Client.IRecordQuery
    {
        List<IRecordQuery> m_queries = new List<IRecordQuery>();

        public CompositeRecordQuery()
        {
        }



        /// <summary>
        /// Merges each sub-query's records in the order the queries were added. With no sub-queries
        /// the set is empty.
        /// </summary>
        public paRecordSet GetAllRecords()
        {
            var ret = new paRecordSet();
            foreach (var query in m_queries)
            {
                foreach (var r in query.GetAllRecords().Values)
                {
                    ret.Add(r);
                }


            }

            return ret;
        }

        /// <summary>
        /// A record matches if any sub-query matches. The loop stops at the first match, and an
        /// empty composite matches nothing.
        /// </summary>
        public bool IsMatch(paRecord record)
        {
            foreach (var q in m_queries)
            {
                if (q.IsMatch(record))
                    return true;
            }

            return false;
        }

        
        public void AddQuery(IRecordQuery q)
        {
            m_queries.Add(q);
        }
    }

    class SingleRecordQuery : IRecordQuery
    {
        paRecord m_record;
        public SingleRecordQuery(paRecord m_record)
        {
            this.m_record = m_record;
        }

        public paRecordSet GetAllRecords()
        {
            var ret = new paRecordSet();
            var added = ret.Add(m_record);

            return ret;

        }

        /// <summary>
        /// Only the guid is compared, so a different instance with the same guid also matches.
        /// </summary>
        public bool IsMatch(paRecord record)
        {
            return record.recordGuid == m_record.recordGuid;
        }
    }
}
