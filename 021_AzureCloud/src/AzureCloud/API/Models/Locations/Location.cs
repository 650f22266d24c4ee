/*
 * Models a location record as mutable properties over private fields, with an array of
 * availability zone mappings. Location derives from AzureBaseDataItem and implements
 * IIdentifiable, reached through the Azure_Base alias. AvailabilityZoneMapping is a separate
 * top-level class that pairs a logical zone string with a physical one.
 */
using Newtonsoft.Json;
using System;

using Azure_Base = AzureCloud.API.Models;

namespace AzureCloud.API.Models.Locations
{
    public class Location : Azure_Base.AzureBaseDataItem, Azure_Base.IIdentifiable
    {
        private Guid dataCollectorGeneratedGUID;

        public Guid DataCollectorGeneratedGUID
        {
            get { return dataCollectorGeneratedGUID; }
            set { dataCollectorGeneratedGUID = value; }
        }
        
        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Stays null unless assigned. Nothing here creates an empty array, so callers must check
        /// before iterating.
        /// </summary>
        private AvailabilityZoneMapping[] availabilityZoneMappings;

        public AvailabilityZoneMapping[] AvailabilityZoneMappings
        {
            get { return availabilityZoneMappings; }
            set { availabilityZoneMappings = value; }
        }
    }

    /// <summary>
    /// Neither zone value is checked, and nothing prevents two mappings from sharing a logical
    /// zone.
    /// </summary>
    public class AvailabilityZoneMapping
    {
        private string logicalZone;

        public string LogicalZone
        {
            get { return logicalZone; }
            set { logicalZone = value; }
        }
        private string physicalZone;

        public string PhysicalZone
        {
            get { return physicalZone; }
            set { physicalZone = value; }
        }

    }
}
