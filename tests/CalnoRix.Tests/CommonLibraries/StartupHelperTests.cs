using System.Collections.Generic;
using libAppExecute.Startup;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The console's start: handlers in list order, switch handlers only when asked for, and a
    // verify handler that finishes the start-up ends the chain before the main window's handler.
    public class StartupHelperTests
    {
        static readonly List<string> Ran = new List<string>();
        static bool FailCheck;

        class Program : StreightHandlerBase
        {
            public override void HandleStartup(string[] args) { Ran.Add("program"); }
        }

        class Upgrade : IStartupHandler
        {
            public bool IsFinishStartup { get { return true; } }
            public bool ShouldHandle(string[] args) { return new CalnoRix.General.sxCommandLineArgs(args)["upgrade"] != null; }
            public void HandleStartup(string[] args) { Ran.Add("upgrade"); }
        }

        class FrameworkCheck : VerifyHandlerBase
        {
            public override void HandleStartup(string[] args)
            {
                Ran.Add("check");
                if (FailCheck)
                    IsFinishStartup = true;
            }
        }

        class MainWindow : StreightHandlerBase
        {
            public override void HandleStartup(string[] args) { Ran.Add("main"); }
        }

        static readonly List<System.Type> Console = new List<System.Type>
        {
            typeof(Program), typeof(Upgrade), typeof(FrameworkCheck), typeof(MainWindow),
        };

        static List<string> Run(bool failCheck, params string[] args)
        {
            Ran.Clear();
            FailCheck = failCheck;
            StartupHelper.RunHandlers(Console, null, args);
            return new List<string>(Ran);
        }

        [Fact]
        public void PassingChecksReachTheMainWindow()
        {
            Assert.Equal(new[] { "program", "check", "main" }, Run(false));
        }

        [Fact]
        public void FailedCheckStopsTheChain()
        {
            Assert.Equal(new[] { "program", "check" }, Run(true));
        }

        [Fact]
        public void UpgradeSwitchFinishesTheStartup()
        {
            Assert.Equal(new[] { "program", "upgrade" }, Run(false, "/upgrade", "/Pid:12"));
        }
    }
}
