/*
 * Maps the SolVE disable flag and the SSL certificate error setting between the client
 * SolVEConfiguration and SolveConfigurationModel; CopyFrom overwrites self in place.
 */
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using CalnoRix.ZalriVio.Client;

namespace ZalriVio.Core.Services
{
    static class SolveConfigurationModelExtensions
    {
        public static SolveConfigurationModel ToModel(this SolVEConfiguration self)
        {
            return new SolveConfigurationModel(self.DisableSolVE, self.IgnoreSSLCertificateErrors);
        }

        public static void CopyFrom(this SolVEConfiguration self, SolveConfigurationModel config)
        {
            self.DisableSolVE = config.DisableSolve;
            self.IgnoreSSLCertificateErrors = config.IgnoreSslCertificateErrors;
        }
    }
}
