using CalnoRix.ZalriVio.CoreComponents;
using Xunit;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.Tests.CoreEngine
{
    // Pending drill-down rule changes, collected per table and configuration type before they are submitted.
    public class DrilldownConfigurationRulesUpdateTests
    {
        private static DrilldownRuleConfigModel Rule(string column)
        {
            return new DrilldownRuleConfigModel(1, new DrillDownCellModel("Computers", column, "Computers"),
                new DrillDownToCellModel("Computers", "Expand " + column, (int)ExpandType.Score, "Computers"));
        }

        [Fact]
        public void ASecondRuleForATablePendingUpdateJoinsThatUpdate()
        {
            var update = new DrilldownConfigurationRulesUpdate();
            var first = Rule("UXScore");
            update.Update(new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Expand, "Computers").WithRule(first));

            var key = DrilldownConfigurationType.Expand.GetKey("Computers");
            Assert.True(update.ModelHasChanges(key));
            update.AddOrUpdate(update.GetModel(key).Clone().WithRule(Rule("CPU")));

            Assert.Empty(update.Added);
            Assert.Equal(2, update.Updated[key].Rules.Count);
            Assert.Equal(first, update.Updated[key].Rules[first.DrillDownRuleID]);
        }
    }
}
