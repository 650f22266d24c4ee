using System;
using System.Reflection;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.Throttling;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // The broker reserves outbound connections for agents; an agent that connects with its
    // reservation's id takes it once, and only reservations still held count toward the weight.
    public class ConnectionReservationsTests
    {
        private sealed class CountingLogger : IReservationMetricsLogger
        {
            public int Reservations;
            public void IncrementTotalReservations() => Reservations++;
        }

        [Fact]
        public void AnAgentTakesItsReservationOnceAndItsWeightIsReleased()
        {
            var logger = new CountingLogger();
            var manager = (IConnectionReservationsManager)Activator.CreateInstance(
                typeof(IConnectionReservationsManager).Assembly.GetType("CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker.ConnectionReservationsManager", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { logger }, null);

            var first = manager.ReserveConnection("guid-1", "host1", 2f);
            manager.ReserveConnection("guid-2", "host2", 3f);
            Assert.Equal(5f, manager.GetReservationsSum());
            Assert.Equal(2, logger.Reservations);

            Assert.True(manager.UseReservedConnection(first, out var objectGuid, out var machine));
            Assert.Equal(("guid-1", "host1"), (objectGuid, machine));
            Assert.False(manager.UseReservedConnection(first, out _, out _));
            Assert.Equal(3f, manager.GetReservationsSum());
        }
    }
}
