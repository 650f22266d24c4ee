using System;
using System.Management.Automation.Host;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Gives the host a script runs in, and raises what the script writes to its host.
    /// </summary>
    public interface IStreamsDataProvider
    {
        PSHost GetHost();

        int ExitCode { get; }

        event EventHandler<InfoDataAddedEventArgs> DataAdded;
    }
}
