using System;
using System.Globalization;
using System.IO;
using System.Threading;
using CalnoRix.Mutex;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The lock file that lets one owner run at a time: its record's timestamp is read back in invariant form.
    public class FileMutexTests
    {
        [Fact]
        public void UnderAnArabicCultureAnotherOwnerIsRefusedAFreshLock()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "run.lock");
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
            try
            {
                Assert.True(new sxFileMutex(path, "first", 10).CanRun());
                Assert.False(new sxFileMutex(path, "second", 10).CanRun());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}
