using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.CoreComponents;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // A scheduled export kept in the monitor's shared configuration as a model and read back from it.
    public class ExportScheduleModelTests
    {
        [Fact]
        public void AScheduleReadBackFromItsModelKeepsItsKeyAndSettingsUnderTheDefaultResource()
        {
            var schedule = new ExportAutomaticConfig
            {
                EntityTypeEnum = eEntityType.Hosts, IsExportAutomatic = true,
                Interval = 15, IntervalType = TimePeriodType.Minutes, IncludeAssociations = true
            };

            var model = schedule.MapToExportScheduleModel();
            var readBack = model.MapToExportAutomaticConfig();

            Assert.Equal(AdvancedSettingsModelHelper.Default.ResourceId, model.ResourceId);
            Assert.Equal(schedule.Key, readBack.Key);
            Assert.True(ExportAutomaticConfig.Equals(schedule, readBack));
        }

        [Fact]
        public void AWindowAcrossMidnightExportsAtItsFirstAndLastMinute()
        {
            var now = System.DateTime.Now;
            var minute = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
            var startingNow = new ExportAutomaticConfig { StartTime = minute, EndTime = minute.AddMinutes(-1) };
            var endingNow = new ExportAutomaticConfig { StartTime = minute.AddMinutes(1), EndTime = minute };

            Assert.True(startingNow.ShouldExportNow());
            Assert.True(endingNow.ShouldExportNow());
        }
    }
}
