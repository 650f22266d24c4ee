using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;
using Xunit;

namespace CalnoRix.Tests.Incidents
{
    public class IncidentsSchemaTests
    {
        [Fact]
        public void TheWindowsEventTableRebuildsItsMessageAndAStressTypeGetsTheStackedHistoryBar()
        {
            var schema = IncidentsSchema.Current;
            var events = schema.GetTableDescriptor(eIncidentType.EventEntryRecieved).Columns;
            Assert.True(events.ContainsKey("RowMessage"));
            Assert.Equal(IncidentsSchema.Const_RawMessageProvider, events["MessageParams"].ReaderProviderName);
            Assert.Equal(typeof(ComplexHistoryBar), schema.GetAdditionalColumnsForGroup(eIncidentType.HostStress)["History"].ViewerType);
            Assert.Equal(typeof(HistoryBar), schema.GetAdditionalColumnsForGroup(eIncidentType.EventEntryRecieved)["History"].ViewerType);
        }
    }
}
