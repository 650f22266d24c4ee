using Xunit;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.MasterService;

namespace CalnoRix.Tests.MasterService
{
    // Once the console goes offline (or runs on cached configuration) the identifier service asks
    // MasterOfflineService for the master status; the answer is not-master with offline notation.
    public class MasterOfflineServiceTests
    {
        [Fact]
        public void OfflineMasterStatusIsNotMasterWithOfflineNotation()
        {
            IMasterServiceClient master = new MasterOfflineService();

            var got = master.GetMasterStatus(null, "db", "jwt", null);
            var checkedStatus = master.CheckMasterStatus(null, "db", "jwt", null);

            Assert.False(got.IsMaster);
            Assert.True(got.NotifierDescriptor.IsOfflineNotation);
            Assert.False(checkedStatus.IsMaster);
            Assert.True(checkedStatus.NotifierDescriptor.IsOfflineNotation);
        }
    }
}
