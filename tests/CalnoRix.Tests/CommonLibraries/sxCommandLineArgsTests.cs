using CalnoRix.General;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The switches that the console's upgrade hand-over and the monitor's start-up read.
    public class sxCommandLineArgsTests
    {
        [Fact]
        public void ReadsTheUpgradeSwitches()
        {
            var args = new sxCommandLineArgs(new[]
            {
                @"C:\Program Files\ZalriVio.exe", "/upgrade", "/Pid:1234", "/TempPath:\"C:\\New Ver\"", @"/OldPath:C:\Old Ver",
            });

            Assert.Equal("", args["upgrade"]);
            Assert.Equal("1234", args["pid"]);
            Assert.Equal(@"C:\New Ver", args["TempPath"]);
            Assert.Equal(@"C:\Old Ver", args["OldPath"]);
        }

        [Fact]
        public void DashSwitchesAndAbsentOnes()
        {
            var args = new sxCommandLineArgs(new[] { "-installCert", "-path:/tmp/a.pfx", "ZalriVio:open" });

            Assert.NotNull(args["installCert"]);
            Assert.Equal("/tmp/a.pfx", args["path"]);
            Assert.Null(args["deleteFile"]);
            Assert.Null(args["upgrade"]);
        }
    }
}
