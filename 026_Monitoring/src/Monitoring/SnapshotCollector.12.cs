/*
 * Holds the per-item state that the snapshot's LINQ projections need. AppDeliveryGroupSelector
 * turns an application into one record per configured delivery-group id, and DeliveryGroupContext
 * carries the application and selector into that projection. ConnectionGrouper first maps each
 * connection to a desktop-group id and then builds statistics for each group. ReporterOwner and
 * ConnectionTimestamp must be set before its methods run, and a DeliveryGroupContext needs
 * Selector and Application set before CreateDeliveryGroupEntry runs.
 */
using System;
using System.Collections.Generic;
using ObviNex.API;
using Cloud.Obrotro.Monitor.Model;
using System.Linq;
using ConnectionStatistics = ObviNex.API.Model.ConnectionStatistics;
using DeliveryGroup = ObviNex.API.Model.DeliveryGroup;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        private sealed partial class AppDeliveryGroupSelector
        {
            /// <summary>
            /// The Select is lazy, so nothing is looked up until the result is enumerated. The
            /// lookups then read Delivery.DeliveryGroups as it stands at that moment.
            /// </summary>
            internal IEnumerable<AppGroupRecord<string, Application, string, DeliveryGroup>> GetDeliveryGroupEntries(Application application)
            {
                SnapshotCollector.DeliveryGroupContext context = new SnapshotCollector.DeliveryGroupContext();
                context.Selector = this;
                context.Application = application;
                return context.Application.GetConfiguredDeliveryGroups().Select(new Func<string, AppGroupRecord<string, Application, string, DeliveryGroup>>(context.CreateDeliveryGroupEntry));
            }
        }

        private sealed class DeliveryGroupContext
        {
            public Application Application;

            public SnapshotCollector.AppDeliveryGroupSelector Selector;

            public DeliveryGroupContext()
            {
            }

            internal AppGroupRecord<string, Application, string, DeliveryGroup> CreateDeliveryGroupEntry(string deliveryGroupId)
            {
                // The application id becomes the record's string key. The group object comes from
                // Lookup on the selector's delivery data, matched by the same id.
                return new AppGroupRecord<string, Application, string, DeliveryGroup>(this.Application.Id.ToString(), this.Application, deliveryGroupId, this.Selector.Delivery.DeliveryGroups.Lookup(deliveryGroupId));
            }
        }

        private sealed class ConnectionGrouper
        {
            public SnapshotCollector ReporterOwner;

            public DateTimeOffset ConnectionTimestamp;

            public ConnectionGrouper()
            {
            }

            internal ConnectionDesktopGroup<Connection, string> CreateConnectionDesktopGroup(Connection connection)
            {
                Session session = connection.Session;
                string desktopGroupId;
                // A connection without a session gets a null desktop-group id. A session whose
                // Machine is null also gives null through the ?. operator.
                if (session == null)
                {
                    desktopGroupId = null;
                }
                else
                {
                    // The owning collector's defaultGroupId is passed through, so every connection
                    // that has a machine is resolved against the same default.
                    desktopGroupId = session.Machine?.GetSafeDesktopGroupId(this.ReporterOwner.defaultGroupId);
                }
                return new ConnectionDesktopGroup<Connection, string>(connection, desktopGroupId);
            }

            internal ConnectionGroup<string, ConnectionStatistics> CreateConnectionStatistics(IGrouping<string, Connection> connections)
            {
                // The group is materialized with ToList, and every group is measured against the
                // one shared ConnectionTimestamp, so statistics from different groups line up in
                // time.
                return new ConnectionGroup<string, ConnectionStatistics>(connections.Key.ToString(), SnapshotCollector.BuildConnectionStatistics(connections.ToList<Connection>(), this.ConnectionTimestamp));
            }
        }
    }
}
