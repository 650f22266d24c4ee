using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Whether the configuration is connected to its service (the monitor's metrics report it).
    /// </summary>
    public interface IConfigurationConnectionStatus
    {
        ConfigurationConnectionStatus ConnectionStatus { get; }
    }
}
