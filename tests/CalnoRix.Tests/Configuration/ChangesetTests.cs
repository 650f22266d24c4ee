using System.Linq;
using Xunit;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;

namespace CalnoRix.Tests.Configuration
{
    // Changes to configuration models, recorded in a changeset and read back from it.
    public class ChangesetTests
    {
        [Fact]
        public void AChangedModelIsReadBackWithTheModelItReplaces()
        {
            var stored = new AuditSettingsModel(true, false, true, "127.0.0.1", 514, default, 100);
            var changed = stored.WithMaxAsyncCollectionSize(500);

            var changeset = Changeset<AuditSettingsModel>.CreateUpdated(changed, stored);

            var update = changeset.Updated.Single();
            Assert.True(changeset.HasChanges);
            Assert.Equal(500, update.Modified.MaxAsyncCollectionSize);
            Assert.Equal(100, update.Original.MaxAsyncCollectionSize);
            Assert.NotEqual(update.Original, update.Modified);
        }

        [Fact]
        public void UpdatedModelsArePairedByKeyWithTheStateTheyChange()
        {
            var first = new ColumnsLimitConfigurationItemModel("Computers", "Name", 10);
            var second = new ColumnsLimitConfigurationItemModel("Sessions", "User", 20);
            var added = new ColumnsLimitConfigurationItemModel("Processes", "Path", 5);

            var changeset = Changeset<ColumnsLimitConfigurationItemModel>.Create(
                new[] { added }, new[] { second.WithLimit(40) }, new[] { first }, new[] { first, second });

            var update = changeset.Updated.Single();
            Assert.Same(second, update.Original);
            Assert.Equal(40, update.Modified.Limit);
            Assert.Equal(new[] { added }, changeset.Added);
            Assert.Equal(new[] { first }, changeset.Deleted);
        }

        [Fact]
        public void AnUpdateOfAModelNotInTheStateHasNoOriginal()
        {
            var stored = new ColumnsLimitConfigurationItemModel("Computers", "Name", 10);
            var other = new ColumnsLimitConfigurationItemModel("Sessions", "User", 20);

            var changeset = Changeset<ColumnsLimitConfigurationItemModel>.CreateUpdated(new[] { other }, new[] { stored });

            Assert.Null(changeset.Updated.Single().Original);
        }
    }
}
