/*
 * Converts computer attribute data between the ComputerAttributesModel type and the
 * cuComputerAttributes type, in both directions. ToLegacyModel and ToModel each build a new
 * object. CopyFromModel instead overwrites an existing cuComputerAttributes in place. All three
 * map the same 23 properties one to one, pairing the model's ComputerName with CompuersFK, so a
 * property added to either type must be added to all three methods to keep them in step.
 */
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ComputerAttributesExtensions
    {
        /// <summary>
        /// The object initializer assigns each property by name, so the order of these lines
        /// carries no meaning. A null model throws NullReferenceException on the first property
        /// read.
        /// </summary>
        public static cuComputerAttributes ToLegacyModel(this ComputerAttributesModel model) => new cuComputerAttributes()
        {
            CompuersFK = model.ComputerName,
            OSCaption = model.OSCaption,
            SystemType = model.SystemType,
            CPUCount = model.CpuCount,
            TotalRAM = model.TotalRAM,
            DomainRole = model.DomainRole,
            OSServicePack = model.OSServicePack,
            Manufacturer = model.Manufacturer,
            Model = model.Model,
            PhysicalAddresses = model.PhysicalAddresses,
            HighestSessionCount = model.HighestSessionCount,
            IsHyperVHost = model.IsHyperVHost,
            HyperVClusterName = model.HyperVClusterName,
            HyperVConnectionID = model.HyperVConnectionId,
            CPUModel = model.CpuModel,
            CPUSpeed = model.CpuSpeed,
            CPUCores = model.CpuCores,
            CPUSockets = model.CpuSockets,
            Id = model.Id,
            EntraJoinedHostName = model.EntraJoinedHostName,
            UnitedAssociationPropertyForComputer = model.UnitedAssociationPropertyForComputer,
            UnitedAssociationPropertyForConnectionServer = model.UnitedAssociationPropertyForConnectionServer,
            AzureMachineId = model.AzureMachineId
        };

        /// <summary>
        /// The arguments are positional, so their order must match the ComputerAttributesModel
        /// constructor's parameter order. Swapping two arguments of the same type would still
        /// compile and would silently exchange their values.
        /// </summary>
        public static ComputerAttributesModel ToModel(this cuComputerAttributes legacyModel) => new ComputerAttributesModel(
            legacyModel.CompuersFK,
            legacyModel.OSCaption,
            legacyModel.SystemType,
            legacyModel.CPUCount,
            legacyModel.TotalRAM,
            legacyModel.DomainRole,
            legacyModel.OSServicePack,
            legacyModel.Manufacturer,
            legacyModel.Model,
            legacyModel.PhysicalAddresses,
            legacyModel.HighestSessionCount,
            legacyModel.IsHyperVHost,
            legacyModel.HyperVClusterName,
            legacyModel.HyperVConnectionID,
            legacyModel.CPUModel,
            legacyModel.CPUSpeed,
            legacyModel.CPUCores,
            legacyModel.CPUSockets,
            legacyModel.Id,
            legacyModel.EntraJoinedHostName,
            legacyModel.UnitedAssociationPropertyForComputer,
            legacyModel.UnitedAssociationPropertyForConnectionServer,
            legacyModel.AzureMachineId
            );

        /// <summary>
        /// Updates the given instance rather than creating a new one, so any other code holding a
        /// reference to legacyModel sees the copied values. The method is visible only within this
        /// assembly.
        /// </summary>
        internal static void CopyFromModel(this cuComputerAttributes legacyModel, ComputerAttributesModel model)
        {
            // ComputerName maps onto CompuersFK, the same pairing ToLegacyModel uses and ToModel
            // reverses.
            legacyModel.CompuersFK = model.ComputerName;
            legacyModel.OSCaption = model.OSCaption;
            legacyModel.SystemType = model.SystemType;
            legacyModel.CPUCount = model.CpuCount;
            legacyModel.TotalRAM = model.TotalRAM;
            legacyModel.DomainRole = model.DomainRole;
            legacyModel.OSServicePack = model.OSServicePack;
            legacyModel.Manufacturer = model.Manufacturer;
            legacyModel.Model = model.Model;
            legacyModel.PhysicalAddresses = model.PhysicalAddresses;
            legacyModel.HighestSessionCount = model.HighestSessionCount;
            legacyModel.IsHyperVHost = model.IsHyperVHost;
            legacyModel.HyperVClusterName = model.HyperVClusterName;
            legacyModel.HyperVConnectionID = model.HyperVConnectionId;
            legacyModel.CPUModel = model.CpuModel;
            legacyModel.CPUSpeed = model.CpuSpeed;
            legacyModel.CPUCores = model.CpuCores;
            legacyModel.CPUSockets = model.CpuSockets;
            // Id is overwritten as well, so the target takes the model's identity instead of
            // keeping its own.
            legacyModel.Id = model.Id;
            legacyModel.EntraJoinedHostName = model.EntraJoinedHostName;
            legacyModel.UnitedAssociationPropertyForComputer = model.UnitedAssociationPropertyForComputer;
            legacyModel.UnitedAssociationPropertyForConnectionServer = model.UnitedAssociationPropertyForConnectionServer;
            legacyModel.AzureMachineId = model.AzureMachineId;
        }
    }
}
