/*
 * Mirrors the process reduction contract for the services configuration model. It extends the
 * single-object contract with MapModel, which returns ServicesConfigurationSettings, and a void
 * UpdateConfig taking syncMode, callback and operation type options.
 */
using System;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.CoreAdapter;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IServicesMonitoringConfigurationComponent : ISingleObjectComponent<ServicesConfigurationModel>
    {
        ServicesConfigurationSettings MapModel();

        void UpdateConfig(ServicesConfigurationModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
    }
}
