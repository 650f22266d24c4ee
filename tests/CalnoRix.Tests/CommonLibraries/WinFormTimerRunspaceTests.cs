using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CalnoRix.Threading;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // A job begun on the Windows Forms timer runspace runs on the timer's thread at its next tick.
    public class WinFormTimerRunspaceTests
    {
        [Fact]
        public void AJobRunsOnTheTimersThreadAtTheNextTick()
        {
            var runspace = new WinFormTimerRunspace();
            using (var timer = new System.Windows.Forms.Timer())
            {
                runspace.SetTimer(timer);
                runspace.Interval = 10;
                runspace.Enabled = true;
                int ranOn = -1;
                var job = runspace.Create(() => ranOn = Thread.CurrentThread.ManagedThreadId).Begin();

                var watch = Stopwatch.StartNew();
                while (job.Context.State != JobState.Completed && watch.ElapsedMilliseconds < 5000)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }

                Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
                runspace.Dispose();
            }
        }
    }
}
