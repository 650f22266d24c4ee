/*
 * Holds a ChangeConfigurationRequest together with its BatchResult; both are settable.
 */
using ZalriVio.PowerShell.Configuration;

namespace paClient.Core.Web
{
    internal class ConfigurationChangeBatch
    {
        public ChangeConfigurationRequest Request { get; set; }
        public BatchResult Result { get; set; }
    }
}
