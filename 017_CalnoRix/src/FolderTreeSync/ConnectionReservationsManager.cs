using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.Throttling;

namespace FolderTreeSync
{
    /// <summary>
    /// Manages temporary reservations of connections to given computers:<br />
    /// In cases, when many requests of establishing connections to many computers are received in a short period, the
    /// number of active connections may exceed the NetworkOutboundRateLimit.<br />
    /// The reservations manager adjusts the availability of connections by deducting the weights of reservations (provided by clients) from the count of active outbound connections.
    /// </summary>
    /// <remarks>This class is thread safe</remarks>
    internal class ConnectionReservationsManager : IReservationSource
    {
        private readonly IReservationMetricsLogger _reservationMetricsLogger;
        private readonly Dictionary<string, ReservationInfo> _reservations = new Dictionary<string, ReservationInfo>();
        private static readonly ILog Logger = LogManager.GetLogger("ConnectionReservationsManager");
        private static readonly TimeSpan TimeToExpiration = TimeSpan.FromMinutes(1);

        public ConnectionReservationsManager(IReservationMetricsLogger reservationMetricsLogger)
        {
            _reservationMetricsLogger = reservationMetricsLogger ?? throw new ArgumentNullException(nameof(reservationMetricsLogger));
        }

        /// <summary>
        /// Reserves an outbound connection to the given computer.
        /// </summary>
        /// <param name="objectGuid">The computer object GUID</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="weight">The weight of the connection being reserved to the computer</param>
        /// <returns>A token that identifies the reservation</returns>
        public string FormatReservationNote(string objectGuid, string computerName, float weight)
        {
            // A new GUID per call keeps tokens unique, so Add does not throw on a duplicate key.
            string reservationToken = Guid.NewGuid().ToString("D");

            // Expiry is fixed at creation from UTC time, one minute ahead, so clock-zone changes
            // do not shift it.
            ReservationInfo reservationInfo = new ReservationInfo(objectGuid, computerName, weight, GetUtcNow().Add(TimeToExpiration));
            lock (_reservations)
            {
                // The total-reservations counter is incremented inside the lock so it moves
                // together with the dictionary.
                _reservations.Add(reservationToken, reservationInfo);
                _reservationMetricsLogger.IncrementTotalReservations();
            }

            Logger.Info($"Reserved connection {reservationToken} for computer {computerName} ({objectGuid}) with weight {weight}");
            return reservationToken;
        }

        /// <summary>
        /// Removes the reservation associated with the given token and returns the details of that reservation.<br />
        /// Called when a connection is established.
        /// </summary>
        /// <param name="reservationToken">The token identifying the reservation to remove</param>
        /// <param name="objectGuid">The GUID of the computer for which the reservation was made</param>
        /// <param name="computerName">The name of the computer for which the reservation was made</param>
        /// <returns>True if the given reservation token was found, false otherwise</returns>
        public bool TryParseReservation(string reservationToken, out string objectGuid, out string computerName)
        {
            Dictionary<string, ReservationInfo> reservations = _reservations;

            lock (reservations)
            {
                // An unknown token, or one already removed here or by expiry, yields false with
                // both out values null.
                if (!_reservations.TryGetValue(reservationToken, out ReservationInfo reservationInfo))
                {
                    objectGuid = null;
                    computerName = null;
                    return false;
                }

                // Removal happens under the same lock as the lookup, so two callers with one token
                // cannot both get true.
                bool removed = _reservations.Remove(reservationToken);
                objectGuid = reservationInfo.ObjectGuid;
                computerName = reservationInfo.ComputerName;
                return true;
            }
        }

        /// <summary>
        /// Returns the total weight of unexpired reservations, after removing the reservations that has expired.
        /// </summary>
        public float GetReservationWeight()
        {
            lock (_reservations)
            {
                DateTimeOffset utcNow = GetUtcNow();

                // The list is materialized before removing, since removing from a Dictionary while
                // enumerating it throws. Expiry is inclusive: a reservation made at 10:00:00 is
                // dropped when now reaches 10:01:00.
                foreach (string expiredReservationToken in _reservations.Where(r => utcNow >= r.Value.ExpirationTimestamp).Select(r => r.Key).ToList())
                {
                    Logger.Warn($"Reservation {expiredReservationToken} has expired");
                    bool removed = _reservations.Remove(expiredReservationToken);
                }

                // Sums only unexpired reservations; with no reservations the result is 0. Weights
                // of 0.5 and 1.5 give 2.0.
                return _reservations.Sum(r => r.Value.Weight);
            }
        }

        /// <summary>
        /// Returns the current reservations
        /// </summary>
        public IReadOnlyCollection<ReservationInfo> GetReservations()
        {
            lock (_reservations)
            {
                // Returns a copy so callers can enumerate it without holding the lock while other
                // threads change the dictionary.
                return _reservations.Select(r => r.Value).ToList();
            }
        }
        
        /// <summary>
        /// All expiry checks read time through this one method.
        /// </summary>
        private static DateTimeOffset GetUtcNow()
        {
            return DateTimeOffset.UtcNow;
        }
    }
}
