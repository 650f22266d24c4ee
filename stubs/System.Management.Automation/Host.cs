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

    // Types of a host's members that nothing here calls.
    public abstract class PSHostRawUserInterface
    {
    }

    public sealed class FieldDescription
    {
    }

    public sealed class ChoiceDescription
    {
    }
}

namespace System.Management.Automation
{
    using System.Management.Automation.Host;

    // Types of a host's members that nothing here calls.
    public sealed class PSCredential
    {
    }

    [Flags]
    public enum PSCredentialTypes
    {
        Generic = 1,
        Domain = 2,
        Default = Generic | Domain,
    }

    [Flags]
    public enum PSCredentialUIOptions
    {
        None = 0,
        ValidateUserNameSyntax = 1,
        AlwaysPrompt = 2,
        ReadOnlyUserName = 3,
        Default = ValidateUserNameSyntax,
    }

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
