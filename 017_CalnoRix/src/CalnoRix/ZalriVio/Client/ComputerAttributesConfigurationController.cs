/*
 * Keeps per-computer hardware and OS attributes in step between the cuComputerAttributes objects
 * and the ComputerAttributesModelContract shape, with Map and FillModelItem copying each field in
 * opposite directions. The attributes have no collection of their own. They live on the
 * ComputerAttributes property of computer items, which are found by computer name through the
 * injected ComputerConfigurationController. Adding, setting up and removing all go through
 * SetComputerAttributes, and removal writes null. Reading from the configuration walks the
 * computers in FolderTree and gathers the attributes that are present, tagging each with its
 * computer's name.
 */
using System;
using System.Linq;
using cuComputerAttributes = CalnoRix.ZalriVio.Client.cuComputerAttributes;
using ZalriVio.ConfigurationModels.Helpers;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models;
using ZalriVio.Core.ConfigurationModels;
using CalnoRix.ZalriVio.Client.ConfigurationModels;

namespace CalnoRix.ZalriVio.Client
{
    [Obsolete("Use ComputerAttributesComponent instead")]
    public class ComputerAttributesConfigurationController : ConfigurationController<cuComputerAttributes, ComputerAttributesModelContract, ModelChangedEventArgs<cuComputerAttributes>>
    {
        /// <summary>
        /// Attributes are attached to whatever computer this returns for a key, so its ClientModel
        /// must already hold the computers for writes here to take effect.
        /// </summary>
        private readonly ComputerConfigurationController _computersController;

        public ComputerAttributesConfigurationController(ComputerConfigurationController computersController, Interfaces.IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter) : base(publicConfiguration, configurationAdapter)
        {
            _computersController = computersController ?? throw new ArgumentNullException(nameof(computersController));
        }
        /// <summary>
        /// The key is the computer's sName. If no computer matches, the item is dropped without
        /// error.
        /// </summary>
        protected override void AddModelItem(string key, cuComputerAttributes item)
        {
            SetComputerAttributes(key, item);
        }

        protected override ModelDescriptor CreateModelDescriptor()
        {
            // Priority is 2 here, against 1 for the computers model.
            return new ModelDescriptor
            {
                ModelName = "computer_attribs",
                MinModelRevision = 0,
                ModelRevision = 1,
                Priority = 2
            };
        }

        protected override void SetupModel()
        {
            // Re-attaches every client-side attributes object to its computer, looked up by the
            // dictionary key.
            foreach (var keyValue in ClientModel)
            {
                SetComputerAttributes(keyValue.Key, keyValue.Value);
            }
        }

        public override ComputerAttributesModelContract Map(cuComputerAttributes item)
        {
            return new ComputerAttributesModelContract
            {
                ComputerId = item.CompuersFK,
                CPUCores = item.CPUCores,
                CPUCount = item.CPUCount,
                CPUModel = item.CPUModel,
                CPUSockets = item.CPUSockets,
                CPUSpeed = item.CPUSpeed,
                DomainRole = (int)item.DomainRole,
                HighestSessionCount = item.HighestSessionCount,
                HyperVClusterName = item.HyperVClusterName,
                HyperVConnectionID = item.HyperVConnectionID,
                IsHyperVHost = item.IsHyperVHost,
                Manufacturer = item.Manufacturer,
                Model = item.Model,
                OSCaption = item.OSCaption,
                OSServicePack = item.OSServicePack,
                PhysicalAddresses = item.PhysicalAddresses,
                SystemType = item.SystemType,
                TotalRAM = item.TotalRAM,
                Id=item.Id
            };
        }

        protected override void FillModelItem(cuComputerAttributes item, ComputerAttributesModelContract source)
        {
            item.CompuersFK = source.ComputerId;
            item.CPUCores = source.CPUCores;
            item.CPUCount = source.CPUCount;
            item.CPUModel = source.CPUModel;
            item.CPUSockets = source.CPUSockets;
            item.CPUSpeed = source.CPUSpeed;
            // The cast accepts any integer, including one with no named DomainRole member.
            item.DomainRole = (global::ZalriVio.Common.Enums.DomainRole)source.DomainRole;
            item.HighestSessionCount = source.HighestSessionCount;
            item.HyperVClusterName = source.HyperVClusterName;
            item.HyperVConnectionID = source.HyperVConnectionID;
            item.IsHyperVHost = source.IsHyperVHost;
            item.Manufacturer = source.Manufacturer;
            item.Model = source.Model;
            item.OSCaption = source.OSCaption;
            item.OSServicePack = source.OSServicePack;
            item.PhysicalAddresses = source.PhysicalAddresses;
            item.SystemType = source.SystemType;
            item.TotalRAM = source.TotalRAM;
            item.Id = source.Id;
        }

        protected override void RemoveModelItem(string key, cuComputerAttributes item)
        {
            // Removal sets the computer's ComputerAttributes to null rather than deleting
            // anything. If the computer cannot be found, nothing changes.
            SetComputerAttributes(key, null);
        }

        protected override cuComputerAttributes[] ReadModelItemsFromLDSObject(PublicConfiguration configInstance)
        {
            // Returns an empty array when the configuration is null or has no computers. Otherwise
            // computers without attributes are skipped, and each kept attributes object gets
            // CompuersFK set to its computer's sName. For example, three computers with one
            // lacking attributes yield two items.
            return configInstance != null && configInstance.FolderTree.ComputersCount > 0 ? configInstance.FolderTree.Computers.Values.Where(comp=>comp.ComputerAttributes!=null).
                Select((comp) => { var attr = comp.ComputerAttributes; attr.CompuersFK = comp.sName; return attr; }).ToArray() : new cuComputerAttributes[0];
        }

        protected override object GetLDSRootObject()
        {
            // This is the same root the computers controller returns, because both models hang off
            // FolderTree.
            return this.PublicConfiguration.PublicConfig.FolderTree;
        }

        private void SetComputerAttributes(string computerKey, cuComputerAttributes attributes)
        {
            // The lookup goes through the computers controller's name-keyed ClientModel, not
            // through the folder tree directly.
            var computer = _computersController.TryFindComputer(computerKey);
            if (computer != null)
            {
                computer.ComputerAttributes = attributes;
            }
        }
    }
}
