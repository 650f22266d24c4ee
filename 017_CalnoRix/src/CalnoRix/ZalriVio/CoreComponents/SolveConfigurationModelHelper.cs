/*
 * Supplies a default solve configuration model whose two flags are both false.
 */
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class SolveConfigurationModelHelper
    {
        public static SolveConfigurationModel DefaultModel
        {
            get
            {
                // A new instance is built on each read.
                return new SolveConfigurationModel(false, false);
            }
        }
    }
}
