/*
 * Subclass of cuHypervisorConnectionItem that adds nothing beyond a parameterless constructor.
 */
using ZalriVio.ConfigurationModels.ConnectionSettings;

namespace CalnoRix.ZalriVio.Client
{
    public class VolatileHypervisorConnectionItem : cuHypervisorConnectionItem
    {
        public VolatileHypervisorConnectionItem()
        {
        }
    }
}
