using System;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // How a client reads the store's answer to its status check.
    public class PendingUpdatesStatusTests
    {
        [Theory]
        [InlineData(null, true)]
        [InlineData("", true)]
        [InlineData("00000000-0000-0000-0000-000000000000", true)]
        [InlineData("5c1f0e3a-8d2b-4f7e-9a61-3b2c4d5e6f70", false)]
        public void AStoreIdThatNamesNoStoreCountsAsEmpty(string storeId, bool empty)
        {
            Assert.Equal(empty, new PendingUpdatesStatus { StoreId = storeId }.IsEmptyStoreId());
        }

        [Fact]
        public void ModelsNeedFollowUpOnlyWhenTheAnswerForAllModelsHasAMethod()
        {
            var none = new PendingUpdatesStatus { ModelsStatus = new InstanceStatus { All = new ModelSyncStatus { Method = SyncMethod.None } } };
            var sync = new PendingUpdatesStatus { ModelsStatus = new InstanceStatus { All = new ModelSyncStatus { Method = SyncMethod.Sync } } };

            Assert.False(new PendingUpdatesStatus().HasModelsFollowUpAction());
            Assert.False(none.HasModelsFollowUpAction());
            Assert.True(sync.HasModelsFollowUpAction());
        }
    }
}
