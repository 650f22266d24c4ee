/*
 * Resolves a preset name from a folder type and an entity name, and also gives a fallback default
 * preset for each definition. The base class runs a two-level lookup: folder type first, then
 * entity name. It reads a table that each subclass supplies. Most subclasses keep one static table
 * that every instance shares. The two empty definitions build a new empty dictionary on each
 * access, so every lookup in them misses, and their DefaultPreset is null. Callers list the
 * entities for a folder type with GetEntitiesByFolderType and then resolve each one with
 * TryGetPreset.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Azure;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions
{
    /// <summary>
    /// Generic over the folder-type key, so the same lookup logic serves both the XDFolderTypes and
    /// the AzureFolderType tables.
    /// </summary>
    public abstract class PresetsDefinitionBase<TFolderType>
    {
        /// <summary>
        /// Can be null, as it is in XDFarmPresetsDefinition and AzureEmptyPresetsDefinition.
        /// Callers must check it before they use it.
        /// </summary>
        public abstract string DefaultPreset { get; }

        /// <summary>
        /// The outer key is the folder type. The inner dictionary maps an entity name such as
        /// "Folders" or "Computers" to a preset name.
        /// </summary>
        protected abstract IDictionary<TFolderType, IDictionary<string, string>> PresetsPerFolderType { get; }

        /// <summary>
        /// Returns the inner table's keys, or an empty sequence when the folder type has no entry.
        /// For example, XDBrokerPresetsDefinition with HorizonPod yields only "Folders".
        /// </summary>
        public IEnumerable<string> GetEntitiesByFolderType(TFolderType folderType)
        {
            return PresetsPerFolderType.TryGetValue(folderType, out var presetsPerEntity)
                ? presetsPerEntity.Keys
                : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Returns true only when both the folder type and the entity are present. For example,
        /// XDDeliveryGroupPresetsDefinition with XDDeliveryGroup and "Computers" gives "CVAD VDA".
        /// The same call with XDPublishedApplicationFolder returns false.
        /// </summary>
        public bool TryGetPreset(TFolderType folderType, string entity, out string preset)
        {
            // The out parameter must be assigned on every path. This assignment covers the case
            // where the folder type is missing.
            preset = null;
            if (PresetsPerFolderType.TryGetValue(folderType, out var presetsPerEntity))
            {
                // On a miss, Dictionary.TryGetValue sets preset to null, so a false result still
                // leaves preset null. It throws if entity is null.
                if (presetsPerEntity.TryGetValue(entity, out preset))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix
{
    /// <summary>
    /// Several folder types share the preset names "CVAD Brokers" and "Horizon Connection Servers"
    /// across both of their entities.
    /// </summary>
    public class XDBrokerPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        /// <summary>
        /// Static, so the table is built once and shared by every instance. Changing it at runtime
        /// affects them all.
        /// </summary>
        private static IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
        {
            { XDFolderTypes.XDBroker, new Dictionary<string, string>
            {
                { "Folders", "CVAD Brokers" },
                { "Computers", "CVAD Brokers" }
            }},
            { XDFolderTypes.HorizonConnectionServer, new Dictionary<string, string>
            {
                { "Folders", "Horizon Connection Servers" },
                { "Computers", "Horizon Connection Servers" },
            }},
            { XDFolderTypes.HorizonMachine, new Dictionary<string, string>
            {
                { "Computers", "Horizon Machines" },
            }},
            { XDFolderTypes.HorizonPod, new Dictionary<string, string>
            {
                { "Folders", "Horizon Pods" },
            }},
        };
        public override string DefaultPreset => "CVAD Brokers";

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType => _presetsPerFolderType;

    }

    public class XDDeliveryGroupPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        private static IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
        {
            { XDFolderTypes.XDDeliveryGroup, new Dictionary<string, string>
            {
                { "Sessions", "CVAD Sessions" },
                { "Folders", "CVAD Delivery Group" },
                { "Computers", "CVAD VDA" }
            }},
            { XDFolderTypes.XDPublishedApplicationFolder, new Dictionary<string, string>
            {
                { "Sessions", "CVAD Sessions" },
                { "Folders", "CVAD Delivery Group" },
            }},
            { XDFolderTypes.HorizonPool, new Dictionary<string, string>
            {
                { "Sessions", "Horizon Sessions" },
                { "Folders", "Horizon Pools" },
            }},
            { XDFolderTypes.HorizonPod, new Dictionary<string, string>
            {
                { "Folders", "Horizon Pods" },
            }},
            { XDFolderTypes.HorizonConnectionServer, new Dictionary<string, string>
            {
                { "Folders", "Horizon Connection Servers" },
            }}
        };
        /// <summary>
        /// "CVAD VDA Server" does not appear among this table's values. The default and the
        /// per-entity presets are independent.
        /// </summary>
        public override string DefaultPreset => "CVAD VDA Server";

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType => _presetsPerFolderType;

    }

    /// <summary>
    /// Defines no presets. GetEntitiesByFolderType yields nothing, TryGetPreset returns false, and
    /// DefaultPreset is null.
    /// </summary>
    public class XDFarmPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        public override string DefaultPreset => null;

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType => new Dictionary<XDFolderTypes, IDictionary<string, string>>();

    }

    /// <summary>
    /// The widest table. HorizonPod alone maps six entities, including "Accounts" and
    /// "Applications" to "Default".
    /// </summary>
    public class XDFolderPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        private static IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
        {
            { XDFolderTypes.XDDeliveryGroup, new Dictionary<string, string>
            {
                { "Sessions", "CVAD Sessions" },
                { "Folders", "CVAD Site" },
                { "Computers", "CVAD VDA" },
                { "ProcessGroups", "CVAD Applications" }
            }},
            { XDFolderTypes.XDPublishedApplicationFolder, new Dictionary<string, string>
            {
                { "Sessions", "CVAD Sessions" },
                { "Folders", "CVAD Site" },
                { "Computers", "CVAD VDA" },
                { "ProcessGroups", "CVAD Applications" }
            }},
            { XDFolderTypes.HorizonPool, new Dictionary<string, string>
            {
                { "Sessions", "Horizon Sessions" },
                { "Folders", "Horizon Pools" },
                { "ProcessGroups", "CVAD Applications" }
             }},
            { XDFolderTypes.HorizonPod, new Dictionary<string, string>
            {
                { "Sessions", "Horizon Sessions" },
                { "Accounts", "Default" },
                { "Applications", "Default" },
                { "Folders", "Horizon Pods" },
                { "Computers", "Horizon Machines" },
                { "ProcessGroups", "CVAD Applications" }
            }},
            { XDFolderTypes.HorizonConnectionServer, new Dictionary<string, string>
            {
                { "Sessions", "Default" },
                { "Folders", "Horizon Connection Servers" },
                { "Computers", "Horizon Connection Servers" },
                { "ProcessGroups", "CVAD Applications" }
            }}
        };
        public override string DefaultPreset => "CVAD VDA Server";

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType => _presetsPerFolderType;

    }

}

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Azure
{
    /// <summary>
    /// Only ResourceGroup has entries, so any other AzureFolderType yields no entities.
    /// </summary>
    public class AzureConnectionPresetsDefinition : PresetsDefinitionBase<AzureFolderType>
    {
        private static IDictionary<AzureFolderType, IDictionary<string, string>> _presetsPerFolderType = new Dictionary<AzureFolderType, IDictionary<string, string>>
        {
            { AzureFolderType.ResourceGroup, new Dictionary<string, string>
            {
                { "Folders", "Azure Subscription" },  
                { "Computers", "Azure Machines" }, 
                { "vDisks", "Azure Disks" }
            }}
        };
        public override string DefaultPreset => "Azure Subscription";

        protected override IDictionary<AzureFolderType, IDictionary<string, string>> PresetsPerFolderType => _presetsPerFolderType;

    }

}

namespace FolderTreeSync
{
    /// <summary>
    /// Sits in a different namespace and is internal, so it names the base class by its full
    /// namespace. Like the farm definition, it supplies nothing.
    /// </summary>
    internal class AzureEmptyPresetsDefinition : CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.PresetsDefinitionBase<AzureFolderType>
    {
        public override string DefaultPreset => null;

        protected override IDictionary<AzureFolderType, IDictionary<string, string>> PresetsPerFolderType => new Dictionary<AzureFolderType, IDictionary<string, string>>();
    }
}
