using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Schema;
using RecordEventType = PRINENOR.Package.RecordEventType;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // An agent's site records are applied table by table, parents first, and a removal the other
    // way round, so rows go before the rows they rely on; a table the site does not rank comes
    // last. Event kinds run snapshot first, then additions, updates and removals.
    public class SiteRecordOrderTests
    {
        private static readonly Assembly Library = typeof(ZalriVioRecordData).Assembly;

        private static IComparer<ZalriVioRecordData> SiteOrder(RecordEventType eventType) =>
            (IComparer<ZalriVioRecordData>)Activator.CreateInstance(Library.GetType("FolderTreeSync.XenDesktopEventMapping", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { eventType }, null);

        private static int EventOrder(RecordEventType eventType) =>
            (int)Library.GetType("FolderTreeSync.TableOrderComparer", true).GetMethod("GetEventTypeOrder").Invoke(null, new object[] { eventType });

        [Fact]
        public void SiteRecordsGoParentsFirstAndRemovalsChildrenFirst()
        {
            var records = new[] { "XD_Sessions", "Other", "XD_Site", "XD_VDA" }.Select(t => new ZalriVioRecordData(t)).ToList();

            Assert.Equal(new[] { "XD_Site", "XD_VDA", "XD_Sessions", "Other" }, records.OrderBy(r => r, SiteOrder(RecordEventType.Add)).Select(r => r.TableName));
            Assert.Equal(new[] { "Other", "XD_Sessions", "XD_VDA", "XD_Site" }, records.OrderBy(r => r, SiteOrder(RecordEventType.Remove)).Select(r => r.TableName));
            Assert.Equal(new[] { RecordEventType.Snapshot, RecordEventType.Add, RecordEventType.Update, RecordEventType.Remove, RecordEventType.Connect },
                new[] { RecordEventType.Connect, RecordEventType.Remove, RecordEventType.Update, RecordEventType.Snapshot, RecordEventType.Add }.OrderBy(EventOrder).ToArray());
        }
    }
}
