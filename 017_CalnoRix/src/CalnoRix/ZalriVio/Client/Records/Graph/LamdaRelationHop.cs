/*
 * A relation hop whose related records come from a caller-supplied Mapper function, which must be
 * set before traversal.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class LamdaRelationHop : LocalRelationHop
    {
        public Func<paRecord, IEnumerable<paRecord>> Mapper { get ; set; }

        protected override IEnumerable<paRecord> GetRelatedRecords(paRecord current)
        {
            return Mapper(current);
        }
    }
}
