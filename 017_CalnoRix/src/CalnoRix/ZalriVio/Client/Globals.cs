/*
 * Models a tree of folders holding computer, virtual-computer and RDP items that XmlSerializer can
 * save and load, an in-memory multi-index of incident triggers, and a lock-guarded table of engine
 * connection entries. Folders key their children by lowercased name. Each item's Path is its
 * parent's Path and its own name joined by a comma, so ReIndex must run after any change of Parent
 * or name to keep Paths below that point current. A rename goes first through the parent's
 * ReIndexChild and only then changes the item's own name and Path. IncidentTriggerCollection
 * stores the same trigger object in several dictionaries (by id, by type and table, by folder, and
 * by view for advanced triggers), which Add and the remove methods update together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.AmazonDB;
using CalnoRix.Core.CalnoRix.Threading;
using CalnoRix.Global;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Authorization;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.AmazonDB.Records.DashboardSchema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.SessionCollector;
using CalnoRix.Configuration;
using CalnoRix.Security;
using System.Threading;
using CalnoRix.ZalriVio.Client.SecurityEventsAnalyzer;
using CalnoRix.ZalriVio.DeploymentTemplates;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.InstructionsChannel;

using System.Net.Http;
using CalnoRix.General.Timers;
using CalnoRix.ZalriVio.Analytic;
using CalnoRix.Async;
using CalnoRix.ZalriVio;
using Syncfusion.Windows.Forms.Grid;

namespace CalnoRix.ZalriVio.Client
{
    public class paComputerItem : paRepositoryItem
    {
        #region Properties

        /// <summary>
        /// Path of the containing folder; reading it on an item with no Parent throws
        /// NullReferenceException.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string sFolder
        {
            get { return Parent.Path; }
        }

        private string _MachineFQDN;
        [System.Xml.Serialization.XmlElement("MachineFQDN")]
        public string sFQDN
        {
            get { return _MachineFQDN; }
            set { _MachineFQDN = value; }
        }

        /// <summary>
        /// Defaults to false for items built by the parameterless constructor, as during
        /// deserialization.
        /// </summary>
        private bool _InstallMode = false;
        [System.Xml.Serialization.XmlElement("InstallMode")]
        public bool bInstallMode
        {
            get { return _InstallMode; }
            set { _InstallMode = value; }
        }

        private int _AgentPort;
        [System.Xml.Serialization.XmlElement("AgentPort")]
        public int iPort
        {
            get { return _AgentPort; }
            set { _AgentPort = value; }
        }

        private bool _Virtual;
        [System.Xml.Serialization.XmlElement("Virtual")]
        public bool bVirtual
        {
            get { return _Virtual; }
            set { _Virtual = value; }
        }

        private int _HighestSessionCount;
        [System.Xml.Serialization.XmlElement("HighestSessionCount")]
        public int HighestSessionCount
        {
            get { return _HighestSessionCount; }
            set { _HighestSessionCount = value; }
        }

        private string _MachineNetBios;
        [System.Xml.Serialization.XmlElement("MachineNetBios")]
        public string NetBios
        {
            get { return _MachineNetBios; }
            set { _MachineNetBios = value; }
        }

        private string _MachineDomainDnsName;
        [System.Xml.Serialization.XmlElement("MachineDomainDnsName")]
        public string DomainDnsName
        {
            get { return _MachineDomainDnsName; }
            set { _MachineDomainDnsName = value; }
        }
        private string _PhysicalAddresses;
        [System.Xml.Serialization.XmlElement("PhysicalAddresses")]
        public string PhysicalAddresses
        {
            get { return _PhysicalAddresses; }
            set { _PhysicalAddresses = value; }
        }


        /// <summary>
        /// Derived and not serialized: thirty times HighestSessionCount, so a peak of 4 sessions
        /// gives a scale of 120.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int ProcessesMaxScale
        {
            get
            {
                return HighestSessionCount * 30;
            }
        }


        #endregion Properties

        #region C'tor

        /// <summary>
        /// XmlSerializer uses this constructor; it only fixes the item type and leaves Parent, Path
        /// and Guid for the caller or the owning folder's arrChildren setter.
        /// </summary>
        public paComputerItem()
        {
            this._eType = eItemType.Computer;
        }

        /// <summary>
        /// Name and FQDN both take the setup item's FQDN and a fresh Guid is assigned. ReIndex
        /// derives Path from the given parent, so the parent's own Path must already be set.
        /// </summary>
        public paComputerItem(paFolder Parent, paMachineSetupItem Item)
            : this()
        {
            this.sName = Item.FQDN;
            this.sFQDN = Item.FQDN;
            this.NetBios = Item.NetBios;
            bInstallMode = Item.bInstallMode;
            iPort = Item.Port;
            this.Parent = Parent;
            this.DomainDnsName = Item.DomainDnsName;
            this.Guid = Guid.NewGuid();
            this.ReIndex();

        }

        /// <summary>
        /// A virtual computer uses the connection string as both name and FQDN and is marked with
        /// bVirtual; no port, NetBios or domain is set.
        /// </summary>
        public paComputerItem(paFolder Parent, string sVirtualConnetionString)
            : this()
        {
            this.sFQDN = this.sName = sVirtualConnetionString;
            this.Parent = Parent;
            this.Guid = Guid.NewGuid();
            this.bVirtual = true;
            this.ReIndex();            
        }

        #endregion C'tor

        /// <summary>
        /// With no parent, Path is just the name; otherwise it is the parent Path, a comma, and the
        /// name. For example, parent Path "Root,Lab" and name "pc1" give "Root,Lab,pc1".
        /// </summary>
        internal override void ReIndex()
        {
            if (this.Parent == null)
            {
                this.Path = this.sName;
            }
            else
            {
                this.Path = this.Parent.Path + "," + this.sName;
            }
        }
    }

    /// <summary>
    /// Children are held in a dictionary keyed by lowercased name, so names are unique within one
    /// folder regardless of case, while each child's sName keeps its original casing.
    /// </summary>
    public class paFolder : paRepositoryItem
    {
        #region Properties
        /// <summary>
        /// The indexer splits lookup paths on this separator.
        /// </summary>
        public static String sPathSeperator = "\\";

        [System.Xml.Serialization.XmlAttribute("Name")]
        public override String sName
        {
            get { return this._sName; }
            // While the name is still null (the first assignment, as during XML deserialization)
            // it is stored directly. Later assignments go through Rename, which updates the
            // parent's key and every Path below, and they throw if a sibling already uses the new
            // name.
            set 
            {
                if (this._sName != null)
                    this.Rename(value);
                else
                    this._sName = value;
            }
        }

        private Dictionary<String,paRepositoryItem> _oChildren;
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<String, paRepositoryItem> Children
        {
            get { return _oChildren; }
            set { _oChildren = value; }
        }

        [System.Xml.Serialization.XmlArray("Children")]
        [System.Xml.Serialization.XmlArrayItem("Child")]
        public paRepositoryItem[] arrChildren
        {
            // Copies the children into a new array in dictionary enumeration order; this array is
            // the form XmlSerializer writes under "Children".
            get
            {
                paRepositoryItem[] res = new paRepositoryItem[this.Children.Count];
                Children.Values.CopyTo(res, 0);
                return res;
            }
            // Re-parents every incoming item, recomputes its Path and keys it by lowercased name.
            // A null array leaves the folder empty, and two items whose names differ only in case
            // make Dictionary.Add throw ArgumentException.
            set
            {
                // ReIndex runs first so that this folder's own Path is set before the new children
                // derive theirs from it.
                this.ReIndex();
                this.Children.Clear();
                if (value == null)
                    return;
                foreach (paRepositoryItem Item in value)
                {
                    Item.Parent = this;
                    Item.ReIndex();
                    this.Children.Add(Item.sName.ToLower(), Item);
                }
            }
        }
        #endregion Properties

        #region C'tor

        /// <summary>
        /// Every folder, including one created by XmlSerializer, starts with an empty Children
        /// dictionary, so the other members can use it without a null check.
        /// </summary>
        public paFolder()
        {
            this._eType = eItemType.Folder;
            this.Children = new Dictionary<String, paRepositoryItem>();
        }

        /// <summary>
        /// A root-style folder: Path is just the name, and no parent or Guid is assigned.
        /// </summary>
        public paFolder(String sName)
            : this()
        {
            this._sName = sName;
            this.Path = sName;
        }

        private paFolder(paFolder Parent, String sName)
            : this(sName)
        {
            // Used only by AddFolder; Parent is set before ReIndex so that the Path includes the
            // parent's Path.
            this.Parent = Parent;
            this.ReIndex();
        }

        #endregion C'tor

        #region Methods

        public paFolder AddFolder(String Name)
        {
            // The name is first made unique among siblings, so AddFolder never throws for a
            // duplicate. For example, adding "Lab" when "lab" exists gives a child named "Lab1".
            Name = GetUnuiqueFolderName(Name);

            paFolder newFolder = new paFolder(this, Name);
            newFolder.Guid = Guid.NewGuid();
            this.Children.Add(Name.ToLower(), newFolder);
            return newFolder;
        }


        /// <summary>
        /// For all of the empty Guids this method will fill them with New Guid.
        /// This method will apply to this folder and all of its sub folder.
        /// </summary>        
        public void FillSubFoldersEmptyKeys()
        {
            // Only folder children are visited; computer and RDP items keep whatever Guid they
            // already have. The recursion covers the whole subtree, depth first.
            foreach (paRepositoryItem Item in this.Children.Values)
            {
                if (Item.eType == eItemType.Folder)
                {
                    if (Item.Guid == Guid.Empty) //if missing Guid
                        Item.Guid = Guid.NewGuid();

                    ((paFolder)Item).FillSubFoldersEmptyKeys();
                }
            }
        }


        public void Remove(paRepositoryItem oItem)
        {
            if (oItem == null) return;
            // Removal is by the item's lowercased name, so it removes whichever child holds that
            // key. The removed item's Parent and Path are left as they were, and a null or unknown
            // item is ignored.
            string sKey = oItem.sName.ToLower();
            if (this.Children.ContainsKey(sKey))
                this.Children.Remove(sKey);
        }

        public paComputerItem AddComputer(paMachineSetupItem oItem)
        {

            String sKey = oItem.FQDN.ToLower();
            // The new computer, with its fresh Guid, is built before the duplicate check.
            paComputerItem Res = new paComputerItem(this, oItem);
            if (this.Children.ContainsKey(sKey))
            {
                // An existing RDP entry under the same lowercased FQDN is replaced, and its
                // RDPProperties move to the computer. Any other existing child raises
                // ItemAlreadyExistsException and leaves the folder unchanged.
                if (this.Children[sKey].eType == eItemType.RDP)
                {
                    paRDPItem item = (paRDPItem)this.Children[sKey];
                    this.Children[sKey] = Res;
                    Res.RDPProperties = item.RDPProperties;
                }
                else
                {
                    throw new ItemAlreadyExistsException();
                }
            }
            else
            {
                this.Children.Add(sKey, Res);
            }
            return Res;
        }

        public paRDPItem AddRDPConnection(String sConnectionString)
        {
            // RDP entries share one key space with folders and computers, so a clash with any kind
            // of child throws before an item is created.
            String sKey = sConnectionString.ToLower();

            if (this.Children.ContainsKey(sKey))
                throw new ItemAlreadyExistsException();

            paRDPItem Res = new paRDPItem(this, sConnectionString);
            this.Children.Add(sKey, Res);
            return Res;
        }

        public paComputerItem AddVirtualComputer(String sConnectionString)
        {
            // Keyed by the lowercased connection string, like RDP entries; a duplicate throws
            // before the item is built.
            String sKey = sConnectionString.ToLower();
            if (this.Children.ContainsKey(sKey))
                throw new ItemAlreadyExistsException();
            paComputerItem Res = new paComputerItem(this,sConnectionString);
            this.Children.Add(sKey, Res);
            return Res;
        }
        /// <summary>
        /// this is the method to be used when Adding an existing paRepositoryItem (paComper|paFolder)
        /// </summary>
        /// <param name="oRepositoryItem"></param>
        public void Add(paRepositoryItem oRepositoryItem)
        {
            if (oRepositoryItem== null) return;
            // A child that already uses the lowercased name is kept and the call returns quietly.
            // The added item is not taken out of any previous parent's Children.
            string name = oRepositoryItem.sName.ToLower();
            //check that the item is not already in the folder
            if (this.Children.ContainsKey(name))
                return;

            this.Children.Add(name, oRepositoryItem);
            // Parent and Path are set only after the item joins this folder's dictionary.
            oRepositoryItem.Parent = this;
            oRepositoryItem.ReIndex();
        }

        /// <summary>
        /// Makes the folder Name unique to this Folder
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        private string GetUnuiqueFolderName(string Name)
        {
            // Tries Name, then Name followed by 1, 2 and so on, until no child has that lowercased
            // key; the given text and casing are kept. For example, with children "new" and
            // "new1", "New" becomes "New2".
            int counter = 0;
            bool nameIsUnique = false;
            string suffix = "";
            string currName = "";
            while (!nameIsUnique)
            {
                currName = Name + suffix;
                if (!this.Children.ContainsKey(currName.ToLower()))
                {
                    nameIsUnique = true;
                    Name = currName;
                }
                counter++;
                suffix = counter.ToString();
            }
            return Name;
        }
        public override void Rename(string sNewName)
        {
            // Delegates to the base rename; paFolder's sName setter sends every assignment after
            // the first here.
            base.Rename(sNewName);
        }

        public void ReIndexChild(String sChildName, string sNewName)
        {

            // Rename calls this with both names already lowercased. It throws if the new key is
            // taken, and the dictionary indexer throws KeyNotFoundException if the old key is
            // missing. On success, the same item object moves to the new key.
            if(this.Children.ContainsKey(sNewName.ToLower()))
                //if a child with the name sNewName already exist the rename process fails and an exception is thrown
                throw new Exception("Name "+sChildName+" is unavailable.");
            paRepositoryItem iteam = this.Children[sChildName];
            this.Children.Remove(sChildName);//remove child with the old name
            this.Children.Add(sNewName, iteam); // add child with the new name
            
        }

        /// <summary>
        /// Recomputes this folder's Path and then recurses into every child, so one call refreshes
        /// the whole subtree after a rename or move.
        /// </summary>
        internal override void ReIndex()
        {
            if (this.Parent == null)
            {
                this.Path = this.sName;
            }
            else
            {
                this.Path = this.Parent.Path + "," + this.sName;
            }

            foreach (paRepositoryItem Item in this.Children.Values)
            {
                Item.ReIndex();
            }
        }

        #endregion Methods

        #region Indexer

        public paRepositoryItem this[string sPath]
        {
            // Resolves a separator-delimited path, ignoring case, starting from this folder. A
            // null or empty path gives null, and a path equal to this folder's Path gives the
            // folder itself.
            get
            {
                paRepositoryItem res = null;
                if (String.IsNullOrEmpty(sPath))
                    return res;
                sPath = sPath.ToLower();
                if (sPath == Path.ToLower())
                    return this;
                // Every occurrence of this folder's Path is removed from the text, and then a
                // leading separator is dropped. For example, with Path "root", the lookup
                // "Root\A\B" becomes "a\b".
                sPath = sPath.Replace(Path.ToLower(), "");
                if (sPath.StartsWith(paFolder.sPathSeperator))
                    sPath = sPath.Substring(paFolder.sPathSeperator.Length);
    
                string[] arrPath = sPath.Split(new String[] { paFolder.sPathSeperator }, StringSplitOptions.None);
                paFolder oParent = this;
                if (arrPath != null && arrPath.Length > 0)
                {
                    // Each segment that matches a child moves down one level. A segment with no
                    // matching child is skipped, and the walk goes on from the same folder. The
                    // first computer met is returned at once, even if segments remain.
                    foreach (string nodeName in arrPath)
                    {
                        if (oParent.Children.ContainsKey(nodeName))
                        {
                            paRepositoryItem oChildItem = oParent.Children[nodeName];
                            if (oChildItem.eType == eItemType.Computer)
                                return oChildItem;
                            oParent = (paFolder)oChildItem;
                        }
                    }
                    // A folder is returned only when the last segment equals the name of the
                    // folder reached. For example, "a\b" returns folder b, while "a\x" with no
                    // child x returns null.
                    if (arrPath[arrPath.Length-1] == oParent.sName.ToLower())
                        res = oParent;
                }

                return res;
            }
        }




        #endregion
    }

    public class paRDPItem:paRepositoryItem
    {
        #region properties

        /// <summary>
        /// Reading this on an entry with no Parent throws NullReferenceException.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string sFolder
        {
            get { return Parent.Path; }
        }

        #endregion Properties

        #region C'tor

        public paRDPItem()
        {
            this._eType = eItemType.RDP;
        }
        /// <summary>
        /// The connection string becomes the name through the base sName setter, which stores it
        /// directly; a fresh Guid is assigned and Path is derived from the parent.
        /// </summary>
        public paRDPItem(paFolder Parent, string sConnetionString)
            : this()
        {
            this.sName = sConnetionString;
            this.Parent = Parent;
            this.Guid = Guid.NewGuid();
            this.ReIndex();
        }

        #endregion { C'tor }

        internal override void ReIndex()
        {
            if (this.Parent == null)
            {
                this.Path = this.sName;
            }
            else
            {
                this.Path = this.Parent.Path + "," + this.sName;
            }
        }
    }

    /// <summary>
    /// XmlInclude lets XmlSerializer write and read the three concrete subtypes wherever a
    /// paRepositoryItem is declared, as in paFolder.arrChildren.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof (paRDPItem))]
    [System.Xml.Serialization.XmlInclude(typeof (paComputerItem))]
    [System.Xml.Serialization.XmlInclude(typeof (paFolder))]
    public abstract class paRepositoryItem
    {
        /// <summary>
        /// Each subclass constructor sets this. It is not serialized, so after loading it comes
        /// from the concrete type that XmlSerializer creates.
        /// </summary>
        protected eItemType _eType;
        protected String _sName;
        /// <summary>
        /// Credentials exist only in memory: they are reached through the Get and SetCredentials
        /// methods, which XmlSerializer does not serialize.
        /// </summary>
        private CalnoRix.Security.IsxCredential _oCredentials;
        private RDPProperties _rdpProperties;

        [System.Xml.Serialization.XmlAttribute("Name")]
        public virtual String sName
        {
            get { return this._sName; }
            set { this._sName = value; }
        }

        [System.Xml.Serialization.XmlElement("AutoConnect")]
        public AutoConnectState eAutoConnect
        {
            get;
            set;
        }


        /// <summary>
        /// Items from the parameterless constructor keep Guid.Empty until one is assigned;
        /// FillSubFoldersEmptyKeys fills this in for folders.
        /// </summary>
        private Guid _Guid = Guid.Empty;
        [System.Xml.Serialization.XmlElement("Guid")]
        public Guid Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }

        /// <summary>
        /// Path is not serialized; after loading, the arrChildren setter rebuilds it through
        /// ReIndex.
        /// </summary>
        private String _sPath;
        [System.Xml.Serialization.XmlIgnore]
        public String Path
        {
            get { return this._sPath; }
            set { this._sPath = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public eItemType eType
        {
            get { return this._eType; }
        }

        /// <summary>
        /// The saved tree links only downward through arrChildren, and the arrChildren setter
        /// restores Parent on load.
        /// </summary>
        private paFolder _oParent;
        [System.Xml.Serialization.XmlIgnore]
        public paFolder Parent
        {
            get { return this._oParent; }
            set { this._oParent = value; }
        }

        /// <summary>
        /// Each subclass recomputes its own Path here; folders also cascade the call to their
        /// children.
        /// </summary>
        internal abstract void ReIndex();

        protected paRepositoryItem()
        {
        }

        public virtual void Rename(String sNewName)
        {
            // An exactly equal name returns early. The parent's key changes first, so if the new
            // name is taken, the exception leaves the name and Path untouched.
            if (this.sName == sNewName) return;
            if (this.Parent != null)
                this.Parent.ReIndexChild(this.sName.ToLower(), sNewName.ToLower());//change the index key to comply with the new name
            // Writes the field directly rather than through sName, because paFolder's sName setter
            // would call Rename again.
            this._sName = sNewName;
            this.ReIndex();
        }

        public IsxCredential GetCredentials()
        {
            return this._oCredentials;
        }

        public void SetCredentials(IsxCredential creds)
        {
            this._oCredentials = creds;
        }


        /// <summary>
        /// As a public read-write property it is serialized with the item; AddComputer carries it
        /// over from a replaced RDP entry.
        /// </summary>
        public RDPProperties RDPProperties
        {
            get { return _rdpProperties; }
            set { _rdpProperties = value; }
        }
    }

    public class OldPropertiesRecord : ZalriVioBaseRecord
    {
        /// <summary>
        /// Builds a record for the same table that holds prior values. For each key in
        /// oldProperties, the metadata of the same-named property in record.Properties is reused
        /// and the old value attached. An empty dictionary gives an empty collection.
        /// </summary>
        public OldPropertiesRecord(Dictionary<string, object> oldProperties, paRecord record)
        {
            this.TableName = record.TableName;
            this.Properties = new Schema.Properties.RecordPropertyCollection();
            Schema.Properties.RecordPropertyCollection propertyCollectionMetaData = record.Properties;
            foreach (KeyValuePair<string, object> item in oldProperties)
            {
                Schema.Properties.RecordProperty oldProperty =
                    new Schema.Properties.RecordProperty(propertyCollectionMetaData[item.Key].MetaData);
                oldProperty.Value = item.Value;
                this.Properties.Add(item.Key, oldProperty);
            }
        }
    }

    /// <summary>
    /// Incident Trigger Collection holds incident triggers in memory for performance purposes.
    /// </summary>
    public class IncidentTriggerCollection
    {
        public IncidentTriggerCollection()
        {
            // All four dictionaries start empty. AdvancedIncidents has a public setter, so callers
            // may replace it.
            _triggers = new SynchronizedDictionary<string, IncidentTrigger>();
            _incidentsByIndex = new SynchronizedDictionary<eIncidentType, SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>>();
            _incidentsByFolderId = new SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>();
            AdvancedIncidents = new SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>();
        }

        /// <summary>For logging</summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary> The collection of triggers in memory.</summary>
        private SynchronizedDictionary<string, IncidentTrigger> _triggers;

        /// <summary> Incident triggers collection for fast access by conditions such as type, table name and trigger id.</summary>
        private SynchronizedDictionary<eIncidentType, SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>> _incidentsByIndex;

        /// <summary> Incidents collection indexed by folder id.</summary>
        private SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> _incidentsByFolderId;

        /// <summary>
        /// Holds triggers that have AdvancedTriggerSettings, grouped by the view name
        /// ConsoleSchemaFactory derives from the trigger's table name, and then by trigger id.
        /// </summary>
        public SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> AdvancedIncidents { get; set; }

        /// <summary>
        /// Add incident trigger to the Collection
        ///  </summary>
        /// <param name="trigger">trigguer to add.</param>
        public void Add(IncidentTrigger trigger)
        {
            // Every dictionary is written through its indexer, so adding an id again overwrites
            // the entry instead of throwing, and nested dictionaries are created on first use. Any
            // failure is rethrown with the original exception as InnerException.
            try
            {
                // Add to triggers by id collection.
                _triggers[trigger.TriggerID] = trigger;
                
                // Check if incidents by index collection contains incident triggers by returned type.
                if (!_incidentsByIndex.ContainsKey(trigger.TriggerType))
                {
                    _incidentsByIndex[trigger.TriggerType] = new SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>>();
                }

                // Check if incidents by index collection contains triggers by returned table name.
                if (!_incidentsByIndex[trigger.TriggerType].ContainsKey(trigger.TableName))
                {
                    _incidentsByIndex[trigger.TriggerType][trigger.TableName] = new SynchronizedDictionary<string, IncidentTrigger>();
                }

                _incidentsByIndex[trigger.TriggerType][trigger.TableName][trigger.TriggerID] = trigger;

                // Add to triggers by folder id collection.
                if (trigger.Record != null)
                {
                    // Triggers with no Record stay out of the folder index. An empty id text falls
                    // back to the empty-Guid text, the same key that FillCollection gives
                    // configurations without a folder.
                    string folderId = trigger.Record.oGuid.ToString();
                    if (string.IsNullOrEmpty(folderId))
                    {
                        folderId = Guid.Empty.ToString();
                    }

                    if (!_incidentsByFolderId.ContainsKey(folderId))
                    {
                        _incidentsByFolderId[folderId] = new SynchronizedDictionary<string, IncidentTrigger>();
                    }

                    _incidentsByFolderId[folderId][trigger.TriggerID] = trigger;
                }

                // If it is advanced trigger.
                if (trigger.ConfigElement.AdvancedTriggerSettings != null)
                {
                    string viewName = ConsoleSchemaFactory.GetTableViewName(trigger.TableName);
                    if (!AdvancedIncidents.ContainsKey(viewName))
                    {
                        AdvancedIncidents[viewName] = new SynchronizedDictionary<string, IncidentTrigger>();
                    }

                    AdvancedIncidents[viewName][trigger.TriggerID] = trigger;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during add incident trigger to collection.", ex);
            }
        }

        /// <summary>
        /// Remove all incident triggers by returned trigger id.
        ///  </summary>
        /// <param name="triggerID">The incident triggers guid.</param>
        public void RemoveByGuid(string triggerID)
        {
            try
            {
                IncidentTrigger trigger;

                // An unknown id does nothing.
                if (_triggers.TryGetValue(triggerID, out trigger))
                {
                    _triggers.Remove(triggerID);

                    // Check if incidents by index collection contains incident triggers by returned type.
                    SynchronizedDictionary<string, IncidentTrigger> tableIndexedIncidents;
                    SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> incidentTypeIndexedIncidents;
                    if (_incidentsByIndex.TryGetValue(trigger.TriggerType, out incidentTypeIndexedIncidents)
                        && incidentTypeIndexedIncidents.TryGetValue(trigger.TableName, out tableIndexedIncidents)
                        && tableIndexedIncidents.ContainsKey(trigger.TriggerID))
                    {
                        // When a table bucket empties it is dropped, and then its type bucket if
                        // that empties too, so TryGetIncidentByIndex reports false instead of
                        // returning an empty dictionary.
                        tableIndexedIncidents.Remove(trigger.TriggerID);
                        if (tableIndexedIncidents.Count == 0)
                        {
                            incidentTypeIndexedIncidents.Remove(trigger.TableName);
                            if (incidentTypeIndexedIncidents.Count == 0)
                            {
                                _incidentsByIndex.Remove(trigger.TriggerType);
                            }
                        }
                    }

                    // Remove from triggers by folder id collection.
                    if (trigger.Record != null)
                    {
                        SynchronizedDictionary<string, IncidentTrigger> folderIndexedIncidents;

                        // The folder key is computed as in Add so that the same bucket is found; a
                        // bucket left empty is dropped.
                        string folderId = trigger.Record.oGuid.ToString();
                        if (string.IsNullOrEmpty(folderId))
                        {
                            folderId = Guid.Empty.ToString();
                        }

                        if (_incidentsByFolderId.TryGetValue(folderId, out folderIndexedIncidents))
                        {
                            if (folderIndexedIncidents.ContainsKey(trigger.TriggerID))
                            {
                                folderIndexedIncidents.Remove(trigger.TriggerID);
                            }

                            if (folderIndexedIncidents.Count <= 0)
                            {
                                _incidentsByFolderId.Remove(folderId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during remove incident trigger from collection.", ex);
            }
        }
        /// <summary>
        /// Remove all incident triggers by returned index.
        /// </summary>
        /// <param name="triggerType">Trigger type.</param>
        /// <param name="tableName">Scope table name.</param>
        public void RemoveByIndex(eIncidentType triggerType, string tableName)
        {
            try
            {
                SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> incidentsByTableName;
                SynchronizedDictionary<string, IncidentTrigger> collection;

                // Walks the triggers stored under the given type and table and drops each one from
                // the by-id map and from its folder bucket. A type or table with no entries does
                // nothing.
                if (_incidentsByIndex.TryGetValue(triggerType, out incidentsByTableName) && incidentsByTableName.TryGetValue(tableName, out collection))
                {
                    foreach (var trigger in collection.Values)
                    {
                        if (_triggers.ContainsKey(trigger.TriggerID))
                        {
                            _triggers.Remove(trigger.TriggerID);
                        }

                        // Remove from triggers by folder id collection.
                        if (trigger.Record != null)
                        {
                            SynchronizedDictionary<string, IncidentTrigger> folderIndexedIncidents;

                            string folderId = trigger.Record.oGuid.ToString();
                            if (string.IsNullOrEmpty(folderId))
                            {
                                folderId = Guid.Empty.ToString();
                            }

                            if (_incidentsByFolderId.TryGetValue(folderId, out folderIndexedIncidents))
                            {
                                if (folderIndexedIncidents.ContainsKey(trigger.TriggerID))
                                {
                                    folderIndexedIncidents.Remove(trigger.TriggerID);
                                }

                                if (folderIndexedIncidents.Count <= 0)
                                {
                                    _incidentsByFolderId.Remove(folderId);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during remove incident trigger from collection.", ex);
            }
        }

        /// <summary>
        /// Get incident triggers by id.
        /// </summary>
        /// <param name="id">Trigger id.</param>
        /// <param name="trigger">Found incident trigger.</param>
        /// <returns>True if found incident trigger.</returns>
        public bool TryGetIncidentById(string id, out IncidentTrigger trigger)
        {
            try
            {
                // A plain lookup in the by-id map; on a miss the out value is null.
                return _triggers.TryGetValue(id, out trigger);
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during try get incident trigger by id from collection.", ex);
            }
        }

        /// <summary>
        /// Try get incident triggers by index.
        /// </summary>
        /// <param name="triggerType">Trigger type.</param>
        /// <param name="tableName">Table name.</param>
        /// <param name="triggers">Found incident triggers.</param>
        /// <returns>True if found at least one incident trigger.</returns>
        public bool TryGetIncidentByIndex(eIncidentType triggerType, string tableName, out SynchronizedDictionary<string, IncidentTrigger> triggers)
        {
            try
            {
                // Check if incidents by index collection contains incident triggers by returned type.
                SynchronizedDictionary<string, SynchronizedDictionary<string, IncidentTrigger>> incidentsByTableName;
                // Returns the stored inner dictionary itself, not a copy, so callers see later
                // additions and removals. A missing type or table gives false with null.
                if (_incidentsByIndex.TryGetValue(triggerType, out incidentsByTableName))
                {
                    return incidentsByTableName.TryGetValue(tableName, out triggers);
                }

                triggers = null;
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during try get incident triggers by folder from collection.", ex);
            }
        }

        /// <summary>
        /// Get incident triggers by folder guid.
        /// </summary>
        /// <param name="folderId">Folder guid.</param>
        /// <param name="triggers">Found incident triggers.</param>
        /// <returns>True if found incident triggers.</returns>
        public bool TryGetIncidentsByFolderId(string folderId, out SynchronizedDictionary<string, IncidentTrigger> triggers)
        {
            try
            {
                // Like the index lookup, this hands back the live stored dictionary for the
                // folder.
                return _incidentsByFolderId.TryGetValue(folderId, out triggers);
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during try get incident trigger by id from collection.", ex);
            }
        }

        /// <summary>
        /// Clear all incidents collection.
        /// </summary>
        public void Clear()
        {
            // Empties the id, type-and-table and folder indexes.
            _triggers.Clear();
            _incidentsByIndex.Clear();
            _incidentsByFolderId.Clear();
        }

        /// <summary>
        /// Fill incident triggers collection.
        /// </summary>
        /// <param name="incidentTriggerConfigManager">Incidents triggers config manager.</param>
        /// <param name="folderTree">Console folder tree.</param>
        /// <param name="engine">Console engine.</param>
        public void FillCollection(IncidentsConfiguration incidentTriggerConfigManager, paFolderTree folderTree, paConsoleEngine engine)
        {
            // A null configuration adds nothing.
            if (incidentTriggerConfigManager == null)
            {
                return;
            }

            foreach (var triggerConfig in incidentTriggerConfigManager.Triggers.Values)
            {
                // A missing FolderID is written back onto the configuration object itself as the
                // empty-Guid text.
                if (string.IsNullOrEmpty(triggerConfig.FolderID))
                {
                    triggerConfig.FolderID = Guid.Empty.ToString();
                }

                // Each configuration is validated against the engine before its trigger is built.
                triggerConfig.ValidateComputerDownReason(engine);
                // The cast with "as" yields null when the record found for the folder is not a
                // paTreeContainerEntityRecord.
                Add(new IncidentTrigger(triggerConfig, folderTree.FindRecordByGuid(triggerConfig.FolderID) as paTreeContainerEntityRecord, engine));
                logger.DebugFormat("Adding trigger - Id {0} Name {1}", triggerConfig.TriggerID, triggerConfig.TriggerName);
            }
        }

        public List<IncidentTrigger> ToList()
        {
            if (_triggers == null)
            {
                return null;
            }

            // Returns a new list each time, so changing the result does not touch the collection.
            return _triggers.Count == 0 ? new List<IncidentTrigger>() : _triggers.Values.ToList();
        }

        /// <summary>
        /// Returns all triggers ID
        /// </summary>
        /// <returns></returns>
        public List<string> GetTriggersIds()
        {
            // Takes a snapshot of the ids at the moment of the call.
            return _triggers.Keys.ToList();
        }

        /// <summary>
        /// Remove the specified folder ID.
        /// </summary>
        /// <param name="folderId"></param>
        public void RemoveFromFolderIdCollection(string folderId)
        {
            // Drops the whole bucket for that folder from the folder index only; those triggers
            // stay in the by-id and type-and-table indexes.
            _incidentsByFolderId.Remove(folderId);
        }

        /// <summary>
        /// Adds a trigger to the relevant collections.
        /// </summary>
        /// <param name="trigger"></param>
        public void AddToFolderIdCollection(IncidentTrigger trigger)
        {
            // Delegates to Add, so the trigger enters every index, not only the folder one.
            Add(trigger);
        }
    }

    /// <summary>
    /// Tracks connections information between Console and Engines for saving
    /// Initialized with general Timer for future use.
    /// </summary>
    public class EngineConnectionTracker
    {
        #region Private Members
        /// <summary>
        /// Entries keyed by string. Every access in this class locks on the dictionary itself.
        /// </summary>
        private Dictionary<string, ClientConnectionTrackItem> _trackDictionary = new Dictionary<string, ClientConnectionTrackItem>();
        private MultiTaskTimer _generalTimer;
        sxThrottleThreadPool _deploymentThrtotteling;

        #endregion

        #region C'tor
        /// <summary>
        /// Stores the timer and the throttling pool as given; the pool is exposed read-only through
        /// DeploymentThrotteling.
        /// </summary>
        public EngineConnectionTracker(MultiTaskTimer timer, sxThrottleThreadPool runspace)
        {
            _generalTimer = timer;
            DeploymentThrotteling = runspace;
        }
        #endregion

        #region Properties
        public sxThrottleThreadPool DeploymentThrotteling
        {
            get { return _deploymentThrtotteling; }
            private set { _deploymentThrtotteling = value; }
        }
        #endregion

        public bool TryGetConnection(string key, out ClientConnectionTrackItem connection)
        {
            lock (_trackDictionary)
            {
                // The lookup runs under the lock, but the returned item may later be flagged by
                // Remove or ClearAll on another thread.
                return _trackDictionary.TryGetValue(key, out connection);
            }
        }

        public void Remove(string key)
        {
            lock (_trackDictionary)
            {
                ClientConnectionTrackItem connection;
                // An unknown key does nothing. The entry is marked aborted and disposed before
                // removal, so any code still holding it can see the flags.
                if (!_trackDictionary.TryGetValue(key, out connection))
                    return;
                connection.IsAborted = true;
                connection.IsDisposed = true;
                _trackDictionary.Remove(key);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>Aborts and removes all track items</summary>
        internal void ClearAll()
        {
            // Flags every entry and then empties the table under one lock, so no lookup sees a
            // half-cleared table.
            lock (_trackDictionary)
            {
                foreach (var connectionTrackItem in _trackDictionary.Values)
                {
                    connectionTrackItem.IsAborted = true;
                    connectionTrackItem.IsDisposed = true;
                }

                _trackDictionary.Clear();
            }
        }
    }    
}
