/*
 * Plain list of event records that adds no members.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client {
    public class paEventRecordSet : List<paEventRecord> {
    }
}
