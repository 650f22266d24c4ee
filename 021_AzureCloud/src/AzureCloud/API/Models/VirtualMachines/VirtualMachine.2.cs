/*
 * Represents one virtual machine record: identity and placement strings, nested properties, plan,
 * identity, extension list, tags and zones, plus several cost records attached alongside. Through
 * IAzureResourceGraphBaseItem it exposes a fixed type name and a normalized Id, and it carries a
 * collector-generated GUID.
 */
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Utils;
using static AzureCloud.API.Models.AzureDataStructures;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachine : IAzureResourceGraphBaseItem
    {
        public VirtualMachine()
        {

        }
        /// <summary>
        /// Read-only and taken from TypeName, so it always returns the constant "VirtualMachine",
        /// whatever data was loaded.
        /// </summary>
        public string Type
        {
            get
            { 
                return this.TypeName;
            }
        }

        public Guid DataCollectorGeneratedGUID { get; set; }

        public string Id
        {
            get
            {
                return _Id;
            }
            // Each assignment runs through NormalizeAzureString before it is stored, so the getter
            // returns the normalized form rather than the raw input, and code comparing ids should
            // expect that form.
            set
            {
                _Id = AzureStringUtils.NormalizeAzureString(value);
            }
        }
        /// <summary>
        /// Backing field for Id; it stays null until Id is first set.
        /// </summary>
        private string _Id;

        public string Location { get; set; }

        public string Name { get; set; }

        public string InternalDomainNameSuffix { get; set; }

        public Properties Properties { get; set; }

        public Plan Plan { get; set; }

        public VirtualMachineIdentity Identity { get; set; }

        public List<VirtualMachineExtension> Resources { get; set; }

        /// <summary>
        /// Typed as object, so tag contents keep whatever shape was assigned and must be cast
        /// before they can be read.
        /// </summary>
        public object Tags { get; set; }

        public string[] Zones { get; set; }

        public string TypeName {
            get
            {
                return "VirtualMachine";
            }
        }

        /// <summary>
        /// Each cost record is a separate slot that stays null until something assigns it.
        /// </summary>
        public CostRecord CostData { get; set; }
        /// <summary>
        /// Last Month
        /// </summary>
        public CostRecord CostDataLastMonth { get; set; }
        /// <summary>
        /// Inter Continental Bandwidth
        /// </summary>
        public CostRecord CostInterContinentalBandwidth { get; set; }
        /// <summary>
        /// Inter Region Bandwidth
        /// </summary>
        public CostRecord CostInterRegionBandwidth { get; set; }
        public CostRecord CostGlobalNetworkRoutingBandwidthIngress { get; set; }
        public CostRecord CostGlobalNetworkRoutingBandwidthEgress { get; set; }
    }
}
