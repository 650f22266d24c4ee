using CalnoRix.ZalriVio;
using paConsole.UI;
using Xunit;
using ZalriVio.Common.Enums;

namespace CalnoRix.Tests.Schema
{
    // The field chooser edits a copy of a column's counter settings and applies it on OK.
    public class ColumnCounterSettingsTests
    {
        [Fact]
        public void ApplyingEditedCounterSettingsChangesTheColumnsOwn()
        {
            var current = new CounterConfig { Name = "CPU", SeverityMidValue = 25, SeverityHighValue = 50 };
            var edited = new CounterConfig(30, 60, eCounterDisplayType.Bar, 0, 100)
            {
                Name = "Other", SeverityValue = CounterProperties.AverageInHistory, IsInStress = true
            };
            var column = new ColumnSettingsItem { CounterConfig = current, NewCounterConfig = edited };

            column.ApplyChanges();

            Assert.Same(current, column.CounterConfig);
            Assert.Equal("CPU", current.Name);
            Assert.Equal(30UL, current.SeverityMidValue);
            Assert.Equal(60UL, current.SeverityHighValue);
            Assert.Equal(eCounterDisplayType.Bar, current.eType);
            Assert.Equal(CounterProperties.AverageInHistory, current.SeverityValue);
            Assert.True(current.IsInStress);
        }

        [Fact]
        public void AColumnWithoutEditedSettingsKeepsItsOwn()
        {
            var current = new CounterConfig { SeverityHighValue = 50 };
            var column = new ColumnSettingsItem { CounterConfig = current };

            column.ApplyChanges();

            Assert.Equal(50UL, current.SeverityHighValue);
        }
    }
}
