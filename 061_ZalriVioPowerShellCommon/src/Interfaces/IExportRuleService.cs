using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ProtoBuf.ServiceModel;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    /// <summary>
    /// Every operation uses protobuf serialization, so each request and response type must be
    /// protobuf-serializable.
    /// </summary>
    [ServiceContract]
    public interface IExportRuleService
    {
        /// <summary>
        /// Adds export rule, overrides any other same-type export rule
        /// </summary>
        [OperationContract, ProtoBehaviorAttribute, SensitiveMethod]
        PsExportRule AddExportRule(AddExportRuleRequest request);

        /// <summary>
        /// Marked sensitive like the other export rule operations.
        /// </summary>
        [OperationContract, ProtoBehaviorAttribute, SensitiveMethod]
        void RemoveExportRule(RemoveExportRuleRequest request);

        /// <summary>
        /// Returns an array of the rules that match the request filter.
        /// </summary>
        [OperationContract, ProtoBehaviorAttribute, SensitiveMethod]
        PsExportRule[] GetFilteredExportRules(GetExportRuleRequest request);

        //Removes any matching rules with the same type, adds a new one in the current context or user
        [OperationContract, ProtoBehaviorAttribute, SensitiveMethod]
        PsExportRule SetExportRule(SetExportRuleRequest request);
    }
}
