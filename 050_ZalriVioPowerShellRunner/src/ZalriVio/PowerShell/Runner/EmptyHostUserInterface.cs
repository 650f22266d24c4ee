using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Security;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// A host user interface with no console: writing goes nowhere and nothing can be read or
    /// prompted for. Derived classes pick the output they want.
    /// </summary>
    public class EmptyHostUserInterface : PSHostUserInterface
    {
        public override PSHostRawUserInterface RawUI => null;

        public override string ReadLine() => throw new NotImplementedException("The host cannot read input.");

        public override SecureString ReadLineAsSecureString() => throw new NotImplementedException("The host cannot read input.");

        public override Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions) =>
            throw new NotImplementedException("The host cannot prompt.");

        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName) =>
            throw new NotImplementedException("The host cannot prompt.");

        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName,
            PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options) =>
            throw new NotImplementedException("The host cannot prompt.");

        public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice) =>
            throw new NotImplementedException("The host cannot prompt.");

        public override void Write(string value)
        {
        }

        public override void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value)
        {
        }

        public override void WriteLine(string value)
        {
        }

        public override void WriteErrorLine(string value)
        {
        }

        public override void WriteDebugLine(string message)
        {
        }

        public override void WriteProgress(long sourceId, ProgressRecord record)
        {
        }

        public override void WriteVerboseLine(string message)
        {
        }

        public override void WriteWarningLine(string message)
        {
        }
    }
}
