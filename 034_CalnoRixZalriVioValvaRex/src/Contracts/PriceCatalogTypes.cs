/*
 * Defines the catalog entries the service exchanges. Each entry type derives from PricedItem, so
 * every entry has an active flag, a price and an update time next to its own keys, such as
 * instance type, OS, region, tenancy or storage type.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.ValvaRex.Contracts
{
    /// <summary>
    /// Abstract, so it is used only through the derived entries; each of them is also marked
    /// DataContract, which lets these inherited members serialize with them.
    /// </summary>
    [DataContract]
    public abstract class PricedItem
    {
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public decimal Price { get; set; }
        [DataMember]
        public DateTime Updated { get; set; }
    }

    [DataContract]
    public class TypeMappingItem : PricedItem
    {
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public int Cpu { get; set; }
        [DataMember]
        public double Memory { get; set; }

        /// <summary>
        /// Marks the entry active, but DataContractSerializer does not run constructors, so
        /// deserialized items take IsActive from the data.
        /// </summary>
        public TypeMappingItem(string type, int cpu, double memory)
        {
            Type = type;
            Memory = memory;
            Cpu = cpu;
            IsActive = true;
        }

        public TypeMappingItem()
        {
        }
    }

    [DataContract]
    public class PriceCatalogItem : PricedItem
    {
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string OS { get; set; }
        [DataMember]
        public string Region { get; set; }
        [DataMember]
        public string Tenancy { get; set; }

        public PriceCatalogItem()
        { }

        /// <summary>
        /// Arguments come in a different order from the properties, with OS and price first;
        /// IsActive stays false and Updated keeps its default.
        /// </summary>
        public PriceCatalogItem(string OS, decimal Price, string region, string tenancy, string type)
        {
            Type = type;
            this.OS = OS;
            Region = region;
            Tenancy = tenancy;
            this.Price = Price;
        }
    }

    [DataContract]
    public class SnapshotItem : PricedItem
    {
        [DataMember]
        public string Region { get; set; }

        public SnapshotItem()
        { }
    }

    [DataContract]
    public class StorageItem : PricedItem
    {
        [DataMember]
        public string Region { get; set; }
        [DataMember]
        public string StorageType { get; set; }

        public StorageItem()
        { }
    }

    [DataContract]
    public class RegionItem: PricedItem
    {
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string ServiceUrl { get; set; }

        public RegionItem()
        { }
    }
}
