/*
 * Extends the single-object contract for the process reduction model with two members. MapModel
 * returns ProcessReductionSettings, and UpdateConfig is a void method taking the syncMode,
 * callback and operation type options used by the collection components.
 */
using System;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.CoreAdapter;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IProcessReductionConfigurationComponent : ISingleObjectComponent<ProcessReductionModel>
    {
        ProcessReductionSettings MapModel();

        void UpdateConfig(ProcessReductionModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
    }
}
