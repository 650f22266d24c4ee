/*
 * Publishes the continual queries known to two services as rows of a virtual table named
 * "ContinualQuery". Discover joins the queries held by the driver manager with those of the
 * runners manager, and DefineFields turns each IContinualQueryInfo into a fixed set of columns.
 * Both services are looked up lazily through ServiceDirector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class ContinualQueryVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Looked up on first access to Value, so building the table does no service lookup.
        /// </summary>
        private readonly Lazy<IContinualQueryDriverManager<QueryParams, ZalriVioRecordData>>
            driverManagerLazy =
                new Lazy<IContinualQueryDriverManager<QueryParams, ZalriVioRecordData>>(() =>
                    ServiceDirector.TryGetService<IContinualQueryDriverManager<QueryParams, ZalriVioRecordData>>());

        private readonly Lazy<IContinualQueryRunnersManager>
            runnersManagerLazy =
                new Lazy<IContinualQueryRunnersManager>(() =>
                    ServiceDirector.TryGetService<IContinualQueryRunnersManager>());

        public ContinualQueryVirtualTable()
        {
        }

        public override string Name => "ContinualQuery";

        public override IEnumerable Discover()
        {
            var driversContinualQueries = driverManagerLazy.Value.ContinualQueries.Cast<IContinualQueryInfo>();
            // The runners manager is enumerated directly, and each element is cast lazily, so an
            // element that is not an IContinualQueryInfo throws only during enumeration.
            var runnerContinualQueries = runnersManagerLazy.Value.Cast<IContinualQueryInfo>();

            // Deferred: driver queries come before runner queries, and both sources are read when
            // the caller enumerates.
            return driversContinualQueries.Concat(runnerContinualQueries);
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<IContinualQueryInfo, string>(builder, "ID", info => info.ID);
            Define<IContinualQueryInfo, string>(builder, "DriverID", info => info.DriverID);
            Define<IContinualQueryInfo, string>(builder, "QueryID", info => info.LogicalQueryID);
            Define<IContinualQueryInfo, string>(builder, "PartitionID", info => info.PartitionID);
            // The cast truncates, so a TTL of 90.7 seconds is reported as 90.
            Define<IContinualQueryInfo, int>(builder, "QueryTtl", info => (int) info.QueryTtl.TotalSeconds);
            // A missing start time becomes DateTime.MinValue, while ExpectedEndTime below keeps
            // null.
            Define<IContinualQueryInfo, DateTime>(builder, "StartTime", info => info.StartTime.GetValueOrDefault());
            Define<IContinualQueryInfo, DateTime?>(builder, "ExpectedEndTime", info => info.ExpectedEndTime);
            Define<IContinualQueryInfo, int>(builder, "DurationSeconds", info => (int) info.Duration.TotalSeconds);
            // The runtime class name shows which implementation produced the row.
            Define<IContinualQueryInfo, string>(builder, "Type", info => info.GetType().Name);
        }
    }
}
