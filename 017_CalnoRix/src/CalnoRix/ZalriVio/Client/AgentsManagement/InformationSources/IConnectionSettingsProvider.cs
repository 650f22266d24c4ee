using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Delay before the first extension connection attempt.
    /// </summary>
    public interface IConnectionSettingsProvider
    {
        TimeSpan DelayOnFirstExtensionConnectionAttempt { get; }
    }
}
