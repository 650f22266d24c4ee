/*
 * Builds the audit configuration for the solve-configuration model. The defaults are cleared, a
 * fixed entity name and object GUID are set, and the DisableSolve and IgnoreSslCertificateErrors
 * fields are registered under readable labels.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;

namespace FolderTreeSync
{
    internal class SolveConfigAuditConfig
    {
        public AuditDetailsBuilderConfig<SolveConfigurationModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<SolveConfigurationModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Solve Configuration")
                .WithExplicitObjectGuid("444E9DF0-6ADF-43B0-9AD6-1662BD8C59D5")
                .WithCustomAuditProperty(x => x.DisableSolve, "Disable Solve")
                .WithCustomAuditProperty(x => x.IgnoreSslCertificateErrors, "Ignore SSL Certificate Errors");

        }
    }
}
