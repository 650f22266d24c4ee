/*
 * Specializes BucketQueue so that it fills DBBuckets with RecordChangeRequest items. Each DBBucket
 * groups requests by the entity type of their record, and each group's TableRequests sorts them by
 * change type into add, remove, update and explicit flush lists. Insert calls MonitorRecord on
 * each request before filing it. Dispose walks every group and disposes the requests held in all
 * four lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using CalnoRix.XMAP.TabularStream;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.XMAP;
using CalnoRix.General;
using CalnoRix.XMAP.ADOProvider;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.XMAP.Database;
using CalnoRix.Maths;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.DataStructures;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;

namespace CalnoRix.ZalriVio.Components
{
    public class DBBucketQueue : BucketQueue<DBBucket, RecordChangeRequest>
    {
        public DBBucketQueue(int BucketSize, int WaitForFullBucket)
            : base(BucketSize, WaitForFullBucket)
        {

        }

        /// <summary>
        /// Called by the base queue to create each bucket; capacity, dispose event and cycle id are
        /// passed through unchanged.
        /// </summary>
        protected override DBBucket CreateBucket(int Capacity, ManualResetEvent DisposeEvent, ulong cycleId)
        {
            return new DBBucket(Capacity, DisposeEvent, cycleId);
        }
    }

    public class DBBucket : Bucket<RecordChangeRequest>
    {
        /// <summary>
        /// Requests of one entity type, sorted by change type; a plain Flush is stored in
        /// UpdateRequestes.
        /// </summary>
        public class TableRequests
        {
            public TableRequests()
            {
                AddRequestes = new List<RecordChangeRequest>();
                RemoveRequestes = new List<RecordChangeRequest>();
                UpdateRequestes = new List<RecordChangeRequest>();
                ExplicitFlush = new List<RecordChangeRequest>();
            }

            public List<RecordChangeRequest> AddRequestes { get; set; }
            public List<RecordChangeRequest> RemoveRequestes { get; set; }
            public List<RecordChangeRequest> UpdateRequestes { get; set; }
            public List<RecordChangeRequest> ExplicitFlush { get; set; }

            private Dictionary<paRecord, RecordChangeRequest> specificFlushIndex = new Dictionary<paRecord, RecordChangeRequest>();

            /// <summary>
            /// FlushSpecific requests go to ExplicitFlush, unless the index already holds a request
            /// for the same record, in which case the new fields are appended to that one.
            /// </summary>
            public void Add(RecordChangeRequest item)
            {
                switch (item.ChangeType)
                {
                    case CacheChangeType.Add:
                        AddRequestes.Add(item);
                        break;
                    case CacheChangeType.Remove:
                        RemoveRequestes.Add(item);
                        break;
                    case CacheChangeType.Flush:
                        UpdateRequestes.Add(item);
                        break;
                    case CacheChangeType.FlushSpecific:
                        RecordChangeRequest flushRequest = null;
                        if (specificFlushIndex.TryGetValue(item.oRecord, out flushRequest))
                        {
                            flushRequest.Fields.AddRange(item.Fields);
                        }
                        else
                        {
                            ExplicitFlush.Add(item);
                        }
                        break;
                    // Any other change type is dropped: it is neither stored nor disposed later.
                    default:
                        break;
                }
            }

            /// <summary>
            /// Disposes the requests in all four lists but leaves the lists themselves filled; only
            /// the index is cleared.
            /// </summary>
            public void Dispose()
            {
                foreach (RecordChangeRequest oR in AddRequestes)
                    oR.Dispose();

                foreach (RecordChangeRequest oR in RemoveRequestes)
                    oR.Dispose();

                foreach (RecordChangeRequest oR in ExplicitFlush)
                    oR.Dispose();

                foreach (RecordChangeRequest oR in UpdateRequestes)
                    oR.Dispose();

                specificFlushIndex.Clear();
            }
        }

        #region Ctor
        public DBBucket(int Capacity, ManualResetEvent oDisposeEvent, ulong cycle)
            : base(Capacity, oDisposeEvent, cycle)
        {
            oTableRequests = new Dictionary<eEntityType, TableRequests>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// One TableRequests per entity type, created on first use by Insert;
        /// DBTableUpdateEventArgs reads its entries.
        /// </summary>
        public Dictionary<eEntityType, TableRequests> oTableRequests
        {
            get;
            set;
        }
        #endregion
        #region Public Members
        /// <summary>
        /// item.oRecord must not be null, since its EntityType selects the group.
        /// </summary>
        public override void Insert(RecordChangeRequest item)
        {
            item.MonitorRecord();

            TableRequests requests;

            if (!oTableRequests.TryGetValue(item.oRecord.EntityType, out requests))
            {
                requests = new TableRequests();
                oTableRequests.Add(item.oRecord.EntityType, requests);
            }

            requests.Add(item);
        }

        /// <summary>
        /// An exception from one request ends disposal of the rest; it is logged as a warning and
        /// not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (TableRequests requests in oTableRequests.Values)
                {
                    requests.Dispose();
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "DB Adapter", 0,
                    "Error while disposing DB bucket. This may cause a memory leak.\r\n{0}", sxDebug.GetRecursiveException(ex));
            }
        }

        #endregion
    }
}
