/*
 * Supplies a new default backup-and-zip model on each read, with values in the constructor order
 * used by ToCopCoreModel.
 */
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class CopBackupAndZipConfigurationModelHelper
    {
        public static CopBackupAndZipConfigurationModel DefaultModel => new CopBackupAndZipConfigurationModel(288, 1, 120, 14, 10, 86400);
    }
}
