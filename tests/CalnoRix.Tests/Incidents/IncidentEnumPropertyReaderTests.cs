using System.Data;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Schema;
using Xunit;

namespace CalnoRix.Tests.Incidents
{
    public class IncidentEnumPropertyReaderTests
    {
        static IncidentReaderEventArgs Args(bool advanced)
        {
            var table = new DataTable();
            table.Columns.Add("Serverity", typeof(int));
            table.Rows.Add(3);
            var property = new IncidentPropertyDescriptor { Name = "Serverity", ViewerTypeName = typeof(eSeverityLevel).AssemblyQualifiedName };
            return new IncidentReaderEventArgs { Property = property, IncidentDataRow = table.Rows[0], Advanced = advanced };
        }

        [Fact]
        public void AnIncidentsSeverityIsReadFromItsRowAsTheViewersEnum()
        {
            Assert.Equal(eSeverityLevel.Error, new IncidentEnumPropertyReader().ReadIncidentProperty(Args(false)));
        }

        [Fact]
        public void AnAdvancedIncidentReportsItsSeverityAsResolved()
        {
            Assert.Equal(eSeverityLevel.Resolved, new IncidentEnumPropertyReader().ReadIncidentProperty(Args(true)));
        }
    }
}
