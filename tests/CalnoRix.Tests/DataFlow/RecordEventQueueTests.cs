using System;
using System.Linq;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using RecordEventType = PRINENOR.Package.RecordEventType;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // A remote observable buffers the record events it relays: an update to a record whose update
    // still waits is folded into that update (last value wins) at its first place in the queue;
    // an update after another kind of event queues on its own.
    public class RecordEventQueueTests
    {
        private static RecordEvent Event(RecordEventType type, string id, string property, object value)
        {
            var data = new ZalriVioRecordData("QueuedHosts", id);
            data.AddOrUpdateProperty(property, value);
            return new RecordEvent(type, data);
        }

        [Fact]
        public void AWaitingUpdateTakesInTheRecordsLaterUpdates()
        {
            var type = typeof(RecordEvent).Assembly.GetType("FolderTreeSync.RecordEventQueue", true);
            var queue = Activator.CreateInstance(type, true);
            var add = type.GetMethod("AddEvent");
            var drain = type.GetMethod("DrainEvents");
            foreach (var e in new[] { Event(RecordEventType.Update, "a", "Cpu", 1), Event(RecordEventType.Add, "b", "Cpu", 5),
                Event(RecordEventType.Update, "b", "Cpu", 6), Event(RecordEventType.Update, "a", "Cpu", 2), Event(RecordEventType.Update, "a", "Ram", 3) })
                add.Invoke(queue, new object[] { e });

            var events = ((RecordEventCollection)drain.Invoke(queue, null)).Events;
            Assert.Equal(new[] { "a:Update", "b:Add", "b:Update" }, events.Select(e => e.Data.RecordId + ":" + e.EventType));
            Assert.Equal(new object[] { 2, 3 }, new[] { "Cpu", "Ram" }.Select(p => events[0].Data.Properties[p].Value));
            Assert.Empty(((RecordEventCollection)drain.Invoke(queue, null)).Events);
        }
    }
}
