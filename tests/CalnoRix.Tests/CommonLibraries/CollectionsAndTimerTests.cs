using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using CalnoRix.Collections;
using CalnoRix.General.Timers;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The synchronized dictionary's XML form (over the serialized dictionary it holds) and the
    // multi-task timer's due-time order (over its heap).
    public class CollectionsAndTimerTests
    {
        [Fact]
        public void SynchronizedDictionaryComesBackFromItsXml()
        {
            var source = new SynchronizedDictionary<string, int>();
            source["a"] = 1;
            source["b"] = 2;
            var serializer = new XmlSerializer(typeof(SynchronizedDictionary<string, int>));
            var text = new StringWriter();
            serializer.Serialize(text, source);

            var copy = (SynchronizedDictionary<string, int>)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(2, copy.Count);
            Assert.Equal(1, copy["a"]);
            Assert.Equal(2, copy["b"]);
        }

        [Fact]
        public void TimerRunsTasksInDueTimeOrderWhateverTheOrderAdded()
        {
            var timer = new MultiTaskTimer("test");
            var order = new List<int>();
            var done = new CountdownEvent(4);
            DateTime now = DateTime.Now;
            foreach (int delay in new[] { 120, 40, 160, 80 })
                timer.AddGenericTask<int>(now.AddMilliseconds(delay), d => { lock (order) order.Add(d); done.Signal(); }, delay);

            Assert.True(done.Wait(5000));
            timer.Dispose();

            Assert.Equal(new[] { 40, 80, 120, 160 }, order);
        }

        [Fact]
        public void TimerRunsATaskAtItsDueTimeWhenTheLocalClockIsSetBackAnHour()
        {
            var timer = new MultiTaskTimer("test");
            var done = new ManualResetEvent(false);
            // Summer time, then winter time: the local clock goes back an hour as at the autumn change.
            using (var zone = new LocalZone("Etc/GMT-2"))
            {
                try
                {
                    timer.AddGenericTask<int>(DateTime.Now.AddSeconds(1), d => done.Set(), 0);
                    zone.Set("Etc/GMT-1");

                    Assert.True(done.WaitOne(5000));
                }
                finally
                {
                    timer.Dispose();
                }
            }
        }
    }
}
