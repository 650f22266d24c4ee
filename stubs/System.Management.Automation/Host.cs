// Stands in for System.Management.Automation.Host: the host a cmdlet reaches through Host.UI,
// here the process's console.
using System;

namespace System.Management.Automation.Host
{
    public abstract class PSHost
    {
        public abstract PSHostUserInterface UI { get; }
    }

    public abstract class PSHostUserInterface
    {
        public abstract void WriteLine(string value);

        public abstract string ReadLine();
    }
}

namespace System.Management.Automation
{
    using System.Management.Automation.Host;

    internal sealed class ConsoleHost : PSHost
    {
        private readonly ConsoleUserInterface _ui = new ConsoleUserInterface();

        public override PSHostUserInterface UI => _ui;

        private sealed class ConsoleUserInterface : PSHostUserInterface
        {
            public override void WriteLine(string value) => Console.WriteLine(value);

            public override string ReadLine() => Console.ReadLine();
        }
    }
}
