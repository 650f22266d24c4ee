/*
 * Holds one client metrics setting, an on/off flag that defaults to false.
 */
namespace CalnoRix.ZalriVio.Client;

public class ClientMetricsConfig
{
    public bool Enabled { get; set; }

    public static ClientMetricsConfig Default => new ClientMetricsConfig();
}
