/*
 * Holds a snapshot of one computer's attributes: operating system, CPU and memory figures, domain
 * role, physical addresses, session count, Hyper-V details and several identity values. Every
 * field is readonly and set once by the constructor, and each property only returns its field, so
 * an instance never changes after it is built. The constructor stores what it is given without
 * checks. GetKey returns the computer name as the model's key.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.ComputerAttributes
{
    /// <summary>
    /// Represents the attributes of a computer.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public class ComputerAttributesModel : ICoreKeyedModel
    {
        private readonly string computerName;
        private readonly string oSCaption;
        private readonly string systemType;
        /// <summary>
        /// cpuCount, cpuCores and cpuSockets are stored independently, and nothing here checks that
        /// they agree with each other.
        /// </summary>
        private readonly int cpuCount;
        /// <summary>
        /// Unsigned, so the value can never be negative. Its unit is whatever the caller supplies.
        /// </summary>
        private readonly ulong totalRAM;
        private readonly DomainRole domainRole;
        private readonly string oSServicePack;
        private readonly string manufacturer;
        private readonly string model;
        private readonly string physicalAddresses;
        private readonly int highestSessionCount;
        /// <summary>
        /// isHyperVHost and the two Hyper-V strings are independent, so a cluster name or a
        /// connection id may be set while the flag is false.
        /// </summary>
        private readonly bool isHyperVHost;
        private readonly string hyperVClusterName;
        private readonly string hyperVConnectionId;
        private readonly string cpuModel;
        private readonly int cpuSpeed;
        private readonly int cpuCores;
        private readonly int cpuSockets;
        private readonly int id;
        private readonly string entraJoinedHostName;
        private readonly string unitedAssociationPropertyForComputer;
        private readonly string unitedAssociationPropertyForConnectionServer;
        private readonly string azureMachineId;

        /// <summary>
        /// Takes 23 parameters in field order, and many of them are strings or ints placed next to
        /// each other. Swapping two arguments of the same type still compiles, and the values are
        /// then stored in the wrong properties.
        /// </summary>
        public ComputerAttributesModel(
            string computerName,
            string osCaption,
            string systemType,
            int cpuCount,
            ulong totalRAM,
            DomainRole domainRole,
            string osServicePack,
            string manufacturer,
            string model,
            string physicalAddresses,
            int highestSessionCount,
            bool isHyperVHost,
            string hyperVClusterName,
            string hyperVConnectionId,
            string cpuModel,
            int cpuSpeed,
            int cpuCores,
            int cpuSockets,
            int id,
            string entraJoinedHostName,
            string unitedAssociationPropertyForComputer,
            string unitedAssociationPropertyForConnectionServer,
            string azureMachineId)
        {
            this.computerName = computerName;
            this.oSCaption = osCaption;
            this.systemType = systemType;
            this.cpuCount = cpuCount;
            this.totalRAM = totalRAM;
            this.domainRole = domainRole;
            this.oSServicePack = osServicePack;
            this.manufacturer = manufacturer;
            this.model = model;
            this.physicalAddresses = physicalAddresses;
            this.highestSessionCount = highestSessionCount;
            this.isHyperVHost = isHyperVHost;
            this.hyperVClusterName = hyperVClusterName;
            this.hyperVConnectionId = hyperVConnectionId;

            // Values are stored as passed, including null strings and zero or negative counts.
            this.cpuModel = cpuModel;
            this.cpuSpeed = cpuSpeed;
            this.cpuCores = cpuCores;
            this.cpuSockets = cpuSockets;
            this.id = id;
            this.entraJoinedHostName = entraJoinedHostName;
            this.unitedAssociationPropertyForComputer = unitedAssociationPropertyForComputer;
            this.unitedAssociationPropertyForConnectionServer = unitedAssociationPropertyForConnectionServer;
            this.azureMachineId = azureMachineId;
        }

        /// <summary>
        /// This version relates to the loaded version in case this model is missing changes, all we need to do is to increase this version and set the default
        /// </summary>
        public static int ConfigurationVersion { get; } = 10;        

        public string ComputerName => computerName;

        public string OSCaption => oSCaption;

        public string SystemType => systemType;

        public int CpuCount => cpuCount;

        public ulong TotalRAM =>totalRAM;

        public DomainRole DomainRole => domainRole;

        public string OSServicePack => oSServicePack;

        public string Manufacturer => manufacturer;

        public string Model => model;

        public string PhysicalAddresses => physicalAddresses;

        public int HighestSessionCount => highestSessionCount;

        public bool IsHyperVHost => isHyperVHost;

        public string HyperVClusterName => hyperVClusterName;

        public string HyperVConnectionId => hyperVConnectionId;

        public string CpuModel => cpuModel;

        public int CpuSpeed => cpuSpeed;

        public int CpuCores => cpuCores;

        public int CpuSockets => cpuSockets;

        /// <summary>
        /// Id is separate from the key because GetKey uses ComputerName, so two models with the
        /// same name and different Id values share a key.
        /// </summary>
        public int Id => id;

        public string EntraJoinedHostName => entraJoinedHostName;

        public string UnitedAssociationPropertyForComputer => unitedAssociationPropertyForComputer;

        public string UnitedAssociationPropertyForConnectionServer => unitedAssociationPropertyForConnectionServer;

        public string AzureMachineId => azureMachineId;

        /// <summary>
        /// The name is returned as stored, with no trimming or case change, so "PC1" and "pc1" give
        /// different key strings. A null name gives a null key.
        /// </summary>
        public string GetKey() => ComputerName;
    }
}
