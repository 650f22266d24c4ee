/*
 * Describes one managed disk: its identity, placement, SKU, tags, a Properties object and two
 * CostRecord values for cost figures. Most setters store values unchanged, but Id, Type, ManagedBy
 * and ManagedByExtended pass through AzureStringUtils on the way in. A getter for those four can
 * therefore return something other than what was assigned, and comparisons should be made against
 * the stored form.
 */
using AzureCloud.API.Enums;
using System;
using System.Collections.Generic;
using AzureCloud.API;
using AzureCloud.API.Models.Tenants;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.StorageContainers;
using AzureCloud.API.Models.StorageAccounts;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Utils;


namespace AzureCloud.API.Models.ManagedDisks
{
    /// <summary>
    /// Class to support the managed disk functionality
    /// </summary>
    public class ManagedDisk : IAzureResourceGraphBaseItem,AzureBaseDataItem, IIdentifiable
    {
        string _id;
        string _type;
        string _managedBy;
        /// <summary>
        /// Each entry goes through NormalizeAzureStringCollection when the array is set, the same
        /// way the single ManagedBy value is treated.
        /// </summary>
        string[] _managedByExtended;
        /// <summary>
        /// Guid.Empty until a caller assigns it, because the class never generates one itself.
        /// </summary>
        Guid _dataCollectorGeneratedGUID;
        string _location;
        string _name;
        object _tags;
        string[] _zones;
        /// <summary>
        /// Zones and DiskZones are stored separately and never kept in step, so setting one leaves
        /// the other as it was.
        /// </summary>
        string _diskZones;
        DiskSku _sku;

        Properties _properties;
        CostRecord _costData;
        /// <summary>
        /// A second CostRecord kept apart from _costData. Setting one never touches the other, and
        /// both are null until assigned.
        /// </summary>
        CostRecord _costDataLastMonth;

        public ManagedDisk() { }

        

        public Guid DataCollectorGeneratedGUID
        {
            get { return _dataCollectorGeneratedGUID; }
            set { _dataCollectorGeneratedGUID = value; }
        }
        public string Id
        {
            get { return _id; }
            // Stores the normalized form, so reading Id back can differ from the assigned text.
            // Equality checks against other ids should use values passed through the same
            // normalizer.
            set { _id = AzureStringUtils.NormalizeAzureString(value); }
        }
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
        public string ManagedBy
        {
            get { return _managedBy; }
            set { _managedBy = AzureStringUtils.NormalizeAzureString(value); }
        }
        public string[] ManagedByExtended
        {
            get { return _managedByExtended; }
            set { _managedByExtended = AzureStringUtils.NormalizeAzureStringCollection(value); }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Tags are JSON structures in the form of Dictionary[string,string],
        /// but since they are an associative array of keys and values with unknown content, 
        /// we are making them an object instead to avoid future compatibility issues after
        /// we do not parse their content
        /// </summary>
        public object Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }
        public string Type
        {
            get { return _type; }
            set { _type = AzureStringUtils.NormalizeAzureString(value); }
        }
        public string[] Zones
        {
            get { return _zones; }
            set { _zones = value; }
        }
        public string DiskZones
        {
            get { return _diskZones; }
            set { _diskZones = value; }
        }
        public DiskSku Sku
        {
            get { return _sku; }
            set { _sku = value; }
        }
        public Properties Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        public CostRecord CostData
        {
            get { return _costData; }
            set { _costData = value; }
        }
        public CostRecord CostDataLastMonth
        {
            get { return _costDataLastMonth; }
            set { _costDataLastMonth = value; }
        }


    }
}
