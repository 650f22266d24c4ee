using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // A trigger's condition on a record field, as the expression the incident rules evaluate.
    public class IncidentTriggerExpressionTests
    {
        [Fact]
        public void ANegatedTimeConditionIsWrittenInTimeSpanFormAndACollectionGivesNoExpression()
        {
            Assert.Equal("!Uptime>=01:30:00",
                IncidentTriggerHelper.BuildExpression(false, eLogicalNegation.IsNot, eComparationOperator.GreaterThanOrEqual, "Uptime", 90, TimeUnits.Minutes));
            Assert.Equal("CPU<80", IncidentTriggerHelper.BuildExpression(false, eLogicalNegation.Is, eComparationOperator.LessThan, "CPU", 80));
            Assert.Equal("", IncidentTriggerHelper.BuildExpression(true, eLogicalNegation.Is, eComparationOperator.Equal, "Processes", 1));
        }
    }
}
