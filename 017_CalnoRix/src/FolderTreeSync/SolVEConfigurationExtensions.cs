/*
 * Moves the two switches, disable and ignore SSL certificate errors, between the client
 * configuration and the shared model.
 */
namespace FolderTreeSync;

using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using CalnoRix.ZalriVio.Client;

internal static class SolVEConfigurationExtensions
{
    /// <summary>
    /// Builds a new model, leaving the source unchanged.
    /// </summary>
    public static SolveConfigurationModel ToSolveConfigurationModel(this SolVEConfiguration solVEConfiguration)
    {
        return new SolveConfigurationModel(
            solVEConfiguration.DisableSolVE,
            solVEConfiguration.IgnoreSSLCertificateErrors);
    }

    /// <summary>
    /// Writes the model's values into the existing instance in place instead of returning a copy,
    /// so anyone holding that instance sees the change.
    /// </summary>
    public static void ApplySolveConfigurationModel(this SolVEConfiguration solVEConfiguration, SolveConfigurationModel source)
    {
        solVEConfiguration.DisableSolVE = source.DisableSolve;
        solVEConfiguration.IgnoreSSLCertificateErrors = source.IgnoreSslCertificateErrors;
    }
}
