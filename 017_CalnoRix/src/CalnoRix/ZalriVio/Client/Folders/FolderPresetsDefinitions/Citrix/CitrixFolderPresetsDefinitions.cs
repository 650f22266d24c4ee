/*
 * Declares four preset tables for XD folder types (broker, delivery group, farm and folder), each
 * handed to the generic presets base through the PresetsPerFolderType override together with a
 * default preset name. The broker, delivery group and folder classes build their table once in a
 * static constructor and share it across instances. The farm class returns a new empty table on
 * each read and has a null default. The same folder type can map to different names in different
 * classes: for CVHPOD the broker table holds only "Folders" to "Horizon Pods", while the folder
 * table holds six entries.
 */
using ZalriVio.Common.Enums;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix
{
    public class XDBrokerPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        /// <summary>
        /// Static and readonly: the reference is set once in the static constructor, and every
        /// broker definition instance reads the same dictionary.
        /// </summary>
        private static readonly IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType;

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType
        {
            get { return _presetsPerFolderType; }
        }

        static XDBrokerPresetsDefinition()
        {
            // The four folder types do not cover the same keys: CVHCSDesktopPool has only a
            // "Computers" entry and CVHPOD only a "Folders" entry, while the vCenter and
            // connection-server types map both keys to the same name.
            _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
            {
                {
                    XDFolderTypes.vCenterVCenterExtended, new Dictionary<string, string>
                    {
                        { "Folders", "CVAD Brokers" },
                        { "Computers", "CVAD Brokers" }
                    }
                },
                {
                    XDFolderTypes.CVHCSConnectionServer, new Dictionary<string, string>
                    {
                        { "Folders", "Horizon Connection Servers" },
                        { "Computers", "Horizon Connection Servers" }
                    }
                },
                {
                    XDFolderTypes.CVHCSDesktopPool, new Dictionary<string, string>
                    {
                        { "Computers", "Horizon Machines" }
                    }
                },
                {
                    XDFolderTypes.CVHPOD, new Dictionary<string, string>
                    {
                        { "Folders", "Horizon Pods" }
                    }
                }
            };
        }

        /// <summary>
        /// The same name that both vCenter entries use, so the default agrees with the first row of
        /// the table.
        /// </summary>
        public override string DefaultPreset
        {
            get { return "CVAD Brokers"; }
        }
    }

    /// <summary>
    /// In this delivery-group table, the vCenter hypervisor cluster type is the only one with a
    /// "Computers" entry. The Horizon types get session, pool, pod or connection-server names.
    /// </summary>
    public class XDDeliveryGroupPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        private static readonly IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType;

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType
        {
            get { return _presetsPerFolderType; }
        }

        static XDDeliveryGroupPresetsDefinition()
        {
            // Both CVAD types map "Folders" to "CVAD Delivery Group", whereas the folder
            // definition below maps the same types to "CVAD Site". Edit one table and the other
            // stays as it is.
            _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
            {
                {
                    XDFolderTypes.vCenterVCenterExtendedHypervisorCluster, new Dictionary<string, string>
                    {
                        { "Sessions", "CVAD Sessions" },
                        { "Folders", "CVAD Delivery Group" },
                        { "Computers", "CVAD VDA" }
                    }
                },
                {
                    XDFolderTypes.CVHPoolOrPoolVirtual, new Dictionary<string, string>
                    {
                        { "Sessions", "CVAD Sessions" },
                        { "Folders", "CVAD Delivery Group" }
                    }
                },
                {
                    XDFolderTypes.PublishedApplication, new Dictionary<string, string>
                    {
                        { "Sessions", "Horizon Sessions" },
                        { "Folders", "Horizon Pools" }
                    }
                },
                {
                    XDFolderTypes.CVHPOD, new Dictionary<string, string>
                    {
                        { "Folders", "Horizon Pods" }
                    }
                },
                {
                    XDFolderTypes.CVHCSConnectionServer, new Dictionary<string, string>
                    {
                        { "Folders", "Horizon Connection Servers" }
                    }
                }
            };
        }

        /// <summary>
        /// The same default string that XDFolderPresetsDefinition returns.
        /// </summary>
        public override string DefaultPreset
        {
            get { return "CVAD VDA Server"; }
        }
    }

    /// <summary>
    /// The farm definition carries no presets and no default.
    /// </summary>
    public class XDFarmPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType
        {
            // A new empty dictionary is built on every read, so anything added to the result is
            // not kept by the class.
            get { return new Dictionary<XDFolderTypes, IDictionary<string, string>>(); }
        }

        public override string DefaultPreset
        {
            // Null rather than a name, so code that reads DefaultPreset from this class must allow
            // for a null value.
            get { return null; }
        }
    }

    /// <summary>
    /// This is the widest table. Every folder type gets a "ProcessGroups" entry, and only CVHPOD
    /// adds "Accounts" and "Applications".
    /// </summary>
    public class XDFolderPresetsDefinition : PresetsDefinitionBase<XDFolderTypes>
    {
        private static readonly IDictionary<XDFolderTypes, IDictionary<string, string>> _presetsPerFolderType;

        protected override IDictionary<XDFolderTypes, IDictionary<string, string>> PresetsPerFolderType
        {
            get { return _presetsPerFolderType; }
        }

        static XDFolderPresetsDefinition()
        {
            // CVHPoolOrPoolVirtual repeats the vCenter hypervisor cluster row exactly. All five
            // types map "ProcessGroups" to "CVAD Applications", and the literal value "Default"
            // appears for CVHPOD accounts and applications and for connection-server sessions.
            _presetsPerFolderType = new Dictionary<XDFolderTypes, IDictionary<string, string>>
            {
                {
                    XDFolderTypes.vCenterVCenterExtendedHypervisorCluster, new Dictionary<string, string>
                    {
                        { "Sessions", "CVAD Sessions" },
                        { "Folders", "CVAD Site" },
                        { "Computers", "CVAD VDA" },
                        { "ProcessGroups", "CVAD Applications"}
                    }
                },
                {
                    XDFolderTypes.CVHPoolOrPoolVirtual, new Dictionary<string, string>
                    {
                        { "Sessions", "CVAD Sessions" },
                        { "Folders", "CVAD Site" },
                        { "Computers", "CVAD VDA" },
                        { "ProcessGroups", "CVAD Applications"}
                    }
                },
                {
                    XDFolderTypes.PublishedApplication, new Dictionary<string, string>
                    {
                        { "Sessions", "Horizon Sessions" },
                        { "Folders", "Horizon Pools" },
                        { "ProcessGroups", "CVAD Applications" }
                    }
                },
                {
                    XDFolderTypes.CVHPOD, new Dictionary<string, string>
                    {
                        { "Sessions", "Horizon Sessions" },
                        { "Accounts", "Default" },
                        { "Applications", "Default" },
                        { "Folders", "Horizon Pods" },
                        { "Computers", "Horizon Machines" },
                        { "ProcessGroups", "CVAD Applications"}
                    }
                },
                {
                    XDFolderTypes.CVHCSConnectionServer, new Dictionary<string, string>
                    {
                        { "Sessions", "Default" },
                        { "Folders", "Horizon Connection Servers" },
                        { "Computers", "Horizon Connection Servers" },
                        { "ProcessGroups", "CVAD Applications" }
                    }
                }
            };
        }

        public override string DefaultPreset
        {
            get { return "CVAD VDA Server"; }
        }
    }
}
