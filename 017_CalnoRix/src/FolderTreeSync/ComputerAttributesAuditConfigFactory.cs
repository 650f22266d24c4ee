/*
 * Builds the audit configuration for computer attribute records as one fluent chain. The chain
 * starts from a new config, clears its default audit properties and sets the entity name. It then
 * maps the identity fields and registers hardware, session and Hyper-V fields, each with a display
 * label.
 */
using System;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;

namespace FolderTreeSync
{
    internal class ComputerAttributesAuditConfigFactory
    {
        /// <summary>
        /// Each call starts from a new builder instance.
        /// </summary>
        public AuditDetailsBuilderConfig<ComputerAttributesModel> BuildComputerAttributesAuditConfig()
        {
            // Defaults are cleared at the start of the chain, before any property below is added.
            // Id supplies the object guid and ComputerName the object name, and each custom entry
            // pairs a model property with the label passed as its second argument.
            return new AuditDetailsBuilderConfig<ComputerAttributesModel>().ClearDefaultAuditProperties().WithEntityName("Computer Attributes")
                .WithObjectGuidProperty(x => x.Id)
                .WithObjectNameProperty(x => x.ComputerName)
                .WithCustomAuditProperty(x => x.OSCaption, "OS")
                .WithCustomAuditProperty(x => x.SystemType, "System Type")
                .WithCustomAuditProperty(x => x.CpuCount, "CPU Count")
                .WithCustomAuditProperty(x => x.TotalRAM, "Total RAM")
                .WithCustomAuditProperty(x => x.DomainRole, "Domain Role")
                .WithCustomAuditProperty(x => x.OSServicePack, "OS Service Pack")
                .WithCustomAuditProperty(x => x.Manufacturer, "Manufacturer")
                .WithCustomAuditProperty(x => x.Model, "Model")
                .WithCustomAuditProperty(x => x.PhysicalAddresses, "Physical Addresses")
                .WithCustomAuditProperty(x => x.HighestSessionCount, "Highest Session Count")

                .WithCustomAuditProperty(x => x.IsHyperVHost, "IsHyperV Host")
                .WithCustomAuditProperty(x => x.HyperVClusterName, "HyperV Cluster Name")
                .WithCustomAuditProperty(x => x.HyperVConnectionId, "HyperV Connection Id")
                // CPU
                .WithCustomAuditProperty(x => x.CpuModel, "CPU Model")
                .WithCustomAuditProperty(x => x.CpuCores, "CPU Cores")
                .WithCustomAuditProperty(x => x.CpuSpeed, "CPU Speed")
                .WithCustomAuditProperty(x => x.CpuSockets, "CPU Sockets");
        }
    }
}
