/*
 * Keeps an in-memory table of pending connection reservations, keyed by a freshly generated GUID
 * string. Each entry holds the computer's object GUID, name, weight and an expiry one minute after
 * creation. ReserveConnection adds an entry and UseReservedConnection consumes it once.
 * GetReservationsSum prunes expired entries and totals the remaining weights, and GetAll snapshots
 * the values. Every access to the dictionary happens under a lock on the dictionary itself, so the
 * methods can be called from concurrent threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    /// <summary>
    /// Manages connections reservations that were issued by the broker to monitors after succeeding to allocate a monitor
    /// so that remote agents would be able to connect them.
    /// Connection reservations have an expiration timestamp for not waiting forever when a remote agent fails to connect.
    /// </summary>
    internal class ConnectionReservationsManager : IConnectionReservationsManager
    {
        private static readonly ILog Log = LogManager.GetLogger("ConnectionReservationsManager");
        private static readonly TimeSpan DefaultReservationTimeout = TimeSpan.FromMinutes(1);

        private readonly IReservationMetricsLogger _reservationMetricsLogger;
        
        // connection GUIDs mapped to connections requests
        private readonly Dictionary<string, ReservationInfo> _reservations =
            new Dictionary<string, ReservationInfo>();

        public ConnectionReservationsManager(IReservationMetricsLogger reservationMetricsLogger)
        {
            _reservationMetricsLogger =
                reservationMetricsLogger ?? throw new ArgumentNullException(nameof(reservationMetricsLogger));
        }

        public string ReserveConnection(string objectGuid, string computerName, float weight)
        {
            // The "D" format gives the hyphenated 36-character form, which is what callers later
            // pass back as connectionId.
            var reservationId = Guid.NewGuid().ToString("D");
            var request = new ReservationInfo(objectGuid, computerName, weight, GetUtcNow().Add(DefaultReservationTimeout));
            lock (_reservations)
            {
                _reservations.Add(reservationId, request);
                // The counter is incremented inside the lock and only after Add has succeeded.
                _reservationMetricsLogger.IncrementTotalReservations();
            }

            Log.Info($"Reserved connection {reservationId} for computer {computerName} ({objectGuid}) " +
                     $"with weight {weight}");

            return reservationId;
        }

        public bool UseReservedConnection(string connectionId, out string objectGuid, out string agentMachineName)
        {
            lock (_reservations)
            {
                // An unknown or already-consumed id returns false with both out values null.
                if (!_reservations.TryGetValue(connectionId, out var reservationInfo))
                {
                    objectGuid = null;
                    agentMachineName = null;
                    return false;
                }

                // Removing the entry makes the reservation single-use, so a second call with the
                // same id returns false.
                _reservations.Remove(connectionId);
                objectGuid = reservationInfo.ObjectGuid;
                agentMachineName = reservationInfo.ComputerName;
                return true;
            }
        }

        public float GetReservationsSum()
        {
            lock (_reservations)
            {
                var utcNow = GetUtcNow();
                // ToList materialises the expired keys first, because removing from a Dictionary
                // while enumerating it throws. Pruning happens only in this method, so an expired
                // entry stays visible to UseReservedConnection and GetAll until the next sum.
                // Example: entries weighing 1.5 (expired) and 2.0 (live) give 2.0.
                foreach (var reservationId in _reservations
                             .Where(r => utcNow >= r.Value.ExpirationTimestamp)
                             .Select(kvp => kvp.Key).ToList())
                {
                    Log.Warn($"Reservation {reservationId} has expired");
                    _reservations.Remove(reservationId);
                }

                return _reservations.Sum(kvp => kvp.Value.Weight);
            }
        }

        public IReadOnlyCollection<ReservationInfo> GetAll()
        {
            lock (_reservations)
            {
                // Returns a copied list, so callers can enumerate it without holding the lock.
                return _reservations.Select(r => r.Value).ToList();
            }
        }

        private static DateTimeOffset GetUtcNow()
        {
            return DateTimeOffset.UtcNow;
        }
    }
}
