/*
 * Builds the audit configuration for the solve configuration model, giving it an entity name, a
 * fixed object GUID string and labels for the DisableSolve and IgnoreSslCertificateErrors
 * properties.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;

namespace paClient.Core.Auditing
{
    /// <summary>
    /// Provides audit builder properties for auditing <see cref="SolveConfigurationModel"/>.
    /// </summary>
    class SolveConfigurationAuditConfig
    {
        public AuditDetailsBuilderConfig<SolveConfigurationModel> BuildAuditConfig()
        {
            // Each call returns a new config instance, and the GUID string is the same on every
            // call.
            return new AuditDetailsBuilderConfig<SolveConfigurationModel>()
                .ClearDefaultAuditProperties()

                .WithEntityName("Solve Configuration")
                .WithExplicitObjectGuid("444E9DF0-6ADF-43B0-9AD6-1662BD8C59D5")

                .WithCustomAuditProperty(x => x.DisableSolve, "Disable Solve")
                .WithCustomAuditProperty(x => x.IgnoreSslCertificateErrors, "Ignore SSL Certificate Errors");
        }
    }
}
