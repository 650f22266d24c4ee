/*
 * Holds one configuration's tree: folders, computers, RDP connections and a folder collection and
 * a connection collection for each kind, each a KeyedConfigurationCollection keyed by object GUID.
 * Display trees are built from these collections. GUID lookups go through GetIDictionaryForType,
 * which maps an eItemType to its collection and falls back to a shared empty dictionary, so
 * Contains, GetItemByGuid and GetFolderPath still work when a collection is null. CreateTree maps
 * every folder-like item by ObjectGuid, links the items by ParentGuid, then hangs Computers and
 * RDPConnections under those nodes. Static factories build root folders with fixed ids parented to
 * the organization root id (Guid.Empty as a string), and container folders with fresh GUIDs and
 * view presets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using System.Xml.Serialization;
using System.Diagnostics;
using log4net;
using CalnoRix.Collections;
using System.Collections;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Config.Interfaces;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Any collection property may be null: the count properties, CollectionToEnumerable and the
    /// GUID lookups all allow for that. CreateDefault gives every collection an empty instance,
    /// while a plain constructor only sets the six connection collections that have initializers.
    /// </summary>
    public class cuFolderTreeConfiguration
    {
        /// <summary>
        /// Fixed ids for the root folders built by the Create...Root factories below. GetFolderPath
        /// matches them with ordinary string equality, which is case-sensitive, so the lowercase
        /// LinuxDCRootId matches only when passed in that same case.
        /// </summary>
        public const string HypervisorRootId = "B038F852-470F-46B3-9F70-A0B38AE892CD";
        public const string XenDesktopRootId = "3D7D036F-E57D-4184-9AAE-F2E1D623381E";
        public const string AwsRootId = "1F5A2FA5-9369-4211-9D75-5BBA047527EC";
        public const string NetScalerRootId = "178EF5B4-FA53-4104-BF88-CDD35E335F7F";
        public const string LinuxDCRootId = "21a2b8cf-0b7f-4f21-b36c-57ad7b1cd5d0";
        

        //RnD-87696 - do not localize any of those strings since they should be aligned with CC
        public const string HypervisorsRootName = "Hypervisors";
        /// <summary>
        /// Name given to the root folder with XenDesktopRootId, both by CreateXDRootFolder and by
        /// GetFolderPath. IsNameOfXDRootName accepts this name or XenDesktopRootName.
        /// </summary>
        public const string EucEnvironmentsRootName = "EUC Environments";
        public const string XenDesktopRootName = "XenDesktop Sites";
        public const string AwsRootName = "Cloud Connections";
        public const string UnifiedAccessGatewaysName = "Unified Access Gateways";
        public const string NetScalerRootName = "Application Delivery Controllers";
        public const string LinuxDCRootName = "Linux Data Collectors";

        /// <summary>
        /// IsNameOfVsanClusterName compares this value with spaces removed and case ignored, so
        /// "VSAN" or "v san" also match.
        /// </summary>
        public const string VsanRootName = "vsan";
        public const string RootNewName = "_Renamed";

        public const string AdministrationFolder = "ZalriVio Administration";
        public static readonly Guid AdministrationFoldersGuidNamespace = new Guid("3513e320-4947-428e-8908-4147a0f9a421");
        
        /// <summary>
        /// Shared empty dictionary that GetIDictionaryForType returns when no collection applies,
        /// so Contains answers false and GetItemByGuidAndType returns null instead of dereferencing
        /// null. Nothing in this class adds to it, and being static it is the same object for every
        /// configuration.
        /// </summary>
        static readonly Dictionary<string, cuTreeItem> MissingItems = new Dictionary<string, cuTreeItem>();

        
        /// <summary>
        /// Appointed server tree folders.
        /// This is a sparse tree list - each item holds data for it's parent folder
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<cuFolderTreeItem> Folders { get; set; }
        
        /// <summary>
        /// Configure computers if this setting is deprecated prior to 7.2 version
        /// </summary>
        [ConfigElement(IsCollection = true, ExtractedRevision = 1), XmlElement]
        public KeyedConfigurationCollection<cuComputerTreeItem> Computers { get; set; }

        /// <summary>
        ///     This setting is specific to RDP computers
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<cuRDPConnectionTreeItem> RDPConnections { get; set; }
        
        /// <summary>
        /// Hypervisor folders, which CreateHypervisorTree links together with Hypervisors. Null
        /// until assigned or built by CreateDefault.
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<cuHyperFolderTreeItem> HFolders { get; set; }

        /// <summary>
        /// Starts as an empty collection, unlike the folder collections, so GetAllExtensions can
        /// read its Values on a freshly constructed instance.
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<cuHypervisorConnectionItem> Hypervisors { get; set; } = new KeyedConfigurationCollection<cuHypervisorConnectionItem>();

        /// <summary>
        /// Null until assigned; CollectionToEnumerable and GetIDictionaryForType treat null as
        /// empty.
        /// </summary>
        [XmlElement,ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<cuXDFolderTreeItem> XDFolders { get; set; }

        /// <summary>
        /// Starts empty, and GetAllExtensions reads its Values directly.
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<cuXDSiteConnectionItem> XDSites { get; set; } = new KeyedConfigurationCollection<cuXDSiteConnectionItem>();

        /// <summary>
        /// the array of AWS folders - specific to AWS measures and has no impact over the regular computers tree
        /// </summary>
        [XmlElement,ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<cuAwsFolderTreeItem> AwsFolders { get; set; }

        /// <summary>
        /// Starts empty. GetAllFolderItems lists these connection items as folders, so computers
        /// can hang under them in CreateTree.
        /// </summary>
        [ConfigElement(IsCollection = true), XmlElement]
        public KeyedConfigurationCollection<cuAwsConnectionTreeItem> AwsConnections { get; set; } = new KeyedConfigurationCollection<cuAwsConnectionTreeItem>();
        
        /// <summary>
        /// Starts empty. Like the other connection collections, it is read both by GetAllExtensions
        /// and by GetAllFolderItems.
        /// </summary>
        [ConfigElement(IsCollection = true), XmlElement]
        public KeyedConfigurationCollection<cuAzureConnectionTreeItem> AzureConnections { get; set; } = new KeyedConfigurationCollection<cuAzureConnectionTreeItem>();
        
        /// <summary>
        /// Null until assigned; the null-tolerant helpers treat it as empty.
        /// </summary>
        [ConfigElement(IsCollection = true, IsShouldAudit = false), XmlElement]
        public KeyedConfigurationCollection<cuNetScalerFolderTreeItem> NetScalerFolders { get; set; }

        /// <summary>
        /// Starts empty and is read directly by GetAllExtensions.
        /// </summary>
        [ConfigElement(IsCollection = true), XmlElement]
        public KeyedConfigurationCollection<cuNetScalerConnectionTreeItem> NetScalerConnections { get; set; } = new KeyedConfigurationCollection<cuNetScalerConnectionTreeItem>();

        /// <summary>
        /// Null until assigned; the null-tolerant helpers treat it as empty.
        /// </summary>
        [XmlElement, ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<cuLinuxDCFolderTreeItem> LinuxDCFolders { get; set; }

        /// <summary>
        /// Starts empty and is read directly by GetAllExtensions.
        /// </summary>
        [ConfigElement(IsCollection = true), XmlElement]
        public KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> LinuxDCConnections { get; set; } = new KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem>();
        
        
        /// <summary>
        /// The count properties give 0 for a null collection. They are derived values, so XmlIgnore
        /// keeps them out of the serialized XML.
        /// </summary>
        [XmlIgnore]
        public int FolderCount => Folders?.Count ?? 0;
        
        [XmlIgnore]
        public int ComputersCount => Computers?.Count ?? 0;
        
        [XmlIgnore]
        public int HypervisorsCount => Hypervisors?.Count ?? 0;
        
        [XmlIgnore]
        public int XDSitesCount => XDSites?.Count ?? 0;

        [XmlIgnore]
        public int AwsConnectionCount => AwsConnections?.Count ?? 0;
        
        [XmlIgnore]
        public int AzureConnectionCount => AzureConnections?.Count ?? 0;
        
        [XmlIgnore]
        public int NetScalerConnectionCount => NetScalerConnections?.Count ?? 0;
        
        [XmlIgnore]
        public int LinuxDCConnectionCount => LinuxDCConnections?.Count ?? 0;


        /// <summary>
        /// Receives the elapsed-milliseconds line written by CreateTree. log4net returns the same
        /// named logger for every instance.
        /// </summary>
        private ILog _queryTimingLog = LogManager.GetLogger(@"QueryTimingLog");

        /// <summary>
        /// Builds a new list on each call of the built-in root folder names, lowercased for
        /// comparison. UnifiedAccessGatewaysName is not among them.
        /// </summary>
        public static List<string> GetListOfInternalSavedTreeRootNames()
        {
            var names = new List<string> 
            { 
                HypervisorsRootName, 
                EucEnvironmentsRootName,
                XenDesktopRootName, 
                AwsRootName,
                NetScalerRootName,
                LinuxDCRootName,
                VsanRootName ,
            };
            // ToLower uses the current culture, so "Linux Data Collectors" becomes "linux data
            // collectors".
            return names.ConvertAll(d => d.ToLower());
        }

        /// <summary>
        /// Answers whether the RDP root folder that CreateRdpDefault stores in Folders under
        /// ConfigurationManager.RdpRootGuid is present. A null RDPConnections gives false without
        /// looking at Folders.
        /// </summary>
        public bool HasRdpRootFolder()
        {
            if (RDPConnections != null)
            {
                return Folders.ContainsKey(ConfigurationManager.RdpRootGuid);
            }
            return false;
        }

        /// <summary>
        /// Checks if the given type is containing its GUID in the proper folders list
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Contains(string objectGuid, eItemType type)
        {
            // The lookup goes through the IDictionary view of the collection for this type. The
            // key is compared as the collection compares it.
            var colllection = GetIDictionaryForType(type);
            if (colllection != null)
            {
                return colllection.Contains(objectGuid);
            }
            return false;
        }

        /// <summary>
        /// Retrieves a data item by its object GUID and type
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="type">the collection type to search in</param>
        /// <returns></returns>
        public cuTreeItem GetItemByGuidAndType(string objectGuid, eItemType type)
        {            
            // Contains is checked first so that a missing key returns null rather than depending
            // on what the indexer does for an absent key.
            var colllection = GetIDictionaryForType(type);
            if (colllection != null)
            {
                if (colllection.Contains(objectGuid))
                {
                   // The as-cast yields null if the stored value is not a cuTreeItem.
                   return colllection[objectGuid] as cuTreeItem;
                }
            }
            //default is return null
            return null;
        }

        /// <summary>
        /// Maps each eItemType to its collection property. A value with no case, a null property or
        /// a failed IDictionary cast leaves collection null, which becomes MissingItems at the end.
        /// </summary>
        private IDictionary GetIDictionaryForType(eItemType type)
        {
            IDictionary collection = null;

            switch (type)
            {
                case eItemType.Folder:
                    collection = Folders as IDictionary;
                    break;
                case eItemType.Computer:
                    collection = Computers as IDictionary;
                    break;
                case eItemType.RDP:
                    collection = RDPConnections as IDictionary;
                    break;
                case eItemType.HFolder:
                    collection = HFolders as IDictionary;
                    break;
                case eItemType.Hypervisor:
                    collection = Hypervisors as IDictionary;
                    break;
                case eItemType.XDFolder:
                    collection = XDFolders as IDictionary;
                    break;
                case eItemType.XDSite:
                    collection = XDSites as IDictionary;
                    break;
                case eItemType.AwsFolder:
                    collection = AwsFolders as IDictionary;
                    break;
                case eItemType.AwsConnection:
                    collection = AwsConnections as IDictionary;
                    break;
                case eItemType.AzureConnection:
                    collection = AzureConnections as IDictionary;
                    break;
                case eItemType.LinuxDataCollectorFolder:
                    collection = LinuxDCFolders as IDictionary;
                    break;
                case eItemType.NetScalerFolder:
                    collection = NetScalerFolders as IDictionary;
                    break;
                case eItemType.NetScalerConnection:
                    collection = NetScalerConnections as IDictionary;
                    break;
                case eItemType.LinuxDataCollectorConnection:
                    collection = LinuxDCConnections as IDictionary;
                    break;
            }

            // Callers never receive null, so they can call Contains or the indexer without
            // checking.
            return collection ?? MissingItems;
        }

        /// <summary>
        /// checks whether a certain GUID exists in the configuration
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public bool Contains(string objectGuid)
        {
            // Tries every value of eItemType in turn. Values with no collection fall through to
            // MissingItems and simply answer false.
            foreach (eItemType itemType in Enum.GetValues(typeof(eItemType)))
            {
                if (Contains(objectGuid, itemType))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// get item by guid from one of the possible collections
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public cuTreeItem GetItemByGuid(string objectGuid)
        {           
            // Returns the match from the first type, in the order Enum.GetValues gives, whose
            // collection holds the GUID. If the same GUID is stored in two collections, the later
            // one is never reached.
            foreach (eItemType itemType in Enum.GetValues(typeof(eItemType)))
            {
                if (Contains(objectGuid, itemType))
                {
                    return GetItemByGuidAndType(objectGuid, itemType);
                }
            }
            return null;
        }
        /// <summary>
        /// Attempts to get folder path of the given folder
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetFolderPath(string guid)
        {
            cuFolderTreeItem root; 
            // The organization root is keyed by Guid.Empty as a string, as CreateOrganizationRoot
            // sets it. Without such an entry the root path is empty and paths begin with a
            // backslash.
            var rootPath = Folders.TryGetValue(Guid.Empty.ToString(), out root) ? root.Path : string.Empty;
            var folder = GetItemByGuid(guid);
            // The fixed root ids are answered from constants before the item lookup is used, so
            // these roots get a path even when they are not stored in any collection.
            if (guid == AwsRootId)
            {
                return $@"{rootPath}\{AwsRootName}"; 
            }

            if (guid == XenDesktopRootId)
            {
                // XenDesktopRootId maps to EucEnvironmentsRootName, not XenDesktopRootName,
                // matching the sName that CreateXDRootFolder gives that folder.
                return $@"{rootPath}\{EucEnvironmentsRootName}";
            }
            if (guid == HypervisorRootId)
            {
                return $@"{rootPath}\{HypervisorsRootName}";
            }
            if (guid == NetScalerRootId)
            {
                return rootPath + @"\" + NetScalerRootName;
            }
            if (guid == LinuxDCRootId)
            {
                return rootPath + @"\" + LinuxDCRootName;
            }
            // Walks up through ParentGuid, one recursive call per level. Example with organization
            // root "Org" and child "Servers": the root's ParentGuid is empty, so its parent path
            // is "" and it yields "Org"; "Servers" then yields "Org\Servers". An item whose parent
            // is HypervisorRootId yields "Org\Hypervisors\Name".
            if (folder != null)
            {
                string parentPath = GetFolderPath(folder.ParentGuid);
                return (parentPath != String.Empty ? parentPath + @"\" : "") + folder.sName;
            }
            // Unknown GUIDs give an empty path. This also ends the recursion at the organization
            // root, whose ParentGuid is empty.
            return String.Empty;
        }
        /// <summary>
        /// Create empty config with an organizational root
        /// </summary>
        /// <param name="organizationName"></param>
        /// <returns></returns>
        public static cuFolderTreeConfiguration CreateDefault(string organizationName)
        {
            // Every collection starts empty, and no root item is added here.
            // CreateOrganizationRoot builds that root separately.
            return new cuFolderTreeConfiguration
            {
                Folders = new KeyedConfigurationCollection<cuFolderTreeItem>(),
                Computers = new KeyedConfigurationCollection<cuComputerTreeItem>(),
                RDPConnections = new KeyedConfigurationCollection<cuRDPConnectionTreeItem>(),
                Hypervisors = new KeyedConfigurationCollection<cuHypervisorConnectionItem>(),
                HFolders = new KeyedConfigurationCollection<cuHyperFolderTreeItem>(),
                XDFolders = new KeyedConfigurationCollection<cuXDFolderTreeItem>(),
                XDSites = new KeyedConfigurationCollection<cuXDSiteConnectionItem>(),
                AwsFolders = new KeyedConfigurationCollection<cuAwsFolderTreeItem>(),
                AwsConnections = new KeyedConfigurationCollection<cuAwsConnectionTreeItem>(),
                AzureConnections = new KeyedConfigurationCollection<cuAzureConnectionTreeItem>(),
                NetScalerFolders = new KeyedConfigurationCollection<cuNetScalerFolderTreeItem>(),
                NetScalerConnections = new KeyedConfigurationCollection<cuNetScalerConnectionTreeItem>(),
                LinuxDCFolders = new KeyedConfigurationCollection<cuLinuxDCFolderTreeItem>(),
                LinuxDCConnections = new KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem>()
            };
        }
        /// <summary>
        /// Create the organizational root of the tree
        /// </summary>
        /// <returns></returns>
        public static cuFolderTreeItem CreateOrganizationRoot(string organizationName)
        {
            // Guid.Empty.ToString() gives the all-zero GUID text, which is the key GetFolderPath
            // looks up for the root path and the ParentGuid of each fixed root folder below. The
            // empty ParentGuid makes it parentless when CreateTree links nodes.
            return new cuFolderTreeItem
            {
                ObjectGuid = Guid.Empty.ToString(),
                ParentGuid = String.Empty,
                sName = organizationName,
                Path = organizationName
            };
        }

        /// <summary>
        /// Create default for the rpd  tree
        /// </summary>
        /// <returns></returns>
        public static cuFolderTreeConfiguration CreateRdpDefault()
        {
            // Sets only Folders, Computers and RDPConnections. The other folder collections stay
            // null, and the connection collections keep their empty initial instances.
            var ret = new cuFolderTreeConfiguration
            {
                Folders = new KeyedConfigurationCollection<cuFolderTreeItem>(),
                Computers = new KeyedConfigurationCollection<cuComputerTreeItem>(),
                RDPConnections = new KeyedConfigurationCollection<cuRDPConnectionTreeItem>()
            };
            var rdpFolder = new cuFolderTreeItem
            {
               ObjectGuid = ConfigurationManager.RdpRootGuid,
               sName = "My RDP Connections",
               Path = "My RDP Connections"
            };
            // Stored under the same key HasRdpRootFolder checks, so a configuration built here
            // answers true.
            ret.Folders[rdpFolder.ObjectGuid] = rdpFolder;
            return ret;
        }
        /// <summary>
        /// collects all extensions that might be used in the given user profile
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IExtensionConfiguration> GetAllExtensions()
        {          
            // Gathers the items of the six connection collections, which all implement
            // IExtensionConfiguration. Each of these collections must be non-null. ToArray copies
            // the values at the moment of the call.
            var items = new List<IExtensionConfiguration>();
            items.AddRange(Hypervisors.Values.ToArray());
            items.AddRange(AwsConnections.Values.ToArray());
            items.AddRange(AzureConnections.Values.ToArray());
            items.AddRange(NetScalerConnections.Values.ToArray());
            items.AddRange(XDSites.Values.ToArray());
            items.AddRange(LinuxDCConnections.Values.ToArray());
            return items;
        }   

        public Tree<cuTreeItem> CreateTree()
        {
            // The stopwatch covers map building, linking and adding computers, and its reading
            // goes to the timing log at the end.
            var sw = Stopwatch.StartNew();
            // Builds the node map first, because both the folder linking and the computer
            // placement below look parents up in it by GUID.
            var computersTree = CreateComputersMap();
            var retTree = CreateTreeForComputers(computersTree);           
            // Computers are only added as leaves. They are not in the map, so nothing can be
            // placed under a computer, and a computer whose parent GUID is empty or not a known
            // folder is left out of the tree.
            foreach (var computer in CollectionToEnumerable(Computers))
            {
                if (!string.IsNullOrEmpty(computer.ParentGuid))
                {
                    TreeNode<cuTreeItem> node;
                    if (computersTree.TryGetValue(computer.ParentGuid, out node))
                    {
                        var childNode = retTree.AddNode(node, computer);
                    }
                }
            }

            // RDP connections follow the same rule as computers: they are placed only under a
            // folder node found in the map.
            foreach (var computer in CollectionToEnumerable(RDPConnections))
            {
                if (!string.IsNullOrEmpty(computer.ParentGuid))
                {
                    TreeNode<cuTreeItem> node;
                    if (computersTree.TryGetValue(computer.ParentGuid, out node))
                    {
                        var childNode = retTree.AddNode(node, computer);
                    }
                }
            }

            _queryTimingLog.Info($@"cuFolderTreeConfiguration Create tree from configuration ({sw.ElapsedMilliseconds})");            
            return retTree;
        }

        /// <summary>
        /// collects all the folders of all types and returns them as an enumerable of cuFolderTreeItem
        /// </summary>
        /// <returns></returns>
        public IEnumerable<cuFolderTreeItem> GetAllFolderItems()
        {
            // Concatenates every folder collection and every connection collection, so connection
            // items count as folders here. This is why a computer whose ParentGuid is a
            // connection's id still finds a node in CreateTree.
            return CollectionToEnumerable(Folders)
                                            .Concat(CollectionToEnumerable(HFolders))
                                            .Concat(CollectionToEnumerable(Hypervisors))
                                            .Concat(CollectionToEnumerable(XDFolders))
                                            .Concat(CollectionToEnumerable(XDSites))
                                            .Concat(CollectionToEnumerable(AwsFolders))
                                            .Concat(CollectionToEnumerable(AwsConnections))
                                            .Concat(CollectionToEnumerable(AzureConnections))
                                            .Concat(CollectionToEnumerable(NetScalerFolders))
                                            .Concat(CollectionToEnumerable(NetScalerConnections))
                                            .Concat(CollectionToEnumerable(LinuxDCFolders))
                                            .Concat(CollectionToEnumerable(LinuxDCConnections));
        }

        Dictionary<string, TreeNode<cuTreeItem>> CreateComputersMap()
        {
            // Keys ignore case, so GUID text in upper or lower case reaches the same node.
            var computersTree = new Dictionary<string, TreeNode<cuTreeItem>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var item in GetAllFolderItems())
            {
                // Items without an ObjectGuid cannot be keyed and are skipped.
                if (item.ObjectGuid == null) continue;
                // On a duplicate id the first item wins, in GetAllFolderItems order: Folders
                // first, then HFolders, and so on.
                if (!computersTree.ContainsKey(item.ObjectGuid))
                {
                    TreeNode<cuTreeItem> tnode = new TreeNode<cuTreeItem>(item);
                    computersTree[item.ObjectGuid] = tnode;
                }
            }

            return computersTree;
        }

        /// <summary>
        /// Adds every mapped node to a new tree, each under the node its ParentGuid names.
        /// </summary>
        static Tree<cuTreeItem> CreateTreeForComputers(Dictionary<string, TreeNode<cuTreeItem>> nodesMap)
        {
            var retTree = new Tree<cuTreeItem>();
            foreach (var node in nodesMap.Values)
            {
                TreeNode<cuTreeItem> parentNode = null;
                // An empty ParentGuid, or one not in the map, leaves parentNode null. The node is
                // then added with a null parent, as the organization root is.
                if (!string.IsNullOrEmpty(node.Data.ParentGuid))
                {
                    nodesMap.TryGetValue(node.Data.ParentGuid, out parentNode);
                }
                retTree.AddNode(parentNode, node);
            }

            return retTree;
        }

        public Tree<cuTreeItem> CreateHypervisorTree()
        {
            var retTree = new Tree<cuTreeItem>();
            // Keys ignore case, as in CreateComputersMap.
            var nodesMap = new Dictionary<string, TreeNode<cuTreeItem>>(StringComparer.InvariantCultureIgnoreCase);
            //HFolders.ParentGuid == cuFolderTreeItem.ObjectGuid from Folders collection.
            foreach (var item in CollectionToEnumerable(HFolders))
            {
                var node = new TreeNode<cuTreeItem>(item);
                // Indexer assignment means a later item with the same id replaces an earlier one.
                // Here a Hypervisors entry overrides an HFolders entry, the opposite of
                // CreateComputersMap.
                nodesMap[item.ObjectGuid] = node;
            }

            //Hypervisor.ParentGuid == cuHyperFolderTreeItem.ObjectGuid or cuHypervisorConnectionItem.ObjectGuid
            //The data in this collection is the actual hypervisor info (ObjectAddress, name...)            
            foreach (var item in CollectionToEnumerable(Hypervisors))
            {
                var node = new TreeNode<cuTreeItem>(item);
                nodesMap[item.ObjectGuid] = node;
            }
            
            // Only HFolders and Hypervisors are in this map. An item whose parent lies elsewhere
            // gets a null parent, such as the root from CreateRootHFolder, whose parent is the
            // organization root id.
            foreach (var node in nodesMap.Values)
            {
                TreeNode<cuTreeItem> parentNode = null;
                if (!string.IsNullOrEmpty(node.Data.ParentGuid))
                {
                    nodesMap.TryGetValue(node.Data.ParentGuid, out parentNode);
                }
                retTree.AddNode(parentNode, node);
            }
           
            return retTree;
        }

        /// <summary>
        /// determine whether a folder name represents the root of the XD folder by its basic name
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool IsNameOfXDRootName(string folderName)
        {
            // True for either root name. For example, "XenDesktopSites" and "euc environments"
            // both match.
            return (Compare(XenDesktopRootName, folderName) || Compare(EucEnvironmentsRootName, folderName));
        }

        /// <summary>
        /// determine whether a folder name represents the root of the hypervisors folder by its basic name
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool IsNameOfHypervisorsRootName(string folderName)
        {
            return (Compare(HypervisorsRootName, folderName));
        }

        public static bool IsNameOfAWSRootName(string folderName)
        {
            return (Compare(AwsRootName, folderName));
        }

        /// <summary>
        /// determine whether a folder name represents the root of the Linux data collectors folder by its basic name
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool IsNameOfLinuxDCRootName(string folderName)
        {
            return (Compare(LinuxDCRootName, folderName));
        }

        /// <summary>
        /// determine whether a folder name represents the root of the vSAN folder by its basic name
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool IsNameOfVsanClusterName(string folderName)
        {
            return (Compare(VsanRootName, folderName));
        }

        /// <summary>
        /// determine whether a folder name represents the root of the netScaler folder by its basic name
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool IsNameOfNetScalerRootName(string folderName)
        {
            return (Compare(NetScalerRootName, folderName));
        }

        static bool Compare(string rootName, string folderName)
        {
            // Spaces are stripped from both names and the result is compared ordinally, ignoring
            // case. "linuxdata collectors" becomes "linuxdatacollectors", as does LinuxDCRootName,
            // so it matches. A null folderName makes Replace throw a NullReferenceException.
            if ((string.Compare(folderName.Replace(@" ", ""), rootName.Replace(@" ", ""), StringComparison.OrdinalIgnoreCase) == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create the root folder of the hypervisors tree
        /// </summary>
        /// <returns></returns>
        public static cuHyperFolderTreeItem CreateRootHFolder()
        {           
            // Uses the fixed HypervisorRootId, so every configuration's hypervisor root has the
            // same id, and parents it to the organization root id.
            var retFolder = new cuHyperFolderTreeItem
            {
                FolderType = HFolderType.Root,
                ObjectGuid = HypervisorRootId,
                ParentGuid = Guid.Empty.ToString(),
                sName = HypervisorsRootName,
                PresetName = "Virtual Machines",
                OverridePresets = true
            };
                       
            return retFolder;            
        }

        /// <summary>
        /// create the EUC environments root folder with the Horizon or the CVAD view presets
        /// </summary>
        /// <param name="isHzRootNameSet"></param>
        /// <returns></returns>
        internal static cuXDFolderTreeItem CreateXDRootFolder(bool isHzRootNameSet)
        {
            // Uses the fixed XenDesktopRootId and parents it to the organization root. sName is
            // the same in both branches; only the view presets differ.
            var retFolder = new cuXDFolderTreeItem
            {
                FolderType = XDFolderTypes.RootFolder,
                ObjectGuid = XenDesktopRootId,
                ParentGuid = Guid.Empty.ToString(),
                sName = EucEnvironmentsRootName,
                PresetName = "CVAD VDA Server",
                OverridePresets = true,
            };
            
            // Without the flag, the five presets use the CVAD set. With it, they use the Horizon
            // set, and the Folders preset is the root name itself.
            if (!isHzRootNameSet)
            {
                retFolder.SetViewPreset("Sessions", "CVAD Sessions");
                retFolder.SetViewPreset("Folders", "CVAD Site");
                retFolder.SetViewPreset("Computers", "CVAD VDA");
                retFolder.SetViewPreset("ProcessGroups", "CVAD Applications");
                retFolder.SetViewPreset("Accounts", "Default");
            }
            else
            {
                retFolder.SetViewPreset("Sessions", "Horizon Sessions");
                retFolder.SetViewPreset("Folders", EucEnvironmentsRootName);
                retFolder.SetViewPreset("Computers", "Horizon Machines");
                retFolder.SetViewPreset("ProcessGroups", "Horizon Applications");
                retFolder.SetViewPreset("Accounts", "Default");
            }
            
            return retFolder;
        }

        internal static cuHorizonEnvItem CreateHorizonEnvironmentFolder(string localizedName, string tmpGuid)
        {
            // The caller supplies the id, and the folder is placed directly under the fixed
            // XenDesktopRootId root.
            var retFolder = new cuHorizonEnvItem
            {
                FolderType = XDFolderTypes.RootFolder,
                ObjectGuid = tmpGuid,
                ParentGuid = XenDesktopRootId,
                sName = localizedName,
                PresetName = "CVAD VDA Server",
                
            };
            retFolder.SetViewPreset("Sessions", "Horizon Sessions");
            retFolder.SetViewPreset("Folders", "Horizon Environments");
            retFolder.SetViewPreset("Computers", "Horizon Machines");
            retFolder.SetViewPreset("ProcessGroups", "Horizon Applications");
            retFolder.SetViewPreset("Accounts", "Default");
            // OverridePresets is set after the presets, with the same result as setting it in the
            // initializer as the other factories do.
            retFolder.OverridePresets = true;
            return retFolder;
        }
        
        internal static cuAwsFolderTreeItem CreateAwsRootFolder()
        {
            // Fixed AwsRootId under the organization root. The preset name and the Folders view
            // preset both reuse AwsRootName.
            var retFolder = new cuAwsFolderTreeItem
            {
                ObjectGuid = AwsRootId,
                ParentGuid = Guid.Empty.ToString(),
                FolderType = AWSFolderType.Root,
                sName = AwsRootName,
                PresetName = AwsRootName,
                OverridePresets = true,                
            };
            // Three view presets are set: Folders, Computers and vDisks.
            retFolder.SetViewPreset("Folders", AwsRootName);
            retFolder.SetViewPreset("Computers", "Azure Machines");
            retFolder.SetViewPreset("vDisks", "Azure Disks");

            return retFolder;
        }

        internal static cuNetScalerFolderTreeItem CreateNetScalerRootFolder()
        {
            // Fixed NetScalerRootId under the organization root, with "Default" as both the preset
            // name and the Folders view preset.
            var retFolder = new cuNetScalerFolderTreeItem
            {
                ObjectGuid = NetScalerRootId,
                ParentGuid = Guid.Empty.ToString(),
                FolderType = NetScalerFolderType.Root,
                sName = NetScalerRootName,
                PresetName = "Default",
                OverridePresets = true
            };

            retFolder.SetViewPreset("Folders", "Default");
            return retFolder;
        }

        public static cuLinuxDCFolderTreeItem CreateRootLinuxDCFolder()
        {
            // Fixed LinuxDCRootId under the organization root, with "LDC Default" as both the
            // preset name and the Folders view preset.
            var retFolder = new cuLinuxDCFolderTreeItem
            {
                ObjectGuid = LinuxDCRootId,
                ParentGuid = Guid.Empty.ToString(),
                FolderType = LinuxDCFolderType.Root,
                sName = LinuxDCRootName,
                PresetName = "LDC Default",
                OverridePresets = true
            };

            retFolder.SetViewPreset("Folders", "LDC Default");
            return retFolder;
        }

        internal static cuXDDevliveryGroupTreeItem CreateDeliveryGroupFolder(string parentGuid)
        {
            // A fresh GUID is made on each call, so repeated calls create separate folders.
            // Callers must keep the returned ObjectGuid to refer to this folder or place children
            // under it.
            var retFolder = new cuXDDevliveryGroupTreeItem
            {
                FolderType = XDFolderTypes.DeliveryGroupContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Delivery Groups",
                OverridePresets = true,
                PresetName = "CVAD VDA Server"                
            };
            retFolder.SetViewPreset("Sessions", "CVAD Sessions");
            retFolder.SetViewPreset("Folders", "CVAD Delivery Group");
            retFolder.SetViewPreset("Computers", "CVAD VDA");
            retFolder.SetViewPreset("ProcessGroups", "CVAD Applications");
            return retFolder;
        }

        internal static cuXDBrokerTreeItem CreateBrokerFolder(string parentGuid)
        {
            // A fresh GUID is made on each call. The Folders and Computers view presets are set
            // after construction.
            var retFolder = new cuXDBrokerTreeItem
            {
                FolderType = XDFolderTypes.BrokerContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Brokers",
                PresetName = "CVAD VDA Server"
            };
            retFolder.SetViewPreset("Folders", "CVAD Brokers");
            retFolder.SetViewPreset("Computers", "CVAD Brokers");
            retFolder.OverridePresets = true;                        
            return retFolder;
        }

        internal static cuXDBrokerTreeItem CreateCloudConnectorsFolder(string parentGuid)
        {
            // Uses the same item type and BrokerContainer folder type as CreateBrokerFolder. Only
            // the name, the preset name and the view presets tell the two apart.
            var retFolder = new cuXDBrokerTreeItem
            {
                FolderType = XDFolderTypes.BrokerContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Cloud Connectors",
                PresetName = "ObviNex Connectors"
            };
            retFolder.SetViewPreset("Folders", "ObviNex Connectors");
            retFolder.SetViewPreset("Computers", "ObviNex Connectors");
            retFolder.OverridePresets = true;
            return retFolder;
        }

        internal static cuXDDevliveryGroupTreeItem CreateDesktopPoolsFolder(string parentGuid)
        {
            // Reuses the delivery-group item type with the DesktopPoolContainer folder type, and
            // gets a fresh GUID on each call.
            var retFolder = new cuXDDevliveryGroupTreeItem
            {
                FolderType = XDFolderTypes.DesktopPoolContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Desktop Pools",
                PresetName = "CVAD VDA Server"
            };
            retFolder.SetViewPreset("Sessions", "Horizon Sessions");
            retFolder.SetViewPreset("Folders", "Horizon Pools");
            retFolder.SetViewPreset("Computers", "Horizon Machines");
            retFolder.SetViewPreset("Accounts", "Default");
            retFolder.SetViewPreset("Applications", "Default");
            retFolder.OverridePresets = true;
            return retFolder;
        }


        internal static cuXDFarmTreeItem CreateFarmFolder(string parentGuid)
        {
            // A fresh GUID is made on each call. The five view presets follow, then
            // OverridePresets is set.
            var retFolder = new cuXDFarmTreeItem
            {
                FolderType = XDFolderTypes.FarmContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Farms",
                PresetName = "CVAD VDA Server"
                
            };
            retFolder.SetViewPreset("Sessions", "Horizon Sessions");
            retFolder.SetViewPreset("Folders", "Horizon Farms");
            retFolder.SetViewPreset("Computers", "Horizon RDS Servers");
            retFolder.SetViewPreset("ProcessGroups", "Horizon Applications");
            retFolder.SetViewPreset("Accounts", "Default");
            retFolder.OverridePresets = true;
            return retFolder;
        }

        public static cuXDUagContainerTreeItem CreateHZUagContainerFolder(string parentId)
        {
            // Unlike the other container factories, this one sets no view presets and leaves
            // OverridePresets at its default.
            var retFolder = new cuXDUagContainerTreeItem
            {
                FolderType = XDFolderTypes.UagContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentId,
                sName = UnifiedAccessGatewaysName,
                PresetName = "CVAD VDA Server"                
            };            
            return retFolder;
        }

        internal static cuTreeItem CreateConnectionServersFolder(string parentGuid)
        {
            // Declared to return cuTreeItem but builds a broker item with the
            // ConnectionServerContainer folder type and a fresh GUID.
            var retFolder = new cuXDBrokerTreeItem
            {
                FolderType = XDFolderTypes.ConnectionServerContainer,
                ObjectGuid = Guid.NewGuid().ToString(),
                ParentGuid = parentGuid,
                sName = "Connection Servers",
                PresetName = "CVAD VDA Server"
            };
            retFolder.SetViewPreset("Folders", "Horizon Connection Servers");
            retFolder.SetViewPreset("Computers", "Horizon Connection Servers");
            retFolder.SetViewPreset("Sessions", "Default");
            retFolder.OverridePresets = true;
            return retFolder;
        }

        static IEnumerable<TCfgItem> CollectionToEnumerable<TCfgItem>(KeyedConfigurationCollection<TCfgItem> collection) where TCfgItem : IKeyedItem
        {
            // A null collection becomes an empty sequence, which lets the Concat chains and loops
            // skip null checks.
            return collection?.Values ?? Enumerable.Empty<TCfgItem>();
        }

        public IEnumerable<cuTreeItem> GetAllItems()
        {
            // Like GetAllFolderItems but also includes Computers and RDPConnections.
            // Concat<cuTreeItem> widens the chain's element type so that items of every collection
            // fit.
            return CollectionToEnumerable(this.Folders)
                                            .Concat<cuTreeItem>(CollectionToEnumerable(Computers))
                                            .Concat(CollectionToEnumerable(RDPConnections))
                                            .Concat(CollectionToEnumerable(HFolders))
                                            .Concat(CollectionToEnumerable(Hypervisors))
                                            .Concat(CollectionToEnumerable(XDFolders))
                                            .Concat(CollectionToEnumerable(XDSites))
                                            .Concat(CollectionToEnumerable(AwsFolders))
                                            .Concat(CollectionToEnumerable(AwsConnections))
                                            .Concat(CollectionToEnumerable(AzureConnections))
                                            .Concat(CollectionToEnumerable(NetScalerFolders))
                                            .Concat(CollectionToEnumerable(NetScalerConnections))
                                            .Concat(CollectionToEnumerable(LinuxDCFolders))
                                            .Concat(CollectionToEnumerable(LinuxDCConnections));
        }
    }
}
