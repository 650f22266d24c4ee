/*
 * Exposes outbound reservations as a queryable virtual table: Discover returns the row objects
 * from the reservation provider, and DefineFields maps each row to typed columns. Both services
 * are looked up lazily, on first use rather than at construction.
 */
using System;
using System.Collections;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class OutboundReservationsVirtualTable : VirtualTableBase
    {
        public override string Name => "OutboundReservations";

        readonly Lazy<IClusterController> m_clusterController;
        readonly Lazy<IReservationSource> m_reservationSource;

        public OutboundReservationsVirtualTable()
        {
            // Resolved only when the first NodeId value is read.
            m_clusterController = new Lazy<IClusterController>(() => ServiceDirector.TryGetService<IClusterController>());
            m_reservationSource = new Lazy<IReservationSource>(() => ServiceDirector.GetService<ISystem>().GetProvider<IReservationSource>());
        }

        public override IEnumerable Discover()
        {
            // Each call asks the provider again, so rows reflect its current reservations.
            return m_reservationSource.Value.GetReservations();
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            // Ignores the row and gives every row the local node's ID.
            Define<string>(builder, "NodeId", o => m_clusterController.Value.Cluster.LocalNode.ID);
            // Rows are cast to ReservationInfo; any other row type throws InvalidCastException.
            Define<string>(builder, "ReservationId", o => ((AgentsManagement.Outbound.Broker.ReservationInfo)o).ObjectGuid);
            Define<string>(builder, "ComputerName", o => ((AgentsManagement.Outbound.Broker.ReservationInfo)o).ComputerName);
            Define<float>(builder, "Weight", o => ((AgentsManagement.Outbound.Broker.ReservationInfo)o).Weight);
            Define<DateTime>(builder, "ExpirationTime", o => ((AgentsManagement.Outbound.Broker.ReservationInfo)o).ExpirationTimestamp.DateTime);
        }
    }
}
