/*
 * Maps export schedule credentials between the configuration model and the ExportScheduleCreds
 * contract, in both directions.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ExportScheduleCredentialsModelExtensions
    {
        /// <summary>
        /// Copies the key chain id, path and resource id one to one.
        /// </summary>
        public static ExportScheduleCreds MapToExportScheduleCreds(this ExportScheduleCredentialsModel model)
        {
            var exportScheduleCreds = new ExportScheduleCreds()
            {
                KeyChainId = model.KeyChainId,
                Path = model.Path,
                ResourceId = model.ResourceId
            };
            return exportScheduleCreds;
        }

        /// <summary>
        /// Each call creates a new random GUID key, so mapping the same contract twice gives two
        /// models with different keys. The resource id comes from the parameter, not from
        /// model.ResourceId, and is null by default.
        /// </summary>
        public static ExportScheduleCredentialsModel MapToExportScheduleCredentialsModel(this ExportScheduleCreds model, string resourceId = null)
        {
            var exportCredsModel = new ExportScheduleCredentialsModel(Guid.NewGuid().ToString(), resourceId, model.KeyChainId, model.Path);
            return exportCredsModel;
        }
    }
}
